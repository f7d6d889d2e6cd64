namespace WelriTec.Documents
{
	/// <summary>
	/// The kind of an OLE object (the program that made it), and how it is held (linked, embedded, control).
	/// </summary>
	public enum OleObjectType
	{
		Undefined,
		None,
		Linked,
		Embedded,
		Control,
		Package,
		AdobeAcrobatDocument,
		BitmapImage,
		MediaClip,
		Equation,
		GraphChart,
		ExcelBinaryWorksheet,
		ExcelChart,
		ExcelMacroWorksheet,
		ExcelWorksheet,
		Excel_97_2003_Worksheet,
		MIDISequence,
		OpenDocumentPresentation,
		OpenDocumentSpreadsheet,
		OpenDocumentText,
		OpenOfficeSpreadsheet1_1,
		OpenOfficeSpreadsheet,
		OpenOfficeText_1_1,
		OpenOfficeText,
		PowerPointMacroPresentation,
		PowerPointMacroSlide,
		PowerPointPresentation,
		PowerPointSlide,
		PowerPoint_97_2003_Presentation,
		PowerPoint_97_2003_Slide,
		VideoClip,
		VisioDrawing,
		VisioDrawing_2013,
		WaveSound,
		WordDocument,
		WordMacroDocument,
		WordPadDocument,
		WordPicture,
		Word_97_2003_Document
	}
}
