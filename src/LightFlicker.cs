using UnityEngine;

/// <summary>
/// Simple example script of how a point light can be made to flicker.
/// </summary>

public class LightFlicker : MonoBehaviour
{
	void Update ()
	{
		float noise = Mathf.Sin(transform.position.x + 15.58213f * Time.time) +
					  Mathf.Sin(transform.position.y + 6.4624f * Time.time);

		// Maps the two-sine sum from [-2,2] to [0,1], so intensity stays within 1.5–1.85.
		noise *= 0.25f;
		noise += 0.5f;

		light.intensity = 1.5f + 0.35f * noise;
	}
}
