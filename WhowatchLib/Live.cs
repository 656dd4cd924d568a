using Newtonsoft.Json;

namespace WhowatchLib
{
	public class Live
	{
		//
		// プロパティ
		//
		public long id { get; set; }
		public string title { get; set; }
		/// <summary>
		/// 画面に表示されるテロップ
		/// </summary>
		public string telop { get; set; }
		/// <summary>
		/// 配信者
		/// </summary>
		public User user { get; set; }
		/// <summary>
		/// 配信開始時間（ミリ秒）
		/// </summary>
		public long started_at { get; set; }

		[JsonProperty("live_status")]
		private string _live_status;
		/// <summary>
		/// 配信の状態
		/// </summary>
		public LiveStatus LiveStatus => LiveStatus.FromString(_live_status);
	}
}
