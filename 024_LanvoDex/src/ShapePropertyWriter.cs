/*
 * Writes framing properties for each paragraph of a FloatingShape. Each item is cast to TextFormat
 * and visited by the container first. A fresh group from the paragraph formats then receives an
 * absolute position and width taken from the shape's bounds, plus four flags set to 0, and is
 * recalculated. Every paragraph gets the same position, because the bounds come from the shape and
 * not from the item.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ShapePropertyWriter
{
    public void WriteShapeProperties(FloatingShape shape, ContentContainer container)
    {
        {
            IEnumerator enumerator = default(IEnumerator);
            try
            {
                enumerator = shape.GetItems().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    TextFormat format = default(TextFormat);
                    format = (TextFormat)enumerator.Current;
                    format.Accept((IVisitorAcceptor)container);

                    EntryGroup group = default(EntryGroup);
                    group = container.GetContext().GetParagraphFormats().CreateGroup();
                    group.Entries().Add(Sprm.Create(SprmEnum.sprmPDxaAbs, (short)UnitConverter.PointsToTwips((double)shape.GetBounds().Left)));
                    group.Entries().Add(Sprm.Create(SprmEnum.sprmPDyaAbs, (short)UnitConverter.PointsToTwips((double)shape.GetBounds().Top)));
                    // The width is widened by 10 percent before conversion, so a bounds width of
                    // 100 points is converted as 110 points.
                    group.Entries().Add(Sprm.Create(SprmEnum.sprmPDxaWidth, (short)UnitConverter.PointsToTwips(shape.GetBounds().Width * 1.1)));
                    group.Entries().Add(Sprm.Create(SprmEnum.sprmPPc, new byte[] {0x90}));
                    group.Entries().Add(Sprm.Create(SprmEnum.sprmPFWidowControl, new byte[] { 0 }));
                    group.Entries().Add(Sprm.Create(SprmEnum.sprmPFAutoSpaceDE, new byte[] { 0 }));
                    group.Entries().Add(Sprm.Create(SprmEnum.sprmPFAutoSpaceDN, new byte[] { 0 }));
                    group.Entries().Add(Sprm.Create(SprmEnum.sprmPFAdjustRight, new byte[] { 0 }));
                    group.Recalculate();
                }
            }
            finally
            {
                // This runs even when a cast or visit throws, so the enumerator is released either
                // way.
                DisposeIfNeeded(enumerator);
            }
        }
    }
	public ShapePropertyWriter()
	{}
	static void DisposeIfNeeded(object value)
	{
		System.IDisposable disposable = default(System.IDisposable);
		disposable = value as System.IDisposable;
		if (null != disposable)
		{
			disposable.Dispose();
		}
	}
}
