// Stand-in for NGUI's inventory example base (not the real library): items, equipment and item databases.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	/// <summary>Id within its database.</summary>
	public int id;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Junk, Broken, Worn, Common, Sturdy, Fine, Improved, Superior, Rare, Enchanted, Epic, Legendary }

	public int id;
	public InvBaseItem baseItem;
	public Quality quality = Quality.Common;
	public int itemLevel = 1;

	public InvGameItem (int id, InvBaseItem bi)
	{
		this.id = id;
		baseItem = bi;
	}
}

/// <summary>The items a character wears, one per slot.</summary>
public class InvEquipment : MonoBehaviour
{
	/// <summary>Indexed by slot (index 0, Slot.None, stays empty).</summary>
	public InvGameItem[] equippedItems = new InvGameItem[8];

	/// <summary>Puts the item in its own slot; returns the item it replaced (or the item itself if it cannot be worn).</summary>
	public InvGameItem Equip (InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	/// <summary>Puts item (null empties the slot) in slot and returns what was there; an item of another slot comes back unchanged.</summary>
	public InvGameItem Replace (InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None) return item;
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
		InvGameItem prev = equippedItems[(int)slot];
		equippedItems[(int)slot] = item;
		return prev;
	}

	public InvGameItem GetItem (InvBaseItem.Slot slot)
	{
		return equippedItems[(int)slot];
	}
}

/// <summary>A list of base items. Enabled databases are in list; a full id is (databaseID &lt;&lt; 16) | item id.</summary>
public class InvDatabase : MonoBehaviour
{
	public static List<InvDatabase> list = new List<InvDatabase>();

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }

	public static InvBaseItem FindByID (int id)
	{
		int dbID = id >> 16;
		int itemID = id & 0xFFFF;
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items)
				if (item.id == itemID) return item;
		}
		return null;
	}
}
