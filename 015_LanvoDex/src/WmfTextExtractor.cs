using System.Collections.Specialized;
using System.Drawing;

internal class WmfTextExtractor : MetafilePlayer2
{
    private const int CommentEscape = 15;

    private StringCollection texts;

    private WmfTextExtractor(byte[] data) : base(new MetafileImage(data)) { }

    internal static StringCollection ExtractText(byte[] data)
    {
        WmfTextExtractor extractor = new WmfTextExtractor(data);
        return extractor.CollectText();
    }

    private StringCollection CollectText()
    {
        this.texts = new StringCollection();
        this.TryCapture(new SizeF(), false);
        return this.texts;
    }

    protected override bool ProcessRecord()
    {
        if (this.GetRecords().aewz() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfEscape)
        {
            int escapeFunction = this.GetReader().ReadInt16();
            int byteCount = this.GetReader().ReadUInt16();
            if (escapeFunction == CommentEscape)
            {
                string text = System.Text.Encoding.ASCII.GetString(this.GetReader().ReadBytes(byteCount));
                if (text.Length > 0)
                    this.texts.Add(text.Substring(0, text.Length - 1));
            }
            return true;
        }
        if (this.GetRecords().aewz() != LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfExtTextOut)
        {
            return true;
        }
        this.GetReader().nby();
        int length = this.GetReader().ReadUInt16();
        int options = this.GetReader().ReadInt16();
        if (options != 0)
        {
            this.GetReader().nca();
        }
        if (length != 0)
        {
            this.texts.Add(System.Text.Encoding.ASCII.GetString(this.GetReader().ReadBytes(length)));
        }
        return true;
    }
}
