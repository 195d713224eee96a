using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script is used to click an InvEquipment object, equipping a random item in the process.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		// Only the first database is used. An empty item list returns without equipping.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int qualityMax = 12;

		// Select a random item
		int index = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[index];

		// Generate an inventory item using this item
		InvGameItem item = new InvGameItem(index, baseItem);

		// Give it some randomness: random quality and item level
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityMax);
		// Level is drawn between the item's own minimum and maximum.
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip the item
		equipment.Equip(item);
	}
}
