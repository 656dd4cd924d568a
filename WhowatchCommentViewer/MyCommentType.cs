using WhowatchLib;

namespace WhowatchCommentViewer
{
    /// <summary>
    /// Comment types of the viewer's own: INFO rows are its notices, such as connecting and the
    /// end of the live.
    /// </summary>
    public class MyCommentType : CommentType
    {
        public static readonly MyCommentType INFO = new MyCommentType("INFO");

        protected MyCommentType(string type) : base(type)
        {
        }
    }
}
