/// <summary>
/// Writes a layout's paragraphs and gives each one a fixed position. Each paragraph is visited
/// through the context, which must also be an ElementVisitor or the cast throws. The writer's
/// current property group then gets absolute position and width settings taken from the layout's
/// rectangle, and the group is closed. The enumerator is disposed in a finally block, so this
/// happens even when a paragraph write throws.
/// </summary>
internal class SectionWriter
{
	public void ApplyPageMargins(IPageLayout layout, IWordContext context)
	{
		System.Collections.IEnumerator enumerator = layout.isk().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ParagraphPart paragraph = (ParagraphPart)enumerator.Current;
				paragraph.__n5feceb66ffc86f38d952786c((ElementVisitor)context);
				PageRef pageRef = context.agwa().agww().ymv();
				pageRef.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaAbs, (short)MathUtil.alyj((double)layout.isl().Left)));
				pageRef.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAbs, (short)MathUtil.alyj((double)layout.isl().Top)));
				// The width is widened by 10% before conversion, so a width of 100 is passed as
				// 110.
				pageRef.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaWidth, (short)MathUtil.alyj((double)layout.isl().Width * 1.1)));
				pageRef.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPPc, new byte[]
				{
					144
				}));
				// Each of these four flags is written as a single zero byte.
				pageRef.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFWidowControl, new byte[1]));
				pageRef.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDE, new byte[1]));
				pageRef.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDN, new byte[1]));
				pageRef.amqd().Add(SprmDescriptor.aagf(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAdjustRight, new byte[1]));
				pageRef.amqf();
			}
		}
		finally
		{
			System.IDisposable disposable;
			if ((disposable = (enumerator as System.IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}
}
