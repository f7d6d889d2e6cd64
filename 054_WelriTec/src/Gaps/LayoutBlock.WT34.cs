// Names the cj/ck renderings (spr᪼, spr᪺) give the laid-out block (spr᪁, spr᪃ = LayoutBlock, WT34 S21): each forwards to the member the named twins (ParagraphLayouter.3/.7/.11/.17/.24/.25) use at the same place.
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Fields;

internal partial class LayoutBlock
{
	internal ChildItemList ᜈ() { return Children(); }

	internal void ᜁ(RectangleF value) { Bounds(value); }

	internal void ᜁ(float value) { AbsoluteOffset = value; }

	internal void ᜁ(bool value) { IsSplit = value; }

	internal void ᜄ(bool value) { IsContinued(value); }

	internal bool ᜡ() { return IsContinued(); }

	internal bool ᜰ() { return IsPlaced; }

	internal float ᜊ() { return AbsoluteOffset; }

	internal void ᜊ(bool value) { IsVisible = value; }

	internal void ᜎ(bool value) { IsPageBreak = value; }

	internal int ᜯ() { return NestingLevel; }

	internal void ᜂ(int value) { NestingLevel = value; }

	internal float ᜩ() { return LineSpacing; }

	internal void ᜅ(float value) { LineSpacing = value; }

	internal float ᜱ() { return Leading(); }

	internal List<RectangleF> ᜐ() { return Segments(); }

	internal float ᜍ() { return Ascent(); }

	internal float ᜥ() { return Descent; }

	internal LayoutBlock ᜃ() { return Parent(); }

	internal LayoutBlock ᜪ() { return PreviousSibling(); }

	internal bool ᜑ() { return IsMeasured; }

	internal FontMetrics ᜢ() { return Spacing; }

	internal void ᜦ() { RecalculateWidth(); }

	// spr᪁ (ck rendering) names.
	internal Field dor() { return SourceField(); }

	internal int dos() { return Ordinal; }

	internal bool doy() { return IsSplit; }

	internal WelriTec.Documents.TabJustification doz() { return TabAlignment; }

	internal bool dpa() { return IsPageBreak; }

	internal Spire.Layouting.HorizontalAlignment dpb() { return Alignment; }

	internal string dpc() { return Label; }

	internal RectangleF dpe() { return Bounds(); }

	internal RectangleF dpf() { return LayoutBounds(); }

	internal PageLayoutCalculator dpg() { return Section; }

	internal LayoutElement2 dph() { return Owner(); }

	internal LayoutBlock dpi() { return NextSibling(); }

	// spr᪃ (cj rendering) names; its source-field getter (the name dpi above) is called SourceField() at its call site.
	internal int dpj() { return Ordinal; }

	internal bool dpp() { return IsSplit; }

	internal WelriTec.Documents.TabJustification dpq() { return TabAlignment; }

	internal bool dpr() { return IsPageBreak; }

	internal Spire.Layouting.HorizontalAlignment dps() { return Alignment; }

	internal string dpt() { return Label; }

	internal RectangleF dpv() { return Bounds(); }

	internal RectangleF dpw() { return LayoutBounds(); }

	internal PageLayoutCalculator dpx() { return Section; }

	internal LayoutElement2 dpy() { return Owner(); }

	internal LayoutBlock dpz() { return NextSibling(); }
}
