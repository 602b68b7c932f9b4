using UnityEngine;

// On GameEngine: the pause menu of a level. PauseClose hides it and lets time run again.
public class PauseEngine : MonoBehaviour
{
    public GameObject PausePopup;

    public void PauseClose()
    {
        if (PausePopup != null && PausePopup.activeSelf)
        {
            PausePopup.SetActive(false);
        }
        if (Time.timeScale == 0f)
        {
            Time.timeScale = 1f;
        }
    }
}
