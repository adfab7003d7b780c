/*
 * Internal stages of a shop flow: start, normal, item choice, then confirmation.
 */
namespace Assets._PlayerScript
{
	internal enum E_SHOPKAJIYA
	{
		E_START = 0,
		E_NORMAL,
		E_ITEM_CHOICE,
		E_KAIZOU_CONFIRM,
	}
}
