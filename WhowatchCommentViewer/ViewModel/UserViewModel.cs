using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Linq;

namespace WhowatchCommentViewer.ViewModel
{
    /// <summary>
    /// One user: icon, screen name, profile page, and the user's comments in this live.
    /// </summary>
    public class UserViewModel : ViewModelBase
    {
        public CommentViewModel User { get; }
        public string ProfileUrl => string.Format("https://whowatch.tv/#/profile/{0}", User.UserPath);
        public List<CommentViewModel> Comments { get; }

        public UserViewModel(CommentViewModel user, IEnumerable<CommentViewModel> comments)
        {
            User = user;
            Comments = comments.Where(c => c.UserId == user.UserId).ToList();
        }
    }
}
