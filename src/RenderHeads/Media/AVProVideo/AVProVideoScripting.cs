/// <summary>
///     Scripting support for AVPro Video enums
/// </summary>
namespace RenderHeads.Media.AVProVideo
{
	/// <summary>
	///     Plus 1 API to select on Android
	/// </summary>
	public static class Android
	{
		/// <summary>
		/// Numbering starts at 1, so 0 is not a valid API.
		/// </summary>
		public enum VideoApi
		{
			MediaPlayer = 1,
			ExoPlayer = 2
		}
	}

	/// <summary>
	///     External library to use on WebGL
	/// </summary>
	public static class WebGL
	{
		public enum ExternalLibrary
		{
			/// <summary>
			/// None is 0, the value of an unset field.
			/// </summary>
			None = 0,
			DashJs = 1,
			HlsJs = 2,
			Custom = 3
		}
	}

	/// <summary>
	///     Error code for MediaPlayer component.
	/// </summary>
	public enum ErrorCode
	{
		/// <summary>No error</summary>
		None = 0,

		/// <summary>Failed to load the media</summary>
		LoadFailed = 100,

		/// <summary>Failed to decode the media</summary>
		DecodeFailed = 200,
	}

	/// <summary>
	/// Values are implicit (0, 1, 2), so reordering changes any stored value.
	/// </summary>
	public enum StereoEye
	{
		Both,
		Left,
		Right
	}

	/// <summary>
	/// CustomUV exists only here. AlphaPacking shares the other three numbers.
	/// </summary>
	public enum StereoPacking
	{
		None = 0,
		TopBottom = 1,
		LeftRight = 2,
		CustomUV = 3
	}

	public enum AlphaPacking
	{
		None = 0,
		TopBottom = 1,
		LeftRight = 2
	}

	public enum Orientation
	{
		Landscape = 0,
		LandscapeFlipped = 1,
		Portrait = 2,
		PortraitFlipped = 3
	}

	public enum FileFormat
	{
		Unknown = 0,
		HLS = 1,
		DASH = 2,
		SmoothStreaming = 3
	}

	/// <summary>
	/// Unknown is 0, so an unset mapping reads as Unknown.
	/// </summary>
	public enum VideoMapping
	{
		Unknown = 0,
		Normal = 1,
		EquiRectangular360 = 2,
		EquiRectangular180 = 3,
		CubeMap3x2 = 4
	}

	/// <summary>
	///     Properties for generic video playback interface
	/// </summary>
	public interface IMediaProducer
	{
		/// <summary>
		///     How many textures will be used in this producer.
		/// </summary>
		int GetTextureCount();

		/// <summary>
		///     Returns the current output video texture for the given index.
		/// </summary>
		UnityEngine.Texture GetTexture(int index = 0);

		/// <summary>
		///     Returns current texture frame count value for GetTexture().
		/// </summary>
		int GetTextureFrameCount();

		/// <summary>
		///     Can texture frame count be used to determine that new frame is rendered.
		/// </summary>
		bool SupportsTextureFrameCount();

		/// <summary>
		///     Returns calculated timestamp value for GetTexture().
		/// </summary>
		long GetTextureTimeStamp();

		bool RequiresVerticalFlip();

		UnityEngine.Matrix4x4 GetYpCbCrTransform();
	}
}
