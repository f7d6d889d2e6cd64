/*
 * Holds one string, which the value constructor and the Text setter both pass to StringHelper.nnn
 * before storing it.
 */
#pragma warning disable

internal class LabelText
{
    private string text;

    /// <summary>
    /// Leaves text null until Text is set.
    /// </summary>
    internal LabelText()
    {
    }

    internal LabelText(string value)
    {
        StringHelper.nnn(value, WelriTec.BookmarkStart.b("", 16));
        this.text = value;
    }

    internal string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            StringHelper.nnn(value, WelriTec.BookmarkStart.b("", 1));
            this.text = value;
        }
    }
}
