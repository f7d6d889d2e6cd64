using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Collections.Specialized;
using LanvoDex;
using System.Drawing;

internal class WmfTextExtractor : WmfRecordPlayer
{
	private const int CommentEscape = 15;

	private StringCollection strings;

	private WmfTextExtractor(byte[] data) : base(new ByteReader(data))
	{
	}

	internal static StringCollection Extract(byte[] data)
	{
		WmfTextExtractor extractor = new WmfTextExtractor(data);
		return extractor.Run();
	}

	private StringCollection Run()
	{
		this.strings = new StringCollection();
		((ElementWriter)this).Play(default(SizeF), false);
		return this.strings;
	}

	protected override bool ProcessRecords()
	{
		if (base.CurrentRecord().RecordType() == GdiWmfRecordType.WmfEscape)
		{
			int function = base.Reader().ReadInt16();
			int byteCount = base.Reader().ReadUInt16();
			if (function == CommentEscape)
			{
				string text = System.Text.Encoding.ASCII.GetString(base.Reader().ReadBytes(byteCount));
				if (text.Length > 0)
				{
					this.strings.Add(text.Substring(0, text.Length - 1));
				}
			}
		}
		else if (base.CurrentRecord().RecordType() == GdiWmfRecordType.WmfExtTextOut)
		{
			base.Reader().SkipPoint();
			int length = base.Reader().ReadUInt16();
			int options = base.Reader().ReadInt16();
			if (options != 0)
			{
				base.Reader().SkipRectangle();
			}
			if (length != 0)
			{
				this.strings.Add(System.Text.Encoding.ASCII.GetString(base.Reader().ReadBytes(length)));
			}
		}
		return true;
	}
}
