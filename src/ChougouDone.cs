/*
 * Shows a crafting result one frame at a time. Each Move call draws the message. At tick m_tame it
 * stops the two in-progress sounds and runs Success or Fail, and Fail swaps the item for
 * ItemManager's fallback. After that tick the item card is drawn until the message ends. CookDone
 * takes success from the item itself instead of a random roll.
 */
using UnityEngine;
using System.Xml.Serialization;
using Assets._PlayerScript;

namespace Assets._PlayerScript
{
	/// <summary>
	/// 料理したときクッキング
	/// </summary>
	public class CookDone : ChougouDone
	{
		/// <summary>
		/// The base constructor runs with a null item; the item, fallback, message and success flag
		/// are all set again here, so rate has no effect on the outcome.
		/// </summary>
		public CookDone(Item item, float rate)
			: base(null, rate)
		{
			m_target_item = item;
			m_falied_item = ItemManager.GetSanhai(m_target_item);
			m_tMessage = new MessageDisp(true);
			m_tMessage.SetScript("料理中･･･");
			// Success unless the item's display name equals the fixed failure name.
			m_is_success = m_target_item.DispName != "失敗作";
		}

		protected override void Fail()
		{
			Global.GetInstance().AudioSound.PlayAsSE("調合失敗", true);
			m_tMessage.SetScript("失敗してしまった");
			if (m_target_item.GetShortageKizaiNum() > 0)
			{
				m_tMessage.AppendScript("なにかキッチン道具があれば上手く作れたかも知れないわ");
			}
			m_target_item = m_falied_item;
		}
		
		protected override void Success()
		{
			Global.GetInstance().AudioSound.PlayAsSE("料理", true);
			m_target_item.GetItemValue().KnowhowLV = 3;

			m_tMessage.SetScript("やった、新しい料理が出来たわ！\r\n*SLP 30\r\n");
			if (m_target_item.GetShortageKizaiNum() > 0)
			{
				string kizaiStr = string.Empty;
				var lList = m_target_item.GetShortageKizaiList();
				// Joins the missing tools with the connector, e.g. A and B give A, connector, B.
				foreach (var item in lList)
				{
					if (!string.IsNullOrEmpty(kizaiStr))
					{
						kizaiStr += "と";
					}
					kizaiStr += item;
				}
				kizaiStr += "があればもっと楽に作れるわ";
				m_tMessage.AppendScript(kizaiStr);
			}
			m_tMessage.AppendScript(m_target_item.DispName + "を作れるようになりました");

		
		}
	}

	public class ChougouDone
	{
		/// <summary>
		/// Counts Move calls; m_endcnt2 counts calls after the message ended past tick m_tame.
		/// </summary>
		int m_endcnt;
		protected Item m_target_item;
		protected Item m_falied_item;
		protected bool m_is_success;
		protected MessageDisp m_tMessage;
		bool m_isEnd=false;
		protected int m_tame = 30;
		int m_endcnt2;
		
		public ChougouDone(Item target_item,float success_rate)
		{
			m_target_item = target_item;
			m_falied_item = ItemManager.GetSanhai(m_target_item);
			m_tMessage=new MessageDisp(true);
			m_tMessage.SetScript("料理中･･･");
			
			m_is_success=CommonFunctions.IsKakuritsu100(success_rate);
		}


		public bool IsSuccess()
		{
			return m_is_success;
		}
		
		public virtual void Move()
		{
			m_tMessage.Move(false);
			// The first tick replaces the constructor's message.
			if (m_endcnt == 0)
			{
				m_tMessage.SetScript("上手く作れるかしら");
			}
			if (m_endcnt == m_tame)
			{
				Global.GetInstance().AudioSound.StopSE("調合中");
				Global.GetInstance().AudioSound.StopSE("調合中2");
				
				if(m_is_success)
				{
					Success();
				}
				else
				{
					Fail();
				}
			}

			if(m_tMessage.IsEnd()&&m_endcnt>m_tame)
			{
				m_isEnd=true;
				m_endcnt2++;
			}
			else
			{
				m_tMessage.Draw();
				if(m_endcnt>m_tame)
				{
					m_target_item.DrawItemCard(new Rect(Screen.width/2-50, Screen.height/2-60,100, 120), true);
				}
			}
			m_endcnt++;
		}

		protected virtual void Fail()
		{
			Global.GetInstance().AudioSound.PlayAsSE("イベント", true);
			m_tMessage.SetScript("失敗してしまった");
			
			m_target_item = m_falied_item;
		}

		protected virtual void Success()
		{
			Global.GetInstance().AudioSound.PlayAsSE("料理", true);
			m_tMessage.SetScript("やった、上手く出来たわ！");
		}

		public bool IsEnd()
		{
			// Becomes true after 31 calls past the message's end.
			return m_endcnt2 > 30;
		}
	}
}
