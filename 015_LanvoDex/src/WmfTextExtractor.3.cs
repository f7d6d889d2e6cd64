using System.Collections.Specialized;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class WmfTextExtractor : WmfPlayerBase
{
	private const int CommentEscape = 15;

	private StringCollection strings;

	private WmfTextExtractor(byte[] data)
		: base(new GifInfoReader(data))
	{
	}

	internal static StringCollection ExtractText(byte[] data)
	{
		WmfTextExtractor extractor = new WmfTextExtractor(data);
		return extractor.CollectStrings();
	}

	private StringCollection CollectStrings()
	{
		strings = new StringCollection();
		((MetafileRendererBase)this).ReadPart(SizeF.Empty, false);
		return strings;
	}

	protected override bool ProcessRecords()
	{
		if (CurrentRecord().RecordType() == GdiWmfRecordType.WmfEscape)
		{
			int escapeFunction = Reader().ReadInt16();
			int byteCount = Reader().ReadUInt16();
			if (escapeFunction == CommentEscape)
			{
				string text = Encoding.ASCII.GetString(Reader().ReadBytes(byteCount));
				if (text.Length > 0)
					strings.Add(text.Substring(0, text.Length - 1));
			}
			return true;
		}
		if (CurrentRecord().RecordType() != GdiWmfRecordType.WmfExtTextOut)
		{
			return true;
		}
		Reader().ReadPointS();
		int length = Reader().ReadUInt16();
		int options = Reader().ReadInt16();
		if (options != 0)
		{
			Reader().ReadRectangleL();
		}
		if (length != 0)
		{
			strings.Add(Encoding.ASCII.GetString(Reader().ReadBytes(length)));
		}
		return true;
	}
}
