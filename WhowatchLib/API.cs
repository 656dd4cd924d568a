/*
 * Wraps the service's REST endpoints as static async calls. Each method builds a URL from
 * ApiBaseUrl, sets Referer and Accept headers, and hands the request to an IDataSource. It then
 * turns the returned JSON text into a model through Tools.Deserialize. The data source decides how
 * the request is made: WhowatchServer reads the whole response body as a string, while Simulator
 * throws for every call. Cookie containers are passed straight through. Only GetComments adds
 * error handling of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using pelreria.MyCommon;

using Newtonsoft.Json;
using pelreria;
using pelreria.Net;

namespace WhowatchLib
{
	public static class API
	{
		public static string GetDefaultIconUrl => "https://whowatch.tv/image/commons/icon_prof_default.png";

		/// <summary>
		/// Every API URL starts here. The default is the environment variable WHOWATCH_API_URL when
		/// it is set, else the service's own host.
		/// </summary>
		public static string ApiBaseUrl { get; set; }
			= Environment.GetEnvironmentVariable("WHOWATCH_API_URL") ?? "https://api.whowatch.tv";

		/// <summary>
		/// user_path goes into the path as given, and polling=true is always appended; unlike the
		/// other GETs, null is passed for the request data.
		/// </summary>
		public static async Task<UserProfile> GetProfile(IDataSource dataSource, string user_path, CookieContainer cc)
		{
			var url = $"{ApiBaseUrl}/users/{user_path}/profile?polling=true";
			var headers = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("Referer", "https://whowatch.tv/"),
				new KeyValuePair<string, string>("Accept", "application/json"),
			};
			
			return Tools.Deserialize<UserProfile>(
				await dataSource.GetAsync(url, headers, null, cc)
			);
		}

		/// <summary>
		/// コメントの取得
		/// </summary>
		/// <param name="live_id">対象のライブID</param>
		/// <param name="last_updated_at">このミリ秒以降のコメントを取得する。UpdatedTimeMSプロパティに代入された値を用いる</param>
		/// <returns></returns>
		public static async Task<RootObject> GetComments(IDataSource dataSource, string live_id, long last_updated_at, CookieContainer cc)
		{
			var url = $"{ApiBaseUrl}/lives/{live_id}";
			var headers = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("Referer", "https://whowatch.tv/"),
				new KeyValuePair<string, string>("Accept", "application/json,*/*"),
			};
			var data = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("last_updated_at", last_updated_at.ToString()),
			};

			string text = string.Empty;
			// WebException is rethrown unchanged so callers keep the network status details. Any
			// other failure from the data source is wrapped in WhowatchException with an empty
			// message and the cause as InnerException. For example, Simulator.GetAsync throws
			// NotImplementedException at the call, which is caught here and surfaces as
			// WhowatchException.
			try
			{
				text = await dataSource.GetAsync(url, headers, data, cc);
			}
			catch (WebException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new WhowatchException("", ex);
			}

			// Parsing happens outside the try, so malformed JSON reaches the caller as the JSON
			// library's own exception, not as WhowatchException.
			var result = Tools.Deserialize<RootObject>(text);

			// A response whose live field is absent or null is reported as LiveIdNotFoundException
			// rather than returned.
			if (result.live == null)
			{
				throw new LiveIdNotFoundException();
			}

			return result;
		}

		public static async Task<PlayItems2Result> GetPlayItems2(IDataSource dataSource, string live_id)
		{
			var url = $"{ApiBaseUrl}/lives/{live_id}/playitems2";
			var headers = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("Referer", "https://whowatch.tv/"),
				new KeyValuePair<string, string>("Accept", "application/json"),
			};
			var data = new List<KeyValuePair<string, string>>
			{};
			
			// A null cookie container is passed here and in GetPlayItems3 and GetPlayItems, so
			// these lookups send no caller cookies.
			return Tools.Deserialize<PlayItems2Result>(
				await dataSource.GetAsync(url, headers, data, null)
			);
		}

		public static async Task<PlayItems3Result> GetPlayItems3(IDataSource dataSource, string live_id)
		{
			var url = $"{ApiBaseUrl}/lives/{live_id}/playitems3";
			var headers = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("Referer", "https://whowatch.tv/"),
				new KeyValuePair<string, string>("Accept", "application/json"),
			};
			var data = new List<KeyValuePair<string, string>>
			{};
			
			return Tools.Deserialize<PlayItems3Result>(
				await dataSource.GetAsync(url, headers, data, null)
			);
		}

		
		/// <summary>
		/// Fetches the whole item catalogue without a live id; Tools.GetItemName calls it once to
		/// build its cache from pattern id to name.
		/// </summary>
		public static async Task<playitem[]> GetPlayItems(IDataSource dataSource)
		{
			var url = $"{ApiBaseUrl}/playitems";
			var headers = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("Referer", "https://whowatch.tv/"),
				new KeyValuePair<string, string>("Accept", "application/json"),
			};
			var data = new List<KeyValuePair<string, string>>
			{};
			
			return Tools.Deserialize<playitem[]>(
				await dataSource.GetAsync(url, headers, data, null)
			);
		}

		public static async Task<Play> GetPlay(IDataSource dataSource, string live_id, CookieContainer cc)
		{
			// The referer query value is already percent-encoded in the literal, so it is sent as
			// written.
			var url = $"{ApiBaseUrl}/lives/{live_id}/play?referer=https:%2F%2Fwhowatch.tv%2F";
			var headers = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("Referer", "https://whowatch.tv/"),
				new KeyValuePair<string, string>("Accept", "application/json"),
			};
			var data = new List<KeyValuePair<string, string>>
			{};
			
			return Tools.Deserialize<Play>(
				await dataSource.GetAsync(url, headers, data, cc)
			);
		}

		public static async Task<Me> GetMe(IDataSource dataSource, CookieContainer cc)
		{
			var url = $"{ApiBaseUrl}/users/me";
			var headers = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("Referer", "https://whowatch.tv/"),
				new KeyValuePair<string, string>("Accept", "application/json"),
			};
			var data = new List<KeyValuePair<string, string>>
			{};

			return Tools.Deserialize<Me>(
				await dataSource.GetAsync(url, headers, data, cc)
			);
		}

		/// <summary>
		/// message is URL-encoded with HttpUtility.UrlEncode before it goes into the data list, so
		/// "a b" becomes "a+b". The reply is parsed as a RootObject like in GetComments, but
		/// without its live check or exception wrapping.
		/// </summary>
		public static async Task<RootObject> PostComment(IDataSource dataSource, string live_id, long last_updated_at, string comment, CookieContainer cc)
		{
			var url = $"{ApiBaseUrl}/lives/{live_id}/comments";
			var headers = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("Referer", "https://whowatch.tv/"),
				new KeyValuePair<string, string>("Accept", "application/json"),
				new KeyValuePair<string, string>("Origin", "https://whowatch.tv"),
			};
			var data = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("last_updated_at", last_updated_at.ToString()),
				new KeyValuePair<string, string>("message", HttpUtility.UrlEncode(comment)),
			};

			var result = await dataSource.PostAsync(url, headers, data, cc);

			return Tools.Deserialize<RootObject>(result);
		}

		/// <summary>
		/// Posts to the same URL that GetComments reads, with telop encoded the same way as
		/// PostComment's message; the reply is parsed as a Live.
		/// </summary>
		public static async Task<Live> PostTelop(IDataSource dataSource, string live_id, string comment, CookieContainer cc)
		{
			var url = $"{ApiBaseUrl}/lives/{live_id}";
			var headers = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("Referer", "https://whowatch.tv/"),
				new KeyValuePair<string, string>("Accept", "application/json"),
				new KeyValuePair<string, string>("Origin", "https://whowatch.tv"),
			};
			var data = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>("telop", HttpUtility.UrlEncode(comment)),
			};

			// ConfigureAwait(false) lets the parse run off the caller's synchronization context,
			// which the other methods resume on.
			return Tools.Deserialize<Live>(
				await dataSource.PostAsync(url, headers, data, cc).ConfigureAwait(false)
			);
		}
	}

	public class WhowatchServer : IDataSource
	{
		/// <summary>
		/// Awaits Http.GetAsync, reads the response stream behind its Value to the end and returns
		/// the text; disposing the StreamReader also closes that stream.
		/// </summary>
		internal override async Task<string> GetAsync(
			string url, List<KeyValuePair<string, string>> headers, List<KeyValuePair<string, string>> data, CookieContainer cc)
		{
			using (var sr = new StreamReader(
				(await Http.GetAsync(url, headers, data, cc)).Value.GetResponseStream()
			))
			{
				return sr.ReadToEnd();
			}
		}

		internal override async Task<string> PostAsync(
			string url, List<KeyValuePair<string, string>> headers, List<KeyValuePair<string, string>> data, CookieContainer cc)
		{
			using (var sr = new StreamReader(
				(await Http.PostAsync(url, headers, data, cc)).Value.GetResponseStream()
			))
			{
				return sr.ReadToEnd();
			}
		}
	}

	/// <summary>
	/// Neither member is async, so each throws NotImplementedException at the call itself rather
	/// than returning a faulted task.
	/// </summary>
	public class Simulator : IDataSource
	{
		internal override Task<string> GetAsync(
			string url, List<KeyValuePair<string, string>> headers, List<KeyValuePair<string, string>> data, CookieContainer cc)
		{
			throw new NotImplementedException();
		}

		internal override Task<string> PostAsync(
			string url, List<KeyValuePair<string, string>> headers, List<KeyValuePair<string, string>> data, CookieContainer cc)
		{
			throw new NotImplementedException();
		}
	}

	
	/// <summary>
	/// An abstract class despite its name; its members are internal, so code outside this assembly
	/// can choose a data source but cannot call it directly.
	/// </summary>
	public abstract class IDataSource
	{

		internal abstract Task<string> GetAsync(
			string url, List<KeyValuePair<string, string>> headers, List<KeyValuePair<string, string>> data, CookieContainer cc);
		internal abstract Task<string> PostAsync(
			string url, List<KeyValuePair<string, string>> headers, List<KeyValuePair<string, string>> data, CookieContainer cc);
	}
}
