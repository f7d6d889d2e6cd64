/*
 * Writes a paragraph into the visitor's output. It visits the paragraph's children first, then
 * appends optional marker text. It then builds one property record of indents, spacing, line
 * spacing and alignment and registers it at the text position reached.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ParagraphFormatWriter
{
	public void WriteParagraphProperties(Paragraph2 format, DocumentVisitor bodyWriter)
	{
		// Children are visited before anything else, so their text comes before this paragraph's
		// property record, which is keyed to the text position reached afterwards.
		for(int i = 0; i < format.GetChildren().Count; i++)
		{
			IListenerRegistry child = (IListenerRegistry)format.GetChildren()[i];
			child.Accept(bodyWriter);
		}
		if(format.Visible)
		{
			bodyWriter.Source.Text().Append(bodyWriter.ActionName);
			bodyWriter.Source.Formats().Add(bodyWriter.Source.Text().GetPosition());
		}

		RecordList list = new RecordList();
		list.Tag = 0;
		list.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmPDxaLeft180, format.GetFirstLineIndent() != 0 ? (short)UnitConverter.PointsToTwipsRounded(format.GetFirstLineIndent()) : (short)0));
		list.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmPDxaRight, format.GetRightIndent() != 0 ? (short)UnitConverter.PointsToTwipsRounded(format.GetRightIndent()) : (short)0));
		// Unlike the other measurements, the left indent is kept only when above 1 point; a value
		// of 0.5 or a negative value is written as 0.
		list.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmPDxaLeft, format.GetLeftIndent() > 1 ? (short)UnitConverter.PointsToTwipsRounded(format.GetLeftIndent()) : (short)0));
		list.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmPDyaBefore, format.GetSpaceBefore() > 0 ? (short)UnitConverter.PointsToTwipsRounded(format.GetSpaceBefore()) : (short)0));

		int cLineSpace;
		// Spacing above 1 is stored as 0x10000 minus its converted value: if the conversion gives
		// 240, the entry holds 65296. Spacing of 1 or less is stored as converted, and a spacing
		// of exactly 0 is written as 0 by the check below.
		if(format.GetLineSpacing() > 1)
			cLineSpace = 0x10000 - (short)UnitConverter.PointsToTwipsRounded(format.GetLineSpacing());
		else
			cLineSpace = (short)UnitConverter.PointsToTwipsRounded(format.GetLineSpacing());

		list.Entries.Add(Sprm.CreateFromInt(SprmEnum.sprmPDyaLine, format.GetLineSpacing() != 0 ? (int)cLineSpace : (int)0));
		list.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmPDyaAfter, format.GetSpaceAfter() != 0 ? (short)UnitConverter.PointsToTwipsRounded(format.GetSpaceAfter()) : (short)0));
		list.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPRsid, new byte[] { 0x20, 0x4b, 0xdd, 0 }));
		// Any alignment other than Left, Center or Right keeps the default 0, the same code as
		// Left.
		byte cJc = 0;
		switch(format.GetAlignment())
		{
			case HorizontalAlignmentEnum.Left:
				cJc = 0;
				break;
			case HorizontalAlignmentEnum.Center:
				cJc = 1;
				break;
			case HorizontalAlignmentEnum.Right:
				cJc = 2;
				break;
		}
		list.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPJc, new byte[] { cJc }));
		// The size is recalculated after the last entry and before the list is handed to
		// Paragraphs().
		list.UpdateSize();
		bodyWriter.Source.Paragraphs().Add(list, bodyWriter.Source.Text().GetPosition());
	}
}
