/*
 * Writes one enclosing element holding a run of style entries for the worksheet: filter, outline
 * text box, canvas, title, cells with their validation regions, shapes and comments. Each entry
 * opens an element, advances the shared IdCounter, writes an id built from IdPrefix.anaj and the
 * new counter, writes its colour and style data through WriteColorStyle, closes, and records that
 * id in IdMap under a fixed key. The order of calls in WriteSheetStyles fixes the numbering, and
 * entries that are skipped consume no id. The IdMap value is read from IdCounter after the nested
 * writes, so it matches the written id only while those nested calls leave IdCounter unchanged.
 */
using System.Drawing;

internal partial class SheetXmlWriter9
{
	private void WriteSheetStyles()
	{
		xmlWriter.WriteStartElement("");
		// The header and footer values are set before any child style is written.
		HeaderValue = this.ToColumnWidthPoints(worksheet.TopBorder().ryy());
		FooterValue = this.ToColumnWidthPoints(worksheet.BottomBorder().ryy());
		// When this check fails, TypeNameValue keeps whatever value it already held.
		if (worksheet.pti())
		{
			TypeNameValue = this.ToColumnWidthPoints(worksheet.psb().ryy());
		}
		// Ids follow this order. For example, if IdCounter starts at 0 and every entry is written,
		// the filter style gets 1, the text box gets 2 and the canvas gets 3.
		this.WriteFilterStyle();
		this.WriteTextBoxStyle(worksheet.Outline(), pageSetupKey);
		this.WriteCanvasStyle();
		this.WriteTitleStyle();
		this.swq();
		this.WriteCellStyles();
		this.WriteShapesStyle();
		this.WriteCommentsStyle();
		xmlWriter.WriteEndElement();
	}

