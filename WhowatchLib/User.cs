namespace WhowatchLib
{
	public class User
	{
		//
		// プロパティ
		//
		public long id { get; set; }
		/// <summary>
		/// 表示名
		/// </summary>
		public string name { get; set; }
		/// <summary>
		/// アカウント名
		/// </summary>
		public string account_name { get; set; }
		/// <summary>
		/// プロフィールページのパス
		/// </summary>
		public string user_path { get; set; }
		public string icon_url { get; set; }
	}

	/// <summary>
	/// API.GetProfileの結果
	/// </summary>
	public class UserProfile
	{
		public User user { get; set; }
	}

	/// <summary>
	/// API.GetMeの結果（ログインしているユーザー）
	/// </summary>
	public class Me
	{
		public User user { get; set; }
	}
}
