/*
 * Writes a document shape as VML-style markup through an AttributeSink. The main WriteShape
 * overload reads each entry of the shape's property table and hands most keys to one of eleven
 * helper writers, chosen mostly by the key's 64-wide block. The remaining keys go into a local
 * hashtable, usually converted to text first. It then resolves some helper values through the
 * IItemLabelProvider, opens the element, and writes its attributes and one combined style value.
 * After that each helper emits its own part in a fixed order, so every helper must have received
 * all its keys before that point. The provider also holds shared state: the set of shape type
 * definitions already written, and the registered-shape maps used for textbox links.
 * WriteShapeAttributes separately writes wrapping and anchor-lock output for a shape.
 */
using System;
using System.Collections;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ShapeSerializer
{
    /// <summary>
    /// The private constructor leaves only static members usable, so no instances are created.
    /// </summary>
    private ShapeSerializer() { }
    /// <summary>
    /// Forwards with isChild false, which takes the top-level path: the style attribute, layout
    /// properties and OLE attributes are written only when isChild is false.
    /// </summary>
    internal static void WriteShape(ShapeBase shape, AttributeSink sink, IItemLabelProvider provider)
    {

    WriteShape(shape, false, sink, provider);

    }


    #region VML

    /// <summary>
    /// Persist words VML shapes
    /// </summary>
    /// <param name="shape">The Shape</param>
    /// <param name="sink">Exports</param>
    internal static void WriteShape(ShapeBase shape, bool isChild, AttributeSink sink, IItemLabelProvider provider)
    {
        // objectType starts at a default value; the switch below and the isChild check may replace
        // it, and later output compares against it.
        string objectType = BookmarkStart.b("", 2);
        string shapeType = null;
        bool isAddedBasedShape = false;
        ShapeType shapeTypeProperty = shape.ShapeType;
        switch (shapeTypeProperty)
        {
            case ShapeType.OleObject:
                // OLE objects format the type string with a fixed 75 rather than their own enum
                // number. They also set isAddedBasedShape, which causes a type definition to be
                // written the first time that string is seen.
                shapeType = string.Format(BookmarkStart.b("", 2), 75);
                isAddedBasedShape = true;
                break;

            case ShapeType.Group:
                objectType = BookmarkStart.b("", 2);
                break;

            case ShapeType.NonPrimitive:
                objectType = BookmarkStart.b("", 2);
                break;

            case ShapeType.Rectangle:
                objectType = BookmarkStart.b("", 2);
                break;

            case ShapeType.RoundRectangle:
                objectType = BookmarkStart.b("", 2);
                break;

            case ShapeType.Ellipse:
                objectType = BookmarkStart.b("", 2);
                break;

            case ShapeType.Line:
                objectType = BookmarkStart.b("", 2);
                break;

            default:
                // Any shape type not listed above formats its own enum number into shapeType and
                // also takes part in the one-time type definition step.
                shapeType = string.Format(BookmarkStart.b("", 2), (int)shape.ShapeType);
                isAddedBasedShape = true;
                break;
        }

        // Child shapes override whatever objectType the switch picked, so the kind of a nested
        // shape never depends on its ShapeType here.
        if (isChild)
        {
            objectType = BookmarkStart.b("", 2);
        }

        // The helpers receive property values one at a time during the loop below and emit nothing
        // until their no-argument write calls near the end, so they must be created before the
        // loop and flushed after it.
        ShapeTextBox shape_Type = new ShapeTextBox(shape, sink, provider);

        ShapeProperties attrs = shape.ShapePr;

        ShapePropertyWriter shape_Position = new ShapePropertyWriter(shape, sink, provider);
        ShapePosition shape_Size = new ShapePosition(shape, sink, provider);

        PropertyWriter2 shape_Visibility = new PropertyWriter2(sink);
        ShapeFill shape_ZOrder = new ShapeFill(sink);

        ShapeStroke shape_HrefAndTooltip = new ShapeStroke(shape, sink);
        ShapeShadow shape_Title = new ShapeShadow(sink);
        OleAttributeWriter shape_UserRectangle = new OleAttributeWriter(sink);

        ShapeGroup2 shape_Stroke = new ShapeGroup2(provider, sink);
        FieldWriter2 shape_UnknownAttributes = new FieldWriter2(sink);
        ShapeCallout shape_Textbox = new ShapeCallout(sink);

        // Two values are kept outside the hashtable because they are written only when set, well
        // after the other attributes.
        string borderLeft = null, borderTop = null;
        System.Collections.Hashtable vmlAttrs = new System.Collections.Hashtable();
        for (int i = 0; i < attrs.Count; i++)
        {
            int key = attrs.jdd(i);
            object value = attrs.jde(i);
            // Masking with -64 clears the low six bits, grouping keys into blocks of 64: 507 & -64
            // = 448 and 705 & -64 = 704. Keys whose block is not listed, such as 900 (block 896)
            // or 4110 (block 4096), fall to the per-key switch in the default branch.
            switch (key & -64)
            {
                case 64: { shape_UserRectangle.SetAttribute(key, value); break; }
                case 192: { shape_Title.qqs(key, value); break; }
                case 256: { shape_Size.htw(key, value); break; }
                case 320: { shape_HrefAndTooltip.fdm(key, value); break; }
                case 384: { shape_Type.ablj(key, value); break; }
                // Key 507 belongs to block 448 but is sent to the stroke helper instead of the
                // position helper.
                case 448:
                    {
                        if (key != 507)
                        {
                            shape_Position.ApplyAttribute(key, value);
                        }
                        else
                        {
                            shape_HrefAndTooltip.fdm(key, value);
                        }
                        break;
                    }
                case 512: { shape_Visibility.SetProperty(key, value); break; }
                case 640:
                case 704: { shape_ZOrder.ffo(key, value); break; }
                case 832: { shape_UnknownAttributes.SetProperty(key, value); break; }
                case 1280: { shape_Stroke.addl(key, value); break; }
                default:
                    {
                        switch (key)
                        {
                            case 133: { vmlAttrs[key] = EnumConverter2.aevu((ContentPosition)value); break; }
                            case 135: { vmlAttrs[key] = EnumConverter2.aevu((Kind)value); break; }
                            // The value is stored only when true, so a false value leaves the slot
                            // null and the later string cast reads null.
                            case 190:
                                {
                                    if ((bool)value)
                                    {
                                        vmlAttrs[key] = BookmarkStart.b("", 2);
                                    }
                                    break;
                                }
                            case 771: { vmlAttrs[key] = EnumConverter2.aevu((BreakType2)value); break; }
                            case 772:
                            case 773:
                            case 774: { vmlAttrs[key] = EnumConverter2.aevu((Category)value); break; }
                            // Both values are converted to text now and written later only if they
                            // were present.
                            case 777: { borderLeft = ValueConverter.ades((int)value); break; }
                            case 778: { borderTop = ValueConverter.ades((int)value); break; }
                            // 828 lands in block 768, which has no case, so it is routed here by
                            // key to the same helper that block 64 uses.
                            case 828: { shape_UserRectangle.SetAttribute(key, value); break; }
                            case 900:
                            case 901:
                            case 902:
                            case 903: { vmlAttrs[key] = UnitConverter3.abon((int)value); break; }
                            case 911:
                                {
                                    // Each of the next five cases skips storing a value equal to
                                    // the listed default (None, Column, None, Paragraph, Left).
                                    // The later lookups for these keys then return null.
                                    HorizontalPosition hPosition = (HorizontalPosition)value;
                                    if (hPosition != HorizontalPosition.None)
                                    {
                                        vmlAttrs[key] = DirectionConverter.jpy(hPosition);
                                    }
                                    break;
                                }
                            case 912:
                                {
                                    HorizontalOrigin hOrigin = (HorizontalOrigin)value;
                                    if (hOrigin != HorizontalOrigin.Column)
                                    {
                                        vmlAttrs[key] = DirectionConverter.jpy(hOrigin);
                                    }
                                    break;
                                }
                            case 913:
                                {
                                    VerticalPosition vPosition = (VerticalPosition)value;
                                    if (vPosition != VerticalPosition.None)
                                    {
                                        vmlAttrs[key] = DirectionConverter.jpy(vPosition);
                                    }
                                    break;
                                }
                            case 914:
                                {
                                    VerticalOrigin vOrigin = (VerticalOrigin)value;
                                    if (vOrigin != VerticalOrigin.Paragraph)
                                    {
                                        vmlAttrs[key] = DirectionConverter.jpy(vOrigin);
                                    }
                                    break;
                                }
                            case 916:
                                {
                                    ShapeHorizontalAlignment hAlignment = (ShapeHorizontalAlignment)value;
                                    if (hAlignment != ShapeHorizontalAlignment.Left)
                                    {
                                        vmlAttrs[key] = EnumConverter2.aevu(hAlignment);
                                    }
                                    break;
                                }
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
                            case 1983: { shape_Textbox.wqx(key, value); break; }
                            case 1984:
                            case 1985:
                            case 1986:
                            // The boxed value must be unboxed as float before it can be converted,
                            // because unboxing a boxed float directly to int throws
                            // InvalidCastException. The conversion truncates toward zero, so 12.7f
                            // becomes 12.
                            case 1987: { vmlAttrs[key] = ValueConverter.adew((int)(float)value); break; }
                            case 1988: { vmlAttrs[key] = DirectionConverter.jpy((NumberSetting)value); break; }
                            case 1989: { vmlAttrs[key] = DirectionConverter.jpy((BorderType2)value); break; }
                            case 4096: { vmlAttrs[key] = EnumConverter2.aevu((FlipKind)value); break; }
                            case 4102:
                            case 4103:
                            case 4104: { shape_Size.htw(key, value); break; }
                            case 4110: { shape_Position.ApplyAttribute(key, value); break; }
                            case 4111: { shape_Type.ablj(key, value); break; }
                            case 4125:
                            case 4126:
                            case 4127:
                            // These four are kept as boxed ints because WritePoint later unboxes
                            // them with an int cast.
                            case 4128: { vmlAttrs[key] = (int)value; break; }
                            // Any other key is stored unconverted, so later reads cast it to
                            // whatever type that key is expected to hold.
                            default: { vmlAttrs[key] = value; break; }
                        }
                        break;
                    }
            }
        }

        // When the provider flag is false and key 952 holds true, only a short standalone element
        // is written. The method then returns, skipping every later attribute, style and helper
        // output for this shape.
        if (!provider.__n4b227777d4dd1fc61c6f884f() && vmlAttrs[952] != null && (bool)vmlAttrs[952])
        {
            string standaloneValue;
            if (vmlAttrs[922] == null)
            {
                // The value of key 920 is converted only when key 922 is absent; a present 922 is
                // used as-is.
                standaloneValue = EnumConverter2.aevu(vmlAttrs[920]);
            }
            else
            {
                standaloneValue = vmlAttrs[922] as string;
            }
            sink.jhn(BookmarkStart.b("", 2));
            sink.jhu(BookmarkStart.b("", 2), standaloneValue);
            sink.jhu(BookmarkStart.b("", 2), vmlAttrs[919] as string);
            sink.jhu(BookmarkStart.b("", 2), vmlAttrs[910] as string);
            return;
        }

        // The provider's collection records which type strings have already been emitted, so each
        // distinct shapeType produces at most one definition. The string is added before the
        // HasText check, so a type with an empty definition is still recorded and never retried.
        if (!provider.__n4b227777d4dd1fc61c6f884f() && isAddedBasedShape && !provider.__n5feceb66ffc86f38d952786c().Contains(shapeType))
        {
            provider.__n5feceb66ffc86f38d952786c().Add(shapeType);
            string shapeTypeDefinition = ShapeFactory.nny(shape.ShapeType);
            if (SupportUtils.HasText(shapeTypeDefinition))
            {
                sink.jhs(BookmarkStart.b("", 2));
                sink.jhs(shapeTypeDefinition);
                sink.jhs(BookmarkStart.b("", 2));
            }
        }

        // Helper values are passed through the provider before any output. When hty() is null only
        // htz() is considered. Otherwise hty() is resolved, and htz() is resolved too when it has
        // text and differs from htw().
        if (shape_Size.hty() == null)
        {
            if (SupportUtils.HasText(shape_Size.htz()))
            {
                shape_Size.htx(provider.__n5feceb66ffc86f38d952786c(shape_Size.htz()));
            }
        }
        else
        {
            shape_Size.htx(provider.__n5feceb66ffc86f38d952786c(shape_Size.hty()));
            if (SupportUtils.HasText(shape_Size.htz()) && shape_Size.htz() != shape_Size.htw())
            {
                shape_Size.htw(provider.__n5feceb66ffc86f38d952786c(shape_Size.htz()));
            }
        }

        if (shape_Type.ablm() != null)
        {
            shape_Type.ablj(provider.__n5feceb66ffc86f38d952786c(shape_Type.ablm()));
        }

        if (shape_Position.ImageBytes() != null)
        {
            shape_Position.SetShapeName(provider.__n5feceb66ffc86f38d952786c(shape_Position.ImageBytes()));
        }

        // Opens the element. Every attribute written after this belongs to it, and the helper
        // calls further down add its content.
        sink.jhn(objectType);
        // Custom shapes write the shape key from ValueFormatter.rxw, plus the stored key 896 when
        // it has text. OLE objects write the rxw key into both attribute slots instead.
        if (shape.ShapeType == ShapeType.CustomShape)
        {
            string customValue = (string)vmlAttrs[896];
            if (!SupportUtils.HasText(customValue))
            {
                sink.pvp(BookmarkStart.b("", 2), ValueFormatter.rxw(shape));
            }
            else if (!(shape is DocOleObject))
            {
                sink.pvp(BookmarkStart.b("", 2), customValue);
                sink.pvp(BookmarkStart.b("", 2), ValueFormatter.rxw(shape));
            }
            else
            {
                string oleKey = ValueFormatter.rxw(shape);
                sink.pvp(BookmarkStart.b("", 2), oleKey);
                sink.pvp(BookmarkStart.b("", 2), oleKey);
            }

            // Custom shapes get a default shape type when the position helper has none. Their
            // coordinate size falls back to the shape's CoordSizeWidth and CoordSizeHeight, so the
            // WritePoint call for 4127/4128 has both values.
            if (shape_Position.ShapeType() == null)
            {
                shape_Position.SetShapeType(BookmarkStart.b("", 2));
            }
            if (vmlAttrs[4127] == null)
            {
                vmlAttrs[4127] = shape.CoordSizeWidth;
            }
            if (vmlAttrs[4128] == null)
            {
                vmlAttrs[4128] = shape.CoordSizeHeight;
            }
        }
        else if (SupportUtils.HasText((string)vmlAttrs[896]))
        {
            if (!(shape is DocOleObject))
            {
                sink.pvp(BookmarkStart.b("", 2), vmlAttrs[896]);
                sink.pvp(BookmarkStart.b("", 2), ValueFormatter.rxw(shape));
            }
            else
            {
                string oleKey = ValueFormatter.rxw(shape);
                sink.pvp(BookmarkStart.b("", 2), oleKey);
                sink.pvp(BookmarkStart.b("", 2), oleKey);
            }
            sink.pvp(BookmarkStart.b("", 2), shapeType);
        }
        else
        {
            sink.pvp(BookmarkStart.b("", 2), ValueFormatter.rxw(shape));
            sink.pvp(BookmarkStart.b("", 2), shapeType);
            sink.pvp(BookmarkStart.b("", 2), shape_Stroke.addl());
        }

        // Inline images write only key 897; all other shapes write four stored values.
        if (shape.IsInline && shape.IsImage)
        {
            sink.pvp(BookmarkStart.b("", 2), vmlAttrs[897]);
        }
        else
        {
            sink.pvp(BookmarkStart.b("", 2), vmlAttrs[898]);
            sink.pvp(BookmarkStart.b("", 2), vmlAttrs[4120]);
            sink.pvp(BookmarkStart.b("", 2), vmlAttrs[909]);
            sink.pvp(BookmarkStart.b("", 2), vmlAttrs[897]);
        }

        // The style attribute is built only for top-level calls. It is collected in
        // ShapeAttributes and written as a single formatted value at the end of this block.
        if (!isChild)
        {
            ShapeAttributes style = new ShapeAttributes();
            if (!shape.IsInline)
            {
                style.mvq(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
            }

            // Position style names get a prefix only for top-level shapes; otherwise the prefix
            // stays empty.
            string positionPrefix = "";
            if (shape.IsTopLevel)
            {
                positionPrefix = BookmarkStart.b("", 2);
            }

            // Lines skip position and size in the style because their geometry is written as two
            // endpoints further down.
            if (shape.ShapeType != ShapeType.Line)
            {
                if (!shape.IsInline)
                {
                    // A nested shape at offset 0 omits that coordinate, while a top-level shape
                    // always writes both.
                    if (shape.IsTopLevel || shape.Left != 0)
                    {
                        style.mvq(positionPrefix + BookmarkStart.b("", 2), ValueFormatter.rxv(shape.Left, shape.IsTopLevel));
                    }
                    if (shape.IsTopLevel || shape.Top != 0)
                    {
                        style.mvq(positionPrefix + BookmarkStart.b("", 2), ValueFormatter.rxv(shape.Top, shape.IsTopLevel));
                    }
                }

                switch (shape.ShapeType)
                {
                    case ShapeType.OleObject:
                    case ShapeType.Image:
                        {
                            // This assumes ImageData is a DocPicture. Otherwise the as-cast yields
                            // null and reading WidthScale throws.
                            WelriTec.Fields.DocPicture picture = (shape as WelriTec.Fields.ShapeObject).ImageData as WelriTec.Fields.DocPicture;
                            float WidthScale = picture.WidthScale / 100;
                            float HeightScale = picture.HeightScale / 100;
                            // Size is scaled by the picture scale over 100. A WidthScale of 200
                            // doubles the shape width.
                            style.mvq(BookmarkStart.b("", 2), ValueFormatter.rxv(shape.Width * WidthScale, shape.IsTopLevel));
                            style.mvq(BookmarkStart.b("", 2), ValueFormatter.rxv(shape.Height * HeightScale, shape.IsTopLevel));
                            break;
                        }
                    default:
                        {
                            style.mvq(BookmarkStart.b("", 2), ValueFormatter.rxv(shape.Width, shape.IsTopLevel));
                            style.mvq(BookmarkStart.b("", 2), ValueFormatter.rxv(shape.Height, shape.IsTopLevel));
                            break;
                        }
                }
            }

            // Key 4 falls outside every block, so it is stored unconverted; Convert.ToInt32
            // accepts whichever numeric type was boxed.
            object typeCode = vmlAttrs[4];
            if (typeCode != null)
            {
                style.mvq(BookmarkStart.b("", 2), ValueFormatter.rxz(Convert.ToInt32(typeCode)));
            }

            if (SupportUtils.HasText((string)vmlAttrs[4096]))
            {
                style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[4096]);
            }

            // Behind-text shapes with a positive ZOrder write ZOrderEx. All other top-level
            // floating shapes write ZOrder as-is.
            if (shape.IsTopLevel && !shape.IsInline)
            {
                if (shape.BehindText && shape.ZOrder > 0)
                {
                    style.mvp(BookmarkStart.b("", 2), (double)shape.ZOrderEx);
                }
                else
                {
                    style.mvp(BookmarkStart.b("", 2), (double)shape.ZOrder);
                }
            }

            if (vmlAttrs[958] != null)
            {
                style.mvq(BookmarkStart.b("", 2), (bool)vmlAttrs[958] ? BookmarkStart.b("", 2) : BookmarkStart.b("", 2));
            }

            if (vmlAttrs[953] != null)
            {
                // True writes an empty value and false writes a name.
                style.mvq(BookmarkStart.b("", 2), (bool)vmlAttrs[953] ? "" : BookmarkStart.b("", 2));
            }

            style.mvq(BookmarkStart.b("", 2), ValueFormatter.rxv(vmlAttrs[900], shape.IsTopLevel));
            style.mvq(BookmarkStart.b("", 2), ValueFormatter.rxv(vmlAttrs[901], shape.IsTopLevel));
            style.mvq(BookmarkStart.b("", 2), ValueFormatter.rxv(vmlAttrs[902], shape.IsTopLevel));
            style.mvq(BookmarkStart.b("", 2), ValueFormatter.rxv(vmlAttrs[903], shape.IsTopLevel));
            style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[911]);
            style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[912]);
            style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[913]);
            style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[914]);

            // These six style entries are written only when the provider flag is true, the
            // opposite of the condition that allows the standalone and type-definition paths.
            if (provider.__n4b227777d4dd1fc61c6f884f())
            {
                style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[1986]);
                style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[1987]);
                style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[1984]);
                style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[1985]);
                style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[1988]);
                style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[1989]);
            }

            style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[133]);
            style.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[135]);
            sink.pvq(BookmarkStart.b("", 2), ValueFormatter.rxv(style));
        }

        if (vmlAttrs[780] != null)
        {
            // The stored bytes are decoded as UTF-8; invalid sequences become replacement
            // characters rather than an error.
            sink.pvq(BookmarkStart.b("", 2), System.Text.Encoding.UTF8.GetString((byte[])vmlAttrs[780]));
        }

        sink.pvl(BookmarkStart.b("", 2), vmlAttrs[4147]);
        sink.pvl(BookmarkStart.b("", 2), vmlAttrs[4148]);
        sink.pvl(BookmarkStart.b("", 2), vmlAttrs[4149]);
        sink.pvl(BookmarkStart.b("", 2), vmlAttrs[772]);
        sink.pvl(BookmarkStart.b("", 2), vmlAttrs[773]);
        sink.pvl(BookmarkStart.b("", 2), vmlAttrs[774]);

        if (!isChild)
        {
            sink.pvp(BookmarkStart.b("", 2), vmlAttrs[826]);
        }

        if (shape.IsInline && shape.IsOle)
        {
            sink.jhs(BookmarkStart.b("", 2), "");
        }

        // Inline shapes also write keys 4106 to 4109 as attributes; they are read again from
        // ShapePr for the WriteBorder calls below.
        if (shape.IsInline)
        {
            sink.pvq(BookmarkStart.b("", 2), ValueFormatter.rxv((BorderData)vmlAttrs[4106]));
            sink.pvq(BookmarkStart.b("", 2), ValueFormatter.rxv((BorderData)vmlAttrs[4107]));
            sink.pvq(BookmarkStart.b("", 2), ValueFormatter.rxv((BorderData)vmlAttrs[4108]));
            sink.pvq(BookmarkStart.b("", 2), ValueFormatter.rxv((BorderData)vmlAttrs[4109]));
        }

        switch (shape.ShapeType)
        {
            case ShapeType.RoundRectangle:
                {
                    sink.pvp(BookmarkStart.b("", 2), ValueFormatter.rxy(GetArcSize(shape)));
                    break;
                }
            // Endpoints are derived from the bounds. Left 10, Top 20, Width 100, Height 0 gives
            // 10,20 and 110,20.
            case ShapeType.Line:
                {
                    sink.pvp(BookmarkStart.b("", 2), ValueFormatter.rxv(shape.Left, shape.Top, shape.IsTopLevel));
                    sink.pvp(BookmarkStart.b("", 2), ValueFormatter.rxv(shape.Left + shape.Width, shape.Top + shape.Height, shape.IsTopLevel));
                    break;
                }
        }

        // Each point is written only when both of its coordinates were collected.
        WritePoint(sink, vmlAttrs, 4125, 4126, BookmarkStart.b("", 2));
        WritePoint(sink, vmlAttrs, 4127, 4128, BookmarkStart.b("", 2));
        sink.pvk(BookmarkStart.b("", 2), vmlAttrs[944], true);
        sink.pvk(BookmarkStart.b("", 2), vmlAttrs[950], true);

        if (shape.ShapeType == ShapeType.CustomShape)
        {
            sink.pvp(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
        }

        if (borderLeft != null)
        {
            sink.pvq(BookmarkStart.b("", 2), borderLeft);
        }

        if (borderTop != null)
        {
            sink.pvq(BookmarkStart.b("", 2), borderTop);
        }

        sink.pvp(BookmarkStart.b("", 2), vmlAttrs[771]);
        // The stroke helper writes in two stages; these calls produce its attributes, and fdq, fdr
        // and fdt add its content later.
        shape_HrefAndTooltip.fdn();
        shape_HrefAndTooltip.fdo();
        sink.pvp(BookmarkStart.b("", 2), vmlAttrs[827]);
        sink.pvp(BookmarkStart.b("", 2), vmlAttrs[956]);
        sink.pvp(BookmarkStart.b("", 2), vmlAttrs[915]);
        sink.pvp(BookmarkStart.b("", 2), vmlAttrs[916]);
        sink.pvp(BookmarkStart.b("", 2), vmlAttrs[946]);
        sink.pvp(BookmarkStart.b("", 2), vmlAttrs[947]);
        sink.pvp(BookmarkStart.b("", 2), vmlAttrs[948]);
        sink.pvp(BookmarkStart.b("", 2), vmlAttrs[945]);
        // Key 899 must hold an AttributePair array or be absent; a null or empty array writes
        // nothing.
        WriteAttributePairs(sink, (AttributePair[])vmlAttrs[899]);
        // From here the helpers flush in a fixed order. Moving a call changes where its output
        // lands inside the element.
        shape_Type.ablk();

        if (!isChild)
        {
            shape_Position.WriteLayoutProperties();
        }

        shape_Type.abll();
        shape_Position.WriteShapeProperties();
        shape_Size.htx();
        shape_Visibility.WriteProperties();
        shape_ZOrder.ffo();

        // These four calls run only when objectType equals the name compared here, so the earlier
        // switch and the isChild override decide them.
        if (objectType == BookmarkStart.b("", 2))
        {
            shape_HrefAndTooltip.fdq();
            shape_HrefAndTooltip.fdr();
            shape_Title.qqs();
            shape_HrefAndTooltip.fdt();
        }

        if (!isChild)
        {
            shape_UserRectangle.WriteAttributes();
        }

        // Ink data gets its own nested element, closed by jho right after its two values.
        if (shape.InkData != null)
        {
            sink.jhn(BookmarkStart.b("", 2));
            sink.pvk(BookmarkStart.b("", 2), shape.InkData);
            sink.pvp(BookmarkStart.b("", 2), shape.InkAnnotation);
            sink.jho();
        }

        shape_Textbox.wqx();
        shape_Stroke.addm();
        shape_UnknownAttributes.WriteFields();

        WriteBorder(BookmarkStart.b("", 2), shape.ShapePr[4106], sink);
        WriteBorder(BookmarkStart.b("", 2), shape.ShapePr[4107], sink);
        WriteBorder(BookmarkStart.b("", 2), shape.ShapePr[4108], sink);
        WriteBorder(BookmarkStart.b("", 2), shape.ShapePr[4109], sink);

        // Checks whether this shape's Id is registered with the provider; a registered shape gets
        // a textbox part even without child elements or the TextBox type.
        bool isRegistered = provider.__n6b86b273ff34fce19d6b804e().aabs.__n5feceb66ffc86f38d952786c(shape.Id);

        // Groups never get a textbox part.
        if (!shape.IsGroup && (shape.HasChildElements || isRegistered || shape.ShapeType == ShapeType.TextBox))
        {
            sink.jhn(BookmarkStart.b("", 2));
            ShapeAttributes textboxStyle = new ShapeAttributes();

            if (vmlAttrs.Contains(136))
            {
                WelriTec.Fields.Shape.LayoutFlow layoutFlow = (WelriTec.Fields.Shape.LayoutFlow)vmlAttrs[136];

                // BottomToTop is written as two fixed style entries instead of its converted
                // value.
                if (layoutFlow != WelriTec.Fields.Shape.LayoutFlow.BottomToTop)
                {
                    textboxStyle.mvq(BookmarkStart.b("", 2), EnumConverter2.aewr(layoutFlow));
                }
                else
                {
                    textboxStyle.mvq(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
                    textboxStyle.mvq(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
                }
            }

            int nextShapeId = shape.TextboxNextShapeId;
            // A next-shape id of 0 means no link. A nonzero id is used only if the provider's map
            // holds it, so a missing target is silently skipped.
            if (nextShapeId != 0 && provider.__n6b86b273ff34fce19d6b804e().aabr.ContainsKey(nextShapeId))
            {
                WelriTec.Fields.ShapeObject nextShape = (WelriTec.Fields.ShapeObject)provider.__n6b86b273ff34fce19d6b804e().aabr[nextShapeId];
                string nextShapeRef;
                // The link refers to the next shape by name when it has one, and by numeric id
                // otherwise.
                if (SupportUtils.HasText(nextShape.Name))
                {
                    nextShapeRef = string.Format(BookmarkStart.b("", 2), nextShape.Name);
                }
                else
                {
                    nextShapeRef = string.Format(BookmarkStart.b("", 2), nextShapeId);
                }
                textboxStyle.mvq(BookmarkStart.b("", 2), nextShapeRef);
            }

            textboxStyle.mvq(BookmarkStart.b("", 2), (string)vmlAttrs[190]);
            sink.pvp(BookmarkStart.b("", 2), ValueFormatter.rxv(textboxStyle));
            // The whole hashtable is formatted as one attribute value here, after the textbox
            // style.
            sink.pvp(BookmarkStart.b("", 2), ValueFormatter.rxv(vmlAttrs));
            sink.jhn(BookmarkStart.b("", 2));

            // A registered shape without child elements gets two jhp calls inside the textbox
            // part.
            if (!shape.HasChildElements && isRegistered)
            {
                sink.jhp(BookmarkStart.b("", 2));
                sink.jhp(BookmarkStart.b("", 2));
            }
        }
    }

    /// <summary>
    /// Writes nothing for a null or empty array, so callers can pass a missing hashtable value
    /// directly.
    /// </summary>
    private static void WriteAttributePairs(AttributeSink sink, AttributePair[] pairs)
    {
        if ((pairs != null) && (pairs.Length > 0))
        {
            sink.pvq(BookmarkStart.b("", 1), ValueFormatter.rxv(pairs, ' ', ' '));
        }
    }

    /// <summary>
    /// Both coordinates must be present; a single one is ignored. Values must be boxed ints, since
    /// unboxing any other type throws InvalidCastException. For example, 4125 = 0 and 4126 = 0 give
    /// Point(0,0).
    /// </summary>
    private static void WritePoint(AttributeSink sink, System.Collections.Hashtable values, int xKey, int yKey, string name)
    {
        object xValue = values[xKey];
        object yValue = values[yKey];
        if ((xValue != null) && (yValue != null))
        {
            sink.pvp(name, ValueFormatter.rxv(new System.Drawing.Point((int)xValue, (int)yValue)));
        }
    }

    /// <summary>
    /// Writes wrapping and origin data from keys 4097 and 4098 plus the anchor lock. The anchor
    /// lock is written whether or not key 4097 exists.
    /// </summary>
    internal static void WriteShapeAttributes(ShapeBase shape, AttributeSink sink)
    {
        ShapeProperties attrs = shape.ShapePr;
        string bValue = null, eValue;
        string cValue = null, dValue = null;

        // Without key 4097 the wrap style becomes an empty string, which fails the HasText test
        // below.
        if (attrs.HasKey(4097))
        {
            bValue = EnumConverter2.aevu((TextWrappingStyle)attrs[4097]);
        }
        else
        {
            bValue = "";
        }

        if (shape.ShapePr.HasKey(4097))
        {
            // An origin whose converted text equals the compared name is blanked to an empty
            // string.
            cValue = DirectionConverter.jpy(shape.HorizontalOrigin);
            if (cValue == BookmarkStart.b("", 4))
            {
                cValue = "";
            }

            dValue = DirectionConverter.jpy(shape.VerticalOrigin);
            if (dValue == BookmarkStart.b("", 4))
            {
                dValue = "";
            }

            if (attrs.HasKey(4098))
            {
                eValue = EnumConverter2.aevu(shape.TextWrappingType);
            }
            else
            {
                eValue = "";
            }

            // Inline shapes write only the wrap style, and only when both origin strings match the
            // compared name.
            if (shape.IsInline)
            {
                if (cValue == BookmarkStart.b("", 4) && dValue == BookmarkStart.b("", 4))
                {
                    sink.jhn(BookmarkStart.b("", 4));
                    sink.pvp(BookmarkStart.b("", 4), bValue);
                    sink.jho();
                }
            }
            else if (SupportUtils.HasText(bValue))
            {
                sink.jhn(BookmarkStart.b("", 4));
                sink.pvp(BookmarkStart.b("", 4), bValue);
                sink.pvp(BookmarkStart.b("", 4), eValue);
                sink.jho();
            }
            else if (SupportUtils.HasText(cValue) || SupportUtils.HasText(dValue))
            {
                sink.jhn(BookmarkStart.b("", 4));
                sink.pvp(BookmarkStart.b("", 4), eValue);

                if (IsKnownOrigin(cValue))
                {
                    sink.pvp(BookmarkStart.b("", 4), cValue);
                }

                if (IsKnownOrigin(dValue))
                {
                    sink.pvp(BookmarkStart.b("", 4), dValue);
                }

                sink.jho();
            }
        }

        if (shape.AnchorLocked)
        {
            sink.jht(BookmarkStart.b("", 4));
        }
    }

    /// <summary>
    /// True only when the value equals one of the three compared names.
    /// </summary>
    private static bool IsKnownOrigin(string value)
    {
        return value == BookmarkStart.b("", 8) || value == BookmarkStart.b("", 8) || value == BookmarkStart.b("", 8);
    }

    /// <summary>
    /// Only Border values that are not IsDefault produce output; null or any other type writes
    /// nothing.
    /// </summary>
    private static void WriteBorder(string name, object value, AttributeSink sink)
    {
        Border borderValue;
        if (value is Border)
        {
            borderValue = (Border)value;
            if (!borderValue.IsDefault)
            {
                sink.jhn(name);
                sink.pvq(BookmarkStart.b("", 3), EnumConverter2.aevu(borderValue.BorderType));
                // The line width is multiplied by 8 before conversion, so a LineWidth of 1.5 is
                // passed as 12.
                sink.pvq(BookmarkStart.b("", 3), ValueConverter.adeo(borderValue.LineWidth * 8));
                sink.pvq(BookmarkStart.b("", 3), ValueFormatter.rxw(borderValue.Shadow, false));
                sink.jho();
            }
        }
    }

    /// <summary>
    /// Derives the rounded-rectangle arc value from property 327 over the coordinate width. For
    /// example, 5400 over 21600 gives a rate of 0.25. A zero CoordSizeWidth makes the double
    /// division yield infinity or NaN rather than throw.
    /// </summary>
    private static int GetArcSize(WelriTec.Fields.Shape.ShapeBase shape)
    {
        object rightOfTextRectangle = shape.__n5feceb66ffc86f38d952786c(327);
        if (rightOfTextRectangle != null)
        {
            // The stored value must be a boxed int; the cast throws for other types.
            long right = (int)rightOfTextRectangle;

            double rate = (double)right / (double)shape.CoordSizeWidth;
            return (int)UnitConverter3.abny(rate);
        }
        else
        {
            // Without property 327 a fixed 10923 is returned.
            return 10923;
        }
    }

    #endregion

}
