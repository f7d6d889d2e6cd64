internal partial class SheetXmlWriter2
{
	/// <summary>
	/// Opens one element and puts every attribute for this format on it. WriteStyleDetails and
	/// WriteFillKind add only attributes and open no child element, so all of their output lands on
	/// the element opened here until WriteEndElement closes it. With an XmlWriter, an attribute
	/// written after element content throws, so any new child content must come after
	/// WriteFillKind.
	/// </summary>
	private void WriteCellFormat(CellFormat15 A_0)
	{
		writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬訮柯就琲", 14));
		if (NumberFormatter7.aeaw(cellContext.apjv()))
		{
			// The value is one of two literals, picked by A_0.xiv(); the attribute is always
			// written, whichever branch runs.
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬訮柯就琲", 14), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬訮柯就琲", 14), null, A_0.xiv() ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭僭坼爵庖", 14) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭佭坼索庖", 14));
		}
		else
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬訮柯就琲", 14), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬訮柯就琲", 14), null, A_0.xiv() ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭僭坼爵庖", 14) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭佭坼索庖", 14));
		}
		WriteStyleDetails(A_0);
		// The fill attributes come from the format that cellContext.apkd() returns, not from A_0.
		// Changing A_0 does not change what is written here.
		WriteFillKind(cellContext.apkd());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Has the same shape as WriteCellFormat but writes a different element name and value pair.
	/// Its fill comes from cellContext.apke() instead of apkd(), so the two writers can emit
	/// different fills for the same A_0.
	/// </summary>
	private void WriteStyleElement(CellFormat15 A_0)
	{
		writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("涺戾朼崲栬訮柯就琲", 8));
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("涺戾朼崲栬訮柯就琲", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("涺戾朼崲栬訮柯就琲", 8), null, A_0.xiv() ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("忭娪氭", 8) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("忭珧氭", 8));
		WriteStyleDetails(A_0);
		WriteFillKind(cellContext.apke());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the attributes shared by WriteCellFormat and WriteStyleElement. Attributes appear in
	/// call order: a value picked by A_0.xit(), two fixed ones, an optional fixed one, then
	/// numeric, alignment and border attributes. FinishFormat runs last, after everything for A_0
	/// has been written.
	/// </summary>
	private void WriteStyleDetails(CellFormat15 A_0)
	{
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8), null, A_0.xit() ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("忭融氭", 8) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("忭洭氭", 8));
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8));
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8));
		// The extra fixed attribute is written only when xjj() is false; when it is true the
		// attribute is left out.
		if (!A_0.xjj())
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("頲抪栬合緮豨朼覄氭", 8));
		}
		WriteNumericAttributes(A_0);
		this.WriteAlignment(A_0);
		WriteBorderStyle(A_0);
		FinishFormat(A_0);
	}

	/// <summary>
	/// Writes each of four attributes only when its guard (xic, xig, xhz, xhu) is false, so a true
	/// guard leaves that attribute out. The guards are independent, so any subset of the four can
	/// appear.
	/// </summary>
	private void WriteNumericAttributes(CellFormat15 A_0)
	{
		if (!A_0.xic())
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("滭嵬椭臩怍滯", 3), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("滭嵬椭臩怍滯", 3), null, A_0.xie().ToString());
		}
		if (!A_0.xig())
		{
			// If the quotient is floating-point, adding 0.5 before the int cast rounds halves up
			// for non-negative results. For example, 25 / 4 = 6.25 becomes 6.75 and truncates to
			// 6, while 26 / 4 = 6.5 becomes 7.0 and gives 7. The cast truncates toward zero, so
			// -6.25 becomes -5.75 and gives -5.
			int num = (int)(A_0.xie() / A_0.xij() + 0.5);
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("滭嵬椭臩怍滯", 3), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("滭嵬椭臩怍滯", 3), null, num.ToString());
		}
		if (!A_0.xhz())
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("滭嵬椭臩怍滯", 3), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("滭嵬椭臩怍滯", 3), null, A_0.xhy().ToString());
		}
		if (!A_0.xhu())
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("滭嵬椭臩怍滯", 3), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("滭嵬椭臩怍滯", 3), null, A_0.xhw().ToString());
		}
	}

	/// <summary>
	/// Writes at most one attribute. For kinds a and c its value is xip() as text, and kind b gets
	/// a fixed literal. Any other FillKind3 value matches no case, so the attribute is omitted.
	/// </summary>
	private void WriteFillKind(CellFormat15 A_0)
	{
		switch (A_0.xiq())
		{
		case FillKind3.a:
		case FillKind3.c:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("宸婕崰堑墭", 18), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("宸婕崰堑墭", 18), null, A_0.xip().ToString());
			break;
		case FillKind3.b:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("宸婕崰堑墭", 18), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("宸婕崰堑墭", 18), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("宸婕崰堑墭", 18));
			break;
		}
	}

	/// <summary>
	/// Calls xja() on the format and discards any result. Because WriteStyleDetails calls this
	/// last, it runs only after all of that format's attributes are on the element.
	/// </summary>
	private void FinishFormat(CellFormat15 A_0)
	{
		A_0.xja();
	}

	/// <summary>
	/// The border kind decides how many fixed attributes are written: two for a and b, and one for
	/// d and for every other value through default. Whatever the kind, one more attribute is added
	/// after the switch.
	/// </summary>
	private void WriteBorderStyle(CellFormat15 A_0)
	{
		switch (A_0.xio())
		{
		case BorderKind2.a:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16));
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16));
			break;
		case BorderKind2.b:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16));
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16));
			break;
		case BorderKind2.d:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16));
			break;
		default:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16));
			break;
		}
		// Written for every border kind, with a value converted by ValueConverter4.adtj from
		// xhx().qmd().
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("椾妛崲栬訮柯就琲噪怍", 16), null, ValueConverter4.adtj(A_0.xhx().qmd()));
	}

	/// <summary>
	/// The two switches are independent: xin() drives the first attribute and xim() the second.
	/// Each is written only for AlignKind2.b or AlignKind2.d, so any other kind leaves that
	/// attribute out.
	/// </summary>
	private void WriteAlignment(CellFormat15 A_0)
	{
		switch (A_0.xin())
		{
		case AlignKind2.b:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8));
			break;
		case AlignKind2.d:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8));
			break;
		}
		AlignKind2 b = A_0.xim();
		switch (b)
		{
		case AlignKind2.b:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8));
			break;
		case AlignKind2.d:
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭覄猭伾緮豨", 8));
			break;
		}
	}

	/// <summary>
	/// Opens two nested elements and writes the workbook entries inside the inner one. The two
	/// WriteEndElement calls close the inner element first and then the outer one.
	/// </summary>
	private void WriteRootSection()
	{
		writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("宸婕", 0));
		writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("宸婕", 0));
		WriteWorkbookEntries();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteWorkbookEntries()
	{
		writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7));
		// Both numbers go through NumberFormatter7.aeaj, and a fixed suffix is then appended to
		// the formatted text.
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7), null, NumberFormatter7.aeaj(book.foy()) + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7));
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7), null, NumberFormatter7.aeaj(book.fpe()) + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7));
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7), null, this.ColorToHex(book.twy().apjv()));
		// The looked-up entry is cast to string. A non-string value throws InvalidCastException,
		// while a null entry passes the cast unchanged.
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("樭伾合嵱傞厲", 7), null, (string)attributeValues[cachedString03]);
		// Child content starts here, so all attributes of this element must already be written
		// above.
		this.WriteNamedElement(cellContext.apjy(), aqle);
		WriteChartElement();
		WriteChartProperties();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing unless HasContent approves A_0. Otherwise it writes an element whose two
	/// position attributes are converted through ToEmuX and ToEmuY, then formatted and suffixed. A
	/// third attribute is looked up in attributeValues under A_1. The text of A_0 goes into a child
	/// element.
	/// </summary>
	private void WriteNamedElement(ElementModel A_0, string A_1)
	{
		if (this.HasContent(A_0))
		{
			writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4));
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4), null, NumberFormatter7.aeaj(ToEmuX(A_0.__n2c624232cdd221771294dfbb())) + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4));
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4), null, NumberFormatter7.aeaj(ToEmuY(A_0.nyz())) + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4));
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4), null, (string)attributeValues[A_1]);
			writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("枹怍泬", 4));
			// When an XmlWriter is used, WriteString escapes markup characters, so the text is
			// stored as character data rather than markup.
			writer.WriteString(A_0.tsd());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Returns false for a null model or null text and true for non-empty text. For empty text the
	/// result depends on tsh(): true gives false, false gives true. For example, tsd() == "" with
	/// tsh() false returns true, so WriteNamedElement writes an element with an empty text child.
	/// </summary>
	private bool HasContent(ElementModel A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		if (A_0.tsd() == null)
		{
			return false;
		}
		// Reached only with non-null text; this test splits non-empty text from the empty string.
		if (!(A_0.tsd() == ""))
		{
			return true;
		}
		if (A_0.tsh())
		{
			return false;
		}
		return true;
	}
}
