// Written from its callers (the WordML paragraph writer ParagraphFormatWriter.2): the frame's values by the keys
// the binary paragraph readers fill (ParagraphSprmReader, SprmParagraphReader, ParagraphSprmProcessor: sprmPDxaWidth 17, sprmPWHeightAbs
// 6 with its rule 7, sprmPDxaFromText 9, sprmPDyaFromText 16, sprmPWr 18, sprmPPc 11/12, sprmPDcs 20 (fdct) and 21 (lines)).
namespace WelriTec.Formatting
{
	public partial class FrameProperties
	{
		internal const int DropCapKey = 20;
		internal const int DropCapLinesKey = 21;

		internal short X
		{
			get { return (short)this[XKey]; }
		}

		internal short Y
		{
			get { return (short)this[YKey]; }
		}

		internal short Width
		{
			get { return (short)this[WidthKey]; }
		}

		internal short Height
		{
			get { return (short)this[HeightKey]; }
		}

		internal FrameSizeRule HeightRule
		{
			get { return (FrameSizeRule)this[HeightRuleKey]; }
		}

		internal HorizontalPosition XAlign
		{
			get { return (HorizontalPosition)this[HorizontalPositionKey]; }
		}

		internal VerticalPosition YAlign
		{
			get { return (VerticalPosition)this[VerticalPositionKey]; }
		}

		internal short HorizontalDistance
		{
			get { return (short)this[HorizontalDistanceKey]; }
		}

		internal short VerticalDistance
		{
			get { return (short)this[VerticalDistanceKey]; }
		}

		internal WelriTec.Documents.FrameHorzAnchor HorizontalAnchor
		{
			get { return (WelriTec.Documents.FrameHorzAnchor)this[HorizontalAnchorKey]; }
		}

		internal WelriTec.Documents.FrameVertAnchor VerticalAnchor
		{
			get { return (WelriTec.Documents.FrameVertAnchor)this[VerticalAnchorKey]; }
		}

		internal FrameTextWrap WrapType
		{
			get { return (FrameTextWrap)this[WrapTypeKey]; }
		}

		internal DropCapPosition DropCap
		{
			get { return (DropCapPosition)this[DropCapKey]; }
		}

		internal int DropCapLines
		{
			get { return System.Convert.ToInt32(this[DropCapLinesKey]); }
		}
	}
}
