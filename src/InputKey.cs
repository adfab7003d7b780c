/*
 * Polls keyboard and joystick once per frame into a bit mask of directions and buttons, plus
 * per-input counters of how many consecutive frames each has been held. InitKey must run before
 * Update, since Update reads key codes from the key config. Update computes raw booleans, SetInput
 * packs them into the mask, and then each counter resets to 0 or increments from the mask. The
 * plain properties report held state and the Down properties report only the first frame of a
 * press.
 */
using UnityEngine;

namespace Assets._PlayerScript
{
	public class InputKey
	{
		/// <summary>
		/// Bits: 0x1 up, 0x2 down, 0x4 left, 0x8 right, then 0x10 through 0x400 for buttons 0 to 3,
		/// L, R and Space.
		/// </summary>
		private static int m_dwInput = 0;

		/// <summary>
		/// キーコンフィグ
		/// </summary>
		private static KeyConfig m_keyConfig = null;

		public static int DwInput {
			get {
				return m_dwInput;
			}
		}
				
		/// <summary>
		/// 十字キーが押されているか
		/// </summary>
		public static bool IsJuujiKey {
			// True when any of the four direction bits is set.
			get {
				return (m_dwInput & 0x1)!= 0 ||
					   (m_dwInput & 0x2)!= 0 ||
					   (m_dwInput & 0x8)!= 0 ||
					   (m_dwInput & 0x4)!= 0;
			}
		}

		public static bool IsUp {
			get {
				return (m_dwInput & 0x1) != 0;
			}
		}
		
		public static bool IsDown {
			get {
				return (m_dwInput & 0x2) != 0;
			}
		}
		
		public static bool IsLeft {
			get {
				return (m_dwInput & 0x4) != 0;
			}
		}
		
		public static bool IsRight {
			get {
				return (m_dwInput & 0x8) != 0;
			}
		}
		
		public static bool IsButton0 {
			get {
				return (m_dwInput & 0x10) != 0;
			}
		}
		
		public static bool IsButton1 {
			get {
				return (m_dwInput & 0x20) != 0;
			}
		}
		
		public static bool IsButton2 {
			get {
				return (m_dwInput & 0x40) != 0;
			}
		}
		
		public static bool IsButton3 {
			get {
				return (m_dwInput & 0x80) != 0;
			}
		}
		
		public static bool IsButtonL {
			get {
				return (m_dwInput & 0x100) != 0;
			}
		}
		
		public static bool IsButtonR {
			get {
				return (m_dwInput & 0x200) != 0;
			}
		}
		
		public static bool IsButtonSpace {
			get {
				return (m_dwInput & 0x400) != 0;
			}
		}

		//-- 押された瞬間用
		private static int m_dwJoyCnt = 0;

		/// <summary>
		/// Each counter is 0 while its input is released and counts held frames otherwise; holding
		/// for three frames gives 1, 2, 3, so the matching Down property is true only on the first.
		/// </summary>
		private static int m_dwJoyUp = 0;
		private static int m_dwJoyDown = 0;
		private static int m_dwJoyLeft = 0;
		private static int m_dwJoyRight = 0;
		private static int m_dwButton0 = 0;
		private static int m_dwButton1 = 0;
		private static int m_dwButton2 = 0;
		private static int m_dwButton3 = 0;
		private static int m_dwButtonL = 0;
		private static int m_dwButtonR = 0;
		private static int m_dwButtonSpace = 0;
		
		public static bool IsUpDown {
			get {
				return m_dwJoyUp==1;
			}
		}
		
		public static bool IsDownDown {
			get {
				return m_dwJoyDown==1;
			}
		}
		
		public static bool IsLeftDown {
			get {
				return m_dwJoyLeft==1;
			}
		}
		
		public static bool IsRightDown {
			get {
				return m_dwJoyRight==1;
			}
		}
		
		public static bool IsButton0Down {
			get {
				return m_dwButton0==1;
			}
		}

		public static bool IsButton1Down {
			get {
				return m_dwButton1==1;
			}
		}

		public static bool IsButton2Down {
			get {
				return m_dwButton2==1;
			}
		}

		public static bool IsButton3Down {
			get {
				return m_dwButton3==1;
			}
		}
		
		public static bool IsButtonLDown {
			get {
				return m_dwButtonL==1;
			}
		}
		
		public static bool IsButtonRDown {
			get {
				return m_dwButtonR==1;
			}
		}
		
		public static bool IsButtonSpaceDown {
			get {
				return m_dwButtonSpace==1;
			}
		}
		
		public static void InitKey()
		{
			// Builds the key config that Update reads its key codes from.
			m_keyConfig = new KeyConfig ();
		}

		private static bool up, down, left, right, button0, button1, button2, button3, button4, button5, button6;

