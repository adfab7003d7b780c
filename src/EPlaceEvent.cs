/*
 * Values naming the stages of a place event, from E_NO_PERSON to E_END_CONFIRM.
 */
namespace Assets._PlayerScript
{
	public enum EPlaceEvent
	{
		E_NO_PERSON = 0,
		E_COMMAND_CHOICE,
		E_TALK,
		E_SPECIAL,
		E_END_CONFIRM,
	}
}
