// Written from its callers (src/ShapeObject.cs: its lazy format accessors, OleType, ConnectorKind): the
// fields the accessors fill, the shape-kind tests and the connector style, as the twin 055 DrawingShape/DocumentShape have them.
using WelriTec.Fields.Shape;

internal partial class ShapeObject
{
	private LineFormat eti;

	private ShapeFill2 etj;

	private WelriTec.Fields.DocPicture etk;

	private WelriTec.Fields.DocOleObject etl;

	private ShadowFormat etm;

	private AnchorFormat etn;

	private ShapeAttributes2 eto;

	private SignatureView etp;

	// Not a group: the shape may hold a picture (DrawingShape.IsNonGroup).
	internal bool eqc()
	{
		return ShapeType != ShapeType.Group;
	}

	// An OLE object or control (DrawingShape.IsOle).
	internal bool epy()
	{
		return IsOle;
	}

	internal bool epx()
	{
		return ShapeType == ShapeType.OleControl;
	}

	internal bool epw()
	{
		return ShapeType == ShapeType.OleObject;
	}

	// cxstyle, key 771 (DrawingShape.Connector).
	internal ConnectorType eqq()
	{
		return (ConnectorType)GetShapeAttr(771);
	}

	internal void eph(ConnectorType value)
	{
		SetShapeAttr(771, value);
	}
}
