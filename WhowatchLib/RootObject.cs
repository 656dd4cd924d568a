using System.Collections.Generic;

namespace WhowatchLib
{
	/// <example>
	/// Rootオブジェクトの例
	/// {
	///    "live":{
	///       （Liveオブジェクト）
	///    },
	///    "comments":[
	///       {
	///          （Commentオブジェクト）
	///       },
	///       {
	///          （Commentオブジェクト）
	///       }
	///    ],
	///    "deleted_comment_ids":[ ],
	///    "updated_at": 1501158558219
	/// }
	/// </example>
	public class RootObject
	{
		//
		// プロパティ
		//
		public Live live { get; set; }
		/// <summary>
		/// Holds only the comments newer than the last_updated_at that was sent.
		/// </summary>
		public List<Comment> comments { get; set; }
		/// <summary>
		/// IDs of comments removed since the last poll. Clients should drop these from their
		/// display.
		/// </summary>
		public List<long> deleted_comment_ids { get; set; }

		/// <summary>
		/// UnixTimeでなくミリ秒で表示している？
		/// </summary>
		public long updated_at { get; set; }

		/// <summary>
		/// 投げ銭の情報
		/// </summary>
		public List<LiveSentItem3> live_sent_items { get; set; }
	}
}
