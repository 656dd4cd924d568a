using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using pelreria.MyCommon;
using WhowatchLib;
using Xunit;

namespace WhowatchCommentViewer.Tests
{
    public class ApiTests
    {
        readonly WhowatchServer server = new WhowatchServer();
        /// <summary>
        /// Calls that need a signed-in user pass these cookies.
        /// </summary>
        readonly CookieContainer cc = StubServer.SignedIn();

        [Fact]
        public async Task GetCommentsReturnsLiveAndCommentsAndRejectsUnknownLive()
        {
            var result = await API.GetComments(server, "07800567", 0, cc);
            Assert.Equal("お昼の雑談", result.live.title);
            Assert.Equal(LiveStatus.PUBLISHING, result.live.LiveStatus);
            Assert.Equal("はるか", result.live.user.name);
            Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, result.comments.Select(c => c.id));
            Assert.Equal("みなみ", result.comments[0].user.name);
            Assert.Equal(1765000100000, result.updated_at);

            // Starting from the third comment's posted_at returns only ids 4 and 5, so the comment
            // at exactly that time is not repeated.
            var newer = await API.GetComments(server, "07800567", result.comments[2].posted_at, cc);
            Assert.Equal(new long[] { 4, 5 }, newer.comments.Select(c => c.id));

            await Assert.ThrowsAsync<LiveIdNotFoundException>(() => API.GetComments(server, "99999", 0, cc));
        }

        [Fact]
        public async Task PostedCommentIsStoredAsTypedAndComesBackInNextPoll()
        {
            // The space, &, %, +, ? and = all need escaping in a form body. Getting the text back
            // unchanged shows the encoding round-trips.
            const string text = "テスト コメント & 100% ok+?=";
            var before = await API.GetComments(server, "7381400", 0, cc);
            var posted = await API.PostComment(server, "7381400", before.updated_at, text, cc);
            Assert.Equal(text, Assert.Single(posted.comments).message);

            // Polling from the same updated_at must return only the comment just posted.
            var poll = await API.GetComments(server, "7381400", before.updated_at, cc);
            var comment = Assert.Single(poll.comments);
            Assert.Equal(text, comment.message);
            Assert.Equal("kitsune", comment.user.user_path);
            Assert.Equal(CommentType.BY_OWNER, comment.CommentType);
        }

        [Fact]
        public async Task PostTelopSetsTheTelop()
        {
            var live = await API.PostTelop(server, "1000001", "また来てね & さようなら", cc);
            Assert.Equal("また来てね & さようなら", live.telop);
            Assert.Equal(LiveStatus.FINISHED, live.LiveStatus);
            // A later poll must show the telop that was posted.
            Assert.Equal("また来てね & さようなら", (await API.GetComments(server, "1000001", 0, cc)).live.telop);
        }

