/*
 * Runs the carpenter's house-extension shop through UpdateCommand, which dispatches on
 * m_eShopDaiku. MoveStart picks an opening line from the save data's construction days and house
 * scale. It then either moves to the menu or ends the shop. MoveNormal plays any pending message
 * before it updates the menu. MoveKaizouConfirm checks eligibility and money, asks for
 * confirmation, and starts construction. The shared m_tMessage is queued through SetScript; Draw
 * shows it until it ends and only then draws the state's content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._PlayerScript
{
	/// <summary>
	/// 大工。
	/// </summary>
	public class ShopDaiku : ShopBase
	{
		//-------------------------------------------------
		// メンバ
		//-------------------------------------------------
		E_SHOPDAIKU m_eShopDaiku;

		#region 初期化

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ShopDaiku()
		{
			// The message exists from the start, so MoveStart's SetScript calls have an object to
			// fill.
			m_tMessage = new MessageDisp( false );
		}

		/// <summary>
		/// 初期化。
		/// </summary>
		protected override void Initialize()
		{
			// Initialize only names the talk person.
			m_sTalkPersonName = "ヤマメ";
		}

		#endregion

		#region 更新

		/// <summary>
		/// コマンド更新。
		/// </summary>
		protected override void UpdateCommand()
		{
			switch ( m_eShopDaiku )
			{
				case E_SHOPDAIKU.E_START:
					MoveStart();
					break;
				case E_SHOPDAIKU.E_NORMAL:
					MoveNormal();
					break;
				case E_SHOPDAIKU.E_KAIZOU_CONFIRM:
					MoveKaizouConfirm();
					break;
			}
		}

		/// <summary>
		/// 開始更新。
		/// </summary>
		protected void MoveStart()
		{
			//工事が終わっていたら
			if ( Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays == 0 )
			{
				// The 0 is left for the farm's event (60, 68 or 69), which applies the extension.
				//工事が終わったことを教える
				m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message9" ), 0 );

				// The zero-days check comes before the scale cap, so a finished job is reported
				// even at scale 3 or more.
				m_eShopDaiku = E_SHOPDAIKU.E_NORMAL;

				return;
			}

			// At scale 3 or above the shop plays Message5 and ends without showing the menu.
			if ( Global.GetInstance().m_Savedata.m_houseScale >= 3 )
			{
				m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message5" ), 0 );

				m_isEnd = true;

				return;
			}

			//工事中だったら
			if ( Global.GetInstance().m_Savedata.m_houseZouchikuLeftDays > 0 )
			{
				m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message2" ), 0 );

				m_eShopDaiku = E_SHOPDAIKU.E_NORMAL;

				return;
			}

			// This line is reached only when the days left are negative and the scale is below 3,
			// for example days -1 and scale 1.
			m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message0" ), 0 );

			m_eShopDaiku = E_SHOPDAIKU.E_NORMAL;
		}

		/// <summary>
		/// 通常更新。
		/// </summary>
		protected void MoveNormal()
		{
			//メッセージが終了していないなら
			if ( m_tMessage != null && !m_tMessage.IsEnd() )
			{
				// The menu does not take input while a message is playing; the message is set to
				// null once it finishes.
				m_tMessage.Move( true );

				if ( m_tMessage.IsEnd() )
				{
					m_tMessage = null;
				}

				return;
			}

			//コマンド作成
			if ( m_t1stBox == null )
			{
				List<CommandItem> c1 = new List<CommandItem>();

				//item
				c1.Add( new CommandItem( "説明を聞く" ) );
				c1.Add( new CommandItem( "改造をする" ) );
				c1.Add( new CommandItem( "帰る" ) );

				// Built once and kept while the shop is open.
				m_t1stBox = new CommandBox( c1 );
				m_t1stBox.PivotAlign = UIWidget.Pivot.Left;
				// Height is (3 items + 1) * 25 = 100.
				m_t1stBox.DispRect = new Rect( 100, 100, 200, ( c1.Count + 1 ) * 25 );
			}

			//移動
			m_t1stBox.Move();

			//決定
			if ( InputKey.IsButton0Down )
			{
				Global.GetInstance().AudioSound.PlayAsSE( "決定", true );

				string anser = m_t1stBox.GetSelectedItem().CommandStr;

				switch ( anser )
				{
					case "説明を聞く":
						// Replaces the message with the explanation script, which MoveNormal then
						// plays before the menu responds again.
						m_tMessage = new MessageDisp( SerihuManager.GetShopSerihu( GetPlaceName(), "話す" ), true, false );
						break;
					case "改造をする":
						m_eShopDaiku = E_SHOPDAIKU.E_KAIZOU_CONFIRM;
						break;
					case "帰る":
						// Sets the end flag and queues the farewell line in the same step.
						m_isEnd = true;
						m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message6" ), 0 );
						break;
				}
			}
			//キャンセル
			else if ( InputKey.IsButton1Down )
			{
				Global.GetInstance().AudioSound.PlayAsSE( "キャンセル2", true );

				m_isEnd = true;
				m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message6" ), 0 );
			}
		}

		/// <summary>
		/// 改造確認更新。
		/// </summary>
		protected void MoveKaizouConfirm()
		{
			//改築できないなら
			if ( !Global.GetInstance().m_Savedata.CanHouseScaleUpByYamame() )
			{
				// Eligibility is checked before money on every frame in this state. Failing it
				// returns to the menu with Message4.
				m_eShopDaiku = E_SHOPDAIKU.E_NORMAL;
				m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message4" ), 0 );
				return;
			}

			//お金が足りないなら
			int needMoney = Global.GetInstance().m_Savedata.GetEnoughMoneyForHouseScaleUp();
			if ( needMoney > Global.GetInstance().m_Savedata.Money )
			{
				// The "X" in the line is replaced by the required amount.
				m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message8" ).Replace( "X", needMoney.ToString() ), 0 );
				m_eShopDaiku = E_SHOPDAIKU.E_NORMAL;
				return;
			}

			//結局改築を選んだら
			if ( m_tConfirm == null )
			{
				// The cost and days are passed through CommonFunctions.ReplaceZenkakuNum2 before
				// being joined into the prompt. The confirm is built once, but the checks above
				// run again on every frame.
				string msg = "費用 " + CommonFunctions.ReplaceZenkakuNum2( Global.GetInstance().m_Savedata.GetEnoughMoneyForHouseScaleUp().ToString() ) +
					"と" + CommonFunctions.ReplaceZenkakuNum2( Global.GetInstance().m_Savedata.GetNeededDaysForHouseUp().ToString() ) + "日かかるよ";
				m_tConfirm = new Confirm( "改築するよ。" + msg, "良い", "やっぱやめる", string.Empty );

				m_tConfirm.PivotAlign = UIWidget.Pivot.Left;
			}

			//移動
			m_tConfirm.Move();

			//終了なら
			if ( m_tConfirm.IsEnd )
			{
				//いいえなら
				if ( m_tConfirm.IsNo == 1 )
				{
					// IsNo == 1 is the second option, やっぱやめる; choosing it returns to the menu with
					// the greeting.
					m_eShopDaiku = E_SHOPDAIKU.E_NORMAL;
					m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message0" ), 0 );
				}
				else
				{
					// Construction starts and the shop ends after Message7.
					Global.GetInstance().m_Savedata.StartHouseKaizou();
					m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message7" ), 0 );
					m_isEnd = true;
				}
				// Clearing the confirm means the next attempt builds a fresh prompt with current
				// figures.
				m_tConfirm = null;
			}
		}

		#endregion

		#region 描画

		/// <summary>
		/// 描画。
		/// </summary>
		public override void Draw()
		{
			DrawBackground();

			DrawPerson();

			CommonFunctions.DrawHavingMoney();

			// The state's content is drawn only when no message is in progress.
			if ( m_tMessage.IsEnd() )
			{
				DrawContent();
			}
			else
			{
				m_tMessage.Draw();
			}
		}

		/// <summary>
		/// コンテンツ描画。
		/// </summary>
		protected override void DrawContent()
		{
			// The E_START state draws no content.
			switch ( m_eShopDaiku )
			{
				case E_SHOPDAIKU.E_NORMAL:
					if ( m_tMessage != null && !m_tMessage.IsEnd() )
					{
						m_tMessage.Draw();
						return;
					}

					if ( m_t1stBox != null )
					{
						m_t1stBox.Draw();
					}
					break;
				case E_SHOPDAIKU.E_KAIZOU_CONFIRM:
					if ( m_tConfirm != null )
					{
						m_tConfirm.Draw();
					}
					break;
			}
		}

		#endregion

		#region ユーティリティ

		/// <summary>
		/// 場所の名前を取得。
		/// </summary>
		protected override string GetPlaceName()
		{
			// This name is the key for every SerihuManager.GetShopSerihu lookup in this class.
			return "地霊殿大工";
		}

		#endregion
	}
}
