namespace WhowatchLib
{
	/// <example>
	/// ColorThemeオブジェクトの例
	/// {
	/// 	"id": 1,
	/// 	"name": "通常",
	/// 	"color": {
	/// 		"main": "#000000",
	/// 		"comment_item_cell": "#ff9900",
	/// 		"comment_line": "#ddcf9a",
	/// 		"comment_name": "#333333",
	/// 		"comment_cell": "#ffffff",
	/// 		"comment_owner_cell": "#eeeeee",
	/// 		"comment_text": "#333333"
	/// 	}
	/// }
	/// </example>
	public class ColorTheme
	{
		//
		// プロパティ
		//
		public int id { get; set; }
		/// <summary>
		/// The theme name, such as 通常, paired with its Color set.
		/// </summary>
		public string name { get; set; }
		public Color color { get; set; }
	}
}
