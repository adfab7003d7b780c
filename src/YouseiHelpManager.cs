/*
 * Lazily creates one shared instance, whose WorkRate returns 1 for every name and work type.
 */
namespace Assets._PlayerScript
{
	/// <summary>
	/// お手伝いの作業効率。
	/// </summary>
	public class YouseiHelpManager
	{
		static YouseiHelpManager m_instance;

		public static YouseiHelpManager GetInstance()
		{
			if (m_instance == null)
			{
				m_instance = new YouseiHelpManager();
			}
			return m_instance;
		}

		/// <summary>
		/// 作業の倍率（標準は1）。
		/// </summary>
		public float WorkRate(string name, EYouseiWork work)
		{
			return 1f;
		}
	}
}
