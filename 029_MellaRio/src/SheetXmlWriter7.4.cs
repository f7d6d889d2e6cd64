/*
 * Builds the XML markup for one drawing shape per cell context. WriteCell appends a shape element
 * under the document element of apie and sets its identifier attributes from GetEncodedName and
 * GetEncodedDisplayText. It then writes the label, note, style and line attributes, and adds child
 * elements for fill, optional stroke, optional image data with crop offsets, the source-specific
 * element from WriteValue, and client data. Children appear in the order their
 * AddQualifiedChildElement calls run, so reordering those calls changes the element order in the
 * output.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter7
{
    /// <summary>
    /// Picks a name by priority: the bounds name first, then any non-empty string from view
    /// property 50048, which overrides it. Picture sources return that result even when it is null.
    /// Other sources fall back to Summary when no name was found. XmlConvert.EncodeName escapes
    /// characters that are not valid in an XML name, and a null name stays null, which WriteCell
    /// checks for.
    /// </summary>
    private string GetEncodedName(CellStyle9 style)
    {
        string name = null;
        if (style.Bounds != null)
        {
            name = style.Bounds.Name;
        }
        string text = style.GetView().GetProperties().GetString((ushort)50048);
        if (text != null && text != "")
        {
            name = text;
        }
        // Returning here skips the Summary fallback, so a picture with no bounds name and no
        // property value gets no name attribute at all.
        if (style.Source() == RecordKind.Picture)
        {
            return XmlConvert.EncodeName(name);
        }
        if (name == null)
        {
            name = style.Summary;
        }
        return XmlConvert.EncodeName(name);
    }

    /// <summary>
    /// Returns null when there are no bounds; WriteCell reads null as "fall through to the
    /// ShapeId-based identifier".
    /// </summary>
    private string GetEncodedDisplayText(CellStyle9 style)
    {
        if (style.Bounds != null)
        {
            return XmlConvert.EncodeName(style.Bounds.SheetTitle);
        }
        return null;
    }

    /// <summary>
    /// Adds at most one child to parent, chosen by the style's source. Picture, Texture and
    /// Gradient each get their own element. Any other source gets a generic element only when there
    /// is a relation id or the opacity is not 1.
    /// </summary>
    private void WriteValue(XmlElement parent, CellStyle9 style)
    {
        // The relation id is looked up once from the drawings for this style; when it is null,
        // every attribute that depends on it is skipped.
        string relationId = apid.Drawings.GetRelationId(style);
        if (style.Source() == RecordKind.Picture)
        {
            XmlElement picture = AddQualifiedChildElement(parent, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), mainNamespace);
            if (relationId != null)
            {
                AddQualifiedAttribute(picture, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), attributeNamespace, relationId);
            }
            AddAttribute(picture, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            if (relationId != null)
            {
                AddAttribute(picture, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            }
            return;
        }
        if (style.Source() == RecordKind.Texture)
        {
            XmlElement texture = AddQualifiedChildElement(parent, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), mainNamespace);
            if (relationId != null)
            {
                AddQualifiedAttribute(texture, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), attributeNamespace, relationId);
            }
            // Opacity is written only when it differs from 1, so a fully opaque texture carries no
            // opacity attribute.
            if (style.Shading.Opacity() != 1d)
            {
                AddAttribute(texture, RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(style.Shading.Opacity()));
            }
            // A texture always carries the foreground color, whether or not a relation id exists.
            AddAttribute(texture, RecordTableEnumerator.b("", 17), GetForegroundColor(style));
            if (relationId != null)
            {
                AddAttribute(texture, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            }
            return;
        }
        if (style.Source() == RecordKind.Gradient)
        {
            XmlElement gradient = AddQualifiedChildElement(parent, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), mainNamespace);
            // The gradient element ignores both the relation id and the opacity; its attributes
            // are fixed.
            AddAttribute(gradient, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            AddQualifiedAttribute(gradient, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), attributeNamespace, RecordTableEnumerator.b("", 17));
            return;
        }
        // With no relation id and opacity 1, nothing is written. With no relation id and opacity
        // 0.5, the generic element gets only the opacity attribute.
        if (relationId == null && style.Shading.Opacity() == 1d)
        {
            return;
        }
        XmlElement fill = AddQualifiedChildElement(parent, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), mainNamespace);
        if (relationId != null)
        {
            AddQualifiedAttribute(fill, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), attributeNamespace, relationId);
        }
        if (style.Shading.Opacity() != 1d)
        {
            AddAttribute(fill, RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(style.Shading.Opacity()));
        }
        if (relationId != null)
        {
            AddAttribute(fill, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        }
    }

    /// <summary>
    /// Builds the whole shape element for one context. The order of attributes and children here
    /// defines the output layout.
    /// </summary>
    private void WriteCell(CellContext3 context)
    {
        CellStyle9 style = context.Style;
        XmlElement shape = AddQualifiedChildElement(apie.DocumentElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), mainNamespace);
        string name = GetEncodedName(style);
        if (name != null)
        {
            AddAttribute(shape, RecordTableEnumerator.b("", 15), name);
        }
        // The identifier choice has three cases. Display text present: a qualified attribute with
        // that text. No display text and no name: a plain attribute of a prefix plus ShapeId. Both
        // trailing numbers available: a qualified prefix-plus-ShapeId attribute is added only when
        // they differ. For example, a name ending in 3 with a ShapeId ending in 1027 adds it; 5
        // and 5 add nothing.
        string displayText = GetEncodedDisplayText(style);
        if (displayText != null)
        {
            AddQualifiedAttribute(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeNamespace, displayText);
        }
        else if (name == null)
        {
            AddAttribute(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15) + context.ShapeId);
        }
        else if (CellTokenMapper.ExtractTrailingNumber(name) != CellTokenMapper.ExtractTrailingNumber(context.ShapeId))
        {
            AddQualifiedAttribute(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeNamespace, RecordTableEnumerator.b("", 15) + context.ShapeId);
        }
        AddAttribute(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        // The label attribute is skipped for both null and empty labels.
        string label = style.Label;
        if (label != null && label != "")
        {
            AddAttribute(shape, RecordTableEnumerator.b("", 15), label);
        }
        CellData2 note = style.GetNote();
        if (note != null)
        {
            AddAttribute(shape, RecordTableEnumerator.b("", 15), note.GetText());
        }
        AddAttribute(shape, RecordTableEnumerator.b("", 15), BuildShapeString(style));
        AddAttribute(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        AddAttribute(shape, RecordTableEnumerator.b("", 15), GetForegroundColor(style));
        // Line-related attributes appear only when the appearance has a line. The width attribute
        // also needs Bounds, non-null Options and the LineWidth flag; its value is Angle() joined
        // to a fixed suffix.
        if (style.Appearance.HasLine())
        {
            AddAttribute(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
            AddAttribute(shape, RecordTableEnumerator.b("", 15), GetFormulaReference(style));
            if (style.Bounds != null && style.Bounds.Options != null && style.Bounds.Options.HasFlag(CellFlags.LineWidth))
            {
                AddAttribute(shape, RecordTableEnumerator.b("", 15), string.Concat(style.Appearance.Angle(), RecordTableEnumerator.b("", 15)));
            }
        }
        AddQualifiedAttribute(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeNamespace, RecordTableEnumerator.b("", 15));
        // The fill child is always added and always comes before stroke, image data and the
        // WriteValue element.
        XmlElement fill = AddQualifiedChildElement(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), mainNamespace);
        AddAttribute(fill, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        if (style.Appearance.HasLine())
        {
            XmlElement stroke = AddQualifiedChildElement(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), mainNamespace);
            AddAttribute(stroke, RecordTableEnumerator.b("", 15), CellTokenMapper.ToInvariantString(style.Appearance.LineWeight()));
            AddAttribute(stroke, RecordTableEnumerator.b("", 15), CellTokenMapper.GetKindName(style.Appearance.LineStyle()));
        }
        // Image data depends on the context's relation id, which is separate from the drawings
        // relation id that WriteValue looks up.
        if (context.RelationId != null)
        {
            XmlElement imageData = AddQualifiedChildElement(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), mainNamespace);
            AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeNamespace, context.RelationId);
            AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeNamespace, "");
            // Each crop side is written only when it is non-zero. The value is the fraction times
            // 65536, truncated toward zero: 0.25 gives 16384, and 0.1 gives 6553 because 6553.6 is
            // truncated.
            double offset = style.Border.CropLeft();
            if (offset != 0d)
            {
                AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeNamespace, string.Concat((int)(offset * 65536d), RecordTableEnumerator.b("", 15)));
            }
            offset = style.Border.CropTop();
            if (offset != 0d)
            {
                AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeNamespace, string.Concat((int)(offset * 65536d), RecordTableEnumerator.b("", 15)));
            }
            offset = style.Border.CropRight();
            if (offset != 0d)
            {
                AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeNamespace, string.Concat((int)(offset * 65536d), RecordTableEnumerator.b("", 15)));
            }
            offset = style.Border.CropBottom();
            if (offset != 0d)
            {
                AddQualifiedAttribute(imageData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeNamespace, string.Concat((int)(offset * 65536d), RecordTableEnumerator.b("", 15)));
            }
        }
        // Called after image data so that the source-specific element follows it among the shape's
        // children.
        WriteValue(shape, style);
        // Client data and all its children use the applicationCompany namespace rather than
        // mainNamespace.
        XmlElement clientData = AddQualifiedChildElement(shape, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), applicationCompany);
        AddAttribute(clientData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        // Mode None adds both this child and the next one. Stretch adds only the next one, and
        // every other mode adds neither.
        if (style.Mode() == Alignment5.None)
        {
            AddQualifiedChildElement(clientData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), applicationCompany);
        }
        if (style.Mode() == Alignment5.None || style.Mode() == Alignment5.Stretch)
        {
            AddQualifiedChildElement(clientData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), applicationCompany);
        }
        XmlElement anchor = AddQualifiedChildElement(clientData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), applicationCompany);
        // The anchor's text is the string from BuildAnchorString.
        XmlHelper2.SetInnerText((XmlNode)anchor, BuildAnchorString(style));
        // Only a null formula is skipped; an empty formula still produces an element with empty
        // text.
        if (style.Formula != null)
        {
            XmlElement formula = AddQualifiedChildElement(clientData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), applicationCompany);
            XmlHelper2.SetInnerText((XmlNode)formula, style.Formula);
        }
        // With a relation id, the element gets fixed text; without one, a different child with no
        // text is added instead, so exactly one of the two is written.
        if (context.RelationId != null)
        {
            XmlElement picture = AddQualifiedChildElement(clientData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), applicationCompany);
            XmlHelper2.SetInnerText((XmlNode)picture, RecordTableEnumerator.b("", 15));
        }
        else
        {
            AddQualifiedChildElement(clientData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), applicationCompany);
        }
        // Enabled styles get one extra trailing child in client data.
        if (style.IsEnabled())
        {
            AddQualifiedChildElement(clientData, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), applicationCompany);
        }
    }
}
