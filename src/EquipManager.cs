/*
 * Static registry of equipment keyed by item name, filled from the data table; lookups return
 * fresh copies, never the stored originals.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Assets._PlayerScript
{
	[System.Serializable]
	public class EquipManager
	{
		public static Dictionary<string, EquipItem> m_vtItem = new Dictionary<string, EquipItem>();
		
		public static EquipItem GetCopyItem(string sKey)
		{
			if (!string.IsNullOrEmpty(sKey) && m_vtItem.ContainsKey (sKey)) {
				var item = new EquipItem(m_vtItem[sKey]);
				return item;
			} else {
				return null;
			}
		}
		
		public static void Initialize()
		{
			DataContent data = new DataContent ("Item/装備アイテム");
			for (int i = 0; i < data.MaxRow; i++) {
				EquipItem weaponItem = new EquipItem(data, i);
				// Dictionary.Add throws on a repeated key, so a duplicate name or a second
				// Initialize call fails.
				m_vtItem.Add(weaponItem.KeyName, weaponItem);
			}
		}
	}
}
