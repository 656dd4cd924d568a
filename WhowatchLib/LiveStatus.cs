/*
 * String-backed live states: PUBLISHING, DELETED and FINISHED register themselves in Dict, and
 * FromString upper-cases input, returning None for anything else.
 */
using System.Collections.Generic;

namespace WhowatchLib
{
	/// <summary>
	/// ユーザーの配信活動状態はENUMを用いたscreen_nameで表されている。
	/// </summary>
	public sealed class LiveStatus
	{
		/// <summary>
		/// Declared ahead of the instances because static initializers run in order and each
		/// constructor adds to it.
		/// </summary>
		public static readonly Dictionary<string, LiveStatus> Dict
			= new Dictionary<string, LiveStatus>();

		public static readonly LiveStatus PUBLISHING = new LiveStatus("PUBLISHING");
		public static readonly LiveStatus DELETED = new LiveStatus("DELETED");
		public static readonly LiveStatus FINISHED = new LiveStatus("FINISHED");

		public static readonly LiveStatus None = new LiveStatus("undefined");

		private string _value;

		private LiveStatus(string type)
		{
			_value = type;
			Dict.Add(type, this);
		}

		public static LiveStatus FromString(string type)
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
