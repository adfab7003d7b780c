/*
 * Internal stages of a shop flow, starting at E_START with value zero.
 */
namespace Assets._PlayerScript
{
	internal enum E_SHOPAYA
	{
		E_START = 0,
		E_NORMAL,
		E_OLDTALK_CHOICE,
		E_TALK_CONFIRM,
	}
}
