/*
 * Collects the bytes between a start marker and one of three end markers as ASCII text. It has no
 * children, so Locate visits each byte in turn and AdvancePosition appends it. NotifyOwner turns
 * the collected bytes into m_text just before the owner is told. Because Locate calls Reset right
 * after notifying, GetText returns that text only during the owner's OnNotify, unless SetText
 * stores a value later.
 */
using System.Text;
using LanvoDex.Actions;

internal class TextNode2 : SourcedNode, IByteWriter
{
    private string m_text;
    private StringBuilder m_bytes;

    public TextNode2(FontContext proxy, SourcedNode parent)
        : base(proxy, parent)
    {
        const int CS = 16;
        StartMarkers = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("\x0042", CS)) };
        EndMarkers = new byte[][]{
            Encoding.ASCII.GetBytes(PdfNamedAction.b("\x0042", CS)),
            Encoding.ASCII.GetBytes(PdfNamedAction.b("\x0042", CS)),
            Encoding.ASCII.GetBytes(PdfNamedAction.b("\x0042", CS))
        };
        SetChildren(new PatternNode[0]);
    }

    public string GetText()
    {
        return m_text;
    }

    public void SetText(string value)
    {
        m_text = value;
    }

    public override void Reset()
    {
        m_text = null;
        // A fresh buffer for each scan; Locate calls Reset first, so the buffer exists before
        // AdvancePosition runs.
        m_bytes = new StringBuilder();
        base.Reset();
    }

    protected override void AdvancePosition(int offset)
    {
        // Each visited byte becomes one character, and ASCII decoding turns bytes above 0x7F into
        // '?'. The byte at the start offset is appended before any end-marker check: bytes 'a','b'
        // followed by an end marker give "ab".
        m_bytes.Append(Encoding.ASCII.GetString(new byte[] { Data[offset] }));
        base.AdvancePosition(offset);
    }

    public override void OnNotify(object content)
    {
        base.OnNotify(content);
    }

    protected override void NotifyOwner()
    {
        m_text = m_bytes.ToString();
        base.NotifyOwner();
    }
}
