/*
 * Keeps the key bindings in two static arrays, one for the keyboard and one for the joystick,
 * shared by every instance and read through the K_ and J_ properties, and runs as a screen state
 * that rebinds them. Move has two modes: browsing, where the row moves and button 0 starts
 * waiting, and waiting, where the first pressed key the class accepts is written to the selected
 * row. Draw lists each row's name beside its current binding. KeyboardConfig reuses all of this by
 * swapping TargetKeys and IsTargetKey.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
	/// <summary>
	/// キー割り当て。InputKey が毎フレーム読む。
	/// オプションから開くとジョイパッドのキーコンフィグ画面になる（キーボードは KeyboardConfig）。
	/// </summary>
	public class KeyConfig : BaseState
	{
		// 決定, キャンセル, X, Y, L, R, メニュー の順。全インスタンスで共有する。
		protected static KeyCode[] m_vtKey = { KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.A, KeyCode.S, KeyCode.Space };
		protected static KeyCode[] m_vtJoy = { KeyCode.JoystickButton0, KeyCode.JoystickButton1, KeyCode.JoystickButton2, KeyCode.JoystickButton3, KeyCode.JoystickButton4, KeyCode.JoystickButton5, KeyCode.JoystickButton6 };
		static readonly string[] m_vtButtonName = { "決定", "キャンセル", "X", "Y", "L", "R", "メニュー" };

		/// <summary>
		/// Selected row, an index into both m_vtButtonName and TargetKeys.
		/// </summary>
		int m_dwRow;
		bool m_isWaitKey;

		public KeyCode K_Kettei { get { return m_vtKey[0]; } }
		public KeyCode K_Cancel { get { return m_vtKey[1]; } }
		public KeyCode K_X { get { return m_vtKey[2]; } }
		public KeyCode K_Y { get { return m_vtKey[3]; } }
		public KeyCode K_L { get { return m_vtKey[4]; } }
		public KeyCode K_R { get { return m_vtKey[5]; } }
		public KeyCode K_Space { get { return m_vtKey[6]; } }
		public KeyCode J_Kettei { get { return m_vtJoy[0]; } }
		public KeyCode J_Cancel { get { return m_vtJoy[1]; } }
		public KeyCode J_X { get { return m_vtJoy[2]; } }
		public KeyCode J_Y { get { return m_vtJoy[3]; } }
		public KeyCode J_L { get { return m_vtJoy[4]; } }
		public KeyCode J_R { get { return m_vtJoy[5]; } }
		public KeyCode J_Space { get { return m_vtJoy[6]; } }

		/// <summary>
		/// この画面で割り当てるキー。
		/// </summary>
		protected virtual KeyCode[] TargetKeys
		{
			get { return m_vtJoy; }
		}

		protected virtual bool IsTargetKey(KeyCode code)
		{
			return code >= KeyCode.JoystickButton0;
		}

		public override void Move()
		{
			if (m_isWaitKey)
			{
				// 押されたキーを割り当てる。他のボタンと重なったら入れ替える
				var keys = Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Where(k => IsTargetKey(k) && Input.GetKeyDown(k)).ToList();
				// When several accepted keys go down in the same frame, only the one with the
				// lowest KeyCode value is taken.
				if (keys.Count > 0)
				{
					// If the key is already on another row, that row takes the selected row's old
					// key, so no key is bound twice. Example: rows 0 and 1 hold Z and X; pressing
					// X on row 0 gives row 0 X and row 1 Z.
					int dwOld = Array.IndexOf(TargetKeys, keys[0]);
					if (dwOld >= 0)
					{
						TargetKeys[dwOld] = TargetKeys[m_dwRow];
					}
					// The array is static, so every instance sees the new binding at once.
					TargetKeys[m_dwRow] = keys[0];
					Global.GetInstance().AudioSound.PlayAsSE("決定");
					m_isWaitKey = false;
				}
			}
			else if (InputKey.IsButton1Down)
			{
				Global.GetInstance().AudioSound.PlayAsSE("キャンセル2");
				m_isEnd = true;
			}
			else
			{
				CommonFunctions.NumUpLoop(ref m_dwRow, m_vtButtonName.Length);
				if (InputKey.IsButton0Down)
				{
					m_isWaitKey = true;
				}
			}
		}

		public override void Draw()
		{
			NGUI2D.DrawUITextureAsBackground("環境設定back", "黒", true, 1f, -5);
			NGUI2D.DrawUILabel("キーコンフィグ", new Rect(Screen.width / 2 - 150, 20, 300, 50), "キーコンフィグ", true);
			for (int i = 0; i < m_vtButtonName.Length; i++)
			{
				Color color = (i == m_dwRow) ? Color.yellow : Color.white;
				Rect rect = new Rect(Screen.width / 2 - 200, 130 + i * 30, 400, 30);
				NGUI2D.DrawUILabel("keyconfig" + i, rect, m_vtButtonName[i], 24, color);
				// While waiting, the selected row shows a prompt in place of its key.
				string sKey = (i == m_dwRow && m_isWaitKey) ? "キーを押してください" : TargetKeys[i].ToString();
				NGUI2D.DrawUILabel("keyconfig_key" + i, rect, sKey, 24, color, UIWidget.Pivot.Right);
			}
		}
	}
}
