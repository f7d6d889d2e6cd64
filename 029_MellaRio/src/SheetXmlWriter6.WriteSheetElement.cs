/*
 * Writes one image descriptor as a shape element appended to the root of xmlDocument, then fills
 * it with attributes and child elements taken from the image's owning DrawingObject. Every element
 * and attribute name comes from RecordTableEnumerator.b with the same key, so the output's
 * structure is set by the order of the calls. Children are appended in sequence: a fill element,
 * an optional stroke element, optional image data, whatever WriteChartObject adds, and a
 * client-data element last. Most optional parts are left out when their source is null, empty or
 * zero.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter6 {
    /// <summary>
    /// Requires xmlDocument to already have a document element, since the shape is appended to it;
    /// each call adds one more shape beside any written before.
    /// </summary>
    private void WriteSheetElement(ImageDescriptor image) {
        int key = 2;
        DrawingObject owner = image.Owner;
        XmlElement shape = this.AppendQualifiedElement(xmlDocument.DocumentElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), apks);
        string elementName = GetEncodedElementName(owner);
        if (elementName != null) {
            this.AddAttribute(shape, RecordTableEnumerator.b("", key), elementName);
        }
        // Naming precedence: a non-null targetName is always written; with neither name, a
        // prefixed ImageName is written; with only elementName, the prefixed ImageName is added
        // only when the ParseTrailingInteger results of the two names differ, and nothing is added
        // when they match.
        string targetName = GetEncodedTargetName(owner);
        if (targetName != null) {
            this.AddQualifiedAttribute(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeName, targetName);
        } else if (elementName == null) {
            this.AddAttribute(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + image.ImageName);
        } else if (EnumTextConverter2.ParseTrailingInteger(elementName) != EnumTextConverter2.ParseTrailingInteger(image.ImageName)) {
            this.AddQualifiedAttribute(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeName, RecordTableEnumerator.b("", key) + image.ImageName);
        }
        this.AddAttribute(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        string expression = owner.Expression();
        // Both null and empty expressions are skipped, so no empty attribute is written.
        if (expression != null && expression != "") {
            this.AddAttribute(shape, RecordTableEnumerator.b("", key), expression);
        }
        Hyperlink hyperlink = owner.GetImageData();
        if (hyperlink != null) {
            this.AddAttribute(shape, RecordTableEnumerator.b("", key), hyperlink.Address());
        }
        this.AddAttribute(shape, RecordTableEnumerator.b("", key), this.BuildShapeAnchor(owner));
        this.AddAttribute(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        this.AddAttribute(shape, RecordTableEnumerator.b("", key), GetFillColor(owner));
        // Border visibility is checked again below for the stroke child, so these attributes and
        // that element are written together or not at all.
        if (owner.Borders().Visible()) {
            this.AddAttribute(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            this.AddAttribute(shape, RecordTableEnumerator.b("", key), FormatLabel(owner));
            // Line width is written only when Offset, its Options and the LineWidth flag are all
            // present; each null check guards the member access after it.
            if (owner.Offset != null && owner.Offset.Options != null && owner.Offset.Options.HasFlag(CellFlags.LineWidth)) {
                this.AddAttribute(shape, RecordTableEnumerator.b("", key), owner.Borders().LineWidth() + RecordTableEnumerator.b("", key));
            }
        }
        this.AddQualifiedAttribute(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeName, RecordTableEnumerator.b("", key));
        XmlElement fill = this.AppendQualifiedElement(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), apks);
        this.AddAttribute(fill, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        if (owner.Borders().Visible()) {
            XmlElement stroke = this.AppendQualifiedElement(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), apks);
            this.AddAttribute(stroke, RecordTableEnumerator.b("", key), EnumTextConverter2.ToFormatName(owner.Borders().FillMode()));
            this.AddAttribute(stroke, RecordTableEnumerator.b("", key), EnumTextConverter2.ToCode(owner.Borders().LineStyle()));
        }
        if (image.ImageAlt != null) {
            XmlElement imageData = this.AppendQualifiedElement(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), apks);
            this.AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeName, image.ImageAlt);
            // The second qualified attribute is always written with an empty value.
            this.AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeName, "");
            // Each crop edge is scaled by 65536 and truncated toward zero before a suffix string
            // is appended, e.g. 0.25 becomes 16384 and -0.1 becomes -6553; an edge of exactly 0
            // writes no attribute.
            double crop = owner.Handle().Leading();
            if (crop != 0d) {
                this.AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeName, (int)(crop * 65536d) + RecordTableEnumerator.b("", key));
            }
            crop = owner.Handle().Trailing();
            if (crop != 0d) {
                this.AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeName, (int)(crop * 65536d) + RecordTableEnumerator.b("", key));
            }
            crop = owner.Handle().Bottom();
            if (crop != 0d) {
                this.AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeName, (int)(crop * 65536d) + RecordTableEnumerator.b("", key));
            }
            crop = owner.Handle().Hanging();
            if (crop != 0d) {
                this.AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeName, (int)(crop * 65536d) + RecordTableEnumerator.b("", key));
            }
        }
        // WriteChartObject runs after the optional children, so its output follows them and comes
        // before the client-data element.
        this.WriteChartObject(shape, owner);
        // Client-data children use XmlPrefix instead of apks, so they get a different prefix from
        // the shape's other children.
        XmlElement clientData = this.AppendQualifiedElement(shape, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), XmlPrefix);
        this.AddAttribute(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // The Default state appends two elements, Uniform appends one, and any other state appends
        // none.
        if (owner.State() == ScaleMode.Default) {
            this.AppendQualifiedElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), XmlPrefix);
            this.AppendQualifiedElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), XmlPrefix);
        } else if (owner.State() == ScaleMode.Uniform) {
            this.AppendQualifiedElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), XmlPrefix);
        }
        // The anchor child is always written; its text comes from BuildTextRuns.
        XmlElement anchor = this.AppendQualifiedElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), XmlPrefix);
        XmlHelper2.SetInnerText(anchor, BuildTextRuns(owner));
        if (owner.Caption() != null) {
            XmlElement caption = this.AppendQualifiedElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), XmlPrefix);
            XmlHelper2.SetInnerText(caption, owner.Caption());
        }
        // Exactly one of these two elements is written: an empty one when ImageAlt is null,
        // otherwise one carrying fixed text.
        if (image.ImageAlt == null) {
            this.AppendQualifiedElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), XmlPrefix);
        } else {
            XmlElement alt = this.AppendQualifiedElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), XmlPrefix);
            XmlHelper2.SetInnerText(alt, RecordTableEnumerator.b("", key));
        }
        // Appended last, and only when the owner reports IsOpen.
        if (image.Owner.IsOpen()) {
            this.AppendQualifiedElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), XmlPrefix);
        }
    }
}
