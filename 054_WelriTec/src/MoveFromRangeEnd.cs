/*
 * Document object that marks the end of a move-from range. RangeStart finds its partner by passing
 * the document and the value from method_55 to sprひ.smethod_2, then casting the result.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes.Charts;
using WelriTec.Interface;
using WelriTec.Lists;
using WelriTec.Reporting;

internal class MoveFromRangeEnd : sprぱ, IDocumentObject
{
	internal MoveFromRangeStart RangeStart
	{
		get
		{
			// A null lookup result passes through as null, but an object of another type makes the
			// cast throw.
			return (MoveFromRangeStart)sprひ.smethod_2(Document, method_55());
		}
	}

	internal override bool Accept(Class27 visitor)
	{
		// Dispatches to the visitor's vmethod_36 and passes that result through method_24.
		return method_24(visitor.vmethod_36(this));
	}

	internal MoveFromRangeEnd(Document document, int id, Status status)
		: base(document, id, status)
	{
	}

	protected override void CreateLayoutInfo()
	{
		interface18_0 = new LayoutProperties();
		interface18_0.imethod_15(true);
	}

	public override DocumentObjectType DocumentObjectType
	{
		get
		{
			return DocumentObjectType.MoveFromRangeEnd;
		}
	}
}
