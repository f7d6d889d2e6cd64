/*
 * Exposes the bookmark values of a ComputedStyle as typed properties. Each getter calls
 * SetProperty with a bookmark PropertyType and that parser's Initial instance, then reads
 * TypedValue. Level and State return its Value member, while Target and Label return the typed
 * value itself.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkProperties : StyleNodeBase
{
    internal BookmarkProperties(ComputedStyle style)
        : base(style)
    {
    }

    public FontSizeAdjustValue Level
    {
        get
        {
            return SetProperty<BookmarkLevelParser>(PropertyType.BookmarkLevel, BookmarkLevelParser.Initial).TypedValue().Value;
        }
    }

    public BookmarkState State
    {
        get
        {
            return SetProperty<BookmarkStateParser>(PropertyType.BookmarkState, BookmarkStateParser.Initial).TypedValue().Value;
        }
    }

    public BackgroundImageValue Target
    {
        get
        {
            return SetProperty<BookmarkTargetParser>(PropertyType.BookmarkTarget, BookmarkTargetParser.Initial).TypedValue();
        }
    }

    public TextLabel Label
    {
        get
        {
            return SetProperty<BookmarkLabelParser>(PropertyType.BookmarkLabel, BookmarkLabelParser.Initial).TypedValue();
        }
    }
}