		/// <summary>
		/// キー入力を取得
		/// </summary>
		public static void Update()
		{
			// The mask is rebuilt from zero every frame, so it holds only inputs seen this frame.
			m_dwInput = 0;

			float vertVal = Input.GetAxis("Vertical");
			float horzVal = Input.GetAxis("Horizontal");

			// Keyboard keys count only while IsKeyboardDisable is 0; the axes and joystick buttons
			// count regardless. An axis value counts in the direction of its sign.
			up = 				((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey(KeyCode.UpArrow)) || 
			                    (vertVal != 0.0f && vertVal > 0.0f));

			down = 				((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (KeyCode.DownArrow)) ||
			                    (vertVal != 0.0f && vertVal < 0.0f));
			
			left = 				((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (KeyCode.LeftArrow)) ||
			                    (horzVal != 0.0f && horzVal < 0.0f));
			
			right = 			((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (KeyCode.RightArrow)) ||
			                    (horzVal != 0.0f && horzVal > 0.0f));
			
			// Keyboard and joystick codes come from the key config; a null config from skipping
			// InitKey makes this throw NullReferenceException.
			button0 = 			((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (m_keyConfig.K_Kettei)) ||
			                    Input.GetKey (m_keyConfig.J_Kettei));

			button1 = 			((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (m_keyConfig.K_Cancel)) ||
			                    Input.GetKey (m_keyConfig.J_Cancel));
			
			button2 = 			((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (m_keyConfig.K_X)) ||
			                    Input.GetKey (m_keyConfig.J_X));

			button3 =			((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (m_keyConfig.K_Y)) ||
			                    Input.GetKey (m_keyConfig.J_Y));

			button4 = 			((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (m_keyConfig.K_L)) ||
			                    Input.GetKey (m_keyConfig.J_L));
			
			button5 =			((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (m_keyConfig.K_R)) ||
			                    Input.GetKey (m_keyConfig.J_R));
			
			button6 =			((Global.setting3.IsKeyboardDisable == 0 && Input.GetKey (m_keyConfig.K_Space)) ||
			                    Input.GetKey (m_keyConfig.J_Space));
			
			SetInput ();
			
			// Counters are driven from the packed mask, not the raw booleans, so a direction
			// dropped by SetInput does not count as held; m_dwJoyCnt counts frames with any
			// direction held.
			if (IsJuujiKey == false) {
				m_dwJoyCnt = 0;
			}else{
				m_dwJoyCnt++;
			} 
			if (IsUp == false) {
				m_dwJoyUp = 0;
			}else{
				m_dwJoyUp++;
			} 
			if (IsDown == false) {
				m_dwJoyDown = 0;
			}else {
				m_dwJoyDown++;
			}
			if (IsLeft == false) {
				m_dwJoyLeft = 0;
			}else {
				m_dwJoyLeft++;
			}
			if (IsRight == false) {
				m_dwJoyRight = 0;
			}else {
				m_dwJoyRight++;
			}
			if (IsButton0 == false) { 
				m_dwButton0 = 0;
			}else {
				m_dwButton0++;
			}
			if (IsButton1 == false) {
				m_dwButton1 = 0;
			}else {
				m_dwButton1++;
			}
			if(IsButton2 == false) {
				m_dwButton2 = 0;
			}else {
				m_dwButton2++;
			}
			if(IsButton3 == false) {
				m_dwButton3 = 0;
			}else {
				m_dwButton3++;
			}
			if(IsButtonL == false) {
				m_dwButtonL = 0;
			}else {
				m_dwButtonL++;
			}
			if(IsButtonR == false) {
				m_dwButtonR = 0;
			}else {
				m_dwButtonR++;
			} 
			if(IsButtonSpace == false) {
				m_dwButtonSpace = 0;
			}else {
				m_dwButtonSpace++;
			}

		}

		protected static void SetInput()
		{
			// Up wins over down and left over right, so opposite directions are never both set;
			// with up and down held, only 0x1 is set.
			if(up == true)
			{
				m_dwInput |= 0x1;
			}else if(down == true)
			{
				m_dwInput |= 0x2;
			}
			
			if(left == true)
			{
				m_dwInput |= 0x4;
			}else if(right == true)
			{
				m_dwInput |= 0x8;
			}
			
			// Buttons are independent and can all be set together, for example button0 and button1
			// give 0x30.
			if(button0 == true)
			{
				m_dwInput |= 0x10;
			}
			
			if(button1 == true)
			{
				m_dwInput |= 0x20;
			}
			
			if(button2 == true)
			{
				m_dwInput |= 0x40;
			}
			
			if(button3 == true)
			{
				m_dwInput |= 0x80;
			}
			
			if(button4 == true)
			{
				m_dwInput |= 0x100;
			}
			
			if(button5 == true)
			{
				m_dwInput |= 0x200;
			}
			if(button6 == true)
			{
				m_dwInput |= 0x400;
			}			
		}

		/// <summary>
		///  デバックテキスト表示
		/// </summary>
		public static void DrawDebug()
		{
			//--情報確認用
			Rect rect = new Rect (0, 0, 100, 20);
			// UnityEngine.GUI calls only work inside OnGUI; labels stack down the screen 20 pixels
			// apart and show the raw flags, then the mask as a decimal number.
			UnityEngine.GUI.Label (rect, up.ToString());
			rect.y += 20;
			UnityEngine.GUI.Label (rect, left.ToString());
			rect.y += 20;
			UnityEngine.GUI.Label (rect, button0.ToString());
			rect.y += 20;
			UnityEngine.GUI.Label (rect, button1.ToString());
			rect.y += 20;
			UnityEngine.GUI.Label (rect, button2.ToString());
			rect.y += 20;
			UnityEngine.GUI.Label (rect, button3.ToString());
			rect.y += 20;
			UnityEngine.GUI.Label (rect, button4.ToString());
			rect.y += 20;
			UnityEngine.GUI.Label (rect, button5.ToString());
			rect.y += 20;
			UnityEngine.GUI.Label (rect, button6.ToString());
			rect.y += 20;
			UnityEngine.GUI.Label (rect, m_dwInput.ToString());
			rect.y += 20;
		}
	}
}
