/*
 * Rebinds the keyboard array instead of the joystick one, accepting any key below JoystickButton0
 * except the four arrow keys.
 */
using UnityEngine;

namespace Assets._PlayerScript
{
	/// <summary>
	/// キーボードのキーコンフィグ画面。
	/// </summary>
	public class KeyboardConfig : KeyConfig
	{
		protected override KeyCode[] TargetKeys
		{
			get { return m_vtKey; }
		}

		protected override bool IsTargetKey(KeyCode code)
		{
			return code < KeyCode.JoystickButton0 && code != KeyCode.UpArrow && code != KeyCode.DownArrow && code != KeyCode.LeftArrow && code != KeyCode.RightArrow;
		}
	}
}
