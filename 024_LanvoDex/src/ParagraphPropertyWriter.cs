/*
 * Turns a TextFormat into Word paragraph properties. Its child items are first visited as
 * CellElement objects, and plain-text formats then write the container's text and close the
 * running character format at the writer's new position. Point measurements from the format are
 * converted to twips and added as sprm entries to a new EntryGroup, with alignment mapped to a
 * one-byte code. The group is recalculated and stored in the paragraph formats at the current
 * writer position, so it follows whatever text was written above.
 */
using System;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ParagraphPropertyWriter
{
	public void WriteParagraphProperties(TextFormat format, ContentContainer container)
	{
		{
			int index = 0;
			while (index < format.ChildItems().Count) {
				CellElement cell = (CellElement)format.ChildItems()[index];
				cell.Accept(container);
				index++;
			}
		}

		if (format.IsPlainText) {
			container.GetContext().GetTextWriter().Write(container.GetText());
			container.GetContext().GetCharacterFormats().MarkEnd(container.GetContext().GetTextWriter().GetPosition());
		}

		EntryGroup group = new EntryGroup();
		group.Length(0x0);

		int lineSpacing = 0;

		group.Entries().Add(Sprm.Create(SprmEnum.sprmPDxaLeft180, format.Margin() != 0f ? (short)UnitConverter.PointsToTwips((double)format.Margin()) : (short)0));
		group.Entries().Add(Sprm.Create(SprmEnum.sprmPDxaRight, format.Height() != 0f ? (short)UnitConverter.PointsToTwips((double)format.Height()) : (short)0));
		group.Entries().Add(Sprm.Create(SprmEnum.sprmPDxaLeft, format.Width() > 1f ? (short)UnitConverter.PointsToTwips((double)format.Width()) : (short)0));
		group.Entries().Add(Sprm.Create(SprmEnum.sprmPDyaBefore, format.Spacing() > 0f ? (short)UnitConverter.PointsToTwips((double)format.Spacing()) : (short)0));

		int lineValue;
		if (format.Padding() > 1f) {
			// A Padding above 1 is stored as 65536 minus its twips, so a conversion giving 240
			// yields 65296. Values up to 1, including negatives, pass through unchanged.
			lineValue = 65536 - (short)UnitConverter.PointsToTwips((double)format.Padding());
		}
		else {
			lineValue = (short)UnitConverter.PointsToTwips((double)format.Padding());
		}

		lineSpacing = lineValue;

		group.Entries().Add(Sprm.Create(SprmEnum.sprmPDyaLine, format.Padding() != 0f ? lineSpacing : 0));
		group.Entries().Add(Sprm.Create(SprmEnum.sprmPDyaAfter, format.Indent() != 0f ? (short)UnitConverter.PointsToTwips((double)format.Indent()) : (short)0));
		group.Entries().Add(Sprm.Create(SprmEnum.sprmPRsid, new byte[] {0x20, 0x4b, 0xdd, 0x00}));

		byte alignment = 0;

		// Any alignment other than these three leaves the code at 0, the same as Left.
		switch (format.Alignment()) {
			case HorizontalAlignmentEnum.Left:
				alignment = 0;
				break;
			case HorizontalAlignmentEnum.Center:
				alignment = 1;
				break;
			case HorizontalAlignmentEnum.Right:
				alignment = 2;
				break;
		}

		group.Entries().Add(Sprm.Create(SprmEnum.sprmPJc, new byte[] { alignment }));
		group.Recalculate();
		container.GetContext().GetParagraphFormats().Add(group, container.GetContext().GetTextWriter().GetPosition());
	}
	public ParagraphPropertyWriter()
	{}
}
