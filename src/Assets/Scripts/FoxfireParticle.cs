using UnityEngine;

public class FoxfireParticle : MonoBehaviour {

    private ParticleSystem _ps;

	// Use this for initialization
	void Awake () {
        _ps = GetComponent<ParticleSystem>();
	}

    void OnEnable()
    {
        // Restarts on enable and then advances by unscaled time each frame, so it keeps moving
        // when Time.timeScale is 0.
        _ps.Simulate(Time.unscaledDeltaTime, false, true);
    }
	
	// Update is called once per frame
	void Update () {
        _ps.Simulate(Time.unscaledDeltaTime, false, false);
    }

    public void ToggleParticle(bool emit)
    {
            _ps.enableEmission = emit;
    }
}
