namespace RenderHeads.Media.AVProVideo
{
	/// <summary>
	///     Interface for any components that can update and render a video, e.g. MediaPlayer, or Preview.
	/// </summary>
	public interface IMediaPlayer
	{
		/// <summary>
		/// These names match Unity messages, so a MonoBehaviour implementing the interface also
		/// receives engine calls.
		/// </summary>
		void OnEnable();

		void Update();

		void Render();
	}
}
