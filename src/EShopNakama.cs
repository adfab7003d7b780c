/*
 * Internal stages of a shop flow: choice, confirmation, place choice, end message.
 */
namespace Assets._PlayerScript
{
	internal enum EShopNakama
	{
		E_CHOICE_NAKAMA = 0,
		E_NAKAMA_CONFIRM,
		E_CHOICE_PLACE,
		E_END_MESSAGE,
	}
}
