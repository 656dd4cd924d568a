namespace WhowatchLib
{

	/// <example>
	/// Categoryオブジェクトの例
	/// {
	/// 	"id": 1,
	/// 	"name": "ゲーム",	// 配信カテゴリー名
	/// 	"web_image_url": "https://whowatch.tv/image/category/web/game.png",
	/// 	"web_active_image_url": "https://whowatch.tv/image/category/web/game_on.png",
	/// 	"publish_count": 1,
	/// 	"is_default": false
	/// }
	/// </example>
	public class Category
	{
		//
		// プロパティ
		//
		public int id { get; set; }
		/// <summary>
		/// A display name for the category, for example ゲーム.
		/// </summary>
		public string name { get; set; }
		/// <summary>
		/// web_active_image_url is the variant shown when the category is selected.
		/// </summary>
		public string web_image_url { get; set; }
		public string web_active_image_url { get; set; }
		/// <summary>
		/// publish_count and is_default are copied from the JSON as they are.
		/// </summary>
		public int publish_count { get; set; }
		public bool is_default { get; set; }
	}
}
