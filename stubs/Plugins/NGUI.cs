// Stand-in for NGUI (not the real library): the widgets and helpers the scripts use.
using UnityEngine;

/// <summary>Shared base of the drawn widgets: colour, alpha (the colour's a) and height in pixels.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text = "";
}

/// <summary>Keeps an offset relative to the screen size (only the value; no layout is done).</summary>
public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}

/// <summary>A check box. Toggles sharing a non-zero group act as radio buttons.</summary>
public class UIToggle : MonoBehaviour
{
	public int group;
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			if (value && group != 0)
				foreach (UIToggle t in FindObjectsOfType<UIToggle>())
					if (t != this && t.group == group) t.mValue = false;
		}
	}

	void OnClick () { value = (group != 0) ? true : !value; }
}

public class UIScrollBar : MonoBehaviour
{
	public float value;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;
}

/// <summary>Each frame places its object over the target as seen by the game camera.</summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;

	void Start ()
	{
		if (gameCamera == null) gameCamera = Camera.main;
	}

	void Update ()
	{
		if (target == null || gameCamera == null) return;
		Vector3 p = gameCamera.WorldToScreenPoint(target.position);
		p.z = 0f;
		transform.position = (uiCamera != null) ? uiCamera.ScreenToWorldPoint(p) : p;
	}
}

public static class NGUITools
{
	/// <summary>Instantiates the prefab as a child of parent, at its origin, with the parent's layer.</summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	/// <summary>Random integer from min to max, both included.</summary>
	public static int RandomRange (int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}
}

/// <summary>An inventory slot: a click swaps the item in hand with the slot's item.</summary>
public abstract class UIItemSlot : MonoBehaviour
{
	/// <summary>The item held by the pointer (shared by every slot).</summary>
	public static InvGameItem draggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace (InvGameItem item);

	void OnClick ()
	{
		if (draggedItem == null && observedItem == null) return;
		draggedItem = Replace(draggedItem);
	}
}
