/*
 * Equips a fixed list of item IDs onto this object's equipment once at start, adding the equipment
 * component if it is missing. Each item gets a random quality and level, and the script then
 * removes itself.
 */
using UnityEngine;

/// <summary>
/// Very simple example of how items can be equipped from a script.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int qualityMax = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int ID = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(ID);

				if (bi != null)
				{
					InvGameItem item = new InvGameItem(ID, bi);
					// The integer overload of Random.Range excludes its maximum, so the quality
					// index falls between 0 and 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityMax);
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + ID);
			}
		}
		Destroy(this);
	}
}
