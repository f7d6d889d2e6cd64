/*
 * Declares two event delegate types, each receiving the sender and its own event-args class.
 */
namespace WelriTec.Documents.Rendering
{
    public delegate void BookmarkLevelHandler(object sender, BookmarkLevelEventArgs e);

    public delegate void PageLayoutHandler(object sender, PageLayoutEventArgs e);
}
