// Stand-in for the whowatch web API, which cannot be reached from here. An HttpListener on
// 127.0.0.1 serves the calls that WhowatchLib.API makes, working on state loaded from a JSON data
// file (users, the signed-in user, the play-item catalogue, lives with their comments). Any cookie
// counts as signed in.
// Start: mono WhowatchApi.exe PORT DATAFILE
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace WhowatchApi
{
    public class ApiServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly JObject _data;

        public static void Main(string[] args)
        {
            using (new ApiServer(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("Listening on http://127.0.0.1:{0}/", args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public ApiServer(int port, string dataFile)
        {
            _data = JObject.Parse(File.ReadAllText(dataFile));
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var response = context.Response;
                var status = HttpStatusCode.OK;
                JToken body;
                try
                {
                    body = Route(context.Request, ref status);
                }
                catch (Exception ex)
                {
                    status = HttpStatusCode.InternalServerError;
                    body = Error(ex.Message);
                }
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None));
                response.StatusCode = (int)status;
                response.ContentType = "application/json; charset=utf-8";
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
        }

        private JToken Route(HttpListenerRequest request, ref HttpStatusCode status)
        {
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            var post = request.HttpMethod == "POST";
            NameValueCollection form = request.QueryString;
            if (post)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                }
            }
            var signedIn = !string.IsNullOrEmpty(request.Headers["Cookie"]);
            var me = (string)_data["me"];

            if (path.Length == 1 && path[0] == "playitems")
            {
                return _data["playitems"];
            }
            if (path[0] == "users" && path.Length == 2 && path[1] == "me")
            {
                if (!signedIn)
                {
                    status = HttpStatusCode.Unauthorized;
                    return Error("not signed in");
                }
                return new JObject { ["user"] = User(me) };
            }
            if (path[0] == "users" && path.Length == 3 && path[2] == "profile")
            {
                var user = User(path[1]);
                if (user == null)
                {
                    status = HttpStatusCode.NotFound;
                    return Error("user not found");
                }
                return new JObject { ["user"] = user };
            }
            if (path[0] != "lives" || path.Length > 3)
            {
                status = HttpStatusCode.NotFound;
                return Error("no such resource");
            }

            long id;
            var live = long.TryParse(path[1], out id) ? _data["lives"].FirstOrDefault(l => (long)l["id"] == id) : null;
            if (live == null)
            {
                // The service answers an unknown live with 200 and an error body, without "live".
                return Error("live not found");
            }
            var action = path.Length == 3 ? path[2] : "";
            if (post && !signedIn)
            {
                status = HttpStatusCode.Unauthorized;
                return Error("not signed in");
            }
            if (post && action == "")
            {
                live["telop"] = form["telop"];
                return Live(live);
            }
            if (post && action == "comments")
            {
                var comments = (JArray)live["comments"];
                var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                comments.Add(new JObject
                {
                    ["id"] = comments.Select(c => (long)c["id"]).DefaultIfEmpty(0).Max() + 1,
                    ["user_path"] = me,
                    ["comment_type"] = (string)live["user_path"] == me ? "BY_OWNER" : "BY_PUBLIC",
                    ["message"] = form["message"],
                    // Kept above every earlier time, so a poll from the last updated_at sees it.
                    ["posted_at"] = Math.Max(now, UpdatedAt(live) + 1),
                });
            }
            if (action == "" || action == "comments")
            {
                var since = long.Parse(form["last_updated_at"] ?? "0");
                return new JObject
                {
                    ["live"] = Live(live),
                    ["comments"] = new JArray(live["comments"].Where(c => (long)c["posted_at"] > since).Select(Comment)),
                    ["deleted_comment_ids"] = new JArray(),
                    ["updated_at"] = Math.Max(since, UpdatedAt(live)),
                };
            }
            if (action == "playitems2" || action == "playitems3")
            {
                var sent = live["comments"]
                    .Where(c => c["play_item_pattern_id"] != null && c["play_item_pattern_id"].Type != JTokenType.Null)
                    .GroupBy(c => (long)c["play_item_pattern_id"])
                    .Select(g =>
                    {
                        var pattern = _data["playitems"].SelectMany(i => i["play_item_pattern"]).FirstOrDefault(p => (long)p["id"] == g.Key);
                        return new JObject
                        {
                            ["name"] = pattern?["name"],
                            ["image_url"] = pattern?["image_url"],
                            ["count"] = g.Count(),
                        };
                    });
                return new JObject { ["user_retain_items"] = new JArray(), ["live_sent_items"] = new JArray(sent) };
            }
            if (action == "play")
            {
                var stream = string.Format("{0}/stream/{1}", request.Url.GetLeftPart(UriPartial.Authority), id);
                return new JObject
                {
                    ["hls_url"] = stream + "/hls",
                    ["hls_base_url"] = stream + "/playlist.m3u8",
                    ["rtmp_base_url"] = string.Format("rtmp://{0}/live/{1}", request.Url.Host, id),
                    ["share_url"] = stream,
                    ["streams"] = new JArray(new JObject { ["name"] = "preset_480", ["label"] = "480p", ["audio_only"] = false }),
                };
            }
            status = HttpStatusCode.NotFound;
            return Error("no such resource");
        }

        private static long UpdatedAt(JToken live)
        {
            return live["comments"].Select(c => (long)c["posted_at"]).DefaultIfEmpty(0).Max();
        }

        private JToken User(string userPath)
        {
            return _data["users"].FirstOrDefault(u => (string)u["user_path"] == userPath);
        }

        private JObject Live(JToken live)
        {
            var result = (JObject)live.DeepClone();
            result.Remove("comments");
            result["user"] = User((string)result["user_path"]);
            return result;
        }

        private JObject Comment(JToken comment)
        {
            var result = (JObject)comment.DeepClone();
            result["user"] = User((string)result["user_path"]);
            return result;
        }

        private static JObject Error(string message)
        {
            return new JObject { ["error_code"] = "error", ["error_message"] = message };
        }
    }
}
