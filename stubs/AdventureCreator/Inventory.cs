// Stand-in for Adventure Creator: the inventory manager's items and the runtime inventory that holds, adds, removes and selects them.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	public enum InvAction { Add, Remove }

	[System.Serializable]
	public partial class InvItem
	{
		public int id;
		public string label = "";
		public int count = 1;
		public bool carryOnStart;

		public InvItem()
		{
		}

		public InvItem(InvItem other)
		{
			id = other.id;
			label = other.label;
			count = other.count;
			carryOnStart = other.carryOnStart;
			CopyGameFields(other);
		}

		partial void CopyGameFields(InvItem other);
	}

	public class InventoryManager : ScriptableObject
	{
		public List<InvItem> items = new List<InvItem>();

		public InvItem GetItem(int id)
		{
			foreach (InvItem item in items)
			{
				if (item.id == id)
				{
					return item;
				}
			}
			return null;
		}
	}

	public partial class RuntimeInventory : MonoBehaviour
	{
		public List<InvItem> localItems = new List<InvItem>();
		public InvItem selectedItem;

		public static RuntimeInventory instance { get { return KickStarter.runtimeInventory; } }

		public void Awake()
		{
			Init();
		}

		// Empties the inventory and gives the items the manager marks as carried from the start.
		public void Init()
		{
			localItems.Clear();
			selectedItem = null;
			InventoryManager manager = KickStarter.inventoryManager;
			if (manager != null)
			{
				foreach (InvItem item in manager.items)
				{
					if (item.carryOnStart)
					{
						localItems.Add(new InvItem(item));
					}
				}
			}
		}

		public InvItem GetItem(int id)
		{
			foreach (InvItem item in localItems)
			{
				if (item.id == id)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// playerID is ignored in this stub, so the item always goes to the one inventory held
		/// here; in Adventure Creator, the ID chooses which player's inventory gets the item when
		/// players keep separate inventories.
		/// </summary>
		public void Add(int id, int amount, bool selectAfter, int playerID)
		{
			InvItem item = GetItem(id);
			if (item != null)
			{
				item.count += amount;
			}
			else
			{
				InvItem template = KickStarter.inventoryManager.GetItem(id);
				if (template == null)
				{
					Debug.LogWarning("No inventory item with ID " + id);
					return;
				}
				item = new InvItem(template);
				item.count = amount;
				localItems.Add(item);
			}
			if (selectAfter)
			{
				SelectItem(item);
			}
		}

		public void Remove(int id, int amount)
		{
			InvItem item = GetItem(id);
			if (item == null)
			{
				return;
			}
			item.count -= amount;
			if (item.count <= 0)
			{
				localItems.Remove(item);
				if (selectedItem == item)
				{
					selectedItem = null;
				}
			}
		}

		public void SelectItemByID(int id)
		{
			SelectItem(GetItem(id));
		}

		public void SelectItem(InvItem item)
		{
			selectedItem = item;
		}
	}
}
