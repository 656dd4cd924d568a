/*
 * Fixed set of string-backed client names: each constructor registers its instance in Dict, and
 * FromString upper-cases input and looks it up, falling back to None.
 */
using System.Collections.Generic;

namespace WhowatchLib
{
	/// <summary>
	/// コメントしたユーザーのクライアント名
	/// </summary>
	public sealed class ClientType
	{
		/// <summary>
		/// Must stay declared before the instances, because static initializers run in text order
		/// and every constructor adds to it.
		/// </summary>
		public static readonly Dictionary<string, ClientType> Dict
			= new Dictionary<string, ClientType>();

		public static readonly ClientType COLLABORATION = new ClientType("COLLABORATION");
		public static readonly ClientType FLASH_NELLYMOSER = new ClientType("FLASH_NELLYMOSER");
		public static readonly ClientType MOBILE = new ClientType("MOBILE");
		public static readonly ClientType THIRD_PARTY_APPLICATION = new ClientType("THIRD_PARTY_APPLICATION");

		public static readonly ClientType None = new ClientType("undefined");

		private string _value;

		private ClientType(string type)
		{
			_value = type;
			Dict.Add(type, this);
		}

		/// <summary>
		/// Example: "mobile" becomes "MOBILE" and returns MOBILE; "undefined" becomes "UNDEFINED",
		/// which is not a key, so it also yields None.
		/// </summary>
		public static ClientType FromString(string type)
		{
			var typeU = type.ToUpper();
			if (Dict.ContainsKey(typeU))
			{
				return Dict[typeU];
			}
			else
			{
				return None;
			}
		}

		public override string ToString() => _value;
	}
}
