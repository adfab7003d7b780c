/*
 * Wraps a YouseiHelp as a command item labelled with its name, and forwards both draw calls to it.
 */
using UnityEngine;

namespace Assets._PlayerScript
{
	/// <summary>
	/// お手伝いコマンド。
	/// </summary>
	public class YouseiCommandItem : CommandItem
	{
		YouseiHelp m_tYousei;

		public YouseiCommandItem(YouseiHelp yousei)
			: base(yousei.Name)
		{
			m_tYousei = yousei;
		}

		public YouseiHelp Yousei
		{
			get { return m_tYousei; }
		}

		public void DrawYouseiWork(Rect rect)
		{
			m_tYousei.DispWork(rect);
		}

		public void DrawYouseiItem(Rect rect)
		{
			m_tYousei.DispInfo(rect);
		}
	}
}
