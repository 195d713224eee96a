using UnityEngine;

/// <summary>
/// Inventory slot specialized to display a specific equipment slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Without equipment the slot shows no item.
	/// </summary>
	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment, the offered item comes back unchanged and nothing is stored.
		return (equipment != null ? equipment.Replace(slot, item) : item);
	}
}
