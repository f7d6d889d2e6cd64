using System.Collections.Specialized;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class WmfTextExtractor : BoundsCalculator2
{
	private const int MfCommentEscape = 15;
	private StringCollection m_comments;

	private WmfTextExtractor(byte[] bytes) : base(new MetafileImage(bytes))
	{}

	internal static StringCollection Extract(byte[] bytes)
	{
		WmfTextExtractor recorder = new WmfTextExtractor(bytes);
		return recorder.Play();
	}

	private StringCollection Play()
	{
		m_comments = new StringCollection();
		TryLoad(SizeF.Empty, false);
		return m_comments;
	}

	protected override bool PlayNextRecord()
	{
		switch (GetRecordReader().RecordType())
		{
			case GdiWmfRecordType.WmfEscape:
			{
				int escapeFunction = GetReader().ReadInt16();
				int byteCount = GetReader().ReadUInt16();
				if (escapeFunction == MfCommentEscape)
				{
					string comment = Encoding.ASCII.GetString(GetReader().ReadBytes(byteCount));
					if (comment.Length > 0)
					{
						m_comments.Add(comment.Substring(0, comment.Length - 1));
					}
				}
				break;
			}
			case GdiWmfRecordType.WmfExtTextOut:
			{
				GetReader().ReadPointF(); // x, y
				int stringLength = GetReader().ReadUInt16(); // string size in bytes
				int options = GetReader().ReadInt16();
				if (options != 0)
				{
					GetReader().ReadRectangleLtrb(); // optional clipping and/or opaquing rectangle
				}
				if (stringLength != 0)
				{
					m_comments.Add(Encoding.ASCII.GetString(GetReader().ReadBytes(stringLength)));
				}
				break;
			}
			default:
				break;
		}

		return true;
	}
}
