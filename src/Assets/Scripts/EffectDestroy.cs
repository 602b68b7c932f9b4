/*
 * Removes an effect object five seconds after it starts, or at once when the game is not running,
 * unless the object is the erase effect clone.
 */
using UnityEngine;

public class EffectDestroy : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 5f);
    }

    void Update()
    {
        if (gameObject.name != "EraseEffect(Clone)" && !GameEngine.bGameStart)
        {
            Destroy(gameObject);
        }
    }
}
