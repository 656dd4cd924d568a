using System;
using System.Collections.Generic;

namespace WhowatchLib
{
	/// <summary>
	/// ライブ配信者が用いている投げ銭一覧
	/// </summary>
	/// <example>
	/// 例
	/// {
	///     "id": 84115026157065142,
	///     "name": "ピヨちゃん",
	///     "description": "僕達をたっぷり可愛がってね",
	///     "simple_description": "#00000001(自動表示)",
	///     "image_url": "http://image.whowatch.tv/user_name/playitem_image/image-84115026157065142-large_image.png",
	///     "small_image_url": "http://image.whowatch.tv/user_name/playitem_image/image-84115026157065142-small_image.png",
	///     "animation_url": "http://image.whowatch.tv/user_name/playitem_image/image-84115344368406774-animation.swf",
	///     "quantity": 1,
	///     "pickup_time": 3,
	///     "send_comment": true,
	///     "required_comment": false,
	///     "anonymous_post": false,
	///     "item_order": 0
	///  },
	/// </example>
	public class PlayItemPattern
	{
		//
		// プロパティ
		//
		public long id { get; set; }

		/// <summary>
		/// 投げ銭の名前（リスト表示したり、ハートを見せるときの名前にあたる）
		/// パターン1や、商品2、2.5swf、ピヨちゃんなど
		/// </summary>
		public string name { get; set; }

		/// <summary>
		/// 補足説明（説明が無いと空文字列）
		/// </summary>
		public string description { get; set; }
		/// <summary>
		/// simple_description is copied as it is. The sample holds an auto-display marker.
		/// </summary>
		public string simple_description { get; set; }
		/// <summary>
		/// 表示される画像
		/// </summary>
		public string image_url { get; set; }

		/// <summary>
		/// 小さい画像（スタンプ時にない場合が多い気がする…）
		/// </summary>
		public string small_image_url { get; set; }

		/// <summary>
		/// 爆発表示させた時にでる画像（Flashな投げ銭ならば）
		/// </summary>
		public string animation_url { get; set; }

		/// <summary>
		/// 数量デフォルト値?
		/// </summary>
		public int quantity { get; set; }

		/// <summary>
		/// 投稿と演出のタイミングのズレを防ぐための秒数。
		/// </summary>
		public int pickup_time { get; set; }

		/// <summary>
		/// 送る時にコメントも書く
		/// </summary>
		public bool send_comment { get; set; }

		/// <summary>
		/// コメントが必要です。
		/// </summary>
		public bool required_comment { get; set; }

		/// <summary>
		/// 匿名可
		/// </summary>
		public bool anonymous_post { get; set; }

		/// <summary>
		/// 表示順。
		/// </summary>
		public int item_order { get; set; }

		/// <summary>
		/// 爆発表示の秒数
		/// (ない場合があります)
		/// </summary>
		public int? animation_time { get; set; }
	}

	/// <summary>
	/// 投げ銭一覧
	/// </summary>
	public class playitem
	{
		//
		// プロパティ
		//
		public long id { get; set; }
		public string name { get; set; }
		public string description { get; set; }
		public double item_value { get; set; }
		/// <summary>
		/// Items in play_item_payment_product are left untyped, as Newtonsoft.Json objects.
		/// </summary>
		public List<Object> play_item_payment_product { get; set; }
		/// <summary>
		/// Each pattern's id and name feed the name cache in Tools.GetItemName.
		/// </summary>
		public List<PlayItemPattern> play_item_pattern { get; set; }
		public bool balloon { get; set; }
		public string image_url { get; set; }
		public string small_image_url { get; set; }
		public string simple_description { get; set; }
	}

}
