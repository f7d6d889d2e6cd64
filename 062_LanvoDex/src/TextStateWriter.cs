/*
 * Builds PDF text-state operators as text, one per CRLF-terminated line, and returns the
 * accumulated string from GetContent.
 */
using System.Text;
using LanvoDex.G2D;
using LanvoDex.General;
using LanvoDex.General.Paper.Base;
using LanvoDex.CompressedStreamFactory;
using LanvoDex.Tag.Grouping;

internal class TextStateWriter : IOperatorWriter
{
    public string GetContent() { return this.builder.ToString(); }

    public bool IsReady() { return true; }

    bool IOperatorWriter.IsReady()
    {
        return this.IsReady();
    }

    public bool IsComplete() { return true; }

    /// <summary>
    /// The font is always selected at size 1; for example, F1 produces "F1 1 Tf".
    /// </summary>
    public void SetFont(string fontName)
    {
        this.builder.AppendFormat("{0} 1 Tf\r\n", fontName);
    }

    public void SetHorizontalScaling(string scale) { this.builder.AppendFormat("{0} Tz\r\n", scale); }

    private StringBuilder builder = new StringBuilder();

}
