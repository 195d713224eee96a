// Stand-in for NGUI HUD Text (not the real library): floating text entries and the chat manager.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Text shown over an object; each entry expires once its stay is over.</summary>
public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public Color color;
		public float time;
		public float stay;
	}

	/// <summary>The entries still shown, oldest first.</summary>
	public List<Entry> entries = new List<Entry>();

	public void Add (object text, Color color, float stayDuration)
	{
		Entry e = new Entry();
		e.text = (text != null) ? text.ToString() : "";
		e.color = color;
		e.time = Time.time;
		e.stay = stayDuration;
		entries.Add(e);
	}

	void Update ()
	{
		entries.RemoveAll(e => Time.time > e.time + e.stay);
	}
}

/// <summary>Keeps the chat participants.</summary>
public class ChatManager : MonoBehaviour
{
	public static ChatManager instance;

	public List<ChatParticipant> participants = new List<ChatParticipant>();

	void Awake () { instance = this; }

	void OnDestroy () { if (instance == this) instance = null; }

	public void AddParticipant (ChatParticipant p)
	{
		participants.Add(p);
	}
}
