/*
 * Holds header and footer strings. The two-argument constructor sets only _header and _footer and
 * leaves _headerFooter and _text null.
 */
#region Using directives
using System.Drawing.Text;
#endregion

internal class HeaderFooterEntry
{
    #region Fields

    internal string _header;
    internal string _footer;
    internal string[] _headerFooter;
    internal string _text;

    #endregion

    #region Constructor

    internal HeaderFooterEntry()
    {
    }

    internal HeaderFooterEntry(string header, string footer)
    {
        _header = header;
        _footer = footer;
    }
    #endregion
}
