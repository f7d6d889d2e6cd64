/*
 * Writes table, row and floating-table positioning properties as XML through the shared xmlWriter,
 * with every element name, attribute name and fixed value fetched from BookmarkStart.GetString.
 * WriteTable and WriteRowFormat each emit a self-contained element, while WriteTablePositioning
 * opens one element and hands the open writer to four small enum-mapping helpers that add
 * attributes to it before it is closed. Numeric values are scaled and passed through
 * ToRoundedString before being written.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable
{
    private void WriteTable(Table table)
    {
        // Only this one element is written; the switch below only chooses which two attributes go
        // into it.
        xmlWriter.WriteStartElement(BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15));
        // None and Auto share a branch with fixed values; a width type not listed in the switch
        // has no default case, so the element is closed with no attributes.
        FtsWidth widthType = table.PreferredTableWidth.GetWidthType();
        switch (widthType)
        {
            case FtsWidth.None:
            case FtsWidth.Auto:
                xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15));
                xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15));
                break;
            case FtsWidth.Percentage:
                // The percentage is multiplied by 50 before ToRoundedString, so a preferred width
                // of 80 becomes 4000.
                xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15), ToRoundedString(table.PreferredTableWidth.GetValue() * 50f));
                xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15));
                break;
            case FtsWidth.Point:
                // Point widths are written unscaled, unlike the twentieth-scaled distances in
                // WriteTablePositioning.
                xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15), ToRoundedString(table.PreferredTableWidth.GetValue()));
                xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15), BookmarkStart.GetString("", 15));
                break;
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteRowFormat(RowFormat format)
    {
        // The Bidi branch adds an empty marker element before the alignment element; both branches
        // then write one namespaced attribute chosen by alignment.
        if (format.Bidi)
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
            switch (format.HorizontalAlignment)
            {
                case RowAlignment.Center:
                    xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
                    break;
                case RowAlignment.Right:
                    xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
                    break;
                // Left and any other RowAlignment value fall here and get the default alignment
                // string.
                default:
                    xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
                    break;
            }
        }
        else
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
            switch (format.HorizontalAlignment)
            {
                case RowAlignment.Center:
                    xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
                    break;
                case RowAlignment.Right:
                    xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
                    break;
                default:
                    xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
                    break;
            }
        }
        // Closes the alignment element opened in whichever branch ran, so both branches must open
        // exactly one element each.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes one element whose attributes describe where a floating table sits, then an optional
    /// second element if the table may not overlap others.
    /// </summary>
    private void WriteTablePositioning(RowFormat.TablePositioning positioning)
    {
        string value;
        xmlWriter.WriteStartElement(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
        // Each of the four offsets is written only when non-zero; multiplying by 20 turns a value
        // of 36 into 720 before rounding.
        if (positioning.HorizPosition != 0f)
        {
            value = ToRoundedString(positioning.HorizPosition * 20f);
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), value);
        }
        if (positioning.VertPosition != 0f)
        {
            value = ToRoundedString(positioning.VertPosition * 20f);
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), value);
        }
        if (positioning.DistanceFromTop != 0f)
        {
            value = ToRoundedString(positioning.DistanceFromTop * 20f);
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), value);
        }
        if (positioning.DistanceFromBottom != 0f)
        {
            value = ToRoundedString(positioning.DistanceFromBottom * 20f);
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), value);
        }
        // Left and right distances are written even when zero, unlike the four values above.
        value = ToRoundedString(positioning.DistanceFromLeft * 20f);
        xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), value);
        value = ToRoundedString(positioning.DistanceFromRight * 20f);
        xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), value);
        // The vertical relation is always written, whereas the horizontal relation and both
        // absolute positions are skipped at their default or Left values.
        WriteVerticalRelation(positioning.VertRelationTo);
        if (positioning.HorizRelationTo != default(HorizontalRelation))
        {
            WriteHorizontalRelation(positioning.HorizRelationTo);
        }
        // Left is filtered out here because WriteHorizontalPosition has no case for it and would
        // write a null value.
        if (positioning.HorizPositionAbs != HorizontalPosition.Left)
        {
            WriteHorizontalPosition(positioning.HorizPositionAbs);
        }
        if (positioning.VertPositionAbs != default(VerticalPosition))
        {
            WriteVerticalPosition(positioning.VertPositionAbs);
        }
        xmlWriter.WriteEndElement();
        // When overlap is not allowed, a separate element with one fixed attribute is written
        // after the positioning element has been closed.
        if (!positioning.TableOverlap)
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Maps an absolute horizontal position to a fixed string and adds it as an attribute of the
    /// element the caller has open.
    /// </summary>
    private void WriteHorizontalPosition(HorizontalPosition position)
    {
        string value = null;
        // Only Center, Right, Inside and Outside are mapped; any other value leaves value null.
        switch (position)
        {
            case HorizontalPosition.Center:
                value = BookmarkStart.GetString("", 0);
                break;
            case HorizontalPosition.Right:
                value = BookmarkStart.GetString("", 0);
                break;
            case HorizontalPosition.Inside:
                value = BookmarkStart.GetString("", 0);
                break;
            case HorizontalPosition.Outside:
                value = BookmarkStart.GetString("", 0);
                break;
        }
        xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 0), BookmarkStart.GetString("", 0), value);
    }

    /// <summary>
    /// Maps an absolute vertical position to a fixed string and adds it as an attribute of the
    /// currently open element.
    /// </summary>
    private void WriteVerticalPosition(VerticalPosition position)
    {
        string value = null;
        // Top, Center, Bottom, Inside and Outside are mapped; any other value leaves value null,
        // and the caller skips only the enum's default value.
        switch (position)
        {
            case VerticalPosition.Top:
                value = BookmarkStart.GetString("", 18);
                break;
            case VerticalPosition.Center:
                value = BookmarkStart.GetString("", 18);
                break;
            case VerticalPosition.Bottom:
                value = BookmarkStart.GetString("", 18);
                break;
            case VerticalPosition.Inside:
                value = BookmarkStart.GetString("", 18);
                break;
            case VerticalPosition.Outside:
                value = BookmarkStart.GetString("", 18);
                break;
        }
        xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18), value);
    }

    /// <summary>
    /// Maps the vertical anchor to a fixed string and adds it as an attribute of the currently open
    /// element.
    /// </summary>
    private void WriteVerticalRelation(VerticalRelation relation)
    {
        string value = null;
        // Only Margin, Page and Paragraph are mapped; since the caller always invokes this method,
        // any other relation is written with a null value.
        switch (relation)
        {
            case VerticalRelation.Margin:
                value = BookmarkStart.GetString("", 9);
                break;
            case VerticalRelation.Page:
                value = BookmarkStart.GetString("", 9);
                break;
            case VerticalRelation.Paragraph:
                value = BookmarkStart.GetString("", 9);
                break;
        }
        xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 9), BookmarkStart.GetString("", 9), value);
    }

    /// <summary>
    /// Maps the horizontal anchor to a fixed string and adds it as an attribute of the currently
    /// open element.
    /// </summary>
    private void WriteHorizontalRelation(HorizontalRelation relation)
    {
        string value = null;
        // Only Column, Margin and Page are mapped; the caller skips the enum's default value, and
        // any other unmapped value leaves value null.
        switch (relation)
        {
            case HorizontalRelation.Column:
                value = BookmarkStart.GetString("", 9);
                break;
            case HorizontalRelation.Margin:
                value = BookmarkStart.GetString("", 9);
                break;
            case HorizontalRelation.Page:
                value = BookmarkStart.GetString("", 9);
                break;
        }
        xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 9), BookmarkStart.GetString("", 9), value);
    }
}
