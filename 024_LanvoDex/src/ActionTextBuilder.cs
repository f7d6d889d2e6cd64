/*
 * Collects action strings into one text: each append writes the action through a format string
 * from PdfNamedAction.b, and Text returns everything appended so far.
 */
using System.Text;
using LanvoDex.Actions;

class ActionTextBuilder: IActionWriter
{
    StringBuilder buffer = new StringBuilder();

    public string Text
    {
        get { return buffer.ToString(); }
    }

    /// <summary>
    /// Both ready flags are constant true, so a caller checking them can always append.
    /// </summary>
    public bool IsReady
    {
        get { return true; }
    }
    
    public bool IsAlternateReady
    {
        get { return true; }
    }
    
    public void AppendAction(string action)
    {
        buffer.AppendFormat(PdfNamedAction.b("", 5), action);
    }
    
    public void AppendAlternateAction(string action)
    {
        buffer.AppendFormat(PdfNamedAction.b("", 10), action);
    }
}
