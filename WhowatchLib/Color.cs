namespace WhowatchLib
{

	/// <example>
	/// Colorオブジェクトの例
	/// {
	/// 	"main": "#000000",
	/// 	"comment_item_cell": "#ff9900",
	/// 	"comment_line": "#ddcf9a",
	/// 	"comment_name": "#333333",
	/// 	"comment_cell": "#ffffff",
	/// 	"comment_owner_cell": "#eeeeee",
	/// 	"comment_text": "#333333"
	/// }
	/// </example>
	public class Color
	{
		//
		// プロパティ
		//
		public string main { get; set; }
		/// <summary>
		/// All colour values are hex strings such as "#ff9900". They are not parsed here.
		/// </summary>
		public string comment_item_cell { get; set; }
		public string comment_line { get; set; }
		public string comment_name { get; set; }
		public string comment_cell { get; set; }
		/// <summary>
		/// This is the cell colour used for comments by the owner.
		/// </summary>
		public string comment_owner_cell { get; set; }
		public string comment_text { get; set; }

	}
}
