/*
 * Destroys its object five seconds after each enable, with no check on game state.
 */
using UnityEngine;

public class EffectDestroyNoneInGame : MonoBehaviour {

	void OnEnable ()
    {
        Destroy(gameObject, 5.0f);
	}
}
