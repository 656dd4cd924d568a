using pelreria.MyCommon;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace WhowatchLib
{
	public static class Tools
	{
		static readonly object lockObj = new object();

		private static Dictionary<long, string> _itemNameDict;

		public static async Task<string> GetItemName(IDataSource dataSource, long play_item_pattern_id)
		{
			// The first callers may all fetch the catalogue. Only the first to take the lock
			// builds the cache.
			if (_itemNameDict == null)
			{
				playitem[] playitems = await API.GetPlayItems(dataSource);
				lock (lockObj)
				{
					// Checked again under the lock, so a dictionary built by another caller is
					// never rebuilt.
					if (_itemNameDict == null)
					{
						var patternNames = playitems.Select(item => item.play_item_pattern)
										.SelectMany(i => i)
										.Select(each => new KeyValuePair<long, string>(each.id, each.name));

						var itemNameDict = new Dictionary<long, string>();
						try
						{
							foreach (var each in patternNames)
							{
								// A repeated pattern id in the catalogue throws ArgumentException, and
								// then the cache stays partly filled.
								itemNameDict.Add(each.Key, each.Value);
							}
						}
						finally
						{
							// Published only after the loop, so a caller that skips the lock never
							// reads a dictionary that is still being filled.
							_itemNameDict = itemNameDict;
						}
					}
				}
			}

			// Read outside the lock. This is only sound because the dictionary is never changed
			// after it is published.
			if(_itemNameDict.ContainsKey(play_item_pattern_id))
			{
				return _itemNameDict[play_item_pattern_id];
			}
			// An unknown ID gives an empty string, not an exception.
			return string.Empty;
		}

		/// <summary>
		/// The http and https URLs in the text, in order; empty when there are none.
		/// </summary>
		public static List<string> ExtractUrl(string text)
		{
			return Regex.Matches(text, @"https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+")
				.Cast<Match>()
				.Select(m => m.Value)
				.ToList();
		}

		internal static T Deserialize<T>(string str)
		{
			return JsonConvert.DeserializeObject<T>(str);
		}

		/// <example>
		/// # 引数にはライブURL、またはライブIDが入る。
		/// # ライブURLが入っていた場合には検出を試みる。
		/// [スクリーンネーム] [ライブURL]
		/// [スクリーンネーム] [単純にライブID].
		/// </example>
		public static string ExtractLiveId(string liveUrl)
		{
			if (String.IsNullOrWhiteSpace(liveUrl))
			{
				throw new InvalidLiveIdException();
			}

			// Input made only of digits is taken as the ID itself. For example, "07800567" is
			// returned with its leading zero kept.
			if (Regex.IsMatch(liveUrl, @"^\d+$"))
			{
				return liveUrl;
			}
			else
			{
				const string REGEX_PAT =
					@"(?:viewer|lives|archives)/(?<live_id>\d+)";

				// Takes the first digits after viewer/, lives/ or archives/. For example,
				// ".../viewer/07381400?x" gives "07381400".
				var r = Regex.Match(liveUrl, REGEX_PAT);
				if (r.Success)
				{
					return r.Groups["live_id"].Value;
				}
				else
				{
					throw new InvalidLiveIdException();
				}
			}
		}
	}
}
