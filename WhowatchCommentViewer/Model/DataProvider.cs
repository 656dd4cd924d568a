/*
 * Passes the view models' requests for comments and item names to WhowatchLib's API and Tools,
 * with the IDataSource given at construction.
 */
using System.Net;
using System.Threading.Tasks;
using WhowatchLib;

namespace WhowatchCommentViewer.Model
{
    /// <summary>
    /// What the view models need from the service.
    /// </summary>
    public interface IDataProvider
    {
        Task<RootObject> GetComments(string liveId, long lastUpdatedAt);
        Task<string> GetItemName(long id);
    }

    public class DataProvider : IDataProvider
    {
        private readonly IDataSource _dataSource;
        /// <summary>
        /// One container per DataProvider, passed to every GetComments call it makes, so those
        /// calls share their cookies.
        /// </summary>
        private readonly CookieContainer _cookieContainer = new CookieContainer();

        public DataProvider(IDataSource dataSource)
        {
            _dataSource = dataSource;
        }

        public Task<RootObject> GetComments(string liveId, long lastUpdatedAt)
        {
            return API.GetComments(_dataSource, liveId, lastUpdatedAt, _cookieContainer);
        }

        public Task<string> GetItemName(long id)
        {
            return Tools.GetItemName(_dataSource, id);
        }
    }
}
