using System.Collections.Generic;

namespace WhowatchLib
{
	//
	// 投げ銭
	//
	/// <example>
	/// patternsオブジェクトの例
	/// {
	/// 	"play_item_pattern_id": 1,
	/// 	"item_quantity": 1,
	/// 	"name": "パターン1",
	/// 	"image_url": "http://image.whowatch.tv/user_name/playitem_image/image-210618538804534096-large_image.png",
	/// 	"small_image_url": "http://image.whowatch.tv/user_name/playitem_image/image-210618538804534096-small_image.png",
	/// 	"send_comment": false,
	/// 	"anonymous_post": false,
	/// 	"required_comment": false,
	/// 	"birthday_use_only": false
	/// }
	/// </example>
	/// <seealso cref="https://api.whowatch.tv/lives/07800567/itempattern"/>
	/// <seealso cref="https://api.whowatch.tv/lives/07381400/playitems2?"/>
	/// <seealso cref="https://api.whowatch.tv/playitems"/>
	public class Pattern
	{
		//
		// プロパティ
		//
		public long play_item_pattern_id { get; set; }
		/// <summary>
		/// item_quantity is the number of items sent per use of this pattern.
		/// </summary>
		public int item_quantity { get; set; }
		public string name { get; set; }
		public string image_url { get; set; }
		public string small_image_url { get; set; }
		/// <summary>
		/// The four flags below control commenting, anonymity and birthday-only use for the
		/// pattern.
		/// </summary>
		public bool send_comment { get; set; }
		public bool anonymous_post { get; set; }
		public bool required_comment { get; set; }
		public bool birthday_use_only { get; set; }
	}


	/// <example>
	/// user_retain_itemsオブジェクトの例
	/// {
	/// 	"user_retain_items": [
	/// 		"play_item_id": 0,
	/// 		"play_item_payment_product_id": 0,
	/// 		"count": 0,
	/// 		"patterns": [
	///			{
	/// 				"play_item_pattern_id": 1,
	/// 				"item_quantity": 1,
	/// 				"name": "パターン1",
	///					"image_url": "http://image.whowatch.tv/user_name/playitem_image/image-210618538804534096-large_image.png",
	///					"small_image_url": "http://image.whowatch.tv/user_name/playitem_image/image-210618538804534096-small_image.png",
	/// 				"send_comment": false,
	/// 				"anonymous_post": false,
	/// 				"required_comment": false,
	///					"birthday_use_only": false
	///			},
	/// 	]
	/// 	"is_enabled": true
	/// }
	/// </example>
	/// <seealso cref="https://api.whowatch.tv/lives/07800567/playitems2?"/>
	public class UserRetainItem
	{
		/// <summary>
		/// 商品ID
		/// </summary>
		public long play_item_id { get; set; }

		/// <summary>
		/// 商品パターンID
		/// </summary>
		public long play_item_payment_product_id { get; set; }

		/// <summary>
		/// 保有数
		/// </summary>
		public int count { get; set; }

		/// <summary>
		/// 商品パターンのリスト
		/// </summary>
		public List<Pattern> patterns { get; set; }

		/// <summary>
		/// ＜何のフラグか不明＞
		/// </summary>
		public bool is_enabled { get; set; }

	}

	///<summary>
	/// Whowatch呼び出しにより戻される情報。play_itemsのクラスに相当
	///</summary>
	public class PlayItems2Result
	{
		/// <summary>
		/// 投げ銭を用いている時に、ログインしているユーザーの保有数が格納される
		/// </summary>
		public List<UserRetainItem> user_retain_items { get; set; }

		/// <summary>
		/// PlayItems3ResultにlIveSentItemsが分離される前は、ライブの投げ銭情報元がPlayItems2Resultだった。
		/// </summary>
		public List<LiveSentItem3> live_sent_items { get; set; }
	}
}
