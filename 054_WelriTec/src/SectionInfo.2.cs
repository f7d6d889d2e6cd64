/*
 * Holds a caption's text, alternative text and the section it belongs to; each property only
 * stores and returns its field without checks.
 */
using WelriTec;

/// <summary>
/// Caption data bound to a section.
/// </summary>
internal class SectionInfo : CaptionInfo
{
    private Section section;
    private string text;
    private string altText;

    internal string Text
    {
        get { return text; }
        set { text = value; }
    }

    internal string AltText
    {
        get { return altText; }
        set { altText = value; }
    }

    internal Section Section
    {
        get { return section; }
        set { section = value; }
    }
}
