/*
 * Kinds of work a helper can do, and YouseiHelp.GetEWork falls back to E_DAYOFF.
 */
namespace Assets._PlayerScript
{
	public enum EYouseiWork
	{
		E_WATER = 0,
		E_SHUUKAKU,
		E_SAIKUTSU,
		E_HOUSEWORK,
		E_DAYOFF,
	}
}
