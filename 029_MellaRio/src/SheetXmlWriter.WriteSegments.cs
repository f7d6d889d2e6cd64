/*
 * Writes the XML for one cell entry: one child element per text-run state that has an adapter,
 * then a section for the merge format (or a fixed default when there is none), then an optional
 * element for the record's trendlines. WriteNode drives the walk and calls WriteSegments for
 * margins, WriteCellFormula or WriteCellValue for content, and WriteItemContent for the trailing
 * flag and border elements. The entry's merge format is peeked once and shared by both halves: a
 * state whose adapter is equivalent to it is skipped, so that format is written only once, in the
 * trailing section.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes two nested elements holding the node's left and top margins. When the node is dirty,
    /// the margins are first recomputed as position minus padding; for example, left 12000 and
    /// padding-left 4000 give a margin of 8000.
    /// </summary>
    private  void WriteSegments(System.Xml.XmlTextWriter writer, CellFormat3 node, int level)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("{386.$&",18), (string) null);
        writer.WriteStartElement(RecordTableEnumerator.b("{386.$&",18), (string) null);
        if (node.GetIsDirty())
        {
            // Invalidate runs before GetLeft and GetTop are read, so the recomputed margins use
            // positions read after it, and it runs only for nodes without padding.
            if (!node.GetHasPadding())
            {
                node.GetEnvironment().Invalidate(false, false);
            }
            node.SetMarginLeft(node.GetLeft()- node.GetPaddingLeft());
            node.SetMarginTop(node.GetTop()- node.GetPaddingTop());
        }
        // Stored margins are divided by 4000.0 and formatted with invariant culture, so the 8000
        // margin above is written as 2; the same holds for the top margin on the next line.
        WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",18), EnumTextConverter2.ToInvariantString(node.GetMarginLeft()/ 4000.0));
        WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",18), EnumTextConverter2.ToInvariantString(node.GetMarginTop()/ 4000.0));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private  void WriteNode(XmlTextWriter writer, CellEntry entry)
    {
        // Entries with no nested entries produce no output at all, not even the outer element.
        if (!HasNestedEntries(entry))
        {
            return;
        }

        // functionId is passed to ParseToken for both the state items and the merge format, so
        // their kind tokens are resolved against the same record kind.
        FunctionId functionId = entry.CurrentRecord().Kind();
        CellFormat3 mergeFormat = entry.PeekMergeRegion();
        writer.WriteStartElement(RecordTableEnumerator.b("{386.$&",4), (string) null);
        if (entry.PeekTextRun() != null)
        {
            // TextRun is read only after PeekTextRun returned a non-null value.
            ItemList4 states = entry.TextRun();
            for (int i = 0; i < states.Count; ++i)
            {
                TabState state = states.GetAt(i);
                CellFormat3 item = state.CurrentAdapter();
                // States without an adapter are skipped, and so is any item equivalent to the
                // merge format, which gets its own section after the loop.
                if (item == null || (mergeFormat != null && mergeFormat.IsEquivalentTo(item)))
                {
                    continue;
                }

                writer.WriteStartElement(RecordTableEnumerator.b("{386.$&",4), (string) null);
                WriteWrappedValueElement(writer, RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4), EnumTextConverter2.ToInvariantString(state.Version));
                // A locked or unlinked item gets a single fixed element, and none of the segment,
                // value, flag, link or kind elements below.
                if (item.Locked() || !item.IsLinked())
                {
                    writer.WriteElementString(RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4));
                }
                else
                {
                    // Segments are written unless the item is auto-sized and clean.
                    if (!item.GetIsAutoSized() || item.GetIsDirty())
                    {
                        WriteSegments(writer, item, 1);
                    }

                    // A non-empty formula text takes precedence over the value; a value is written
                    // only when there is no merge format, the roots do not rank the same, Index2
                    // is non-zero, or the item is flagged and owned by a TabState.
                    if (item.Text() != null && item.Text().Length > 0)
                    {
                        WriteCellFormula(writer, item);
                    }
                    else if (mergeFormat == null || !IsSameRankedItem(mergeFormat.RootNode(), item.RootNode()) || item.Index2() != 0 || (item.HasFlagSet() && item.Owner3() is TabState))
                    {
                        FontInfo2 display = item.ResolveDisplay();
                        // BuildDisplay is used only as a fallback when nothing resolves and Index2
                        // is non-zero; otherwise a null display is passed on to WriteCellValue.
                        if (display == null && item.Index2() != 0)
                        {
                            display = item.BuildDisplay();
                        }
                        WriteCellValue(writer, display, false, item.Index2(), item);
                    }

                    // Flagged items get an element carrying the resolved alt text, plus a second
                    // attribute only when AutoSize2 is true.
                    if (item.HasFlagSet())
                    {
                        writer.WriteStartElement(RecordTableEnumerator.b("{386.$&",4), (string) null);
                        string altText = ResolveAltText(item);
                        writer.WriteAttributeString(RecordTableEnumerator.b("{386.$&",4), altText);
                        if (item.AutoSize2())
                        {
                            writer.WriteAttributeString(RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4));
                        }
                        writer.WriteEndElement();
                    }

                    bool written = WriteExtensionLink(writer, item.GetTransition());
                    // When no extension link was written and Index2 is non-zero, an empty element
                    // is written in its place, since WriteElementString with a null value emits an
                    // empty element.
                    if (!written && item.Index2() != 0)
                    {
                        writer.WriteElementString(RecordTableEnumerator.b("{386.$&",4), (string) null);
                    }

                    bool hasKind = false;
                    // hasKind becomes true only when a token was actually resolved, and it is
                    // passed as writeFlags so that true-valued flags are then written for this
                    // item.
                    if (!item.kindIsDefault && item.Kind() != RecordKind3.Inherited)
                    {
                        string kindText = EnumTextConverter2.ParseToken(item.Kind(), functionId);
                        if (kindText != null)
                        {
                            hasKind = true;
                            WriteWrappedValueElement(writer, RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4), kindText);
                        }
                    }

                    // forceOnBorder is true here, so a non-zero border also makes WriteItemContent
                    // write the true-valued flags.
                    WriteItemContent(writer, item, true, hasKind);
                }
                writer.WriteEndElement();
            }
        }

        // Without a merge format, only a fixed default wrapped element is written.
        if (mergeFormat == null)
        {
            WriteWrappedValueElement(writer, RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("{386.$&",4), (string) null);
            string altText = ResolveAltText(mergeFormat);
            writer.WriteAttributeString(RecordTableEnumerator.b("{386.$&",4), altText);
            // Exactly one of two attribute values is written, chosen by AutoSize rather than the
            // AutoSize2 used for state items.
            if (mergeFormat.AutoSize())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4));
            }
            writer.WriteEndElement();
            WriteExtensionLink(writer, mergeFormat.GetTransition());

            // Unlike the state path, a non-zero Index2 here replaces any resolved display with
            // BuildDisplay, not only a null one.
            if (!IsSameRankedItem(chartModel.RootNode().ResolveDisplay(), mergeFormat.RootNode()) || mergeFormat.Index2() != 0)
            {
                FontInfo2 display = mergeFormat.ResolveDisplay();
                if (mergeFormat.Index2() != 0)
                {
                    display = mergeFormat.BuildDisplay();
                }
                WriteCellValue(writer, display, false, mergeFormat.Index2(), mergeFormat);
            }

            // Only kindIsDefault is checked here; an Inherited kind is still passed to ParseToken,
            // unlike in the state loop.
            if (!mergeFormat.kindIsDefault)
            {
                string kindText = EnumTextConverter2.ParseToken(mergeFormat.Kind(), functionId);
                if (kindText != null)
                {
                    WriteWrappedValueElement(writer, RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4), kindText);
                }
            }

            // With both booleans false, flags are written only when the merge format is explicit
            // or dirty, and a border adds just its own element.
            WriteItemContent(writer, mergeFormat, false, false);
            // A merge format with no state or format at all gets a fixed wrapped element after its
            // content.
            if (!mergeFormat.HasAnyStateOrFormat())
            {
                WriteWrappedValueElement(writer, RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4), RecordTableEnumerator.b("{386.$&",4));
            }
        }

        // A title label on the current record adds a wrapper element around the record's trendline
        // extension link.
        if (entry.CurrentRecord().GetTitleLabel() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("{386.$&",4), (string) null);
            WriteExtensionLink(writer, entry.CurrentRecord().Trendlines);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true at the first state with a non-null adapter; an empty list returns false.
    /// </summary>
    private bool HasNestedItems(ItemList4 items)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            TabState state = items.GetAt(i);
            if (state.CurrentAdapter() != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Writes boolean flag elements, the read-only or spill elements that depend on the item type,
    /// and finally any border element. An explicit or dirty item writes every flag with its true or
    /// false value; otherwise, when writeFlags is set, only the flags that are true are written,
    /// and the locked flag is not among them.
    /// </summary>
    private  void WriteItemContent(XmlTextWriter writer, CellFormat3 item, bool forceOnBorder, bool writeFlags)
    {
        string border = null;

        // A border counts only when HasBorder is set and the value is non-zero; its text is
        // written last, after all the flags.
        if (item.HasBorder() && item.Border() != 0)
        {
            border = EnumTextConverter2.DescribeFlag(item.Border());
            if (forceOnBorder)
            {
                writeFlags = true;
            }
        }

        if (item.isExplicit || item.GetIsDirty())
        {
            XmlTextWriter target = writer;
            string name = RecordTableEnumerator.b("{386.$&",11);
            string value = item.IsLockedResolved() ? RecordTableEnumerator.b("{386.$&",11) : RecordTableEnumerator.b("{386.$&",11);
            WriteValueElement(target, name, value);

            WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), item.EnabledEffective() ? RecordTableEnumerator.b("{386.$&",11) : RecordTableEnumerator.b("{386.$&",11));
            WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), item.RequiredEffective() ? RecordTableEnumerator.b("{386.$&",11) : RecordTableEnumerator.b("{386.$&",11));
            WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), item.IsHoveredResolved() ? RecordTableEnumerator.b("{386.$&",11) : RecordTableEnumerator.b("{386.$&",11));
            WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), item.FrozenEffective() ? RecordTableEnumerator.b("{386.$&",11) : RecordTableEnumerator.b("{386.$&",11));
        }
        else if (writeFlags)
        {
            if (item.EnabledEffective())
            {
                WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), RecordTableEnumerator.b("{386.$&",11));
            }
            if (item.RequiredEffective())
            {
                WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), RecordTableEnumerator.b("{386.$&",11));
            }
            if (item.IsHoveredResolved())
            {
                WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), RecordTableEnumerator.b("{386.$&",11));
            }
            if (item.FrozenEffective())
            {
                WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), RecordTableEnumerator.b("{386.$&",11));
            }
        }

        // Text, comment and legacy drawing shapes get spill and read-only elements; every other
        // item type gets a single fixed element when it is explicit or writeFlags is set.
        if (ShapeCollection2.IsTextBased(item.ItemType()) || ShapeCollection2.IsCommentShape(item.ItemType()) || ShapeCollection2.IsLegacyDrawing(item.ItemType()))
        {
            if (item.OwnedByRow())
            {
                // The cast relies on OwnedByRow implying that Owner3 is a CellEntry; any other
                // owner would throw InvalidCastException here.
                string spill = ((CellEntry) item.Owner3()).HasSpill ? RecordTableEnumerator.b("{386.$&",11) : RecordTableEnumerator.b("{386.$&",11);
                WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), spill);
            }

            if (item.isExplicit)
            {
                string readOnly = item.ReadOnlyEffective() ? RecordTableEnumerator.b("{386.$&",11) : RecordTableEnumerator.b("{386.$&",11);
                WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), readOnly);
            }
            else if (writeFlags && item.ReadOnlyEffective())
            {
                WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), RecordTableEnumerator.b("{386.$&",11));
            }
        }
        else if (item.isExplicit)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), RecordTableEnumerator.b("{386.$&",11));
        }
        else if (writeFlags)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("{386.$&",11), RecordTableEnumerator.b("{386.$&",11));
        }

        if (border != null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("{386.$&",11), border);
        }
    }
}
