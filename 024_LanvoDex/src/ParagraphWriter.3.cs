/// <summary>
/// Writes a paragraph's formatting into the document through the word context. It first lets every
/// content item of the paragraph write itself. It then builds one property group of spacing,
/// indent, line, revision and alignment settings. Finally it hands that group to a writer from the
/// context, together with a value that the context also supplies.
/// </summary>
internal class ParagraphWriter
{
	public void ApplyParagraphFormat(ParagraphPart paragraph, IWordContext context)
	{
		for (int i = 0; i < paragraph.aswg().Count; i++)
		{
			ContentItem item = (ContentItem)paragraph.aswg()[i];
			item.__n5feceb66ffc86f38d952786c(context);
		}
		if (paragraph.asvv)
		{
			context.agwa().agwz().agvp(context.agwc());
			context.agwa().agwx().amqr(context.agwa().agwz().agvn());
		}
		PageRef spr = new PageRef();
		spr.amqf(0);
		// The zero checks differ between settings: this one and the right indent test for
		// non-zero, the left indent needs more than 1, and the space before needs more than 0.
		spr.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaLeft180, (paragraph.aswe() != 0f) ? (short)MathUtil.alyj((double)paragraph.aswe()) : (short)0));
		spr.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaRight, (paragraph.aswa() != 0f) ? (short)MathUtil.alyj((double)paragraph.aswa()) : (short)0));
		spr.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaLeft, (paragraph.asvy() > 1f) ? (short)MathUtil.alyj((double)paragraph.asvy()) : (short)0));
		spr.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaBefore, (paragraph.aswc() > 0f) ? (short)MathUtil.alyj((double)paragraph.aswc()) : (short)0));
		int num;
		// A spacing above 1 is stored as 65536 minus the converted value, which is the 16-bit
		// two's-complement form of its negative; a converted 240 becomes 65296. Zero stays 0, and
		// anything else is converted unchanged.
		if (paragraph.aswf() > 1f)
		{
			int num2 = 65536;
			num = num2 - (short)MathUtil.alyj((double)paragraph.aswf());
		}
		else
		{
			num = ((paragraph.aswf() == 0f) ? 0 : ((int)((short)MathUtil.alyj((double)paragraph.aswf()))));
		}
		int value = num;
		spr.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaLine, value));
		spr.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAfter, (paragraph.aswd() != 0f) ? (short)MathUtil.alyj((double)paragraph.aswd()) : (short)0));
		spr.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPRsid, new byte[]
		{
			32,
			75,
			221,
			0
		}));
		byte value2 = 0;
		// Any alignment other than Left, Center or Right keeps 0, the same code as Left.
		switch (paragraph.aswb())
		{
		case LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left:
			value2 = 0;
			break;
		case LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Center:
			value2 = 1;
			break;
		case LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Right:
			value2 = 2;
			break;
		}
		spr.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPJc, new byte[]
		{
			value2
		}));
		spr.amqf();
		context.agwa().agww().__n5feceb66ffc86f38d952786c(spr, context.agwa().agwz().agvn());
	}
}
