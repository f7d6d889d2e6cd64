/*
 * End marker of a move-to range. It mirrors MoveFromRangeEnd but resolves a MoveToRangeStart and
 * visits through vmethod_38.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Reporting;

internal class MoveToRangeEnd : sprぱ, IDocumentObject
{
	internal MoveToRangeStart RangeStart
	{
		get
		{
			// Returns null when the lookup yields null. A non-null object of another type makes
			// this cast throw.
			return (MoveToRangeStart)sprひ.smethod_2(Document, method_55());
		}
	}

	internal override bool Accept(Class27 visitor)
	{
		return method_24(visitor.vmethod_38(this));
	}

	internal MoveToRangeEnd(Document document, int id, Status status)
		: base(document, id, status)
	{
	}

	protected override void CreateLayoutInfo()
	{
		// Replaces any earlier layout object with a new one and sets imethod_15 to true.
		interface18_0 = new LayoutProperties();
		interface18_0.imethod_15(true);
	}

	public override DocumentObjectType DocumentObjectType
	{
		get
		{
			return DocumentObjectType.MoveToRangeEnd;
		}
	}
}
