/*
 * Equipment item built either from one row of the equipment data table or as a field-by-field copy
 * of another item; EquipManager keeps the originals and hands out copies.
 */
using UnityEngine;
using System;

namespace Assets._PlayerScript
{
	/// <summary>
	/// 装備アイテム
	/// </summary>
	[System.Serializable]
	public class EquipItem : ItemBase
	{
		public EquipItem(EquipItem copy)
		{
			this.m_sKeyName = copy.m_sKeyName;
			this.m_sDispName = copy.m_sDispName;
			m_dwCost = copy.m_dwCost;
			m_sKind = copy.m_sKind;
		}
		public EquipItem(DataContent data, int rowcnt)
		{
			// Key name and display name both come from the same column, so they are equal for
			// every loaded item.
			this.m_sKeyName = data.GetData(rowcnt, "アイテム名");
			this.m_sDispName = data.GetData(rowcnt, "アイテム名");
			m_dwCost = CommonFunctions.IntParse(data.GetData(rowcnt, "価格"));
			m_sKind = data.GetData(rowcnt, "種類");
		}

		/// <summary>
		/// 価格
		/// </summary>
		/// <value>The cost.</value>
		public int Cost
		{
			get{
				return this.m_dwCost;
			}
		}
		private int m_dwCost;

		#region「public」メソッド

		public override void DrawItemCard(string sKey, Rect rect, int cnt, bool isImageDisp)
		{
		}

		/// <summary>
		/// サポートカードカード表示
		/// </summary>
		/// <param name="rect">矩形</param>
		public override void DrawItemCard(string sKey, Rect rect, bool isImageDisp = true)
		{
		}

		#endregion

	}
}
