using WelriTec;
using WelriTec.Documents;

/// <summary>
/// The picture and shape properties the RTF reader collects for the picture or shape it is reading (its field
/// 'layout'): the picture's size in pixels and bitmap form, the wanted size and scale, cropping, and the floating
/// position and wrapping, applied to the picture when it is complete (RtfDocumentReader.ApplyLayout). A value
/// type: the reader copies it, converts the copy's units and hands it back (ConvertLayoutUnits). No folder holds it.
/// </summary>
internal struct ListState
{
	internal float Width;
	internal float Height;
	internal float WidthScale;
	internal float HeightScale;
	internal int PictureWidth;
	internal int PictureHeight;
	internal int WidthBytes;
	internal int BitsPerPixel;
	internal bool IsBitmap;
	internal bool IsBottomUp;
	internal bool IsBackground;
	internal float CropLeft;
	internal float CropTop;
	internal float CropRight;
	internal float CropBottom;
	internal float HorizontalPosition;
	internal float VerticalPosition;
	internal HorizontalOrigin HorizontalOrigin;
	internal VerticalOrigin VerticalOrigin;
	internal ShapeHorizontalAlignment HorizontalAlignment;
	internal ShapeVerticalAlignment VerticalAlignment;
	internal TextWrappingStyle TextWrappingStyle;
	internal TextWrappingType TextWrappingType;
	internal bool IsUnderText;
	internal long OrderIndex;
	// Set while a list's restart or level text is pending (RtfDocumentReader.ParseTokens).
	internal bool RestartPending;
	internal bool LevelPending;

	// The names the shape-property pieces use (RtfDocumentReader.ApplyPageLayout and .ApplyCharacterFormat; CopyShapeProperties copies a shape's
	// Left/Top, origins, alignments, wrapping, BehindText and ZOrder through them).
	internal float wla { get { return HorizontalPosition; } set { HorizontalPosition = value; } }
	internal float wlb { get { return VerticalPosition; } set { VerticalPosition = value; } }
	internal bool wlc { get { return IsUnderText; } set { IsUnderText = value; } }
	internal TextWrappingStyle wld { get { return TextWrappingStyle; } set { TextWrappingStyle = value; } }
	internal TextWrappingType wle { get { return TextWrappingType; } set { TextWrappingType = value; } }
	internal ShapeVerticalAlignment wlf { get { return VerticalAlignment; } set { VerticalAlignment = value; } }
	internal VerticalOrigin wlg { get { return VerticalOrigin; } set { VerticalOrigin = value; } }
	internal HorizontalOrigin wlh { get { return HorizontalOrigin; } set { HorizontalOrigin = value; } }
	internal ShapeHorizontalAlignment wkz { get { return HorizontalAlignment; } set { HorizontalAlignment = value; } }
	internal long wlq { get { return OrderIndex; } set { OrderIndex = value; } }
	// Wanted width and height and their scales (CopyShapeProperties sets them from the shape's size, 100 %).
	internal void wly(float value) { Width = value; }
	internal void wlw(float value) { Height = value; }
	internal void wlx(float value) { WidthScale = value; }
	internal void wlv(float value) { HeightScale = value; }
	// Values RtfDocumentReader.ApplyPageLayout keeps from control words whose names are hidden strings; nothing reads them.
	internal int wli;
	internal int wlj;
	internal int wlk;
	internal int wll;
	internal int wlm;
	internal float wlr;
	internal float wls;
	internal float wlt;
	internal float wlu;
}
