// Stand-in for the community CameraFade script (not the original): a full-screen colour overlay that fades.
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	Color fromColor = new Color(0f, 0f, 0f, 0f);
	Color toColor = new Color(0f, 0f, 0f, 0f);
	float fadeStart;
	float fadeDuration;

	/// <summary>The overlay colour now (clear until a fade is started), from Time.time.</summary>
	public Color currentColor
	{
		get
		{
			if (fadeDuration <= 0f) return toColor;
			float t = Mathf.Clamp01((Time.time - fadeStart) / fadeDuration);
			return Color.Lerp(fromColor, toColor, t);
		}
	}

	/// <summary>Fades the overlay from its current colour to newColor over duration seconds.</summary>
	public void StartFade (Color newColor, float duration)
	{
		fromColor = currentColor;
		toColor = newColor;
		fadeStart = Time.time;
		fadeDuration = duration;
	}

	/// <summary>Draws the overlay above other GUI; a subclass's own OnGUI overrides and calls base.OnGUI().</summary>
	protected virtual void OnGUI ()
	{
		Color c = currentColor;
		if (c.a <= 0f) return;
		GUI.depth = -1000;
		Color old = GUI.color;
		GUI.color = c;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
		GUI.color = old;
	}
}
