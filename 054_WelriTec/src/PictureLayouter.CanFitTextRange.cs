using System;
using System.Drawing;

internal partial class PictureLayouter : LayoutBase
{
    /// <summary>
    /// Decides whether a picture of the given size is accepted in the current layout area. It
    /// resolves the picture from the host and finds its anchor container with FindAnchorContainer.
    /// It then applies separate rules for a section, a table or a paragraph container, and returns
    /// false for any other container.
    /// </summary>
    private bool ShouldWrapFloatingPicture(System.Drawing.SizeF size)
    {
        WelriTec.Fields.DocPicture picture;
        // An OLE object host is reduced to its OlePicture, so the rest of the method works only on
        // DocPicture properties.
        if( Host() is WelriTec.Fields.DocOleObject ) {
            picture = (Host() as WelriTec.Fields.DocOleObject).OlePicture;
        } else {
            picture = Host() as WelriTec.Fields.DocPicture;
        }
        WelriTec.DocumentObject container = FindAnchorContainer(picture);

        // A floating picture that is in front of or behind text, is not positioned relative to its
        // paragraph, or is anchored in a table, is decided here. Only TopAndBottom wrapping is
        // checked against the client height, so a 300-high picture in a 250-high client area is
        // rejected.
        if( picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline ) {
            if( picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText ||
                picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind ||
                picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph ||
                container is WelriTec.Table ) {
                if( picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.TopAndBottom ) {
                    return true;
                }
                return size.Height <= LayoutGeometry.ClientArea().Height;
            }
        }

        // A picture inside inline content-control content is owned three levels below its
        // paragraph. If no paragraph is found that way, the owner chain is walked up to the first
        // paragraph.
        WelriTec.Documents.Paragraph paragraph = picture.OwnerParagraph;
        if( picture.Owner is WelriTec.Documents.SDTInlineContent ) {
            paragraph = picture.Owner.Owner.Owner as WelriTec.Documents.Paragraph;
        }
        if( paragraph == null ) {
            WelriTec.DocumentObject owner = picture.Owner;
            while( owner != null && !(owner is WelriTec.Documents.Paragraph) ) {
                owner = owner.Owner;
            }
            paragraph = owner as WelriTec.Documents.Paragraph;
        }
        ParagraphLayoutInfo layoutInfo = ((LayoutElement2)paragraph).GetLayoutInfo() as ParagraphLayoutInfo;
        _ = layoutInfo.Margins.Top;
        _ = layoutInfo.Paddings.Top;

        if( container is WelriTec.Section ) {
            WelriTec.Section section = container as WelriTec.Section;
            float clientHeight = section.PageSetup.ClientHeight;
            float pageHeight = section.PageSetup.PageSize.Height;
            float pageWidth = section.PageSetup.PageSize.Width;
            // Area height and width start from the section layouter's last bounds. The width is
            // then replaced by one of three sources below.
            float areaHeight = (LayoutContext as SectionLayouter).LastBounds.Height;
            float areaWidth = (LayoutContext as SectionLayouter).LastBounds.Width;
            // A split paragraph loses its margins, indent offset and first-line indent from the
            // last bounds width. A multi-column section uses the column client width, and a
            // single-column section uses the page client width.
            if( layoutInfo.IsSplit() ) {
                areaWidth = (LayoutContext as SectionLayouter).LastBounds.Width -
                    (float)(layoutInfo.Margins.Left + layoutInfo.Margins.Right + layoutInfo.IndentOffset + layoutInfo.GetFirstLineIndent());
            } else if( section.Columns.Count != 1 ) {
                areaWidth = eje().GetClientWidth(section);
            } else {
                areaWidth = section.PageSetup.ClientWidth;
            }
            // When the active item has two or more header/footers, the body height replaces the
            // last-bounds height.
            if( eje().GetActiveItem().HeaderFooters.Count >= 2 ) {
                areaHeight = eje().GetActiveItem().BodyHeight();
            }

            // Paragraph-relative floating pictures are judged by their bottom edge. A vertical
            // position larger than the client height counts as 0. For example, client Y 72, offset
            // 10 and height 500 give a bottom of 582.0. That is accepted if it is within the
            // client bottom or the page height.
            if( picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph &&
                picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline ) {
                float offset = picture.VerticalPosition > clientHeight ? 0f : picture.VerticalPosition;
                float bottom = (float)System.Math.Round((double)(LayoutGeometry.ClientArea().Y + offset + size.Height), 1);
                if( bottom <= LayoutGeometry.ClientArea().Bottom || bottom <= pageHeight ) {
                    return true;
                }
                // Past both limits, the picture is still accepted when it is taller than the page
                // itself.
                return size.Height > pageHeight && bottom > pageHeight;
            }

            // A picture taller than the remaining area but not taller than the section's client
            // height is rejected. The exception is when the remaining area equals the full area
            // height and the picture exceeds it, in which case the width checks run.
            if( size.Height > LayoutGeometry.ClientArea().Height && !(size.Height > clientHeight) ) {
                System.Drawing.RectangleF area = LayoutGeometry.ClientArea();
                if( area.Height != areaHeight || !(size.Height > areaHeight) ) {
                    return false;
                }
            }

            // The width checks accept a picture that fits the remaining width, ends within the
            // area width, is wider than the page, or ends before the page width.
            if( size.Width <= LayoutGeometry.ClientArea().Width ) {
                return true;
            }
            if( LayoutGeometry.ClientArea().X + size.Width <= areaWidth ) {
                return true;
            }
            if( size.Width > pageWidth ) {
                return true;
            }
            if( size.Width > areaWidth && LayoutGeometry.ClientArea().X + size.Width > pageWidth ) {
                return true;
            }
            if( size.Width <= areaWidth && LayoutGeometry.ClientArea().X + size.Width < areaWidth ) {
                return true;
            }
            if( size.Width <= areaWidth && LayoutGeometry.ClientArea().X + size.Width < pageWidth ) {
                return true;
            }
            return size.Width > areaWidth && LayoutGeometry.ClientArea().X + size.Width < pageWidth;
        } else if( container is WelriTec.Table ) {
            WelriTec.Table table = container as WelriTec.Table;
            // The cell is taken from the picture's grandparent, so this check applies only when
            // the picture sits in a paragraph directly in a cell.
            WelriTec.TableCell cell = picture.Owner.Owner as WelriTec.TableCell;
            if( cell != null ) {
                float indent = 0f;
                WelriTec.Documents.Paragraph ownerParagraph = picture.Owner as WelriTec.Documents.Paragraph;
                if( ownerParagraph != null ) {
                    indent = ownerParagraph.Format.LeftIndent + ownerParagraph.Format.FirstLineIndent;
                }
                float cellWidth = cell.LayoutWidth;
                float padding = cell.CellFormat.SamePaddingsAsTable
                    ? table.TableFormat.Paddings.PaddingWidth
                    : cell.CellFormat.Paddings.PaddingWidth;
                // A picture that fits the height but not the current line, yet fits the cell's
                // inner width, is rejected. For example, cell width 200, padding 10 and indent 15
                // give a limit of 175. A 150-wide picture with 100 left on the line returns false.
                if( size.Height <= LayoutGeometry.ClientArea().Height &&
                    size.Width > LayoutGeometry.ClientArea().Width &&
                    size.Width <= cellWidth - (padding + indent) ) {
                    return false;
                }
            }

            float clientHeight = eje().GetActiveItem().GetPageSetup().ClientHeight;
            // While eje() is not running, the heights of the first two header/footers are
            // subtracted from the client height.
            if( !eje().IsRunning ) {
                float headerHeight = eje().GetActiveItem().HeaderFooters[0].Bounds().Height;
                float footerHeight = eje().GetActiveItem().HeaderFooters[1].Bounds().Height;
                clientHeight = clientHeight - headerHeight - footerHeight;
            }
            if( size.Height <= LayoutGeometry.ClientArea().Height ) {
                return true;
            }
            // When the table is nested in a cell whose row has an exact height, the picture is
            // accepted even though it does not fit.
            if( table.IsInCell &&
                (table.Owner.Owner as WelriTec.TableRow).HeightType == WelriTec.Documents.TableRowHeightType.Exactly ) {
                return true;
            }
            return size.Height > clientHeight;
        } else if( container is WelriTec.Documents.Paragraph ) {
            // Only frame paragraphs accept pictures here. A frame with a non-exact width, or a
            // picture no wider than the available width, is accepted. For example, an exact 200
            // frame, 150 available and a 180 picture give false.
            WelriTec.Formatting.ParagraphFormat format = (container as WelriTec.Documents.Paragraph).Format;
            if( format == null || !format.IsFrame ) {
                return false;
            }
            if( picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline ) {
                return true;
            }
            if( format.FrameWidthRule != WelriTec.FrameSizeRule.Exact ) {
                return true;
            }
            if( !(size.Width > LayoutGeometry.AvailableWidth()) ) {
                return true;
            }
            if( !(size.Width <= format.FrameWidthEx) ) {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Climbs the owner chain from obj. It stops at the first section, at a frame paragraph holding
    /// an inline picture, or at a table when the picture lays out in a cell or is inline. Otherwise
    /// it stops at the topmost object, which has no owner.
    /// </summary>
    private WelriTec.DocumentObject FindAnchorContainer(WelriTec.DocumentObject obj)
    {
        WelriTec.DocumentObject current = obj;
        WelriTec.Fields.DocPicture picture = obj as WelriTec.Fields.DocPicture;
        while( true ) {
            if( current is WelriTec.Section ) {
                return current;
            }
            WelriTec.Documents.Paragraph paragraph = current as WelriTec.Documents.Paragraph;
            if( paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame &&
                picture != null && picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline ) {
                return current;
            }
            if( current is WelriTec.Table &&
                (picture.LayoutInCell || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) ) {
                return current;
            }
            if( current.Owner == null ) {
                return current;
            }
            current = current.Owner;
        }
    }

    /// <summary>
    /// Accepts a text range, or the source of a text segment, only when it lies in a table cell.
    /// The cell's table must have a text-box format or pass IsTableInTextBoxOrCell, and the width
    /// must not exceed the remaining client width.
    /// </summary>
    private bool IsTextRangeFitting(System.Drawing.SizeF size)
    {
        WelriTec.Fields.TextRange textRange = null;
        if( Host() is WelriTec.Fields.TextRange ) {
            textRange = Host() as WelriTec.Fields.TextRange;
        } else if( Host() is TextSegment && (Host() as TextSegment).Source is WelriTec.Fields.TextRange ) {
            textRange = (Host() as TextSegment).Source as WelriTec.Fields.TextRange;
        }

        if( textRange == null ) {
            return false;
        }
        // Text without an owner paragraph falls back to its empty-paragraph owner before the cell
        // check.
        WelriTec.Documents.Paragraph paragraph = textRange.OwnerParagraph != null
            ? textRange.OwnerParagraph
            : textRange.OwnerEmptyParagraph;
        if( paragraph == null || !(paragraph.Owner is WelriTec.TableCell) ) {
            return false;
        }

        WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
        bool inTextBox = cell.OwnerRow != null &&
            cell.OwnerRow.OwnerTable != null &&
            cell.OwnerRow.OwnerTable.TextBoxFormat != null;
        if( !inTextBox && !IsTableInTextBoxOrCell(cell.OwnerRow.OwnerTable) ) {
            return false;
        }
        return NumericHelper.Compare((double)size.Width, (double)LayoutGeometry.ClientArea().Width) <= 0;
    }

    /// <summary>
    /// Tries three checks in order and returns true at the first success. These are the table-cell
    /// rule, the frame check with the given size, and the frame check again after trimming and
    /// adjusting the width.
    /// </summary>
    private bool CanFitTextRange(System.Drawing.SizeF size)
    {
        if( IsTextRangeFitting(size) ) {
            return true;
        }
        bool fits = FitsWithinParagraphFrame(size);
        if( fits ) {
            return fits;
        }

        WelriTec.Fields.TextRange textRange = null;
        string text = null;
        if( Host() is WelriTec.Fields.TextRange ) {
            textRange = Host() as WelriTec.Fields.TextRange;
            text = textRange.Text;
        } else if( Host() is TextSegment && (Host() as TextSegment).Source is WelriTec.Fields.TextRange ) {
            textRange = (Host() as TextSegment).Source as WelriTec.Fields.TextRange;
            // For a segment, only the segment's own text is trimmed and measured, not the whole
            // range.
            text = (Host() as TextSegment).Text;
        }
        if( textRange == null || text == null ) {
            return fits;
        }

        // An empty separator array makes TrimEnd remove trailing white-space characters.
        string trimmed = text.TrimEnd(new char[0]);
        System.Drawing.SizeF measured = size;
        // The text is re-measured only when trailing white space was removed and something
        // remains. All-white-space text keeps the original size.
        if( text != trimmed && !string.IsNullOrEmpty(trimmed) ) {
            measured = eje().MeasureText(textRange, trimmed);
        }
        // Text that does not match MarkerPattern has the owner paragraph's right padding taken off
        // its width before the second frame check.
        if( !MarkerPattern.IsMatch(trimmed) ) {
            LayoutElement2 item = textRange.OwnerParagraph;
            if( item is WelriTec.Documents.Paragraph ) {
                measured.Width = (float)(measured.Width - (item.GetLayoutInfo() as ParagraphLayoutInfo).Paddings.Right);
            }
        }
        return FitsWithinParagraphFrame(measured);
    }

    /// <summary>
    /// Compares the section layouter's current position with a right limit. In table-cell text, the
    /// limit is the cell's content left plus eje().GetAvailableHeight for the host. Otherwise it is
    /// the client area's right edge.
    /// </summary>
    private bool IsPastRightEdge()
    {
        if( IsInTableCellText() ) {
            WelriTec.TableCell cell = (Host() as WelriTec.Fields.TextRange).OwnerParagraph.OwnerTextBody as WelriTec.TableCell;
            if( (LayoutContext as SectionLayouter).Options.Position >=
                (cell.LayoutInfo as CellLayoutInfo).GetContentLeft() + eje().GetAvailableHeight(Host() as WelriTec.DocumentObject) ) {
                return true;
            }
        }
        return (LayoutContext as SectionLayouter).Options.Position >= LayoutGeometry.ClientArea().Right;
    }
}
