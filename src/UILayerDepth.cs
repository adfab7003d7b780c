namespace Assets._PlayerScript
{
	/// <summary>
	/// 文字サイズの補正方法（NGUI2D.DrawUILabel の isScaleCheck）。
	/// </summary>
	public static class UILayerDepth
	{
		public const int POP = 2;
	}
}
