/*
 * Start marker of a move-to range. It forwards name, author and timestamp to the base, reports
 * MoveToRangeStart as its type, and dispatches visitors through vmethod_37.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Reporting;

internal class MoveToRangeStart : sprび, IDocumentObject
{
	internal MoveToRangeStart(Document document, int id, string name, string author, System.DateTime dateTime, Status status)
		: base(document, id, name, author, dateTime, status)
	{
	}

	public override DocumentObjectType DocumentObjectType
	{
		get
		{
			return DocumentObjectType.MoveToRangeStart;
		}
	}

	protected override void CreateLayoutInfo()
	{
		// Each call replaces interface18_0 with a new LayoutProperties, discarding the previous
		// instance.
		interface18_0 = new LayoutProperties();
		interface18_0.imethod_15(true);
	}

	internal override bool Accept(Class27 visitor)
	{
		return method_24(visitor.vmethod_37(this));
	}
}
