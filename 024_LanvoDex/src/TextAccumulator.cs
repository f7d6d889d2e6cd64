/*
 * Collects text in a StringBuilder, appending each piece through one of two format strings from
 * PdfNamedAction.b, and always reports itself active.
 */
using System.Text;
using LanvoDex.Actions;

internal class TextAccumulator : IToggle
{
    private StringBuilder builder = new StringBuilder();

    public string Text
    {
        get
        {
            // Builds a new string from the current contents on every read.
            return builder.ToString();
        }
    }

    public bool IsActive
    {
        get
        {
            return true;
        }
    }

    bool IToggle.ᜀ()
    {
        return IsActive;
    }

    public void AppendText(string text)
    {
        builder.AppendFormat(PdfNamedAction.b("", 17), text);
    }

    public void AppendNote(string text)
    {
        builder.AppendFormat(PdfNamedAction.b("", 14), text);
    }
}
