// Written from its callers (WordMlWriter.cs VisitShapeObject/LeaveShapeObject/WriteShapeHyperlink/IsInlineOleControl; the out
// renderings WordMlWriter.2/.3, ShapeAttributeDecoder, ShapeWriter2.3, ShapeWriter4 and WatermarkWriter read the same):
// the parts of the shape's hyperlink (MS-ODRAW pihlShape, 898: the readers keep address and location joined in
// HRef and the target frame beside it) and the kind tests the WordML writer makes.
using WelriTec.Fields.Shape;

internal partial class ShapeObject
{
	private string m_target;

	private string m_screenTip;

	// The frame the hyperlink opens in (the readers set it beside HRef when the link names one).
	internal string Target
	{
		get { return m_target; }
		set { m_target = value; }
	}

	// The tip shown over the linked shape.
	internal string ScreenTip
	{
		get { return m_screenTip; }
		set { m_screenTip = value; }
	}

	// The location part of the hyperlink: HRef holds the address and the location joined as a URI and its fragment ('#').
	internal string HyperlinkSubAddress
	{
		get
		{
			if (string.IsNullOrEmpty(HRef))
			{
				return null;
			}
			int index = HRef.IndexOf('#');
			return index < 0 ? null : HRef.Substring(index + 1);
		}
	}

	// An inline shape carrying a hyperlink: the WordML writer puts it inside a hyperlink run.
	internal bool IsHyperlinkedInline
	{
		get { return IsInline && HasHyperlink; }
	}

	// An OLE control (the test epx makes).
	internal bool IsOleControl
	{
		get { return epx(); }
	}

	// An OLE control with no OLE storage of its own (the docx reader gives a property-bag control none, OleShapeImporter):
	// its data is the OOXML control part, which WordML and .doc cannot hold, so the writers put it out as a picture.
	internal bool IsOoxmlControl
	{
		get { return IsOleControl && string.IsNullOrEmpty(OleFormat.OleStorageName); }
	}
}
