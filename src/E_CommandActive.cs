namespace Assets._PlayerScript
{
	/// <summary>
	/// CommandBox.IsActive の値（1 通常の選択、3 通常以外の選択）。
	/// </summary>
	public static class E_CommandActive
	{
		public const int E_CommandActive_Active = 1;
		public const int E_CommandActive_ActiveButNotNormal = 3;
	}
}
