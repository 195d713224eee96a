/*
 * Draws a 200-pixel-wide button for each scene name on every GUI pass, and clicking one loads that
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchLevel : MonoBehaviour
{
	private void OnGUI()
	{
		foreach (string scene in scenes)
		{
			if (GUILayout.Button(scene, GUILayout.Width(200.0f)))
			{
				// Load new level
				Application.LoadLevel(scene);
			}
		}
	}
	
	public List<string> scenes;
}
