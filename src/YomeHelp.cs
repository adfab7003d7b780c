/*
 * A YouseiHelp doing housework, with int.MaxValue passed as its third base argument.
 */
using System;

namespace Assets._PlayerScript
{
	/// <summary>
	/// スクリプトのYOMEで加わる、家で手伝い続けるお手伝い。
	/// </summary>
	[Serializable]
	public class YomeHelp : YouseiHelp
	{
		public YomeHelp(string sName)
			: base(sName, EYouseiWork.E_HOUSEWORK, int.MaxValue)
		{
		}
	}
}
