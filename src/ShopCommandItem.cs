/*
 * Wraps a ShopItem as a menu entry labeled with its key name and looks up the matching item
 * object. The lookup tries ItemManager first, then EquipManager's collection by key name. The cost
 * is read from the shop item.
 */
using UnityEngine;
using System.Linq;

namespace Assets._PlayerScript
{
	/// <summary>
	/// ショップのコマンドアイテム。
	/// </summary>
	public class ShopCommandItem : CommandItem
	{
		//-------------------------------------------------
		// メンバ
		//-------------------------------------------------

		private ItemBase m_pItem;
		private ShopItem m_pShopItem;

		//-------------------------------------------------
		// プロパティ
		//-------------------------------------------------

		public int DwCost
		{
			get
			{
				// Reads from the shop item on every call, so the price is not copied at
				// construction.
				return m_pShopItem.DwCost;
			}
		}

		public ItemBase PItem
		{
			get
			{
				return m_pItem;
			}
		}

		public ShopItem PShopItem
		{
			get
			{
				return m_pShopItem;
			}
		}

		//-------------------------------------------------
		// メソッド
		//-------------------------------------------------

		/// <summary>
		/// 初期化。
		/// </summary>
		public ShopCommandItem( ShopItem item )
			: base( item.KeyName )
		{
			m_pShopItem = item;
			m_pItem = ItemManager.GetItem( item.KeyName );
			if ( m_pItem == null )
			{
				// Fallback search for a matching key name among the equipment. If neither lookup
				// finds one, PItem stays null and only the key name is logged.
				if ( EquipManager.m_vtItem.Any( i => i.Value.KeyName == item.KeyName ) )
				{
					m_pItem = EquipManager.m_vtItem.First( i => i.Value.KeyName == item.KeyName ).Value;
				}
				else
				{
					Debug.Log( item.KeyName );
				}
			}
		}
	}
}
