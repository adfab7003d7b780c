/*
 * A serializable set of movement modes, and spawned helpers use E_Help.
 */
using System;

namespace Assets._PlayerScript
{
	[Serializable]
	public enum ECharaMoveType
	{
		E_Main = 0,
		E_Kotei,
		E_Random,
		E_Kotei_Move,
		E_Help,
	}
}
