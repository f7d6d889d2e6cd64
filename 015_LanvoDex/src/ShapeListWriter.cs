/*
 * For each paragraph under a shape node, writes the paragraph through the visitor and then builds
 * a property list that places it at the node's bounds.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ShapeListWriter
{
	public void WriteShapes(ShapeNode part, DocumentVisitor bodyWriter)
	{
		foreach(Paragraph2 paragraph in part.GetShapes())
		{
			// Accept runs first, so the paragraph's own text and records are emitted before the
			// position properties are built.
			paragraph.Accept(bodyWriter);

			RecordList list = bodyWriter.Source().Paragraphs().CreateProperties();
			// Left and Top come from the node's bounds, so every paragraph of the node gets the
			// same position.
			list.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmPDxaAbs, (short)UnitConverter.PointsToTwipsRounded(part.GetBounds().Left)));
			list.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmPDyaAbs, (short)UnitConverter.PointsToTwipsRounded(part.GetBounds().Top)));
			list.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPPc, new byte[] { 0xF0 }));// position
			list.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFWidowControl, new byte[1]));
			list.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFAutoSpaceDE, new byte[1]));
			list.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFAutoSpaceDN, new byte[1]));
			list.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFAdjustRight, new byte[1]));

			list.UpdateSize();
		}
	}
}