        [Fact]
        public async Task PlayItemsCountTheLivesGifts()
        {
            var items2 = await API.GetPlayItems2(server, "07800567");
            var items3 = await API.GetPlayItems3(server, "07800567");
            Assert.Empty(items3.user_retain_items);
            foreach (var sent in new[] { items2.live_sent_items, items3.live_sent_items })
            {
                // Both endpoints must agree on the per-item counts for the live.
                Assert.Equal(new[] { "ハート:2", "花束:1" }, sent.Select(i => i.name + ":" + i.count));
            }

            // A signed-in user's retained items carry 17-digit ids, as in the API's example.
            var retained = JsonConvert.DeserializeObject<PlayItems3Result>(@"{""user_retain_items"": [{""play_item_id"": 84115344385220623,
                ""play_item_payment_product_id"": 84115344385220590, ""count"": 100,
                ""patterns"": [{""play_item_pattern_id"": 84115344385220590, ""item_quantity"": 1, ""name"": ""ビットきゅん""}]}]}").user_retain_items[0];
            // These values are above 2^53 (9007199254740992), where a double loses digits. Exact
            // equality shows they are read as long.
            Assert.Equal(84115344385220623, retained.play_item_id);
            Assert.Equal(84115344385220590, retained.play_item_payment_product_id);
            Assert.Equal(84115344385220590, retained.patterns[0].play_item_pattern_id);
        }

        [Fact]
        public async Task ItemNameComesFromTheCatalogue()
        {
            var catalogue = await API.GetPlayItems(server);
            // The catalogue mixes small ids with a 17-digit one, and lookups must work for both.
            Assert.Equal(new[] { 101, 102, 84115344385220590 }, catalogue.SelectMany(i => i.play_item_pattern).Select(p => p.id));
            Assert.Equal("ハート10個", await Tools.GetItemName(server, 102));
            Assert.Equal("花束", await Tools.GetItemName(server, 84115344385220590));
            // An id missing from the catalogue gives an empty string rather than an exception.
            Assert.Equal("", await Tools.GetItemName(server, 999));
        }

        [Fact]
        public async Task GetPlayGivesTheLivesStream()
        {
            var play = await API.GetPlay(server, "07800567", cc);
            // Contains holds whether or not the URL keeps the id's leading zero.
            Assert.Contains("7800567", play.hls_base_url);
            Assert.Equal("preset_480", Assert.Single(play.streams).name);
        }

        [Fact]
        public async Task GetMeNeedsSignInAndGetProfileFindsUser()
        {
            Assert.Equal("きつね", (await API.GetMe(server, cc)).user.name);
            // An empty container means no sign-in, which must surface as a 401.
            var ex = await Assert.ThrowsAsync<WebException>(() => API.GetMe(server, new CookieContainer()));
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)ex.Response).StatusCode);

            // Null cookies: looking up a profile needs no sign-in.
            var profile = await API.GetProfile(server, "minami", null);
            Assert.Equal("@minami", profile.user.account_name);
        }
    }

    public class LibraryRuleTests
    {
        /// <summary>
        /// The id may be bare, in a viewer URL with a query, in an API URL, or after other text.
        /// Leading zeros are kept.
        /// </summary>
        [Theory]
        [InlineData("07800567", "07800567")]
        [InlineData("https://whowatch.tv/viewer/07381400?x", "07381400")]
        [InlineData("https://api.whowatch.tv/lives/123", "123")]
        [InlineData("はるか https://whowatch.tv/archives/456", "456")]
        public void ExtractLiveIdFindsTheId(string input, string expected)
        {
            Assert.Equal(expected, Tools.ExtractLiveId(input));
        }

        [Theory]
        [InlineData("")]
        [InlineData("  ")]
        [InlineData("https://whowatch.tv/profile/abc")]
        public void ExtractLiveIdRejectsOtherText(string input)
        {
            // Blank text and URLs that are not lives throw rather than returning an empty id.
            Assert.Throws<InvalidLiveIdException>(() => Tools.ExtractLiveId(input));
        }

        [Fact]
        public void ExtractUrlListsUrlsInOrder()
        {
            Assert.Equal(new[] { "https://a.example/x?y=1&z=2", "http://b.example/" },
                Tools.ExtractUrl("見て https://a.example/x?y=1&z=2 と http://b.example/ です"));
            // Text without a URL gives an empty sequence, not null.
            Assert.Empty(Tools.ExtractUrl("URLなし"));
        }

        [Fact]
        public void FromStringIgnoresCaseAndGivesNoneForUnknown()
        {
            // Assert.Same shows FromString returns shared instances and ignores case. Unknown text
            // maps to None instead of throwing.
            Assert.Same(CommentType.BY_FOLLOWER, CommentType.FromString("by_follower"));
            Assert.Same(CommentType.None, CommentType.FromString("BY_NOBODY"));
            Assert.Same(ClientType.MOBILE, ClientType.FromString("Mobile"));
            Assert.Same(ClientType.None, ClientType.FromString("tv"));
            Assert.Same(LiveStatus.FINISHED, LiveStatus.FromString("finished"));
            Assert.Same(LiveStatus.None, LiveStatus.FromString("paused"));
        }

        [Fact]
        public void CommentReadsItsPrivateJsonFields()
        {
            var comment = JsonConvert.DeserializeObject<Comment>(
                "{\"comment_type\":\"by_playitem\",\"reply\":\"@a\",\"item_count\":3,\"is_silent_comment\":true,\"ng_word_included\":false}");
            Assert.Same(CommentType.BY_PLAYITEM, comment.CommentType);
            Assert.Equal("@a", comment.Reply);
            Assert.Equal(3, comment.ItemCount);
            Assert.True(comment.IsSilentComment);
            Assert.False(comment.NgWordIncluded);

            // With no fields, Reply defaults to "" while the nullable values stay null.
            var plain = JsonConvert.DeserializeObject<Comment>("{}");
            Assert.Equal("", plain.Reply);
            Assert.Null(plain.ItemCount);
            Assert.Null(plain.NgWordIncluded);
        }

        [Fact]
        public void ExceptionLoggerWritesEntryWithOrWithoutException()
        {
            // A fresh marker keeps entries already in log.txt from satisfying the assertions.
            var marker = Guid.NewGuid().ToString();
            // A null exception is accepted and still writes an entry.
            ExceptionLogger.Logging(LogLevel.Info, null, marker);
            ExceptionLogger.Logging(LogLevel.Error, new InvalidOperationException("boom"), marker + "2");
            var log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"));
            Assert.Contains("[Info] " + marker, log);
            Assert.Contains("[Error] " + marker + "2", log);
            Assert.Contains("boom", log);
        }
    }
}
