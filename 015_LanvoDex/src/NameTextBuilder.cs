/*
 * Collects name text into one StringBuilder, with each Append call adding its argument through a
 * fixed format string. IsEnabled always reports true, and Text returns everything appended so far.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class NameTextBuilder : INameSetter {
    #region private fields

    private StringBuilder buffer = new StringBuilder();

    #endregion

    public String Text
    {
        get { return this.buffer.ToString(); }
    }

    public bool IsActive
    {
        get { return true; }
    }

    bool INameSetter.IsEnabled()
    {
        return IsActive;
    }

    public void AppendHeading(string str)
    {
        buffer.AppendFormat(PdfNamedAction.DecodeString("", 13), str);
    }

    public void AppendCaption(string other)
    {
        this.buffer.AppendFormat(PdfNamedAction.DecodeString("", 6), other);
    }
}
