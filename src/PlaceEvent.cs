/*
 * Runs a place scene as a per-frame state machine over three states: command choice, talk and end
 * confirm. Subclasses supply the background image, the talk person and the dialogue file name
 * through the abstract methods. Update and Draw both check the inherited event message first, and
 * while it is set they handle only that message. Each other UI object (command box, message,
 * confirm) is built the first time its state runs. The talk and confirm objects are set back to
 * null when they finish, so they are rebuilt on the next visit. IsEnd reports true once the player
 * answers はい to the leave prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._PlayerScript
{
	/// <summary>
	/// 場所イベント
	/// </summary>
	public abstract class PlaceEvent : ScriptEvent
	{
		#region メンバ

		/// <summary>
		/// 現在の状態。
		/// </summary>
		protected EPlaceEvent m_eState;

		/// <summary>
		/// 終了したかどうか。
		/// </summary>
		protected bool m_isEnd;

		/// <summary>
		/// メインコマンド。
		/// </summary>
		protected CommandBox m_tMainCommand;

		/// <summary>
		/// メッセージ。
		/// </summary>
		protected MessageDisp m_tMessageDisp;

		/// <summary>
		/// 確認。
		/// </summary>
		protected Confirm m_tConfirm;

		/// <summary>
		/// 背景画像。
		/// </summary>
		protected string m_sBackImage;

		#endregion

		#region 初期化

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		protected PlaceEvent()
		{
			// Every visit starts at the command menu.
			m_eState = EPlaceEvent.E_COMMAND_CHOICE;
			// Initialize is virtual and calls the abstract setters, so subclass overrides run here
			// before any subclass constructor body has run; they must not rely on fields that the
			// subclass constructor sets.
			Initialize();

			// Runs after Initialize, so it already sees the background and the talk person set.
			CheckEvent();
		}

		/// <summary>
		/// 初期化。
		/// </summary>
		protected virtual void Initialize()
		{
			SetBackImage();

			SetTalkPerson();

			// Adds one to the person's talk count each time this event is constructed; this relies
			// on SetTalkPerson having filled m_sTalkPersonName just before.
			PersonManager.GetPersonData( m_sTalkPersonName, true ).AddTalkNum();
		}

		#endregion

		#region 更新

		/// <summary>
		/// 更新処理。
		/// </summary>
		public override void Update()
		{
			//イベントメッセージ更新中なら
			if ( m_tEventMessage != null )
			{
				//移動
				m_tEventMessage.Move( true );

				//終了していたら
				if ( m_tEventMessage.IsEnd() )
				{
					//お知らせ終了
					m_tEventMessage = null;
				}

				// Returns even on the frame the message finishes, so the state machine resumes on
				// the next frame.
				return;
			}

			switch ( m_eState )
			{
				case EPlaceEvent.E_COMMAND_CHOICE:
					MoveCommandChoice();
					break;
				case EPlaceEvent.E_TALK:
					MoveTalk();
					break;
				case EPlaceEvent.E_END_CONFIRM:
					MoveEndConfirm();
					break;
			}
		}

		/// <summary>
		/// コマンド選択更新。
		/// </summary>
		protected virtual void MoveCommandChoice()
		{
			//コマンド作成
			if ( m_tMainCommand == null )
			{
				List<CommandItem> items = new List<CommandItem>();

				items.Add( new CommandItem( "話す" ) );
				items.Add( new CommandItem( "戻る" ) );

				// Built once and kept, so the cursor position survives trips to the talk and
				// confirm states.
				m_tMainCommand = new CommandBox( items, 1 );
				// Height gives 25 per item plus one extra row: with 2 items it is 25 * 3 = 75.
				m_tMainCommand.DispRect = new Rect( 100, Screen.height / 2 + 25, 75, 25 * ( items.Count + 1 ) );
			}

			//コマンド選択
			m_tMainCommand.Move();

			//決定
			if ( InputKey.IsButton0Down )
			{
				Global.GetInstance().AudioSound.PlayAsSE( "決定", true );

				// Matches on the display text, so any new command needs a case with exactly the
				// same string.
				switch ( m_tMainCommand.GetSelectedItem().CommandStr )
				{
					case "話す":
						m_eState = EPlaceEvent.E_TALK;
						break;
					case "戻る":
						m_eState = EPlaceEvent.E_END_CONFIRM;
						break;
				}
			}
			//キャンセル
			else if ( InputKey.IsButton1Down )
			{
				Global.GetInstance().AudioSound.PlayAsSE( "キャンセル2", true );

				// Cancel takes the same path as choosing 戻る.
				m_eState = EPlaceEvent.E_END_CONFIRM;
			}
		}

		/// <summary>
		/// 終了確認更新。
		/// </summary>
		protected virtual void MoveEndConfirm()
		{
			//終了確認を作る
			if ( m_tConfirm == null )
			{
				m_tConfirm = new Confirm( "出る？", new List<string>() { "はい", "いいえ" }, string.Empty );
				m_tConfirm.PivotAlign = UIWidget.Pivot.Left;

				// The confirm copies the main command box's rect and is 20 wider. It is only
				// reached from MoveCommandChoice, after m_tMainCommand exists.
				Rect rect = new Rect( m_tMainCommand.DispRect );
				rect.width += 20;
				m_tConfirm.SetRect( rect );
			}

			//終了確認を移動
			m_tConfirm.Move();

			//終了なら
			if ( m_tConfirm.IsEnd )
			{
				//はいなら
				if ( m_tConfirm.IsNo == 0 )
				{
					//終了
					m_isEnd = true;
				}
				//いいえ
				else
				{
					//コマンド選択に戻る
					m_eState = EPlaceEvent.E_COMMAND_CHOICE;
				}

				//終了確認廃棄
				m_tConfirm = null;
			}
		}

		#region 応答

		/// <summary>
		/// しゃべる更新。
		/// </summary>
		protected virtual void MoveTalk()
		{
			// The message is built on the first talk frame and reused until it ends.
			if ( m_tMessageDisp == null )
			{
				string serihuFile = GetSerihuFile();
				// Uses the dialogue script when a resource exists under "Scripts/"; otherwise it
				// falls back to a single generic line for the talk person.
				if ( Global.GetInstance().IsExistResource( "Scripts/" + serihuFile ) )
				{
					m_tMessageDisp = new MessageDisp( serihuFile, true, false );
				}
				else
				{
					//脚本がないなら幻想郷共通キャラ台詞
					string serihu = SerihuManager.GetJustHanyouCharaSerihu( m_sTalkPersonName );
					m_tMessageDisp = new MessageDisp( false );
					m_tMessageDisp.SetShortMessage( serihu );
				}
			}

			m_tMessageDisp.Move( true );
			if ( m_tMessageDisp.IsEnd() )
			{
				// Clearing the message means the next talk rebuilds it and plays from the start.
				m_tMessageDisp = null;
				m_eState = EPlaceEvent.E_COMMAND_CHOICE;
			}
		}

		#endregion

		#region ユーティリティ

		/// <summary>
		/// 共通応答のファイルを取得。
		/// </summary>
		protected abstract string GetSerihuFile();

		#endregion

		/// <summary>
		/// 背景画像を設定。
		/// </summary>
		protected abstract void SetBackImage();

		/// <summary>
		/// 話す人を設定。
		/// </summary>
		protected abstract void SetTalkPerson();

		#endregion

		#region 描画処理

		/// <summary>
		/// 背景描画。
		/// </summary>
		protected override void DrawBackground()
		{
			// With no background name set, nothing is drawn and the screen behind shows through.
			if ( !string.IsNullOrEmpty( m_sBackImage ) )
			{
				// The widget key is "script_back" plus the image name, so each image gets its own
				// key.
				NGUI2D.DrawUITextureAsBackground( "script_back"+m_sBackImage, m_sBackImage, true, 1.0f, -10, 0 );
			}
		}

		/// <summary>
		/// 画像描画。
		/// </summary>
		protected override void DrawPerson()
		{
			// DrawPerson draws nothing when there is no talk person or no data for that person.
			if ( !string.IsNullOrEmpty( m_sTalkPersonName ) )
			{
				PersonData personData = PersonManager.GetPersonData( m_sTalkPersonName, true );
				if ( personData != null )
				{
					personData.DrawTatieCenterImage( "script_back"+personData.KeyName, m_dwYKyori );
				}
			}
		}

		/// <summary>
		/// 描画処理。
		/// </summary>
		public override void Draw()
		{
			//メッセージ描画中なら
			if ( m_tEventMessage != null )
			{
				//イベントメッセージ描画
				m_tEventMessage.Draw();
				return;
			}

			// The background is drawn first so the widgets drawn after it appear over it.
			DrawBackground();
			switch ( m_eState )
			{
				case EPlaceEvent.E_COMMAND_CHOICE:
					if ( m_tMainCommand != null )
					{
						m_tMainCommand.Draw();
					}
					// The portrait shows during the menu and the confirm but not during talk,
					// which leaves the screen to the message.
					DrawPerson();
					break;

				case EPlaceEvent.E_TALK:
					if ( m_tMessageDisp != null )
					{
						m_tMessageDisp.Draw();
					}
					break;

				case EPlaceEvent.E_END_CONFIRM:
					//終了確認描画
					if ( m_tConfirm != null )
					{
						m_tConfirm.Draw();
					}
					DrawPerson();
					break;
			}
		}

		#endregion

		#region ユーティリティ

		/// <summary>
		/// 終了チェック。
		/// </summary>
		public override bool IsEnd()
		{
			// This becomes true only after はい in MoveEndConfirm.
			return m_isEnd;
		}

		#endregion
	}
}
