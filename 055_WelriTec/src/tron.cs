/*
 * Reads a text box's fill, gradient, pattern and image settings from XML attributes into its
 * format, maps wrapping attribute values onto wrapping enums, and reads the body of a shape's text
 * box. ReadFillEffects branches on one attribute to ReadImageFill, ReadBackground or
 * ReadPatternFill, then applies opacity. ReadBackground sets the colors and then hands off to
 * ReadGradientVariant or ReadGradientStyle, both of which can fall back on ParseShadingVariant.
 * Image fills share a part-name-to-image-index map returned by IndexCounts. ReadShapeContent walks
 * child elements until it meets the saved element name again, adding paragraphs, tables and
 * structure tags to the text box body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class sprᵮ : IDisposable
{
    #region Docx part

    /// <summary>
    /// Returns true only when the pattern branch ran. When the fill-type attribute is absent, none
    /// of the three branches run, but opacity is still read.
    /// </summary>
    private bool ReadFillEffects(XmlReader reader, TextBox textBox)
    {
        bool isPattern = false;
        string fillType = reader.GetAttribute(ColumnCollection.b("贾戡 启怖怟懀懫拸愾怬扼怮懴恵息懩戴怠怆扰扴戵扨扮怾玣扣戶怶憳戳户", 12));
        if (fillType != null)
        {
            if (fillType == ColumnCollection.b("", 12) || fillType == ColumnCollection.b("", 12))
            {
                ReadImageFill(reader, textBox, fillType);
            }
            else if (fillType == ColumnCollection.b("", 12) || fillType == ColumnCollection.b("", 12))
            {
                ReadBackground(reader, textBox.Format.FillEfects);
            }
            else if (fillType == ColumnCollection.b("怪貁愊惠憰戳扮拱惹憥拶扴戶憱", 12))
            {
                ReadPatternFill(reader, textBox.Format.FillEfects);
                isPattern = true;
            }
        }
        string opacityText = reader.GetAttribute(ColumnCollection.b("户拴拾抩抵扼惷愬愭惷択憵抭戺戩俗怴慨怾憾怡拱怜户扭愽拫怾憼怰拽扞拫懮扯戳愾貀托懀拺懅抰怌懫扯怸户懎怳", 12));
        if (!string.IsNullOrEmpty(opacityText))
        {
            // Opacity is parsed with ParseLength2. An absent or empty attribute leaves the
            // existing opacity as it was.
            float opacity = ParseLength2(opacityText);
            textBox.Format.Opacity = opacity;
        }
        return isPattern;
    }

    private void ReadFillFromStream(Stream stream, TextBox textBox)
    {
        if (stream == null)
            return;

        // The position is reset to 0 so the XML is parsed from the start of the stream, whatever
        // earlier use left it at.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.ᜀ(stream);
        // The result of ReadFillEffects is discarded, so callers of this method cannot tell
        // whether a pattern fill was read.
        ReadFillEffects(reader, textBox);
    }

    private void ReadBackground(XmlReader reader, Background background)
    {
        string recolor, rotate, variantType;
        // The type is set to Gradient before any attribute is read, so it holds even when none of
        // the optional attributes are present.
        background.Type = BackgroundType.Gradient;
        recolor = reader.GetAttribute(ColumnCollection.b("扭戳拹戺抃戻抳抴抎", 2));
        if (null != recolor && !string.IsNullOrEmpty(recolor))
        {
            background.Recolor = IsKnownAttribute(recolor);
        }
        rotate = reader.GetAttribute(ColumnCollection.b("戯扢懼怙惿恰擳愞恙拻怵擹恩愾愋", 2));
        if (null != rotate && !string.IsNullOrEmpty(rotate))
        {
            background.Rotate = IsKnownAttribute(rotate);
        }
        // Colors are read first, and the branch below then fills in only the shading style and
        // variant.
        ReadBackgroundColors(reader, background);
        variantType = reader.GetAttribute(ColumnCollection.b("", 2));
        if (variantType == ColumnCollection.b("", 2))
            ReadGradientVariant(reader, background.Gradient);
        else
            ReadGradientStyle(reader, background.Gradient);
    }

    private void ReadBackgroundColors(XmlReader reader, Background background)
    {
        BackgroundGradient gradient = background.Gradient;
        // Color1 comes from the background's own color and falls back to white when that is
        // Color.Empty. Color2 comes from an attribute and falls back to black when the attribute
        // is absent.
        if (background.Color == System.Drawing.Color.Empty)
            gradient.Color1 = System.Drawing.Color.White;
        else
            gradient.Color1 = background.Color;

        string color2 = reader.GetAttribute(ColumnCollection.b("怌扸愾戶戻擳拸懥愅戶拺拷愮扻抭扲戭擳拫拻恹愲懯愃扬拃扰戯恔愷懤愔扤扶恼恇扤", 2));
        if (null == color2)
            gradient.Color2 = System.Drawing.Color.Black;
        else
            gradient.Color2 = ParseColor2(color2);
    }

    private void ReadGradientStyle(XmlReader reader, BackgroundGradient gradient)
    {
        string variant, style;
        variant = reader.GetAttribute(ColumnCollection.b("", 0));
        style = reader.GetAttribute(ColumnCollection.b("", 0));
        // A missing style means horizontal shading. A value matching none of the three compared
        // strings leaves ShadingStyle as it was.
        if (style == null)
            gradient.ShadingStyle = GradientShadingStyle.Horizontal;
        else if (style == ColumnCollection.b("扲扪扯愛愘抶拡抮惞懂戸戦", 0))
            gradient.ShadingStyle = GradientShadingStyle.Vertical;
        else if (style == ColumnCollection.b("扬懻拀怎惨戻抮抮怌扲愘抶拡抮惞懂戸戦", 0))
            gradient.ShadingStyle = GradientShadingStyle.DiagonalUp;
        else if (style == ColumnCollection.b("愳恸怽恹恡愈恃恭怏怍扲愘抶拡抮惞懂戸戦", 0))
            gradient.ShadingStyle = GradientShadingStyle.DiagonalDown;
        // The variant is parsed in every case, so a missing variant attribute yields ShadingDown
        // through ParseShadingVariant.
        gradient.ShadingVariant = ParseShadingVariant(variant);
    }

    private void ReadGradientVariant(XmlReader reader, BackgroundGradient gradient)
    {
        string variant, variantName, innerXml;
        variant = reader.GetAttribute(ColumnCollection.b("", 14));
        variantName = reader.GetAttribute(ColumnCollection.b("愴拋扨恟拱抣扭恟拱扨愴拋扨感扭扻怇扭", 14));
        // ReadInnerXml moves the reader past this element, so both attribute reads have to come
        // before it. Non-empty child content selects a corner gradient, and no content selects a
        // center gradient.
        innerXml = reader.ReadInnerXml();
        if (innerXml != string.Empty)
        {
            gradient.ShadingStyle = GradientShadingStyle.FromCorner;
            // Here a missing variant gives ShadingUp, whereas ParseShadingVariant maps null to
            // ShadingDown. A value matching none of the compared strings leaves ShadingVariant
            // unchanged.
            if (variant == null)
                gradient.ShadingVariant = GradientShadingVariant.ShadingUp;
            else if (variant == ColumnCollection.b("扲愘抶拡抮惞懂戸戦", 14))
                gradient.ShadingVariant = GradientShadingVariant.ShadingDown;
            else if (variant == ColumnCollection.b("愴拋扨恟拱抣扭恟拱扨愴拋扨感扭扻怇扭拰懷扻怇怱愩爱", 14))
                gradient.ShadingVariant = GradientShadingVariant.ShadingMiddle;
            else if (variant == ColumnCollection.b("", 14))
                gradient.ShadingVariant = GradientShadingVariant.ShadingOut;
        }
        else
        {
            gradient.ShadingStyle = GradientShadingStyle.FromCenter;
            gradient.ShadingVariant = ParseShadingVariant(variantName);
        }
    }

    /// <summary>
    /// Maps null to ShadingDown and two matched strings to ShadingUp and ShadingMiddle; any other
    /// string gives ShadingOut.
    /// </summary>
    private GradientShadingVariant ParseShadingVariant(string value)
    {
        if (value == null)
            return GradientShadingVariant.ShadingDown;
        else
        if (value == ColumnCollection.b("", 13))
            return GradientShadingVariant.ShadingUp;
        else
        if (value == ColumnCollection.b("愴拋扨恟拱", 13))
            return GradientShadingVariant.ShadingMiddle;
        return GradientShadingVariant.ShadingOut;
    }

    private void ReadPatternFill(XmlReader reader, Background background)
    {
        string relationId;
        bool hasPrefix;
        string partName;
        // The second argument of XmlReader.GetAttribute is the namespace URI, looked up here in
        // attributeDefaults.
        relationId = reader.GetAttribute(ColumnCollection.b("愾愬扉拼愪惁怲惁怲慐扲愘抶拡抮惞懂怡憗愵憌扪思扉", 5), attributeDefaults[ColumnCollection.b("", 5)]);
        // The node is copied into PatternFill before the relationship check, so it is stored even
        // when no relationship id is present.
        background.PatternFill = CopyNodeToStream(reader);
        if (relationId != null)
        {
            // The prefix test is passed to LookupValue when it resolves the relationship id to a
            // part name, whose raw bytes are then loaded as the pattern image.
            hasPrefix = MarkupPrefix.StartsWith(ColumnCollection.b("愬戳懴怹戶貁戶扪", 5)) || MarkupPrefix.StartsWith(ColumnCollection.b("愬戳懴怹扻惾戹", 5));
            partName = LookupValue(relationId, hasPrefix, false);
            background.PatternImageBytes = ReadPartBytes(partName);
        }
    }

    private void ReadImageFill(XmlReader reader, TextBox textBox, string fillType)
    {
        string rId = reader.GetAttribute(ColumnCollection.b("恂扈怤扣恶抺懤懇怤扣恶抺愨抜怙", 5), attributeDefaults[ColumnCollection.b("恂扈怤扣恶抺懤懇怤扣恶抺愨抜怙", 5)]);
        // Without a relationship id, the fill type is left unchanged and no image is loaded.
        if (rId == null)
            return;

        bool hasPrefix = MarkupPrefix.StartsWith(ColumnCollection.b("愬戳懴怹戻抮拡怰怲戳", 5)) || MarkupPrefix.StartsWith(ColumnCollection.b("愬戳懴怹戳拡怰怲戳", 5));
        // One fill-type value gives Picture, and every other value that reaches this method gives
        // Texture.
        if (fillType == ColumnCollection.b("扲扬愴戽愪憯愯", 5))
            textBox.Format.FillEfects.Type = BackgroundType.Picture;
        else
            textBox.Format.FillEfects.Type = BackgroundType.Texture;

        string partName = LookupValue(rId, hasPrefix, false);
        // IndexCounts maps part names to image indices, so a part used by several fills is read
        // and added to document.Images once. Later uses fetch the stored image by its recorded
        // index.
        if (!IndexCounts().ContainsKey(partName))
        {
            byte[] imageBytes = ReadPartBytes(partName);
            sprḺ image = new sprḺ(imageBytes);
            textBox.Format.FillEfects.ImageRecord = image;
            document.Images.ᜀ(image);
            IndexCounts().Add(partName, image.ImageIndex());
        }
        else
        {
            textBox.Format.FillEfects.ImageRecord = document.Images.ᜀ(IndexCounts()[partName]);
        }
    }

    /// <summary>
    /// A null value, or one matching none of the five compared strings, falls back to
    /// InFrontOfText.
    /// </summary>
    private TextWrappingStyle ParseWrappingStyle(string value)
    {
        if (value != null)
        {
            if (value == ColumnCollection.b("扣戶怶憳", 5))
                return TextWrappingStyle.Square;
            else
            if (value == ColumnCollection.b("愴扯恘懯戹戹", 5))
                return TextWrappingStyle.Tight;
            else
            if (value == ColumnCollection.b("憤恑愴懯", 5))
                return TextWrappingStyle.Through;
            else
            if (value == ColumnCollection.b("扻扨愥扲怔怰戹愅憪惃戶憪", 5))
                return TextWrappingStyle.TopAndBottom;
            else
            if (value == ColumnCollection.b("愥抶拱抮愥怰扳戹", 5))
                return TextWrappingStyle.Inline;
        }
        return TextWrappingStyle.InFrontOfText;
    }

    /// <summary>
    /// Only two values are told apart; null and every other value give Both.
    /// </summary>
    private TextWrappingType ParseWrappingType(string value)
    {
        if (value != null)
        {
            if (value == ColumnCollection.b("愭惫貁托", 15))
                return TextWrappingType.Left;
            if (value == ColumnCollection.b("托遁托后", 15))
                return TextWrappingType.Right;
        }
        return TextWrappingType.Both;
    }
    #endregion

    internal void ReadShapeContent(XmlReader reader, IDocumentObject shape)
    {
        // Only two element names are handled, and an empty element has no content to read.
        if (reader.LocalName != ColumnCollection.b("扬愴拋扪", 0) && reader.LocalName != ColumnCollection.b("", 0))
            return;
        if (reader.IsEmptyElement)
            return;

        // The name is saved before Read moves to the first child, so the loop below can stop when
        // that name comes round again.
        string elementName = reader.LocalName;
        reader.Read();
        if (reader.IsEmptyElement && reader.LocalName.ToLower() == ColumnCollection.b("", 0))
            return;

        // Resets the shared characterFormat field before this text box's content is read.
        characterFormat = null;
        // The shape is cast with as and then dereferenced, so callers must pass a ShapeObject.
        TextBox textBox = (shape as ShapeObject).InternerTextbox;
        textBox.Format.IsHeaderTextBox = MarkupPrefix.StartsWith(ColumnCollection.b("恱憦愰拡抻怸恱戺愪憲怸惡戸憼拪戶扮恘愼拻惠愲惪耰", 0))
            || MarkupPrefix.StartsWith(ColumnCollection.b("", 0));

        // Each pass handles the current node if it is an element, then reads forward and calls
        // SkipToElement. Reaching end of file also ends the loop.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == ColumnCollection.b("", 0))
                {
                    IParagraph paragraph = textBox.Body.AddParagraph();
                    ReadParagraphItems(reader, paragraph.Items);
                }
                else if (name == ColumnCollection.b("", 0))
                {
                    ITable table = textBox.Body.AddTable();
                    ReadTable(reader, table as Table);
                    // A table that was read with no rows is removed from the body again.
                    if (table.Rows.Count == 0 && textBox.Body.Items.Contains(table))
                    {
                        textBox.Body.Items.Remove(table);
                    }
                }
                else if (name == ColumnCollection.b("扭愬扭戽", 0))
                {
                    IStructureDocument sdtContent = textBox.Body.bso();
                    ReadBlockTag(reader, sdtContent as StructureDocumentTag);
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }
}
