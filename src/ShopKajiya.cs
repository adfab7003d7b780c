/*
 * Runs the skill-upgrade shop with the same layout as the carpenter, plus a skill-list state
 * between the menu and the confirm. MoveStart first levels up a finished upgrade. If a skill
 * upgrade is still in progress, it reports the days left and ends the shop. Otherwise it greets
 * the player and shows the menu. MoveItemChoice lists every skill and routes the pick to the
 * confirm, to Message4 or to a needed-materials line. The confirm starts the upgrade on the skill
 * that is still selected in m_tCommandBox.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
	/// <summary>
	/// 鍛冶屋（魔理沙の店）。
	/// </summary>
	public class ShopKajiya : ShopBase
	{
		//-------------------------------------------------
		// メンバ
		//-------------------------------------------------
		E_SHOPKAJIYA m_eShopKajiya;

		#region 初期化

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ShopKajiya()
		{
			m_tMessage = new MessageDisp( false );
		}

		/// <summary>
		/// 初期化。
		/// </summary>
		protected override void Initialize()
		{
			m_sTalkPersonName = "魔理沙";
		}

		#endregion

		#region 更新

		/// <summary>
		/// コマンド更新。
		/// </summary>
		protected override void UpdateCommand()
		{
			switch ( m_eShopKajiya )
			{
				case E_SHOPKAJIYA.E_START:
					MoveStart();
					break;
				case E_SHOPKAJIYA.E_NORMAL:
					MoveNormal();
					break;
				case E_SHOPKAJIYA.E_ITEM_CHOICE:
					MoveItemChoice();
					break;
				case E_SHOPKAJIYA.E_KAIZOU_CONFIRM:
					MoveKaizouConfirm();
					break;
			}
		}

		/// <summary>
		/// 開始更新。
		/// </summary>
		protected void MoveStart()
		{
			//スキルの改造が完了してたら
			if ( SkillManager.GetInstance().GetSkillList().Keys.Any( s => SkillManager.GetInstance().GetSkillList()[s].KaizouCompleted() ) )
			{
				// Uses the same predicate as the Any above, so a match exists. Only the first
				// finished skill in enumeration order is leveled on this visit.
				Skill skill = SkillManager.GetInstance().GetSkillList().First( s => SkillManager.GetInstance().GetSkillList()[s.Key].KaizouCompleted() ).Value;
				skill.LevelUp();
				// Replaces the message with a new one naming the skill.
				m_tMessage = new MessageDisp( skill.SkillName + "の改造終わってるぜ", false, false );
				m_eShopKajiya = E_SHOPKAJIYA.E_NORMAL;
				return;
			}

			//スキル改造中なら
			if ( SkillManager.GetInstance().GetSkillList().Keys.Any( s => SkillManager.GetInstance().GetSkillList()[s].KaizouLeftDays > 0 ) )
			{
				Skill skill = SkillManager.GetInstance().GetSkillList().First( s => SkillManager.GetInstance().GetSkillList()[s.Key].KaizouLeftDays > 0 ).Value;
				// Shows the skill name and its remaining days, for example "あと３日後" style text
				// built from KaizouLeftDays.
				m_tMessage = new MessageDisp( "まだ" + skill.SkillName + "改造中だぜ。あと" + CommonFunctions.ReplaceZenkakuNum2( skill.KaizouLeftDays.ToString() ) + "日後にきてくれ", false, false );
				// The shop ends here, so the menu is never offered while any skill has upgrade
				// days left.
				m_isEnd = true;
				return;
			}

			m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message0" ), 0 );

			m_eShopKajiya = E_SHOPKAJIYA.E_NORMAL;
		}

		/// <summary>
		/// 通常更新。
		/// </summary>
		protected void MoveNormal()
		{
			//メッセージが終了していないなら
			if ( m_tMessage != null && !m_tMessage.IsEnd() )
			{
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

				m_t1stBox = new CommandBox( c1 );
				m_t1stBox.PivotAlign = UIWidget.Pivot.Left;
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
						m_tMessage = new MessageDisp( SerihuManager.GetShopSerihu( GetPlaceName(), "話す" ), true, false );
						break;
					case "改造をする":
						m_eShopKajiya = E_SHOPKAJIYA.E_ITEM_CHOICE;
						break;
					case "帰る":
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
		/// 商品選択更新。
		/// </summary>
		protected void MoveItemChoice()
		{
			//コマンド作成
			if ( m_tCommandBox == null )
			{
				// Every skill from SkillManager is listed; eligibility is only checked when one is
				// picked.
				List<SkillCommandItem> skillList = new List<SkillCommandItem>();
				
				//各スキル
				foreach ( Skill skill in SkillManager.GetInstance().GetSkillList().Values )
				{
					skillList.Add( new SkillCommandItem( skill ) );
				}

				// SkillCommandBox takes a List<CommandItem>, so each entry is cast up.
				m_tCommandBox = new SkillCommandBox( skillList.Select( s => (CommandItem)s ).ToList() );

				// Message1 is queued only once, when the list is first built.
				m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message1" ), 0 );
			}

			//移動
			m_tCommandBox.Move();

			//決定
			if ( InputKey.IsButton0Down )
			{
				Global.GetInstance().AudioSound.PlayAsSE( "決定", true );

				//改造できるなら
				if ( ( (SkillCommandItem)( m_tCommandBox.GetSelectedItem() ) ).GetSkill().CanKaizou() )
				{
					// When CanKaizou passes, the flow moves to the confirm.
					m_eShopKajiya = E_SHOPKAJIYA.E_KAIZOU_CONFIRM;
				}
				//経験値では改造できないなら
				else if ( !( (SkillCommandItem)( m_tCommandBox.GetSelectedItem() ) ).GetSkill().IsExpEnough() )
				{
					// CanKaizou failed, so exp is tested separately; if exp is short the reply is
					// Message4, otherwise materials must be lacking.
					m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message4" ), 0 );
				}
				//素材が足りないなら
				else
				{
					// A new short message names the skill and the items its upgrade needs.
					m_tMessage = new MessageDisp( false );
					string str = ( (SkillCommandItem)( m_tCommandBox.GetSelectedItem() ) ).GetSkill().SkillName;
					str += "の改造には" + ( (SkillCommandItem)( m_tCommandBox.GetSelectedItem() ) ).GetSkill().NeededItemString() + "だぜ";
					m_tMessage.SetShortMessage( str );
				}
			}
			//キャンセル
			else if ( InputKey.IsButton1Down )
			{
				Global.GetInstance().AudioSound.PlayAsSE( "キャンセル2", true );
				// m_tCommandBox is kept, so reentering the list keeps the cursor on the same
				// skill.
				m_eShopKajiya = E_SHOPKAJIYA.E_NORMAL;
				m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message0" ), 0 );
			}
		}

		/// <summary>
		/// 改造確認更新。
		/// </summary>
		protected void MoveKaizouConfirm()
		{
			if ( m_tConfirm == null )
			{
				// Built once per confirm and cleared when it ends.
				m_tConfirm = new Confirm( "改造するよ。", "良い", "やっぱやめる", string.Empty );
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
					m_eShopKajiya = E_SHOPKAJIYA.E_NORMAL;
					m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message0" ), 0 );
				}
				else
				{
					// After Message7 is set, the upgrade starts on the skill still selected in
					// m_tCommandBox, and the shop ends.
					m_tMessage.SetScript( SerihuManager.GetShopSerihu( GetPlaceName(), "Message7" ), 0 );
					( (SkillCommandItem)( m_tCommandBox.GetSelectedItem() ) ).GetSkill().KaizouStart();
					m_isEnd = true;
				}
				m_tConfirm = null;
			}
		}

		#endregion

		#region 描画

		/// <summary>
		/// コンテンツ描画。
		/// </summary>
		protected override void DrawContent()
		{
			// The E_START state draws no content.
			switch ( m_eShopKajiya )
			{
				case E_SHOPKAJIYA.E_NORMAL:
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
				case E_SHOPKAJIYA.E_ITEM_CHOICE:
					if ( m_tCommandBox != null )
					{
						m_tCommandBox.Draw();
					}
					break;
				case E_SHOPKAJIYA.E_KAIZOU_CONFIRM:
					if ( m_tConfirm != null )
					{
						m_tConfirm.Draw();
					}
					break;
			}
		}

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

		#endregion

		#region ユーティリティ

		/// <summary>
		/// 場所の名前を取得。
		/// </summary>
		protected override string GetPlaceName()
		{
			// This name is the key for every shop-line lookup in this class.
			return "霧雨魔法店";
		}

		#endregion
	}
}
