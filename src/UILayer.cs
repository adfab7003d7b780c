/*
 * Holds one panel number, Game.Inspector, equal to 0.
 */
namespace Assets._PlayerScript
{
	/// <summary>
	/// 描画するパネルの番号。
	/// </summary>
	public static class UILayer
	{
		public static class Game
		{
			public const int Inspector = 0;
		}
	}
}
