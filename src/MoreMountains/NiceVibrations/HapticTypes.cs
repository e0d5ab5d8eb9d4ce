namespace MoreMountains.NiceVibrations
{
	/// <summary>
	///     Kinds of haptic feedback that can be played.
	/// </summary>
	public enum HapticTypes
	{
		/// <summary>
		/// Values are explicit, so integers stored or passed across stay fixed if members are
		/// reordered.
		/// </summary>
		Selection = 0,
		Success = 1,
		Warning = 2,
		Failure = 3,
		LightImpact = 4,
		MediumImpact = 5,
		HeavyImpact = 6,
		None = 7
	}
}
