/*
 * Four serializable facing values, UE, MIGI, SHITA and HIDARI, numbered from zero.
 */
using System;

namespace Assets._PlayerScript
{
	[Serializable]
	public enum E_Muki
	{
		UE = 0,
		MIGI,
		SHITA,
		HIDARI,
	}
}
