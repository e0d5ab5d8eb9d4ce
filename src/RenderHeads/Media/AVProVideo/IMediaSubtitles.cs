namespace RenderHeads.Media.AVProVideo
{
	/// <summary>
	///     Functions for subtitle support.
	/// </summary>
	public interface IMediaSubtitles
	{
		/// <summary>
		///     Attempt to load subtitles.
		/// </summary>
		bool LoadSubtitlesSRT(string data);

		int GetSubtitleIndex();

		/// <summary>
		///     Current subtitle text if is loaded.
		/// </summary>
		string GetSubtitleText();
	}
}
