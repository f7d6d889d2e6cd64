/*
 * Holds nine text values on a ContainerNode: header, footer, title, note, caption, prefix, suffix,
 * separator and empty text. The constructor gives prefix and suffix a starting value, while the
 * other seven stay null until assigned. No property checks its value or depends on another, so
 * each setter only replaces its own field.
 */
using WelriTec;

internal class LabelSet : ContainerNode
{
    private string headerText;
    private string footerText;
    private string titleText;
    private string noteText;
    private string captionText;
    private string prefixText;
    private string suffixText;
    private string separatorText;
    private string emptyText;

    internal LabelSet()
    {
        // Prefix and suffix both come from one lookup with the same id, so they start equal.
        // Assigning one later leaves the other unchanged.
        int stringId = 6;
        prefixText = BookmarkStart.b("", stringId);
        suffixText = BookmarkStart.b("", stringId);
    }

    internal string HeaderText
    {
        get
        {
            return headerText;
        }
        set
        {
            headerText = value;
        }
    }

    internal string FooterText
    {
        get
        {
            return footerText;
        }
        set
        {
            footerText = value;
        }
    }

    internal string TitleText
    {
        get
        {
            return titleText;
        }
        set
        {
            titleText = value;
        }
    }

    internal string NoteText
    {
        get
        {
            return noteText;
        }
        set
        {
            noteText = value;
        }
    }

    internal string CaptionText
    {
        get
        {
            return captionText;
        }
        set
        {
            captionText = value;
        }
    }

    internal string PrefixText
    {
        get
        {
            return prefixText;
        }
        set
        {
            prefixText = value;
        }
    }

    internal string SuffixText
    {
        get
        {
            return suffixText;
        }
        set
        {
            suffixText = value;
        }
    }

    internal string SeparatorText
    {
        get
        {
            return separatorText;
        }
        set
        {
            separatorText = value;
        }
    }

    internal string EmptyText
    {
        get
        {
            return emptyText;
        }
        set
        {
            emptyText = value;
        }
    }
}
