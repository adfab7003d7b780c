/*
 * Static list of shop items loaded from the shop table, with getters that filter it per shop by a
 * flag on each item and by the item's current buy or sell state. Each getter builds a new list on
 * every call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Assets._PlayerScript
{
	[System.Serializable]
	public class ShopItemManager
	{
		public static List<ShopItem> m_vtItem = new List<ShopItem>();
		
		public static void Initialize()
		{
			DataContent data = new DataContent ("Item/店売りアイテム");
			// Items are appended without clearing, so a second call adds every row again.
			for (int i = 0; i < data.MaxRow; i++) {
				ShopItem weaponItem = new ShopItem(data, i);
				m_vtItem.Add(weaponItem);
			}
		}

		public static List<ShopItem> GetCanSellUdongeItems()
		{
			return m_vtItem.Where (it => it.IsUdonge && it.IsCurrentBuy ()).ToList ();
		}

		public static List<ShopItem> GetUdongeItems()
		{
			return m_vtItem.Where (it => it.IsUdonge && it.IsCurrentSell ()).ToList ();
		}

        public static List<ShopItem> GetCanSellZakkayaItesm() {
            return m_vtItem.Where(it => it.IsZakkaya && it.IsCurrentBuy()).ToList();
        }

		public static List<ShopItem> GetZakkayaItesm()
		{
			return m_vtItem.Where (it => it.IsZakkaya && it.IsCurrentSell()).ToList ();
		}

		public static List<ShopItem> GetCanSellSuzunaItems()
		{
			return m_vtItem.Where (it => it.IsSuzuna && it.IsCurrentBuy() ).ToList ();
		}

		public static List<ShopItem> GetSuzunaItems()
		{
			// Also hides an item once the player's total count reaches its limit: with a limit of
			// 1 and one owned, the item is left out.
			return m_vtItem.Where (it => it.IsSuzuna && it.IsCurrentSell() && it.DwLimitNum > Global.GetInstance().m_Savedata.GetTotalItemNum(it.KeyName)).ToList ();
		}

		public static List<ShopItem> GetCanSellKorindoItems()
		{
			return m_vtItem.Where (it => it.IsKorindo && it.IsCurrentBuy() ).ToList ();
		}

		public static List<ShopItem> GetKorindoItems()
		{
			return m_vtItem.Where (it => it.IsKorindo && it.IsCurrentSell() && it.DwLimitNum > Global.GetInstance().m_Savedata.GetTotalItemNum(it.KeyName)).ToList ();
		}
	}
}
