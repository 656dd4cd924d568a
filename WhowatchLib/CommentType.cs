/*
 * Same self-registering string enumeration as ClientType, but unsealed with a protected
 * constructor, so a subclass can add values that join the shared Dict and become reachable through
 * FromString.
 */
using System.Collections.Generic;

namespace WhowatchLib
{
	public class CommentType
	{
		public static readonly Dictionary<string, CommentType> Dict
			= new Dictionary<string, CommentType>();

		public static readonly CommentType BY_COLLABORATION_GUEST = new CommentType("BY_COLLABORATION_GUEST");
		public static readonly CommentType BY_FOLLOWER = new CommentType("BY_FOLLOWER");
		public static readonly CommentType BY_OWNER = new CommentType("BY_OWNER");
		public static readonly CommentType BY_PLAYITEM = new CommentType("BY_PLAYITEM");
		public static readonly CommentType BY_PUBLIC = new CommentType("BY_PUBLIC");

		public static readonly CommentType None = new CommentType("undefined");

		private string _value;

		protected CommentType(string type)
		{
			_value = type;
			// Adding a name already in Dict throws ArgumentException, which during static setup
			// makes the whole type fail to initialize.
			Dict.Add(type, this);
		}

		/// <summary>
		/// Example: "by_owner" is upper-cased to "BY_OWNER" and returns BY_OWNER.
		/// </summary>
		public static CommentType FromString(string type)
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
