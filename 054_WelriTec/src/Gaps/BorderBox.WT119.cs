// Written from its callers (session 25 WT119, for the RTF writer: its division list RtfExporter.cs divStyles and the
// paragraph division id RtfExporter.4; the docx web settings writer DocxPackageWriter.44; twins RtfWriter HtmlDivision,
// WebSettingsReader.ReadDivision, DocumentConverter.13, all out): one HTML division (w:div) of the web settings, with its
// id, margins, borders and nested divisions.
using System.Collections.Generic;
using WelriTec.Documents;

internal partial class BorderBox
{
	private int id;

	private readonly MarginsF margins = new MarginsF();

	private readonly Borders borders = new Borders();

	private readonly List<BorderBox> childDivisions = new List<BorderBox>();

	private bool isInCell;

	internal int GetId()
	{
		return this.id;
	}

	// Left, right, top and bottom margins of the division, in points.
	internal MarginsF GetMargins()
	{
		return this.margins;
	}

	internal Borders GetBorders()
	{
		return this.borders;
	}

	// The divisions nested in this one (w:divsChild).
	internal List<BorderBox> GetChildren()
	{
		return this.childDivisions;
	}

	// Whether one of the division's borders draws a line.
	internal bool HasBorder()
	{
		return !this.borders.NoBorder;
	}

	// Set when a paragraph in a table cell uses the division (RtfExporter.4, twin RtfWriter method_12(paragraph.IsInCell)).
	internal void nfv(bool inCell)
	{
		this.isInCell = inCell;
	}
}
