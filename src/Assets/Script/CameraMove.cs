using UnityEngine;

// On the main camera of a level: once zoomed in it pans after its target (the fox), staying inside the view the level started with.
public class CameraMove : MonoBehaviour
{
    public Transform target;        // what the camera follows
    public float zoomSize = 6f;     // orthographic size when zoomed in
    public float speed = 3f;        // how fast it pans and zooms

    Camera cam;
    Vector3 startPosition;
    float startSize;
    bool bZoomIn;
    Vector2 limitOut;               // how far the camera may move from its start position

    void Start()
    {
        cam = GetComponent<Camera>();
        startPosition = transform.position;
        startSize = cam.orthographicSize;
    }

    void LateUpdate()
    {
        if (!bZoomIn)
            return;

        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, zoomSize, speed * Time.deltaTime);

        Vector3 pos = transform.position;
        if (target != null)
        {
            pos = Vector3.Lerp(pos, new Vector3(target.position.x, target.position.y, pos.z), speed * Time.deltaTime);
        }
        pos.x = Mathf.Clamp(pos.x, startPosition.x - limitOut.x, startPosition.x + limitOut.x);
        pos.y = Mathf.Clamp(pos.y, startPosition.y - limitOut.y, startPosition.y + limitOut.y);
        transform.position = pos;
    }

    public void ZoomIn()
    {
        bZoomIn = true;
    }

    // Recomputes how far out the camera may pan: as far as the zoomed-in view stays inside the start view.
    public void ResetLimitOut()
    {
        float size = bZoomIn ? Mathf.Min(zoomSize, startSize) : startSize;
        limitOut = new Vector2((startSize - size) * cam.aspect, startSize - size);
    }
}
