/*
 * Chougou variant for free-form cooking from a list of picked ingredients. The target item is
 * looked up from that list. When its KnowhowLV is at least 3 and it is not "失敗作", it behaves like
 * base crafting. Otherwise it uses CookDone and shows the ingredient cards. The ingredients that
 * get consumed are the picked ones, not the item's recipe.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets._PlayerScript
{
	/// <summary>
	/// 調理処理
	/// </summary>
	public class Cook:Chougou
	{
		/// <summary>
		/// 調理材料
		/// </summary>
		private List<Item> m_zairyou;

		/// <summary>
		/// base(null) runs the overridden empty Init, so nothing touches the item before it is
		/// assigned here; the first message appears only after a later UpdateMessage call.
		/// </summary>
		public Cook (List<Item> zairyou):base(null)
		{
			m_zairyou = zairyou;

			m_chougouItem =ItemManager.GetItemFromItemList(zairyou);
		}

		protected override void Init ()
		{
		}

		/// <summary>
		/// Knowhow level 3 is the threshold for the recipe-style action. Below it, or for "失敗作",
		/// CookDone is used.
		/// </summary>
		protected override void SetRyouriAction ()
		{
			if(m_chougouItem.GetItemValue().KnowhowLV >= 3 && m_chougouItem.KeyName != "失敗作")
			{
				m_tChougouAction = new ChougouDone(m_chougouItem,GetSuccessRate());
			}
			else
			{
				m_tChougouAction = new CookDone(m_chougouItem,GetSuccessRate());
			}
		}

		protected override void UpdateItemInfo (Item item)
		{
			if(m_chougouItem.GetItemValue().KnowhowLV >= 3 && m_chougouItem.KeyName != "失敗作")
			{
				base.UpdateItemInfo (item);
			}
			else
			{
				// The materials state comes from the picked list instead of the recipe.
				m_isEnoughZairyo = true;			////必要な材料が集まったか。
				Rect rect = new Rect (Screen.width / 2-200, 50, 400, 30);
				NGUI2D.DrawUITexture ( "chougou1", rect, "panel", true, 0.8f, 0 );
				NGUI2D.DrawUILabel ( "chougou1_label", rect, "未知のお料理を作る",
				                     22, Color.white, UIWidget.Pivot.Center, true, 1, UILabel.Overflow.ResizeFreely );
			
			
				m_isEnoughZairyo = CommonFunctions.DrawChougouCards(m_zairyou, Screen.width / 2, 50 + 120, 1, true);
			}
		}

		/// <summary>
		/// The same line is shown in every state; the Confirm dialog and the success rate are not
		/// consulted.
		/// </summary>
		protected override void UpdateMessage()
		{
			string message =  "これで作ってみようかしら･･･";

			m_tMessage = new MessageDisp (true);
			m_tMessage.SetScript (message, 0);
		}


		protected override void AddItemToItemBox(bool isSuccess)
		{
			Item item;

			if (isSuccess == true)
			{
				item = m_chougouItem;
			} else
			{
				item = ItemManager.GetSanhai(m_chougouItem);
			}

			// Exactly one result is added, and one of each picked ingredient is removed.
			Global.GetInstance ().m_Savedata.AddItem (item.KeyName, 1, 100);

			foreach(Item zairyo in m_zairyou)
			{
				Global.GetInstance ().m_Savedata.RemoveItem (zairyo.KeyName, 1);
			}
		}
	}
}
