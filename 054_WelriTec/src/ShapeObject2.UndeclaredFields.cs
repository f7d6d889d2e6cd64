// Written from its callers: aliases joining the names shape callers use to the types that hold them, and the fields the shape classes use but their files do not declare.
// TextBoxWrapMode = WelriTec.WrapMode: the text box's wrapText (MS-ODRAW property 133, MSOWRAPMODE: square 0, by points 1, none 2, ...), as spr.3 casts property 133 and the .doc reader stores it.
global using TextBoxWrapMode = WelriTec.WrapMode;
// TextWrapMode = WelriTec.WrapMode: the same wrapText (property 133) under the name other renderings use (ShapeFormatWriter sets attribute 133 with it, DocxPackageWriter.WriteTextBoxStyle writes "none"/"square" from it).
global using TextWrapMode = WelriTec.WrapMode;

// ShapeObject2's own state, as its accessors (FormatData, TextBoxes, IsAnchored, CharFormat, HostObject, Location), constructors and CloneImpl use it; the class file names these fields but declares none.
internal partial class ShapeObject2
{
	private FloatingShapeLayout formatData;

	private WelriTec.Collections.TextBoxItemCollection textBoxes;

	private bool isAnchored;

	private WelriTec.Formatting.CharacterFormat m_charFormat;

	private WelriTec.DocumentObject host;

	private System.Drawing.PointF location;
}

