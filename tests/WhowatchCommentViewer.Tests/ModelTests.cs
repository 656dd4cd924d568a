using System.Linq;
using System.Threading.Tasks;
using WhowatchCommentViewer.Model;
using WhowatchLib;
using Xunit;

namespace WhowatchCommentViewer.Tests
{
    public class ModelTests
    {
        [Fact]
        public async Task DataProviderGivesCommentsAndItemNames()
        {
            // The loopback check fails early, before any request is made.
            Assert.StartsWith("http://127.0.0.1:", StubServer.Url);
            var provider = new DataProvider(new WhowatchServer());
            var result = await provider.GetComments("07800567", 0);
            // This picks the gift whose name is looked up below. Last throws if no comment carries
            // a pattern id.
            var gift = result.comments.Last(c => c.play_item_pattern_id.HasValue);
            Assert.Equal(5, result.comments.Count);
            Assert.Equal("花束", await provider.GetItemName(gift.play_item_pattern_id.Value));
        }
    }
}
