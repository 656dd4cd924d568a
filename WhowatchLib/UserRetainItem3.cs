using System.Collections.Generic;

namespace WhowatchLib
{
	//
	// 投げ銭
	//
	/// <seealso cref="PlayItems3Result"/>
	public class Pattern3
	{
		//
		// プロパティ
		//
		/// <summary>
		/// プレイアイテム（投げ銭）のパターンID
		/// </summary>
		public long play_item_pattern_id { get; set; }

		/// <summary>
		/// プレイアイテム（投げ銭）の保有数
		/// </summary>
		public int item_quantity { get; set; }

		/// <summary>
		/// プレイアイテム（投げ銭）の名前
		/// </summary>
		public string name { get; set; }

		/// <summary>
		/// プレイアイテム（投げ銭）のイメージ画像。
		/// 用途はプレイアイテム毎に異なるのでここでは言及しない
		/// </summary>
		public string image_url { get; set; }

		/// <summary>
		/// プレイアイテム（投げ銭）の小サイズ。
		/// 用途はプレイアイテム毎に異なるのでここでは言及しない
		/// </summary>
		public string small_image_url { get; set; }

		/// <summary>
		/// コメントも送るかどうか
		/// </summary>
		public bool send_comment { get; set; }

		/// <summary>
		/// 匿名可かどうか
		/// </summary>
		public bool anonymous_post { get; set; }

		/// <summary>
		/// コメント必須かどうか
		/// </summary>
		public bool required_comment { get; set; }

		/// <summary>
		/// バースデー専用プレイアイテム（投げ銭）かどうか
		/// </summary>
		public bool birthday_use_only { get; set; }
		/// <summary>
		/// ユーザーがこの値を変更できるか否か
		/// </summary>
		public bool pattern_modifiable { get; set; }
		/// <summary>
		/// ユーザーが1回に送信可能なこの投げ銭の限界数
		/// </summary>
		public int pattern_limit { get; set; }
	}


	/// <example>
	/// user_retain_itemsオブジェクトの例
	/// [
	///  {
	///    "play_item_id": 84115344385220623,
	///    "play_item_payment_product_id": 84115344385220590,
	///    "count": 100,
	///    "patterns": [
	///		{
	///        "play_item_pattern_id": 84115344385220590,
	///        "item_quantity": 1,
	///        "name": "ビットきゅん 爆発付き",
	///        "image_url": "http://image.whowatch.tv/user_name/playitem_image/image-84115344385220623-small_image.png",
	///        "small_image_url": "http://image.whowatch.tv/user_name/playitem_image/image-84115344385220623-small_image.png",
	///        "send_comment": false,
	///        "anonymous_post": false,
	///        "required_comment": false,
	///        "birthday_use_only": false,
	///        "pattern_modifiable": false,
	///        "pattern_limit": 0
	///		},
	///      ],
	///    "is_enabled": true
	///  },
	/// ]
	/// </example>
	/// <seealso cref="PlayItems3Result"/>
	public class UserRetainItem3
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
		public List<Pattern3> patterns { get; set; }

		/// <summary>
		/// ＜何のフラグか不明＞
		/// </summary>
		public bool is_enabled { get; set; }
	}
	///<summary>
	/// Whowatch呼び出しにより戻される情報。play_itemsのクラスに相当
	///</summary>
	/// <seealso cref="RootObject"/>
	/// <seealso cref="Pattern3"/>
	/// <seealso cref="UserRetainItem3"/>
	/// <seealso cref="LiveSentItem3"/>
	public class PlayItems3Result
	{
		/// <summary>
		/// 投げ銭を用いている時に、ログインしているユーザーの保有数が格納される
		/// </summary>
		public List<UserRetainItem3> user_retain_items { get; set; }

		/// <summary>
		/// 人気の投げ銭一覧
		/// </summary>
		public List<LiveSentItem3> live_sent_items { get; set; }
	}

}
