/*
 * Input keys as single-bit flags, so several can be combined in one mask.
 */
namespace Assets._PlayerScript
{
	public enum KEY
	{
		UP = 1,
		DOWN = 2,
		LEFT = 4,
		RIGHT = 8,
		BUTTON_0 = 16,
		BUTTON_1 = 32,
		BUTTON_2 = 64,
		BUTTON_3 = 128,
		BUTTON_L = 256,
		BUTTON_R = 512,
		BUTTON_SPACE = 1024,
	}
}
