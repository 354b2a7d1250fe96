using UnityEngine;

public class FlashLight : MonoBehaviour {
    public float LightMult = 2f;

	// Update is called once per frame
	void Update () {
        if (!GetComponent<Light>())
        {
            return;
        }
        // Intensity drops by LightMult per second, so 2 takes intensity 8 to zero in 4 seconds.
        GetComponent<Light>().intensity -= LightMult * Time.deltaTime;
    }
}
