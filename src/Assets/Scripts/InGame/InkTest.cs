using UnityEngine;

public class InkTest : MonoBehaviour
{
    TrailRenderer trail;
    // Use this for initialization
    void Start()
    {
        trail = GetComponent<TrailRenderer>();
        // A sorting order of 16 draws the trail over renderers with lower orders.
        trail.sortingOrder = 16;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
