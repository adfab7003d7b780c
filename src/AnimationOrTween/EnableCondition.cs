namespace AnimationOrTween
{
	/// <summary>
	/// Tells the tween what to do when the widget gets enabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Unity stores enum fields by number, so keep these values fixed.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
