/*
 * Plain JSON model carrying an error code and message, both strings.
 */
namespace WhowatchLib
{

	public class ErrorInfo
	{
		//
		// プロパティ
		//
		public string error_code { get; set; }
		public string error_message { get; set; }
	}
}
