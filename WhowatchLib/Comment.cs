/*
 * JSON model of one comment. Several values are read into private fields through JsonProperty and
 * exposed read-only. The comment type is kept as its raw string and converted to a CommentType on
 * each read.
 */
using Newtonsoft.Json;

namespace WhowatchLib
{
	public class Comment
	{
		//
		// プロパティ
		//
		public long id { get; set; }
		public User user { get; set; }

		[JsonProperty("comment_type")]
		private string _comment_type;
		/// <summary>
		/// コメントを投稿した時の視聴者の状態
		/// </summary>
		public CommentType CommentType
		{
			// Unknown type strings map to CommentType.None; the setter stores the registered name,
			// so reading back returns the same instance.
			get => CommentType.FromString(_comment_type);
			set => _comment_type = value.ToString();
		}
		public string message { get; set; }
		public int follower_rank { get; set; }
		public bool anonymized { get; set; }

		[JsonProperty("ng_word_included")]
		private bool? _ng_word_included;
		/// <summary>
		/// NGワードが含まれたコメントかどうか（trueの場合はフォロワーにしか表示されないコメント）
		/// </summary>
		public bool? NgWordIncluded => _ng_word_included;

		/// <summary>
		/// コメントした時間
		/// </summary>
		public long posted_at { get; set; }

		/// <summary>
		/// 投げ銭したタイミング再生時間
		/// </summary>
		public int? pickup_time { get; set; }
		public long? play_item_pattern_id { get; set; }


		/// <summary>
		/// These initializers are what callers see when the JSON omits the key, since the
		/// deserializer leaves absent fields as constructed.
		/// </summary>
		[JsonProperty("is_silent_comment")]
		private bool _is_silent_comment = false;
		/// <summary>
		/// 匿名視聴です
		/// </summary>
		public bool IsSilentComment => _is_silent_comment;

		[JsonProperty("reply")]
		private string _reply = "";
		public string Reply => _reply;

		[JsonProperty("item_count")]
		private int? _item_count = null;
		public int? ItemCount => _item_count;
	}
}