	private void WriteFilterStyle()
	{
		Color color = worksheet.Filter().GetAnimator().mup();
		StyleSource2 style = worksheet.Filter().GetBindingTracker();
		worksheet.Filter().GetAnimator().mut().ayeo();
		xmlWriter.WriteStartElement("");
		int id = IdCounter;
		// Pre-increment followed by assignment: with IdCounter at 4, both id and IdCounter become
		// 5.
		IdCounter = ++id;
		xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + id);
		xmlWriter.WriteAttributeString("", "", null, "");
		this.WriteColorStyle(color, style, worksheet.Filter().GetAnimator().mut());
		xmlWriter.WriteEndElement();
		IdMap.Add(colorStyleKey, IdPrefix.anaj + IdCounter);
	}

	private void WriteTextBoxStyle(TextBoxFormat textBox, string key)
	{
		// A text box with no content writes nothing, takes no id and adds no IdMap entry for the
		// key.
		if (!this.HasContent(textBox))
		{
			return;
		}
		FontFormat font = textBox.BuildContent();
		StyleSource2 style = textBox.GetBindingTracker();
		Color color = textBox.GetAnimator().mup();
		xmlWriter.WriteStartElement("");
		int id = IdCounter;
		IdCounter = ++id;
		xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + id);
		xmlWriter.WriteAttributeString("", "", null, "");
		this.WriteColorStyle(color, style, textBox.GetAnimator().mut());
		this.WriteStyleEntry(font);
		xmlWriter.WriteEndElement();
		IdMap.Add(key, IdPrefix.anaj + IdCounter);
	}

	private void WriteCanvasStyle()
	{
		if (!worksheet.psj())
		{
			return;
		}
		Canvas2 canvas = worksheet.psd();
		Color color = canvas.GetAnimator().mup();
		StyleSource2 style = canvas.GetBindingTracker();
		FontFormat font = canvas.BuildContent();
		xmlWriter.WriteStartElement("");
		int id = IdCounter;
		IdCounter = ++id;
		xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + id);
		xmlWriter.WriteAttributeString("", "", null, "");
		// The extra child element comes before the colour style, so it is the first child of the
		// canvas entry.
		if (worksheet.psd().CanPresent())
		{
			xmlWriter.WriteStartElement("");
			xmlWriter.WriteAttributeString("", "", null, "");
			xmlWriter.WriteEndElement();
		}
		this.WriteColorStyle(color, style, canvas.GetAnimator().mut());
		this.WriteStyleEntry(font);
		xmlWriter.WriteEndElement();
		IdMap.Add(rowsKey, IdPrefix.anaj + IdCounter);
	}

	private void WriteTitleStyle()
	{
		LayerState layer = worksheet.prv();
		xmlWriter.WriteStartElement("");
		int id = IdCounter;
		IdCounter = ++id;
		xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + id);
		xmlWriter.WriteAttributeString("", "", null, "");
		// Sheet properties are written inside the title element, ahead of its colour data.
		this.WriteSheetProperties();
		this.WriteColorStyle(worksheet.prv().GetAnimator().mup(), worksheet.prv().GetBindingTracker(), layer.GetAnimator().mut());
		xmlWriter.WriteEndElement();
		IdMap.Add(titleKey, IdPrefix.anaj + IdCounter);
	}

	private void WriteCellStyles()
	{
		if (this.sharedStrings == null)
		{
			return;
		}
		// The loop count comes from the shared list, but the same index reads worksheet.Cells(),
		// so Cells must hold at least that many entries.
		int count = sharedStrings.__ne629fa6598d732768f7c726b().Count;
		for (int index = 0; index < count; index++)
		{
			SheetCell cell = worksheet.Cells()[index];
			xmlWriter.WriteStartElement("");
			int id = IdCounter;
			IdCounter = ++id;
			xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + id);
			xmlWriter.WriteAttributeString("", "", null, "");
			xmlWriter.WriteStartElement("");
			// A zero weight or zero row span writes no attribute, so zero is treated as unset.
			if (cell.Weight() != 0)
			{
				short weight = cell.Weight();
				xmlWriter.WriteAttributeString("", "", null, weight.ToString());
			}
			if (cell.RowSpan() != 0)
			{
				int rowSpan = cell.RowSpan();
				xmlWriter.WriteAttributeString("", "", null, rowSpan.ToString());
			}
			string alignmentText = this.GetHorizontalAlignmentText(cell.Alignment());
			// A null result from GetHorizontalAlignmentText means no alignment attribute is
			// written.
			if (alignmentText != null)
			{
				xmlWriter.WriteAttributeString("", "", null, alignmentText);
			}
			string categoryName = FormulaReferenceHelper.ResolveCategoryName(cell.CellFormat().adst(), cell.FindIndex());
			if (categoryName != "")
			{
				xmlWriter.WriteAttributeString("", "", null, categoryName);
			}
			// Values 5 and 0 of this kind write no indent attributes. Every other value writes
			// three attributes, two of them from the same converted value.
			if (cell.CellFormat().adst() != (AlignmentKind5)5 && (int)cell.CellFormat().adst() != 0)
			{
				xmlWriter.WriteAttributeString("", "", null, "");
				double indent = FormulaReferenceHelper.PixelsToCentimeters(cell.CellFormat().adsv());
				xmlWriter.WriteAttributeString("", "", null, indent.ToString() + "");
				indent = FormulaReferenceHelper.PixelsToCentimeters(cell.CellFormat().adsv());
				xmlWriter.WriteAttributeString("", "", null, indent.ToString() + "");
			}
			// At most one of the three attributes is written: the combined one when both flags are
			// set, otherwise the one for whichever flag is set, and none when neither is set.
			if (cell.Comments().ablj() && cell.Comments().abln())
			{
				xmlWriter.WriteAttributeString("", "", null, "");
			}
			else if (cell.Comments().ablj())
			{
				xmlWriter.WriteAttributeString("", "", null, "");
			}
			else if (cell.Comments().abln())
			{
				xmlWriter.WriteAttributeString("", "", null, "");
			}
			// Nothing is written when abkl is set or the field kind is 9. A null display name also
			// writes nothing.
			if (!cell.Comments().abkl && cell.Comments().ablx() != (CellFieldKind)9)
			{
				string fieldText = CellTokenMapper.ToDisplayName(cell.Comments().ablx(), cell.CellValue().aicc());
				if (fieldText != null)
				{
					xmlWriter.WriteAttributeString("", "", null, fieldText);
				}
			}
			// The token text is written as text inside two nested child elements.
			if (cell.Comments().abmg() && (int)cell.Comments().abkn() != 0)
			{
				string tokenText = CellTokenMapper.ToDisplayName(cell.Comments().abkn());
				xmlWriter.WriteStartElement("");
				xmlWriter.WriteStartElement("");
				xmlWriter.WriteString(tokenText);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			FormulaCell formulaCell = null;
			// When the cell has a defined formula, its colour comes from the shared list entry at
			// the same index. Otherwise it comes from the cell's ChartElement. Both paths use the
			// cell's font base.
			if (cell.HasDefinedFormula())
			{
				formulaCell = sharedStrings.__ne629fa6598d732768f7c726b()[index];
			}
			if (formulaCell != null)
			{
				this.WriteColorStyle(formulaCell.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1(), cell.FontBase(), cell.ChartElement().mut());
			}
			else
			{
				this.WriteColorStyle(cell.ChartElement().mup(), cell.FontBase(), cell.ChartElement().mut());
			}
			xmlWriter.WriteEndElement();
			// The key is cellKey combined with the loop index, giving one entry per cell position.
			IdMap.Add(cellKey + index, IdPrefix.anaj + IdCounter);
			// Validation styles are written after the cell element closes, so they become sibling
			// entries that each take their own id.
			this.WriteValidationStyles(cell, index);
		}
	}

	private void WriteValidationStyles(SheetCell cell, int cellIndex)
	{
		ItemList2 regions = cell.Validation();
		if (regions == null)
		{
			return;
		}
		// A null list or an empty list writes nothing.
		if (regions.CountMatches() < 1)
		{
			return;
		}
		Region2 previous = null;
		int count = regions.CountMatches();
		for (int index = 0; index < count; index++)
		{
			Region2 current = regions[index];
			// On the first pass previous is null, so whether the first region is written depends
			// on how AreStylesEqual treats a null argument.
			if (this.AreStylesEqual(previous, current))
			{
				xmlWriter.WriteStartElement("");
				int id = IdCounter;
				IdCounter = ++id;
				xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + id);
				xmlWriter.WriteAttributeString("", "", null, "");
				// The region-kind child is written only for a nonzero kind.
				if (current.ytb() != 0)
				{
					this.WriteRegionKind(current);
				}
				this.WriteColorStyle(current.yth().mup(), current.ytf(), current.yth().mut());
				xmlWriter.WriteEndElement();
				// Each written region is keyed by indexPrefix, the owning cell's index and the
				// region's index.
				IdMap.Add(indexPrefix + cellIndex + index, IdPrefix.anaj + IdCounter);
			}
			previous = current;
		}
	}

	private void WriteRegionKind(Region2 region)
	{
		xmlWriter.WriteStartElement("");
		xmlWriter.WriteAttributeString("", "", null, CellTokenMapper.ToInvariantString(region.ytb()));
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Five alignments map into three groups. Any other value returns null, and the caller then
	/// omits the attribute.
	/// </summary>
	private string GetHorizontalAlignmentText(HorizontalAlignment3 alignment)
	{
		switch (alignment)
		{
		case HorizontalAlignment3.Right:
			return "";
		case HorizontalAlignment3.Fill:
		case HorizontalAlignment3.Justify:
			return "";
		case HorizontalAlignment3.Left:
		case HorizontalAlignment3.Center:
			return "";
		default:
			return null;
		}
	}

	private void WriteShapesStyle()
	{
		// With no shapes object, this entry and its id are skipped.
		if (worksheet.Shapes() == null)
		{
			return;
		}
		xmlWriter.WriteStartElement("");
		int id = IdCounter;
		IdCounter = ++id;
		xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + id);
		xmlWriter.WriteAttributeString("", "", null, "");
		this.WriteColorStyle(worksheet.Shapes().mup(), worksheet.Shapes().mvb(), worksheet.Shapes().mut());
		xmlWriter.WriteEndElement();
		IdMap.Add(descriptionKey, IdPrefix.anaj + IdCounter);
	}

	private void WriteCommentsStyle()
	{
		// With no comments object, this entry is skipped and IdMap gets no entry for
		// printOptionsKey.
		if (worksheet.Comments() == null)
		{
			return;
		}
		xmlWriter.WriteStartElement("");
		int id = IdCounter;
		IdCounter = ++id;
		xmlWriter.WriteAttributeString("", "", null, IdPrefix.anaj + id);
		xmlWriter.WriteAttributeString("", "", null, "");
		this.WriteColorStyle(worksheet.Comments().mup(), worksheet.Comments().mvb(), worksheet.Comments().mut());
		xmlWriter.WriteEndElement();
		IdMap.Add(printOptionsKey, IdPrefix.anaj + IdCounter);
	}
}
