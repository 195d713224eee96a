using UnityEngine;

/// <summary>
/// Simple example script of how a chat avatar can listen to incoming chat messages.
/// Whenever the proper function is called, the chat will add a HUD text label on top of the avatar.
/// </summary>

[AddComponentMenu("NGUI/Examples/Chat Participant")]
public class ChatParticipant : MonoBehaviour
{
	public GameObject prefab;
	public Transform lookAt;

	HUDText mText;

	/// <summary>
	/// Expose the local text label.
	/// </summary>

	public HUDText hudText { get { return mText; } }

	/// <summary>
	/// Register this participant with the chat manager.
	/// </summary>

	void Start ()
	{
		// With no HUD root there is nowhere to parent the label, so this component removes itself
		// and never registers.
		if (HUDRoot.go == null)
		{
			Destroy(this);
		}
		else
		{
			GameObject go = NGUITools.AddChild(HUDRoot.go, prefab);
			mText = go.GetComponentInChildren<HUDText>();
			// Keeps the label tracking this avatar on screen.
			go.AddComponent<UIFollowTarget>().target = transform;
		    
			if (ChatManager.instance != null) ChatManager.instance.AddParticipant(this);
		}
	}
}
