/*
 * For each item in a shape collection, lets the item visit the conversion context and then builds
 * a completed paragraph property set that positions a frame from the collection's bounds.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ShapeSprmWriter
{
	public void WriteShapeProperties(ShapeCollection shapes, ConversionContext context)
	{
		foreach (ShapeItem shapeItem in shapes.GetItems())
		{
			shapeItem.Accept(context);
			ParagraphProperties2 properties = context.GetWriter().GetParagraphFormatting().CreateProperties();
			properties.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmPDxaAbs, (short)UnitConverter.ToTwips(shapes.GetBounds().Left)));
			properties.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmPDyaAbs, (short)UnitConverter.ToTwips(shapes.GetBounds().Top)));
			// Offsets and width come from the whole collection's bounds, not from the item's, so
			// every item gets the same frame. The width is widened by 10% before conversion (100
			// becomes 110). Like the offsets, it is cast to short, so converted values must fit in
			// 16 bits.
			properties.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmPDxaWidth, (short)UnitConverter.ToTwips(shapes.GetBounds().Width * 1.1)));
			properties.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmPPc, new byte[1]
			{
				144
			}));
			properties.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmPFWidowControl, new byte[1]));
			properties.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmPFAutoSpaceDE, new byte[1]));
			properties.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmPFAutoSpaceDN, new byte[1]));
			properties.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmPFAdjustRight, new byte[1]));
			properties.Complete();
		}
	}
}
