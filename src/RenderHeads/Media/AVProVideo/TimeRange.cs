namespace RenderHeads.Media.AVProVideo
{
	/// <summary>
	///     Time range for 'buffered' property of MediaPlayer.
	/// </summary>
	public struct TimeRange
	{
		/// <summary>Start time of range.</summary>
		public float startTime;

		/// <summary>Length of range.</summary>
		public float duration;
	}
}
