/*
 * Writes a sheet's view settings, its merged ranges and the attributes of one row or column entry
 * to an XmlTextWriter. The methods share the fields context, sheetContext and stringTable. Most
 * values are written only when they differ from a built-in default, so unset settings stay
 * implicit. Each element a method opens is closed in the same method, except that WriteCellElement
 * adds attributes to an element its caller has already opened.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter8
{
    /// <summary>
    /// Opens two nested elements, adds the view flags, zoom values and top-left cell to the inner
    /// one, adds an optional pane child and one child per selection, then closes both elements.
    /// ZoomScales() must return at least three entries.
    /// </summary>
    private void WriteRowElements(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));

        // Protection is read from the workbook-level window settings in context, while every other
        // flag here comes from sheetContext.
        if (context.WindowSettings().IsProtected())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        if (sheetContext.ShowFormulas())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        // Negated checks like this write an attribute only when the feature is switched off, so an
        // enabled feature adds nothing.
        if (!sheetContext.ShowGridLines())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        if (!sheetContext.ShowRowColumnHeaders())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        if (!sheetContext.ShowZeros())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        if (sheetContext.IsRightToLeft())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        if (sheetContext.IsTabSelected())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        if (!sheetContext.ShowOutlineSymbols())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }

        // Read once and tested twice: below 64 it writes a flag here and the index itself further
        // down, and an index of 64 or more writes neither.
        int gridColor = sheetContext.GridColorIndex();
        if (gridColor < 64)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }

        // The view name is written only when ToDisplayName returns a non-null value.
        string view = CellTokenMapper.ToDisplayName(sheetContext.ViewMode());
        if (view != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), view);
        }
        // This extra attribute is written only in page-layout mode with white space hidden.
        if (sheetContext.ViewMode() == AlignmentKind3.PageLayout && !sheetContext.ShowWhiteSpace())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }

        // Each zoom is skipped when it equals its own default, and the defaults are 100, 100, 60
        // and 100 in order; for example a ZoomScales()[1] of 60 writes nothing, while 75 writes
        // "75".
        if (sheetContext.ZoomScale() != 100)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(sheetContext.ZoomScale()));
        }
        if (sheetContext.ZoomScales()[0] != 100)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(sheetContext.ZoomScales()[0]));
        }
        if (sheetContext.ZoomScales()[1] != 60)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(sheetContext.ZoomScales()[1]));
        }
        if (sheetContext.ZoomScales()[2] != 100)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(sheetContext.ZoomScales()[2]));
        }

        if (gridColor < 64)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(gridColor));
        }

        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        // TopLeftRow is zero-based, so one is added; if ToColumnName returns "C" and TopLeftRow is
        // 4, the value is "C5".
        string topLeftCell = DateConverter.ToColumnName(sheetContext.TopLeftColumn()) + CellTokenMapper.ToInvariantString(sheetContext.TopLeftRow() + 1);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), topLeftCell);

        // The pane and the selection list both come from this one definition built from
        // sheetContext; a null pane writes no pane child.
        GroupDefinition definition = GroupDefinition.Create(sheetContext);
        if (definition.Pane != null)
        {
            LegendSettings pane = definition.Pane;
            writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            // Zero width or height and a null caption or label are left out, but the title is
            // always written.
            if (pane.width != 0d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(pane.width));
            }
            if (pane.height != 0d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(pane.height));
            }
            if (pane.caption != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), pane.caption);
            }
            if (pane.label != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), pane.label);
            }
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), pane.title);
            writer.WriteEndElement();
        }

        // Each item is cast to TextSettings2, so an item of any other type throws
        // InvalidCastException.
        ArrayList selections = definition.Selections;
        for (int i = 0; i < selections.Count; i++)
        {
            TextSettings2 selection = (TextSettings2)selections[i];
            writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            if (selection.Title != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), selection.Title);
            }
            if (selection.Subtitle != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), selection.Subtitle);
            }
            if (selection.Level != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(selection.Level));
            }
            // Unlike Title and Subtitle, which are written even when empty, Caption must also be
            // non-empty.
            if (selection.Caption != null && selection.Caption.Length > 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), selection.Caption);
            }
            writer.WriteEndElement();
        }

        // Closes the two elements opened at the start, inner one first.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing when there are no merged ranges; otherwise writes one parent with a count
    /// attribute and one child per range holding the text from FormatAreaCore.
    /// </summary>
    private void WriteDataValueElements(XmlTextWriter writer)
    {
        if (sheetContext.MergedCells().Ranges().Count == 0)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 14));
        CellBoundsList ranges = sheetContext.MergedCells().Ranges();
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), CellTokenMapper.ToInvariantString(ranges.Count));
        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange7 range = ranges[i];
            writer.WriteStartElement(RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), CellTokenMapper.FormatAreaCore(range));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Adds attributes only; the caller must have opened the element and must close it. firstColumn
    /// and lastColumn are zero-based.
    /// </summary>
    private void WriteCellElement(Track track, int styleIndex, int firstColumn, int lastColumn, XmlTextWriter writer)
    {
        // A span is written only when it covers more than one column, with both ends made
        // one-based; for example, 2 and 5 give "3", the separator, then "6".
        if (lastColumn > firstColumn)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), $"{firstColumn + 1}{RecordTableEnumerator.b("", 11)}{lastColumn + 1}");
        }

        // A style index of -1, or one missing from ValueIndexes, skips both style attributes; the
        // stored value is cast to string, so a non-string entry throws.
        if (styleIndex > -1 && stringTable.ValueIndexes.Contains(styleIndex))
        {
            string style = (string)stringTable.ValueIndexes[styleIndex];
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), style);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }

        // This size attribute is always written, even when the value is zero.
        double height = track.Beats();
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(height));

        if (!track.IsEnabled())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }

        if (track.IsSelected())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }

        // Pitch is written only when non-zero.
        if (track.Pitch() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(track.Pitch()));
        }

        if (track.IsHidden())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
    }
}
