/*
 * Three stages of choosing a place: normal, confirm, then move.
 */
namespace Assets._PlayerScript
{
	public enum PlaceChoiceState
	{
		E_PlaceChoiceNormal = 0,
		E_PlaceChoiceConfirm,
		E_PlaceChoiceMove,
	}
}
