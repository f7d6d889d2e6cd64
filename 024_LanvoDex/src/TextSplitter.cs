/*
 * Holds a text string and splits it into segments: the whole text as one segment, preceded by a
 * blank segment when the text starts or ends with a space. Item requests through the element
 * interface always return an empty array.
 */
using System.Collections;

internal class TextSplitter : ElementBase
{
    private string text = "";

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            this.text = value;
        }
    }

    public TextSegment[] SplitIntoSegments()
    {
        ArrayList segments = new ArrayList();

        // The length check keeps the index reads in range, so an empty text yields one segment; "
        // a" or "a " yields two.
        if (text.Length > 0 && (text[0] == ' ' || text[text.Length - 1] == ' '))
        {
            TextSegment blank = new TextSegment("", "");
            blank.SetText("");
            segments.Add(blank);
        }

        segments.Add(new TextSegment("", text));
        return (TextSegment[])segments.ToArray(typeof(TextSegment));
    }

    public TextItem[] CreateEmptyItems()
    {
        return new TextItem[0];
    }

    TextItem[] ElementBase.GetItems()
    {
        return CreateEmptyItems();
    }
}
