using UnityEngine;

// On the main camera of a level. GameEngine's own camera code (StartCamera, Start_CamMove, Update_Camera) moves it after
// the fox within [18, width - 27] at the scene's size; this class keeps no size or bounds of its own and only takes the
// calls that Play and the dirty retry make.
public class CameraMove : MonoBehaviour
{
    public Transform target;        // the fox

    public void ZoomIn()
    {
    }

    public void ResetLimitOut()
    {
    }
}
