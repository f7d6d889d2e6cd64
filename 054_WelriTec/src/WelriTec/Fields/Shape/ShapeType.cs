namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// Kind of a shape. Preset shapes carry the shape type codes of the Office drawing format (Image is the picture
	/// frame); kinds that format has no code for (groups, OLE objects, watermarks, ...) have negative numbers.
	/// </summary>
	public enum ShapeType
	{
		NonPrimitive = 0,
		Rectangle = 1,
		RoundRectangle = 2,
		Ellipse = 3,
		Arc = 19,
		Line = 20,
		TextSimple = 24,
		TextOctagon = 25,
		TextHexagon = 26,
		TextCurve = 27,
		TextWave = 28,
		TextRing = 29,
		TextOnCurve = 30,
		TextOnRing = 31,
		StraightConnector1 = 32,
		BentConnector3 = 34,
		CurvedConnector2 = 37,
		CurvedConnector3 = 38,
		Image = 75,
		TextPlainText = 136,
		ActionButtonBlank = 189,
		ActionButtonHome = 190,
		ActionButtonHelp = 191,
		ActionButtonInformation = 192,
		ActionButtonForwardNext = 193,
		ActionButtonBackPrevious = 194,
		ActionButtonEnd = 195,
		ActionButtonBeginning = 196,
		ActionButtonReturn = 197,
		ActionButtonDocument = 198,
		ActionButtonSound = 199,
		ActionButtonMovie = 200,
		OleControl = 201,
		TextBox = 202,
		Group = -1,
		OleObject = -2,
		CustomShape = -3,
		TextboxShape = -4,
		WatermarkText = -5,
		WatermarkPicture = -6,
		GroupedShape = -7,
		lockedCanvas = -8,
		PictureShape = -9,
		XmlParagraphItem = -10
	}
}
