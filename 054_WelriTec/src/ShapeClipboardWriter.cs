/*
 * Serializes one drawing shape as clipboard markup by routing its stored properties to specialised
 * helper writers and to a local table, then emitting the element, its attributes, a style bag and
 * the helpers' child output. WriteShapeBody first drains every property of the shape into the
 * helpers, since their write methods run only after all input has arrived. It then resolves
 * picture and line references through the document, opens the element and writes attributes and
 * children in a fixed order. WriteTextBody separately emits wrap and anchor information, and the
 * private helpers format points, coordinate lists, borders and a corner arc size. The document
 * carries state across calls: a collection of already-emitted type references, so each shared
 * shape type definition is written only once per document.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using Spire.CompoundFile.Doc;
using WelriTec.Core.DataStreamParser.Escher;

/// <summary>
/// Shape clipboard converter.
/// </summary>
internal class ShapeClipboardWriter
{
    /// <summary>
    /// Private so the class is used only through its static methods.
    /// </summary>
    private ShapeClipboardWriter()
    {
    }

    /// <summary>
    /// Top-level entry point: delegates with isNested false, so the style bag, the line writer's
    /// extra output, the lock output and attribute 826 are all written.
    /// </summary>
    internal static void WriteShape(ShapeObject2 shape, ClipboardDataWriter writer, spr201 document)
    {
        WriteShapeBody(shape, false, writer, document);
    }

    /// <summary>
    /// Writes the shape to the clipboard data writer.
    /// </summary>
    /// <param name="shape">Shape to copy from.</param>
    /// <param name="isNested">True when the shape is written inside another shape.</param>
    /// <param name="writer">Writer to copy to.</param>
    /// <param name="document">Document to get other data from.</param>
    internal static void WriteShapeBody(ShapeObject2 shape, bool isNested, ClipboardDataWriter writer, spr201 document)
    {
        // Passed unchanged to every ClipboardData.b call in this method.
        int key = 18;
        string elementName = ClipboardData.b("", key);
        string typeReference = null;
        bool isSharedType = false;
        // The shape type picks the element name, or marks the shape as needing a shared type
        // reference that is registered with the document further down.
        WelriTec.Fields.Shape.ShapeType shapeType = shape.eqh();

        switch (shapeType)
        {
            case WelriTec.Fields.Shape.ShapeType.OleObject:
                // OLE objects always use the fixed value 75 in their type reference rather than
                // their own enum value.
                typeReference = string.Format(ClipboardData.b("", key), 75);
                isSharedType = true;
                break;
            case WelriTec.Fields.Shape.ShapeType.Group:
                elementName = ClipboardData.b("", key);
                break;
            case WelriTec.Fields.Shape.ShapeType.NonPrimitive:
                elementName = ClipboardData.b("", key);
                break;
            case WelriTec.Fields.Shape.ShapeType.Rectangle:
                elementName = ClipboardData.b("", key);
                break;
            case WelriTec.Fields.Shape.ShapeType.RoundRectangle:
                elementName = ClipboardData.b("", key);
                break;
            case WelriTec.Fields.Shape.ShapeType.Ellipse:
                elementName = ClipboardData.b("", key);
                break;
            case WelriTec.Fields.Shape.ShapeType.Line:
                elementName = ClipboardData.b("", key);
                break;
            default:
                // Every type not listed above gets a reference built from its own numeric type
                // value, so each such type is registered separately.
                typeReference = string.Format(ClipboardData.b("", key), (int)shape.eqh());
                isSharedType = true;
                break;
        }

        // A nested shape overrides whatever element name the type switch chose.
        if (isNested)
        {
            elementName = ClipboardData.b("", key);
        }

        ShapePropertyWriter propertyWriter = new ShapePropertyWriter(shape, writer, document);
        spr6263 lineWriter = new spr6263(writer, document);
        spr7755 pictureWriter = new spr7755(shape, writer, document);
        spr301 shadowWriter = new spr301(writer);
        spr2367 extrusionWriter = new spr2367(writer);
        ShapeSerializer shapeSerializer = new ShapeSerializer(shape, writer);
        ShapeTextProperties textProperties = new ShapeTextProperties(writer);
        spr2609 lockWriter = new spr2609(writer);
        spr4317 extendedWriter = new spr4317(document, writer);
        spr8354 calloutWriter = new spr8354(writer);
        MetadataWriter metadataWriter = new MetadataWriter(writer);

        string horzOptionString = null;
        string hrAlignString = null;

        // Holds the properties no helper consumed, keyed by boxed property ID; Hashtable returns
        // null for missing keys, which the null checks below rely on.
        Hashtable properties = new Hashtable();
        RtfListTable shapeProperties = shape.etf();
        for (int index = 0; index < shapeProperties.Count; index++)
        {
            int propertyId = shapeProperties.GetKey(index);
            object value = shapeProperties.GetByIndex(index);

            // Clearing the low six bits rounds the ID down to a multiple of 64, so whole blocks of
            // IDs go to one helper; for example 507 & ~63 = 448 and 459 & ~63 = 448.
            int group = propertyId & ~0x3F;
            switch (group)
            {
                case 64:
                    lockWriter.rua(propertyId, value);
                    // continue skips the per-ID switch, so a property routed to a helper never
                    // reaches the local table.
                    continue;
                case 192:
                    textProperties.ApplyProperty(propertyId, value);
                    continue;
                case 256:
                    pictureWriter.fog(propertyId, value);
                    continue;
                case 320:
                    shapeSerializer.SetProperty(propertyId, value);
                    continue;
                case 384:
                    propertyWriter.SetProperty(propertyId, value);
                    continue;
                case 448:
                    // 507 lies in the 448 block but goes to the shape serializer instead of the
                    // line writer.
                    if (propertyId != 507)
                    {
                        lineWriter.elj(propertyId, value);
                    }
                    else
                    {
                        shapeSerializer.SetProperty(propertyId, value);
                    }
                    continue;
                case 512:
                    shadowWriter.qli(propertyId, value);
                    continue;
                case 640:
                // Both the 640 and 704 blocks belong to the extrusion writer.
                case 704:
                    extrusionWriter.eoh(propertyId, value);
                    continue;
                case 832:
                    calloutWriter.gyx(propertyId, value);
                    continue;
                case 1280:
                    extendedWriter.mmr(propertyId, value);
                    continue;
                default:
                    // Blocks not listed (for example 133 & ~63 = 128, or 4096) fall through to the
                    // per-ID switch below.
                    break;
            }

            switch (propertyId)
            {
                case 133:
                    // Enum values are stored already formatted as strings, so the later (string)
                    // casts on these IDs succeed.
                    properties[propertyId] = ShapeEnumFormatter.gxc((WelriTec.TextBoxWrapMode)value);
                    break;
                case 135:
                    properties[propertyId] = ShapeEnumFormatter.gxc((WelriTec.Fields.Shape.TextBoxAnchor)value);
                    break;
                case 190:
                    // Stored only when true; a false value leaves the key absent.
                    if ((bool)value)
                    {
                        properties[propertyId] = ClipboardData.b("", key);
                    }
                    break;
                case 771:
                    properties[propertyId] = ShapeEnumFormatter.gxc((WelriTec.Fields.Shape.ConnectorType)value);
                    break;
                case 772:
                case 773:
                case 774:
                    properties[propertyId] = ShapeEnumFormatter.gxc((WelriTec.Fields.Shape.BWMode)value);
                    break;
                case 777:
                    // Kept in locals rather than the table and written near the end of the
                    // element.
                    horzOptionString = DoubleParser.__n3fdba35f04dc8c462986c992((int)value);
                    break;
                case 778:
                    hrAlignString = DoubleParser.__n3fdba35f04dc8c462986c992((int)value);
                    break;
                case 828:
                    // 828 falls in the 768 block, which the group switch does not route, so it is
                    // sent to the lock writer here.
                    lockWriter.rua(propertyId, value);
                    break;
                case 900:
                case 901:
                case 902:
                case 903:
                    // The four IDs 900 to 903 are converted by UnitConverter2.fsk before being
                    // stored.
                    properties[propertyId] = UnitConverter2.fsk((int)value);
                    break;
                case 911:
                    WelriTec.Fields.Shape.HorizontalAlignment horizontalAlignment = (WelriTec.Fields.Shape.HorizontalAlignment)value;
                    // Each of these enum cases skips its default value (Left, Column, None,
                    // Paragraph, Left), leaving the key null so the style bag gets a null for it.
                    if (horizontalAlignment != WelriTec.Fields.Shape.HorizontalAlignment.Left)
                    {
                        properties[propertyId] = EmptyMarker.HorizontalAlignmentName(horizontalAlignment);
                    }
                    break;
                case 912:
                    WelriTec.Fields.Shape.RelativeHorizontalPosition horizontalPosition = (WelriTec.Fields.Shape.RelativeHorizontalPosition)value;
                    if (horizontalPosition != WelriTec.Fields.Shape.RelativeHorizontalPosition.Column)
                    {
                        properties[propertyId] = EmptyMarker.RelativeHorizontalPositionName(horizontalPosition);
                    }
                    break;
                case 913:
                    WelriTec.Fields.Shape.VerticalAlignment verticalAlignment = (WelriTec.Fields.Shape.VerticalAlignment)value;
                    if (verticalAlignment != WelriTec.Fields.Shape.VerticalAlignment.None)
                    {
                        properties[propertyId] = EmptyMarker.VerticalAlignmentName(verticalAlignment);
                    }
                    break;
                case 914:
                    WelriTec.Fields.Shape.RelativeVerticalPosition verticalPosition = (WelriTec.Fields.Shape.RelativeVerticalPosition)value;
                    if (verticalPosition != WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph)
                    {
                        properties[propertyId] = EmptyMarker.RelativeVerticalPositionName(verticalPosition);
                    }
                    break;
                case 916:
                    WelriTec.ShapeHorizontalAlignment shapeAlignment = (WelriTec.ShapeHorizontalAlignment)value;
                    if (shapeAlignment != WelriTec.ShapeHorizontalAlignment.Left)
                    {
                        properties[propertyId] = ShapeEnumFormatter.gxc(shapeAlignment);
                    }
                    break;
                case 1921:
                case 1922:
                case 1923:
                case 1924:
                case 1925:
                case 1926:
                case 1927:
                case 1928:
                case 1980:
                case 1981:
                case 1982:
                case 1983:
                    // This set of IDs is collected by the metadata writer and written only when it
                    // is flushed at the end.
                    metadataWriter.SetField(propertyId, value);
                    break;
                case 1984:
                case 1985:
                case 1986:
                case 1987:
                    properties[propertyId] = DoubleParser.__n6b51d431df5d7f141cbececc((int)value);
                    break;
                case 1988:
                    properties[propertyId] = EmptyMarker.RelativeWidthName((WelriTec.Fields.Shape.RelativeWidth)value);
                    break;
                case 1989:
                    properties[propertyId] = EmptyMarker.RelativeHeightName((WelriTec.Fields.Shape.RelativeHeight)value);
                    break;
                case 4096:
                    properties[propertyId] = ShapeEnumFormatter.gxc((FlipOrientation)value);
                    break;
                case 4102:
                case 4103:
                case 4104:
                    // IDs 4102 to 4104 sit outside the 256 block yet still go to the picture
                    // writer.
                    pictureWriter.fog(propertyId, value);
                    break;
                case 4110:
                    lineWriter.elj(propertyId, value);
                    break;
                case 4111:
                    propertyWriter.SetProperty(propertyId, value);
                    break;
                case 4125:
                case 4126:
                case 4127:
                case 4128:
                    // Kept as int so WritePoint can unbox them with (int).
                    properties[propertyId] = (int)value;
                    break;
                default:
                    // Any other ID is stored unconverted.
                    properties[propertyId] = value;
                    break;
            }
        }

        // When the document flag is false and 952 holds true, a separate short element is written
        // and the method returns early, so none of the normal shape output follows.
        if (!document.__n4b227777d4dd1fc61c6f884f() && properties[952] != null && (bool)properties[952])
        {
            string shapePath;
            // The path comes from 922 if present, otherwise from formatting 920.
            if (properties[922] == null)
            {
                shapePath = ShapeEnumFormatter.gxc(properties[920]);
            }
            else
            {
                shapePath = properties[922] as string;
            }
            writer.__nef2d127de37b942baad06145(ClipboardData.b("", key));
            writer.__n7902699be42c8a8e46fbbb45(ClipboardData.b("", key), shapePath);
            writer.__n7902699be42c8a8e46fbbb45(ClipboardData.b("", key), properties[919] as string);
            writer.__n7902699be42c8a8e46fbbb45(ClipboardData.b("", key), properties[910] as string);
            return;
        }

        // The document's collection records emitted type references, so the type definition is
        // written only the first time a shared type appears in a document.
        if (isSharedType && !document.__n5feceb66ffc86f38d952786c().Contains(typeReference))
        {
            document.__n5feceb66ffc86f38d952786c().Add(typeReference);
            string typeName = ShapeTypeNames.GetShapeTypeName(shape.eqh());
            // The type name block is written only when the StringUtil test accepts the name.
            if (StringUtil.__n4fc82b26aecb47d2868c4efb(typeName))
            {
                writer.__n2c624232cdd221771294dfbb(ClipboardData.b("", key));
                writer.__n2c624232cdd221771294dfbb(typeName);
                writer.__n2c624232cdd221771294dfbb(ClipboardData.b("", key));
            }
        }

        // Picture references are resolved through the document: with no foi() value, foj() alone
        // is resolved; otherwise foi() is resolved into foh and foj() is resolved into fog only
        // when it differs from fog().
        if (pictureWriter.foi() == null)
        {
            if (StringUtil.__n4fc82b26aecb47d2868c4efb(pictureWriter.foj()))
            {
                pictureWriter.foh(document.__n5feceb66ffc86f38d952786c(pictureWriter.foj()));
            }
        }
        else
        {
            pictureWriter.foh(document.__n5feceb66ffc86f38d952786c(pictureWriter.foi()));
            if (StringUtil.__n4fc82b26aecb47d2868c4efb(pictureWriter.foj()) && pictureWriter.foj() != pictureWriter.fog())
            {
                pictureWriter.fog(document.__n5feceb66ffc86f38d952786c(pictureWriter.foj()));
            }
        }

        // Resolved before the element opens, because WriteLineProperties and WriteProperties below
        // use the looked-up name.
        if (propertyWriter.PictureData != null)
        {
            propertyWriter.Name = document.__n5feceb66ffc86f38d952786c(propertyWriter.PictureData);
        }

        if (lineWriter.elm() != null)
        {
            lineWriter.ell(document.__n5feceb66ffc86f38d952786c(lineWriter.elm()));
        }

        // Opens the shape element; everything written after this until the method ends belongs to
        // it.
        writer.__nef2d127de37b942baad06145(elementName);

        // Non-custom shapes write the 896 attribute first when it is present, otherwise they write
        // the extended writer's value last; the order of attributes differs between the two
        // branches.
        if (shape.eqh() != WelriTec.Fields.Shape.ShapeType.CustomShape)
        {
            if (StringUtil.__n4fc82b26aecb47d2868c4efb((string)properties[896]))
            {
                writer.WriteObject(ClipboardData.b("", key), properties[896]);
                writer.WriteObject(ClipboardData.b("", key), ValueConverter.tgc(shape));
                writer.WriteObject(ClipboardData.b("", key), typeReference);
            }
            else
            {
                writer.WriteObject(ClipboardData.b("", key), ValueConverter.tgc(shape));
                writer.WriteObject(ClipboardData.b("", key), typeReference);
                writer.WriteObject(ClipboardData.b("", key), extendedWriter.mmr());
            }
        }
        else
        {
            string customPath = (string)properties[896];
            if (StringUtil.__n4fc82b26aecb47d2868c4efb(customPath))
            {
                writer.WriteObject(ClipboardData.b("", key), customPath);
                writer.WriteObject(ClipboardData.b("", key), ValueConverter.tgc(shape));
            }
            else
            {
                writer.WriteObject(ClipboardData.b("", key), ValueConverter.tgc(shape));
            }

            // Custom shapes get a default for the line writer and, when the table lacks 4127 or
            // 4128, default values from est() and esu(), which WritePoint later writes.
            if (lineWriter.eln() == null)
            {
                lineWriter.elj(ClipboardData.b("", key));
            }
            if (properties[4127] == null)
            {
                properties[4127] = shape.est();
            }
            if (properties[4128] == null)
            {
                properties[4128] = shape.esu();
            }
        }

        // When both esl() and eqj() hold only 897 is written; otherwise 898, 4120, 909 and 897
        // follow in that order.
        if (shape.esl() && shape.eqj())
        {
            writer.WriteObject(ClipboardData.b("", key), properties[897]);
        }
        else
        {
            writer.WriteObject(ClipboardData.b("", key), properties[898]);
            writer.WriteObject(ClipboardData.b("", key), properties[4120]);
            writer.WriteObject(ClipboardData.b("", key), properties[909]);
            writer.WriteObject(ClipboardData.b("", key), properties[897]);
        }

        // The style bag is built only for top-level shapes.
        if (!isNested)
        {
            PropertyBag style = new PropertyBag();
            if (!shape.esl())
            {
                style.SetEncoded(ClipboardData.b("", key), ClipboardData.b("", key));
            }

            string prefix = "";
            // With etk() set, a prefix is prepended to the two position keys below.
            if (shape.etk())
            {
                prefix = ClipboardData.b("", key);
            }

            // Line shapes skip size and position in the style, since their geometry is written as
            // from/to points further down.
            if (shape.eqh() != WelriTec.Fields.Shape.ShapeType.Line)
            {
                if (!shape.esl())
                {
                    // Position entries are written only when nonzero, unless etk() forces them.
                    if (shape.etk() || shape.eqw() != 0d)
                    {
                        style.SetEncoded(prefix + ClipboardData.b("", key), ValueConverter.tgb(shape.eqw(), shape.etk()));
                    }
                    if (shape.etk() || shape.eqx() != 0d)
                    {
                        style.SetEncoded(prefix + ClipboardData.b("", key), ValueConverter.tgb(shape.eqx(), shape.etk()));
                    }
                }
                style.SetEncoded(ClipboardData.b("", key), ValueConverter.tgb(shape.erb(), shape.etk()));
                style.SetEncoded(ClipboardData.b("", key), ValueConverter.tgb(shape.erd(), shape.etk()));
            }

            object zOrder = properties[4];
            if (zOrder != null)
            {
                int zOrderValue = (int)zOrder;
                // A stored z-order of 0 is treated as absent and left out of the style.
                if (zOrderValue != 0)
                {
                    style.SetEncoded(ClipboardData.b("", key), ValueConverter.tge(zOrderValue));
                }
            }

            if (StringUtil.__n4fc82b26aecb47d2868c4efb((string)properties[4096]))
            {
                style.SetEncoded(ClipboardData.b("", key), (string)properties[4096]);
            }

            if (shape.etk() && !shape.esl())
            {
                style.SetNumber(ClipboardData.b("", key), shape.esn());
            }

            if (properties[958] != null)
            {
                // The boolean in 958 selects one of two names; a missing key writes nothing.
                style.SetEncoded(ClipboardData.b("", key), (bool)properties[958] ? ClipboardData.b("", key) : ClipboardData.b("", key));
            }

            if (properties[953] != null)
            {
                // For 953, true writes an empty value and false writes a name.
                style.SetEncoded(ClipboardData.b("", key), (bool)properties[953] ? "" : ClipboardData.b("", key));
            }

            style.SetEncoded(ClipboardData.b("", key), ValueConverter.tgb(properties[900], shape.etk()));
            style.SetEncoded(ClipboardData.b("", key), ValueConverter.tgb(properties[901], shape.etk()));
            style.SetEncoded(ClipboardData.b("", key), ValueConverter.tgb(properties[902], shape.etk()));
            style.SetEncoded(ClipboardData.b("", key), ValueConverter.tgb(properties[903], shape.etk()));
            style.SetEncoded(ClipboardData.b("", key), (string)properties[911]);
            style.SetEncoded(ClipboardData.b("", key), (string)properties[912]);
            style.SetEncoded(ClipboardData.b("", key), (string)properties[913]);
            style.SetEncoded(ClipboardData.b("", key), (string)properties[914]);

            // The relative size entries 1984 to 1989 are added only when the document flag is set.
            if (document.__n4b227777d4dd1fc61c6f884f())
            {
                style.SetEncoded(ClipboardData.b("", key), (string)properties[1986]);
                style.SetEncoded(ClipboardData.b("", key), (string)properties[1987]);
                style.SetEncoded(ClipboardData.b("", key), (string)properties[1984]);
                style.SetEncoded(ClipboardData.b("", key), (string)properties[1985]);
                style.SetEncoded(ClipboardData.b("", key), (string)properties[1988]);
                style.SetEncoded(ClipboardData.b("", key), (string)properties[1989]);
            }

            style.SetEncoded(ClipboardData.b("", key), (string)properties[133]);
            style.SetEncoded(ClipboardData.b("", key), (string)properties[135]);
            // The whole bag is formatted by ValueConverter.tgb into a single string attribute.
            writer.WriteStringValue(ClipboardData.b("", key), ValueConverter.tgb(style));
        }

        if (properties[780] != null)
        {
            // Property 780 holds raw bytes that are decoded as UTF-8 text.
            writer.WriteStringValue(ClipboardData.b("", key), Encoding.UTF8.GetString((byte[])properties[780]));
        }

        writer.WriteTypedValue(ClipboardData.b("", key), properties[4147]);
        writer.WriteTypedValue(ClipboardData.b("", key), properties[4148]);
        writer.WriteTypedValue(ClipboardData.b("", key), properties[4149]);
        writer.WriteTypedValue(ClipboardData.b("", key), properties[772]);
        writer.WriteTypedValue(ClipboardData.b("", key), properties[773]);
        writer.WriteTypedValue(ClipboardData.b("", key), properties[774]);

        // Property 826 is written only for top-level shapes.
        if (!isNested)
        {
            writer.WriteObject(ClipboardData.b("", key), properties[826]);
        }

        if (shape.esl() && shape.eqm())
        {
            writer.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", key), "");
        }

        // The four border values 4106 to 4109 are written as attributes here and also as child
        // elements by WriteBorder at the end.
        if (shape.esl())
        {
            writer.WriteStringValue(ClipboardData.b("", key), ValueConverter.tgb((AttributeValue)properties[4106]));
            writer.WriteStringValue(ClipboardData.b("", key), ValueConverter.tgb((AttributeValue)properties[4107]));
            writer.WriteStringValue(ClipboardData.b("", key), ValueConverter.tgb((AttributeValue)properties[4108]));
            writer.WriteStringValue(ClipboardData.b("", key), ValueConverter.tgb((AttributeValue)properties[4109]));
        }

        WelriTec.Fields.Shape.ShapeType currentType = shape.eqh();
        if (currentType == WelriTec.Fields.Shape.ShapeType.RoundRectangle)
        {
            // Round rectangles get their corner size from GetArcSize.
            writer.WriteObject(ClipboardData.b("", key), ValueConverter.tgd(GetArcSize(shape)));
        }
        else if (currentType == WelriTec.Fields.Shape.ShapeType.Line)
        {
            writer.WriteObject(ClipboardData.b("", key), ValueConverter.tgb(shape.eqw(), shape.eqx(), shape.etk()));
            // The end point is the start plus the size, for example start x 10 with width 50 gives
            // end x 60.
            writer.WriteObject(ClipboardData.b("", key), ValueConverter.tgb(shape.eqw() + shape.erb(), shape.eqx() + shape.erd(), shape.etk()));
        }

        // Each point is written only when both coordinates are present in the table.
        WritePoint(writer, properties, 4125, 4126, ClipboardData.b("", key));
        WritePoint(writer, properties, 4127, 4128, ClipboardData.b("", key));
        writer.WriteValueIfChanged(ClipboardData.b("", key), properties[944], true);
        writer.WriteValueIfChanged(ClipboardData.b("", key), properties[950], true);

        if (shape.eqh() == WelriTec.Fields.Shape.ShapeType.CustomShape)
        {
            writer.WriteObject(ClipboardData.b("", key), ClipboardData.b("", key));
        }

        if (horzOptionString != null)
        {
            writer.WriteStringValue(ClipboardData.b("", key), horzOptionString);
        }

        if (hrAlignString != null)
        {
            writer.WriteStringValue(ClipboardData.b("", key), hrAlignString);
        }

        writer.WriteObject(ClipboardData.b("", key), properties[771]);
        // All helper output below depends on every property having been routed in the loop above.
        shapeSerializer.WriteValues();
        shapeSerializer.WritePathData();
        writer.WriteObject(ClipboardData.b("", key), properties[827]);
        writer.WriteObject(ClipboardData.b("", key), properties[956]);
        writer.WriteObject(ClipboardData.b("", key), properties[915]);
        writer.WriteObject(ClipboardData.b("", key), properties[916]);
        writer.WriteObject(ClipboardData.b("", key), properties[946]);
        writer.WriteObject(ClipboardData.b("", key), properties[947]);
        writer.WriteObject(ClipboardData.b("", key), properties[948]);
        writer.WriteObject(ClipboardData.b("", key), properties[945]);
        WriteCoordinates(writer, (Coordinate[])properties[899]);
        propertyWriter.WriteLineProperties();

        // The line writer's elk output and the lock writer output are emitted only for top-level
        // shapes.
        if (!isNested)
        {
            lineWriter.elk();
        }

        propertyWriter.WriteProperties();
        lineWriter.ell();
        pictureWriter.foh();
        shadowWriter.qlj();
        extrusionWriter.eoh();

        // The serializer's formula, shape, text and path output is written only when the element
        // name matches the compared name.
        if (elementName == ClipboardData.b("", key))
        {
            shapeSerializer.WriteFormulas();
            shapeSerializer.WriteShape();
            textProperties.WriteProperties();
            shapeSerializer.WritePathDefinitions();
        }

        if (!isNested)
        {
            lockWriter.rua();
        }

        // When etp() is non-null, a child element with etp() and etq() is opened and closed here.
        if (shape.etp() != null)
        {
            writer.__nef2d127de37b942baad06145(ClipboardData.b("", key));
            writer.WriteStringValue(ClipboardData.b("", key), shape.etp());
            writer.WriteObject(ClipboardData.b("", key), shape.etq());
            writer.__n2c624232cdd221771294dfbb();
        }

        // Metadata collected from the 1921 to 1983 IDs is written here, after the other children.
        metadataWriter.Flush();
        extendedWriter.mms();
        calloutWriter.gyx();
        // Border elements come last; WriteBorder skips values that are not AttributeValue
        // instances or have a zero style.
        WriteBorder(ClipboardData.b("", key), properties[4106], writer);
        WriteBorder(ClipboardData.b("", key), properties[4107], writer);
        WriteBorder(ClipboardData.b("", key), properties[4108], writer);
        WriteBorder(ClipboardData.b("", key), properties[4109], writer);
    }

    private static void WriteCoordinates(ClipboardDataWriter writer, Coordinate[] points)
    {
        // Null or empty arrays write nothing; points are joined using space separators.
        if (points != null && points.Length > 0)
        {
            writer.WriteStringValue(ClipboardData.b("", 1), ValueConverter.tgb(points, ' ', ' '));
        }
    }

    /// <summary>
    /// Copy shape points
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="properties"></param>
    /// <param name="xId">Property ID X</param>
    /// <param name="yId">Property ID Y</param>
    /// <param name="name"></param>
    private static void WritePoint(ClipboardDataWriter writer, Hashtable properties, int xId, int yId, string name)
    {
        object x = properties[xId];
        object y = properties[yId];
        // If either coordinate is missing, no point is written; present values must be boxed int
        // for the unboxing casts.
        if (x != null && y != null)
        {
            writer.WriteObject(name, ValueConverter.tgb(new Point((int)x, (int)y)));
        }
    }

    /// <summary>
    /// Writes the text wrap and anchor information of a shape; nothing in the wrap block is written
    /// unless the shape has property 4097.
    /// </summary>
    internal static void WriteTextBody(ShapeObject2 shape, ClipboardDataWriter writer)
    {
        int key = 18;
        RtfListTable properties = shape.etf();

        // The wrap type is empty unless 4097 exists.
        string wrapType = properties.Contains(4097) ? ShapeEnumFormatter.gxc(shape.ery()) : "";
        string anchorX = null;
        string anchorY = null;
        string wrapSide = null;

        if (shape.etf().Contains(4097))
        {
            anchorX = EmptyMarker.RelativeHorizontalPositionName(shape.eru());
            // An anchor equal to the compared name is cleared to an empty string, so the
            // StringUtil tests below see it as missing.
            if (anchorX == ClipboardData.b("", key))
            {
                anchorX = "";
            }

            anchorY = EmptyMarker.RelativeVerticalPositionName(shape.erv());
            if (anchorY == ClipboardData.b("", key))
            {
                anchorY = "";
            }

            // The wrap side is empty unless 4098 exists.
            wrapSide = properties.Contains(4098) ? ShapeEnumFormatter.gxc(shape.erz()) : "";

            // With esl() set, a wrap element is written only when both anchors equal the compared
            // names; otherwise a wrap type wins over anchors, and anchors are written only when no
            // wrap type passes the test.
            if (shape.esl())
            {
                if (anchorX == ClipboardData.b("", key) && anchorY == ClipboardData.b("", key))
                {
                    writer.__nef2d127de37b942baad06145(ClipboardData.b("", key));
                    writer.WriteObject(ClipboardData.b("", key), wrapType);
                    writer.__n2c624232cdd221771294dfbb();
                }
            }
            else if (StringUtil.__n4fc82b26aecb47d2868c4efb(wrapType))
            {
                writer.__nef2d127de37b942baad06145(ClipboardData.b("", key));
                writer.WriteObject(ClipboardData.b("", key), wrapType);
                writer.WriteObject(ClipboardData.b("", key), wrapSide);
                writer.__n2c624232cdd221771294dfbb();
            }
            else if (StringUtil.__n4fc82b26aecb47d2868c4efb(anchorX) || StringUtil.__n4fc82b26aecb47d2868c4efb(anchorY))
            {
                writer.__nef2d127de37b942baad06145(ClipboardData.b("", key));
                writer.WriteObject(ClipboardData.b("", key), wrapSide);
                // Each anchor is written only when IsAnchorValue accepts it.
                if (IsAnchorValue(anchorX))
                {
                    writer.WriteObject(ClipboardData.b("", key), anchorX);
                }
                if (IsAnchorValue(anchorY))
                {
                    writer.WriteObject(ClipboardData.b("", key), anchorY);
                }
                writer.__n2c624232cdd221771294dfbb();
            }
        }

        // Independent of the wrap block, esa() adds a flag element.
        if (shape.esa())
        {
            writer.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", key));
        }
    }

    /// <summary>
    /// Returns true only when the value equals one of three compared names.
    /// </summary>
    private static bool IsAnchorValue(string value)
    {
        int key = 16;
        if (value == ClipboardData.b("", key))
        {
            return true;
        }
        if (value == ClipboardData.b("", key))
        {
            return true;
        }
        return value == ClipboardData.b("", key);
    }

    private static void WriteBorder(string elementName, object value, ClipboardDataWriter writer)
    {
        int key = 11;
        // Anything else, null included, produces no output.
        if (!(value is AttributeValue))
        {
            return;
        }

        AttributeValue border = (AttributeValue)value;
        // A zero uit() value means no border element is written.
        if (border.uit() != 0)
        {
            writer.__nef2d127de37b942baad06145(elementName);
            writer.WriteStringValue(ClipboardData.b("", key), ShapeEnumFormatter.gxc(border.uit()));
            // The width from uiv() is multiplied by 8 before formatting.
            writer.WriteStringValue(ClipboardData.b("", key), DoubleParser.__n6b86b273ff34fce19d6b804e(border.uiv() * 8d));
            writer.WriteStringValue(ClipboardData.b("", key), ValueConverter.tgc((object)border.ujh(), false));
            writer.__n2c624232cdd221771294dfbb();
        }
    }

    /// <summary>
    /// Computes the corner arc size of a round rectangle from the adjust value stored under 0x147.
    /// </summary>
    private static int GetArcSize(ShapeObject2 shape)
    {
        object value = shape.__n5feceb66ffc86f38d952786c(0x147);
        if (value != null)
        {
            int adjustValue = (int)value;
            // The adjust value is divided by est() in double arithmetic, for example 5400 / 21600
            // gives 0.25, and fru converts that ratio; a zero est() gives infinity or NaN rather
            // than an exception.
            double ratio = (double)adjustValue / (double)shape.est();
            return UnitConverter2.fru(ratio);
        }
        // Without a stored adjust value the fixed fallback 10923 is returned.
        return 10923;
    }
}
