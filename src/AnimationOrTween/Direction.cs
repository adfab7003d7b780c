namespace AnimationOrTween
{
	/// <summary>
	/// Tells the tween which direction to go.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are signed opposites, with Toggle at zero.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
