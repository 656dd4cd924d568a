using System.Collections.Generic;

using pelreria;

namespace WhowatchLib
{
	/// <summary>
	/// Holds the playback details returned by API.GetPlay.
	/// </summary>
	public class Play
	{
		//
		// プロパティ
		//

		/// <example>
		/// <seealso cref="https://whowatch.tv/action/v1/hls_bb/s69a2d133c383701352e5936659e59991"/>
		/// </example>
		public string hls_url { get; set; }

		/// <example>
		/// HTTP用
		/// <seealso cref="https://stream.whowatch.tv/s69a2d133c383701352e5936659e59991/playlist.m3u8"/>
		/// </example>
		public string hls_base_url { get; set; }

		/// <example>
		/// RTMP用
		/// <seealso cref="rtmp://stream.whowatch.tv/v1/s69a2d133c383701352e5936659e59991"/>
		/// </example>
		public string rtmp_base_url { get; set; }
		/// <summary>
		/// share_url is kept as returned and never used here.
		/// </summary>
		public string share_url { get; set; }

		/// <seealso cref="Stream"/>
		public List<Stream> streams { get; set; }
	}

	/// <summary>
	/// Describes one selectable quality level for the live stream.
	/// </summary>
	public class Stream
	{
		//
		// プロパティ
		//

		/// <example>
		/// 例： "preset_480"
		/// </example>
		public string name { get; set; }

		/// <example>
		/// 例： "480p, WideTV"
		/// </example>
		public string label { get; set; }

		/// <example>
		/// false: 音声付き動画
		/// true: 音声のみ
		/// </example>
		public bool audio_only { get; set; }
	}
}
