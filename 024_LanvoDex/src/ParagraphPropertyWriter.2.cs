/// <summary>
/// Writes one paragraph's formatting from a ShapeItem into the conversion output. Each child of the
/// shape is visited with the context first, and some context state is updated when asct is set.
/// Then a ParagraphProperties2 is filled with sprm operations for indents, spacing, line spacing,
/// an rsid and justification. The finished set goes to agdr together with the agch value read from
/// agdt, so that value reflects any update made earlier in the call.
/// </summary>
internal class ParagraphPropertyWriter
{
	public void WriteParagraph(ShapeItem shape, ConversionContext context)
	{
		// Children are visited before the paragraph properties are built, so their output comes
		// first.
		for (int i = 0; i < shape.asdb().Count; i++)
		{
			IVisitor2 child = (IVisitor2)shape.asdb()[i];
			child.__n5feceb66ffc86f38d952786c(context);
		}
		if (shape.asct)
		{
			context.agcu().agdt().agcj(context.agcw());
			context.agcu().agdq().alxw(context.agcu().agdt().agch());
		}
		ParagraphProperties2 properties = new ParagraphProperties2();
		properties.alxk(0);
		// Each measure goes through UnitConverter.alfh and is truncated to short. The guards
		// differ: ascw must exceed 1 and asda must be positive, while the others only need to be
		// nonzero. Otherwise 0 is written.
		properties.alxi().Add(SprmOperation.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaLeft180, shape.ascz() != 0f ? (short)UnitConverter.alfh((double)shape.ascz()) : (short)0));
		properties.alxi().Add(SprmOperation.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaRight, shape.ascy() != 0f ? (short)UnitConverter.alfh((double)shape.ascy()) : (short)0));
		properties.alxi().Add(SprmOperation.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaLeft, shape.ascw() > 1f ? (short)UnitConverter.alfh((double)shape.ascw()) : (short)0));
		properties.alxi().Add(SprmOperation.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaBefore, shape.asda() > 0f ? (short)UnitConverter.alfh((double)shape.asda()) : (short)0));
		int lineSpacing;
		// When ascx exceeds 1, the converted value is subtracted from 65536; a converted 240 is
		// stored as 65296. A value of exactly 1 or below is stored unchanged, and zero gives 0.
		if (shape.ascx() > 1f)
		{
			lineSpacing = 65536 - (short)UnitConverter.alfh((double)shape.ascx());
		}
		else
		{
			lineSpacing = (short)UnitConverter.alfh((double)shape.ascx());
		}
		properties.alxi().Add(SprmOperation.CreateFromInt(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaLine, shape.ascx() != 0f ? lineSpacing : 0));
		properties.alxi().Add(SprmOperation.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAfter, shape.asdc() != 0f ? (short)UnitConverter.alfh((double)shape.asdc()) : (short)0));
		properties.alxi().Add(SprmOperation.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPRsid, new byte[4] { 32, 75, 221, 0 }));
		byte justification = 0;
		// Left maps to 0, Center to 1 and Right to 2; any other alignment keeps the default 0.
		switch (shape.asdd())
		{
		case LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left:
			justification = 0;
			break;
		case LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Center:
			justification = 1;
			break;
		case LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Right:
			justification = 2;
			break;
		}
		properties.alxi().Add(SprmOperation.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPJc, new byte[1] { justification }));
		properties.alxk();
		context.agcu().agdr().__n5feceb66ffc86f38d952786c(properties, context.agcu().agdt().agch());
	}
}
