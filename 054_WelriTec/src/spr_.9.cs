/// <summary>
/// Turns a shape's property table into one style object and then writes it out as a single element
/// through the owning writer. ᜂ first replaces the shared style field with a fresh object, then
/// CollectProperties fills it, and then ᜀ(bool) emits it. CollectProperties reads each property
/// into the style. It then uses ApplyBorders, WriteCropping and WriteGradientFill to derive further
/// values, and it advances part counters held by the writer. Throughout, style.ᜁ keeps a running
/// count of contributing values, and emission is skipped entirely when that count is not positive.
/// The accessor pair at the end lets a caller swap in a style before calling ᜀ(bool) directly.
/// </summary>
internal class sprᮬ {
    /// <summary>
    /// Shared by every method below; replaced on each ᜂ call, so values from one shape never leak
    /// into the next one handled by this instance.
    /// </summary>
    private sprἉ style;
    /// <summary>
    /// The owning writer. It supplies the element writer, the part collections and the running
    /// counters that are read and advanced while collecting.
    /// </summary>
    private readonly spr᜔ writer;

    internal sprᮬ(spr᜔ owner) {
        writer = owner;
    }

    /// <summary>
    /// Entry point for one shape. Allocating a new style before collecting is what clears the
    /// previous shape's values and resets the contribution counter ᜁ to its initial value.
    /// </summary>
    internal void ᜂ(WelriTec.Fields.Shape.ShapeBase shape) {
        style = new sprἉ();
        CollectProperties(shape);
        this.ᜀ(shape.IsInline);
    }

    /// <summary>
    /// Emits the collected style, which must already be set either by ᜂ or by the setter ᜀ(sprἉ).
    /// isInline only decides whether the four positioning values are included.
    /// </summary>
    internal void ᜀ(bool isInline) {
        int key = 16;
        // A count of zero or less means no property survived collection, so no element is opened
        // at all rather than writing an empty one.
        if (style.ᜁ <= 0) {
            return;
        }
        // The sequence has to stay in this order: ᜊ opens with a key string, every ᜃ call pairs a
        // key string with a style value, and ᜇ on the last line closes.
        ElementWriter element = writer.jfc();
        element.ᜊ(WelriTec.BookmarkStart.b("", key));
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpr);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bps);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpt);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpu);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpv);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpw);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜟ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpx);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜠ);
        // The fill-type value is passed only when the shape is filled; an unfilled shape gets a
        // fixed string in its place.
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜧ ? style.ᜦ : WelriTec.BookmarkStart.b("", key));
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜨ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜡ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜢ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜣ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜪ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜫ);
        // The fill colour and opacity values are passed only when ᜦ differs from a fixed string. ᜥ
        // is further gated by the writer's ᜍ().ᜁ() check, and the two colour values also require
        // the filled flag.
        if (style.ᜦ != WelriTec.BookmarkStart.b("", key)) {
            element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜤ);
            if (!writer.ᜍ().ᜁ()) {
                element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜥ);
            }
            if (style.ᜧ) {
                element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜑ);
                element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜏ);
            }
        }
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜐ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜃ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜂ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜄ);
        // The side collection receives the element directly, so the per-side strings built in
        // CollectProperties and ApplyBorders are written at this point in the sequence.
        style.ᜀ.ᜀ(element);
        // Floating shapes get the horizontal and vertical position values. Inline shapes omit them
        // even though CollectProperties still assigned defaults for them.
        if (!isInline) {
            element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜇ);
            element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜈ);
            element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜅ);
            element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜆ);
        }
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜍ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜎ);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpl);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpo);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpp);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.bpq);
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜩ);
        // The boolean read from property 190 picks between two strings for each of these two
        // entries.
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜬ ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key));
        element.ᜃ(WelriTec.BookmarkStart.b("", key), style.ᜬ ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key));
        element.ᜇ(WelriTec.BookmarkStart.b("", key));
    }

    /// <summary>
    /// Walks the property table by index. Every non-null value raises the counter, and the switch
    /// lowers it again for ids that add nothing: unknown ids, border objects, false flags and zero
    /// spacing. For example, ids 133, 4106 and 999 all with values give +3 −1 −1 = 1. After the
    /// loop, defaults and derived values are filled in, each adding one to the count where it is
    /// newly set.
    /// </summary>
    private void CollectProperties(WelriTec.Fields.Shape.ShapeBase shape) {
        int key = 7;
        // Shapes that pass ថ() or are WordArt, and are not groups, start with a preset ᜩ; property
        // 133 may overwrite it.
        if ((shape.ថ() || shape.IsWordArt) && !shape.IsGroup) {
            style.ᜩ = WelriTec.BookmarkStart.b("", key);
        }
        // These defaults are set before the loop so that properties 912 and 914 can override them.
        style.ᜈ = WelriTec.BookmarkStart.b("", key);
        style.ᜆ = WelriTec.BookmarkStart.b("", key);
        sprᷳ props = shape.ShapePr;
        sprẵ fill = new sprẵ();
        sprⅴ imagePart = null;
        WelriTec.StrokeArrowWidth startArrowWidth = WelriTec.StrokeArrowWidth.Medium;
        WelriTec.StrokeArrowWidth endArrowWidth = WelriTec.StrokeArrowWidth.Medium;
        string lineCap = null;
        // Shapes that are not ShapeObject count as filled; property 443 can still overwrite the
        // flag inside the loop.
        style.ᜧ = shape is WelriTec.Fields.ShapeObject ? ((WelriTec.Fields.ShapeObject)shape).Filled : true;
        bool linearShade = false;
        // Only a ShapeObject that is Stroked and has no image bytes counts as stroked, so a
        // picture shape is treated as unstroked here.
        bool stroked = shape is WelriTec.Fields.ShapeObject
            && ((WelriTec.Fields.ShapeObject)shape).Stroked
            && !((WelriTec.Fields.ShapeObject)shape).HasImageBytes;
        int focus = 0;
        bool hasFocus = false;
        int angle = 0;
        if (!stroked) {
            style.bpv = WelriTec.BookmarkStart.b("", key);
            style.ᜀ.ᜂ.ear = WelriTec.BookmarkStart.b("", key);
            style.ᜀ.ᜃ.ear = WelriTec.BookmarkStart.b("", key);
            style.ᜀ.ᜄ.ear = WelriTec.BookmarkStart.b("", key);
            style.ᜀ.ᜅ.ear = WelriTec.BookmarkStart.b("", key);
        }
        // Property 508 is read directly with a bool cast here, before the loop, and only for
        // shapes flagged IsNeedDummyWhenInline.
        if (shape.IsNeedDummyWhenInline && (bool)props.bou(508)) {
            style.bpv = WelriTec.BookmarkStart.b("", key);
        }
        // The wrap style defaults to InFrontOfText unless property 4097 supplies one.
        style.bpm = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
        for (int index = 0; index < props.Count; index++) {
            int propertyId = props.dwl(index);
            object value = props.dwm(index);
            // Null values are skipped before the counter is raised, so they neither count nor
            // reach the switch.
            if (value == null) {
                continue;
            }
            style.ᜁ++;
            switch (propertyId) {
            case 133: {
                WelriTec.TextBoxWrapMode wrapMode = (WelriTec.TextBoxWrapMode)value;
                if (wrapMode == WelriTec.TextBoxWrapMode.None) {
                    style.ᜩ = WelriTec.BookmarkStart.b("", key);
                }
                if (wrapMode == WelriTec.TextBoxWrapMode.Square) {
                    style.ᜩ = WelriTec.BookmarkStart.b("", key);
                }
                break;
            }
            case 190:
                style.ᜬ = (bool)value;
                break;
            case 256:
                // Ids 256–259 hold the four crop amounts, stored as numbers that WriteCropping
                // compares with zero and then scales by the image size.
                style.ᜋ = sprᬰ.ᜁ((int)value);
                break;
            case 257:
                style.ᜌ = sprᬰ.ᜁ((int)value);
                break;
            case 258:
                style.ᜉ = sprᬰ.ᜁ((int)value);
                break;
            case 259:
                style.ᜊ = sprᬰ.ᜁ((int)value);
                break;
            case 264:
                style.ᜂ = sprᧁ.ᜇ((int)value);
                break;
            case 265:
                style.ᜃ = sprᧁ.ᜆ((int)value);
                break;
            case 317:
                // Ids 317 and 318 count only when true; a false value just cancels the increment
                // made above.
                if ((bool)value) {
                    style.ᜄ = WelriTec.BookmarkStart.b("", key);
                } else {
                    style.ᜁ--;
                }
                break;
            case 318:
                if ((bool)value) {
                    style.ᜄ = WelriTec.BookmarkStart.b("", key);
                } else {
                    style.ᜁ--;
                }
                break;
            case 384:
                // The fill type feeds both the style string ᜦ and the gradient fill object, which
                // WriteGradientFill uses only for one fill type.
                style.ᜦ = xb.ᜁ((WelriTec.Fields.Shape.FillType)value);
                fill.ᜀ(xb.ᜀ((WelriTec.Fields.Shape.FillType)value));
                break;
            case 385:
                style.ᜏ = sprᧁ.ᜀ((System.Drawing.Color)value);
                // The same colour string goes into both ᜏ and ᜑ, so the filled-colour check after
                // the loop treats them identically.
                style.ᜑ = style.ᜏ;
                fill.ᜂ(style.ᜏ);
                break;
            case 386:
                style.ᜤ = sprᧁ.ᜁ((int)value);
                style.ᜥ = sprᧁ.ᜀ((int)value);
                fill.ᜃ(style.ᜤ);
                break;
            case 387:
                fill.ᜄ(sprᧁ.ᜀ((System.Drawing.Color)value));
                break;
            case 388:
                fill.ᜁ(sprᧁ.ᜁ((int)value));
                break;
            case 395:
                // Angle and focus are kept in locals for WriteGradientFill. hasFocus tells a focus
                // of 0 read from property 396 apart from an absent property.
                angle = (int)value;
                fill.ᜅ(sprᧁ.ᜉ(angle));
                break;
            case 396:
                focus = (int)value;
                hasFocus = true;
                break;
            case 397:
                fill.ᜇ(sprᧁ.ᜅ((int)value));
                break;
            case 398:
                fill.ᜈ(sprᧁ.ᜅ((int)value));
                break;
            case 412:
                // linearShade is true only for this exact integer value and false for any other.
                linearShade = (int)value == 1073741835;
                break;
            case 443:
                style.ᜧ = (bool)value;
                break;
            case 448: {
                System.Drawing.Color lineColor = (System.Drawing.Color)value;
                // An empty or transparent line colour is replaced by black before it is formatted.
                if (lineColor.IsEmpty || lineColor == System.Drawing.Color.Transparent) {
                    lineColor = System.Drawing.Color.Black;
                }
                style.bpx = sprᧁ.ᜀ(lineColor);
                break;
            }
            case 449:
                style.ᜠ = sprᧁ.ᜁ((int)value);
                break;
            case 459:
                style.ᜟ = sprᧁ.ᜂ((int)value);
                break;
            case 462: {
                WelriTec.LineDashing dashing = (WelriTec.LineDashing)value;
                // A non-solid dash pattern needs its own part. When spr᜔.ᜀ passes, the index comes
                // from writer.jfq().ᜁ(); otherwise the writer's ᜭ() counter is used and advanced
                // by one so the next shape gets a different index. The part's bqd() string is then
                // stored in bpw.
                if (dashing != WelriTec.LineDashing.Solid) {
                    int partIndex;
                    if (spr᜔.ᜀ((WelriTec.DocumentObject)shape)) {
                        partIndex = writer.jfq().ᜁ();
                    } else {
                        partIndex = writer.ᜭ();
                        writer.ᜇ(writer.ᜭ() + 1);
                    }
                    imagePart = xb.ᜀ(shape, partIndex);
                    style.bpw = imagePart.bqd();
                    style.bpv = WelriTec.BookmarkStart.b("", key);
                }
                break;
            }
            case 464:
                // The arrow strings are built now; their widths from ids 466 and 468 are only
                // applied after the loop, once both locals are known.
                style.bpt = writer.ᜀ(props, (WelriTec.Fields.Shape.ArrowType)value, true);
                break;
            case 465:
                style.bpu = writer.ᜀ(props, (WelriTec.Fields.Shape.ArrowType)value, false);
                break;
            case 466:
                startArrowWidth = (WelriTec.StrokeArrowWidth)value;
                break;
            case 468:
                endArrowWidth = (WelriTec.StrokeArrowWidth)value;
                break;
            case 471:
                // The cap is read again from ShapePr.ᜐ(471) rather than from the loop value, and
                // it is compared against Round.
                if ((WelriTec.Core.DataStreamParser.Escher.LineCap)shape.ShapePr.ᜐ(471) == WelriTec.Core.DataStreamParser.Escher.LineCap.Round) {
                    lineCap = WelriTec.BookmarkStart.b("", key);
                } else {
                    lineCap = WelriTec.BookmarkStart.b("", key);
                }
                break;
            case 508:
                // Property 508 is applied only when bpv does not already hold this string;
                // otherwise the property is not counted.
                if (style.bpv != WelriTec.BookmarkStart.b("", key)) {
                    style.bpv = (bool)value ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key);
                } else {
                    style.ᜁ--;
                }
                break;
            case 513:
                style.ᜡ = sprᧁ.ᜀ((System.Drawing.Color)value);
                break;
            case 516:
                style.ᜣ = sprᧁ.ᜁ((int)value);
                break;
            case 517:
                style.ᜪ = sprᧁ.ᜂ((int)value);
                break;
            case 518:
                style.ᜫ = sprᧁ.ᜂ((int)value);
                break;
            case 574:
                style.ᜢ = (bool)value ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key);
                break;
            case 647:
                style.ᜐ = sprᧁ.ᜀ((System.Drawing.Color)value);
                break;
            case 900:
                // Ids 900–903 set the spacing for each side; SetBorderSpacing cancels the count
                // when the spacing is zero.
                SetBorderSpacing(style.ᜀ.ᜄ, value);
                break;
            case 901:
                SetBorderSpacing(style.ᜀ.ᜂ, value);
                break;
            case 902:
                SetBorderSpacing(style.ᜀ.ᜅ, value);
                break;
            case 903:
                SetBorderSpacing(style.ᜀ.ᜃ, value);
                break;
            case 911:
                style.ᜇ = xb.ᜀ((WelriTec.HorizontalPosition)value);
                break;
            case 912:
                style.ᜈ = xb.ᜀ((WelriTec.RelativeHorizontalPosition)value);
                break;
            case 913:
                style.ᜅ = xb.ᜀ((WelriTec.ShapeVerticalAlignment)value);
                break;
            case 914:
                style.ᜆ = xb.ᜀ((WelriTec.RelativeVerticalPosition)value);
                break;
            case 954:
                style.bpo = (bool)value ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key);
                break;
            case 4097:
                style.bpm = (WelriTec.Documents.TextWrappingStyle)value;
                break;
            case 4098:
                style.bpn = (WelriTec.Documents.TextWrappingType)value;
                break;
            case 4106:
                // The border objects for the four sides are stored for later use but do not count
                // as contributing values.
                style.ᜀ.ᜂ.ᜇ = (WelriTec.Formatting.Border)value;
                style.ᜁ--;
                break;
            case 4107:
                style.ᜀ.ᜄ.ᜇ = (WelriTec.Formatting.Border)value;
                style.ᜁ--;
                break;
            case 4108:
                style.ᜀ.ᜃ.ᜇ = (WelriTec.Formatting.Border)value;
                style.ᜁ--;
                break;
            case 4109:
                style.ᜀ.ᜅ.ᜇ = (WelriTec.Formatting.Border)value;
                style.ᜁ--;
                break;
            default:
                style.ᜁ--;
                break;
            }
        }
        // For filled shapes, either colour that fails the sprᯟ.ᜋ check is replaced by a fixed
        // string.
        if (style.ᜧ) {
            if (!sprᯟ.ᜋ(style.ᜑ)) {
                style.ᜑ = WelriTec.BookmarkStart.b("", key);
            }
            if (!sprᯟ.ᜋ(style.ᜏ)) {
                style.ᜏ = WelriTec.BookmarkStart.b("", key);
            }
        }
        // The side collection reports, based on the stroked flag, whether it adds a value; if it
        // does, the count is raised by one.
        if (style.ᜀ.ᜀ(stroked, false)) {
            style.ᜁ++;
        }
        // ApplyBorders rewrites all four side strings. It runs after the loop so that the line
        // colour and weight read above take priority over the per-side border values.
        ApplyBorders(style, props, shape);
        // When bpv holds this particular string, any side string that is null or matches a fixed
        // value is replaced again.
        if (style.bpv == WelriTec.BookmarkStart.b("", key)) {
            if (style.ᜀ.ᜂ.ear == null || style.ᜀ.ᜂ.ear == WelriTec.BookmarkStart.b("", key)) {
                style.ᜀ.ᜂ.ear = WelriTec.BookmarkStart.b("", key);
            }
            if (style.ᜀ.ᜃ.ear == null || style.ᜀ.ᜃ.ear == WelriTec.BookmarkStart.b("", key)) {
                style.ᜀ.ᜃ.ear = WelriTec.BookmarkStart.b("", key);
            }
            if (style.ᜀ.ᜄ.ear == null || style.ᜀ.ᜄ.ear == WelriTec.BookmarkStart.b("", key)) {
                style.ᜀ.ᜄ.ear = WelriTec.BookmarkStart.b("", key);
            }
            if (style.ᜀ.ᜅ.ear == null || style.ᜀ.ᜅ.ear == WelriTec.BookmarkStart.b("", key)) {
                style.ᜀ.ᜅ.ear = WelriTec.BookmarkStart.b("", key);
            }
        }
        // An arrow width is formatted only when the matching arrow string passed the sprᯟ.ᜋ check.
        if (sprᯟ.ᜋ(style.bpt)) {
            style.bpr = FormatArrowWidth(props, startArrowWidth, true);
        }
        if (sprᯟ.ᜋ(style.bpu)) {
            style.bps = FormatArrowWidth(props, endArrowWidth, false);
        }
        // The dash part is registered only on the jfq() path, and only when no part with the same
        // bqd() string is already present there, which avoids registering it twice.
        if (imagePart != null && spr᜔.ᜀ((WelriTec.DocumentObject)shape)) {
            imagePart.ᜀ(lineCap);
            if (writer.jfq().ᜀ(imagePart.bqd(), (string)null, false, false) == null) {
                writer.jfq().ᜀ((sprឪ)imagePart, false, false);
            }
        }
        WriteCropping(shape);
        // When the vertical alignment is missing, or the vertical reference equals a fixed string,
        // a default alignment is assigned.
        if (style.ᜅ == null || style.ᜆ == WelriTec.BookmarkStart.b("", key)) {
            style.ᜅ = WelriTec.BookmarkStart.b("", key);
            if (style.ᜅ == null) {
                style.ᜁ++;
            }
        }
        if (style.ᜅ == WelriTec.BookmarkStart.b("", key) && !sprᯟ.ᜋ(style.ᜆ)) {
            style.ᜆ = WelriTec.BookmarkStart.b("", key);
        }
        // A missing horizontal position gets a default, and that default counts as one
        // contributing value.
        if (style.ᜇ == null) {
            style.ᜇ = WelriTec.BookmarkStart.b("", key);
            style.ᜁ++;
        }
        // xb.ᜀ derives wrap-related values from the wrap style; if it sets bpl, that value is
        // counted.
        xb.ᜀ(style.bpm, style);
        if (style.bpl != null) {
            style.ᜁ++;
        }
        if (style.ᜎ == null) {
            style.ᜎ = WelriTec.BookmarkStart.b("", key);
            style.ᜁ++;
        }
        // The gradient fill is handled last because it needs the final fill type and the angle,
        // focus and shading locals.
        WriteGradientFill(fill, angle, focus, hasFocus, linearShade);
    }

    /// <summary>
    /// Builds each side's string from one format, using the shape-wide line colour and weight when
    /// present and the per-side border values otherwise. Each side also gets a converted text-box
    /// inner margin.
    /// </summary>
    private static void ApplyBorders(sprἉ shapeStyle, sprᷳ props, WelriTec.Fields.Shape.ShapeBase shape) {
        int key = 14;
        shapeStyle.ᜀ.ᜂ.ear = string.Format(WelriTec.BookmarkStart.b("", key),
            shapeStyle.bpx != null ? shapeStyle.bpx : sprᧁ.ᜀ(props.ᜄ().Top.Color),
            shapeStyle.ᜟ != null ? shapeStyle.ᜟ : sprᧁ.ᜉ((double)props.ᜄ().Top.LineWidth),
            shapeStyle.bpv);
        shapeStyle.ᜀ.ᜃ.ear = string.Format(WelriTec.BookmarkStart.b("", key),
            shapeStyle.bpx != null ? shapeStyle.bpx : sprᧁ.ᜀ(props.ᜄ().Bottom.Color),
            shapeStyle.ᜟ != null ? shapeStyle.ᜟ : sprᧁ.ᜉ((double)props.ᜄ().Bottom.LineWidth),
            shapeStyle.bpv);
        shapeStyle.ᜀ.ᜄ.ear = string.Format(WelriTec.BookmarkStart.b("", key),
            shapeStyle.bpx != null ? shapeStyle.bpx : sprᧁ.ᜀ(props.ᜄ().Left.Color),
            shapeStyle.ᜟ != null ? shapeStyle.ᜟ : sprᧁ.ᜉ((double)props.ᜄ().Left.LineWidth),
            shapeStyle.bpv);
        shapeStyle.ᜀ.ᜅ.ear = string.Format(WelriTec.BookmarkStart.b("", key),
            shapeStyle.bpx != null ? shapeStyle.bpx : sprᧁ.ᜀ(props.ᜄ().Right.Color),
            shapeStyle.ᜟ != null ? shapeStyle.ᜟ : sprᧁ.ᜉ((double)props.ᜄ().Right.LineWidth),
            shapeStyle.bpv);
        shapeStyle.ᜀ.ᜂ.ᜂ = sprᧁ.ᜉ((double)shape.TextBoxInernalMarginTop);
        shapeStyle.ᜀ.ᜃ.ᜂ = sprᧁ.ᜉ((double)shape.TextBoxInernalMarginBottom);
        shapeStyle.ᜀ.ᜄ.ᜂ = sprᧁ.ᜉ((double)shape.TextBoxInernalMarginLeft);
        shapeStyle.ᜀ.ᜅ.ᜂ = sprᧁ.ᜉ((double)shape.TextBoxInernalMarginRight);
    }

    /// <summary>
    /// Does nothing unless the fill type equals one particular string. The fill is given an id from
    /// the writer's ᜆ() counter, which is then advanced so each fill's id differs. Its bqd() is
    /// stored as ᜨ and the fill is registered with writer.ᜇ().
    /// </summary>
    private void WriteGradientFill(sprẵ fill, int angle, int focus, bool hasFocus, bool linearShade) {
        int key = 4;
        if (style.ᜦ != WelriTec.BookmarkStart.b("", key)) {
            return;
        }
        fill.ᜊ(string.Format(WelriTec.BookmarkStart.b("", key), sprẬ.ᜍ(writer.ᜆ())));
        writer.ᜀ(writer.ᜆ() + 1);
        style.ᜨ = fill.bqd();
        writer.ᜇ().ᜀ((sprឪ)fill, false, false);
        // A positive focus, or exactly −100, swaps the two colours.
        if (fill.ᜇ() == WelriTec.BookmarkStart.b("", key) && (focus > 0 || focus == -100)) {
            string color = fill.ᜁ();
            fill.ᜂ(fill.ᜄ());
            fill.ᜄ(color);
        }
        if (fill.ᜇ() == WelriTec.BookmarkStart.b("", key)) {
            // A focus that is not a whole multiple of 100, such as 50, sets an extra fill value;
            // 0, 100 and −100 do not.
            if (focus % 100 != 0) {
                fill.ᜀ(WelriTec.BookmarkStart.b("", key));
            }
            // A focus in the range 0–99, combined with a non-negative angle or no focus property,
            // swaps both colours and opacities. With focus 50 and angle 0 this swaps the colours a
            // second time, restoring their order, while the opacities end up swapped.
            if (focus >= 0 && focus < 100 && (angle >= 0 || !hasFocus)) {
                string color = fill.ᜁ();
                fill.ᜂ(fill.ᜄ());
                fill.ᜄ(color);
                string opacity = fill.ᜅ();
                fill.ᜃ(fill.ᜀ());
                fill.ᜁ(opacity);
            }
        }
        // Both colours are mapped last, after any swaps, so the mapping is applied to whichever
        // colour ends up in each slot.
        fill.ᜂ(MapColorName(fill.ᜁ(), linearShade));
        fill.ᜄ(MapColorName(fill.ᜄ(), linearShade));
    }

    /// <summary>
    /// Only one particular colour string is rewritten, to one of two strings depending on
    /// linearShade; every other value is returned unchanged.
    /// </summary>
    private static string MapColorName(string value, bool linearShade) {
        int key = 14;
        if (value == WelriTec.BookmarkStart.b("", key)) {
            if (linearShade) {
                return WelriTec.BookmarkStart.b("", key);
            }
            return WelriTec.BookmarkStart.b("", key);
        }
        return value;
    }

    /// <summary>
    /// Crop output is produced only for a top-level ShapeObject that has image bytes, a non-zero
    /// crop amount on at least one side, and a valid image size.
    /// </summary>
    private void WriteCropping(WelriTec.Fields.Shape.ShapeBase shape) {
        int key = 8;
        if (!shape.IsTopLevel) {
            return;
        }
        if (!(shape is WelriTec.Fields.ShapeObject)) {
            return;
        }
        WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)shape;
        if (style.ᜉ == 0d && style.ᜊ == 0d && style.ᜋ == 0d && style.ᜌ == 0d) {
            return;
        }
        if (!shapeObject.HasImageBytes) {
            return;
        }
        System.Drawing.SizeF widthSource = shapeObject.ImageData.Size;
        int width = (int)widthSource.Width;
        System.Drawing.SizeF heightSource = shapeObject.ImageData.Size;
        WelriTec.Fields.Shape.ImageSize imageSize = new WelriTec.Fields.Shape.ImageSize(width, (int)heightSource.Height);
        if (!imageSize.IsValid) {
            return;
        }
        // The order of the four values is fixed as ᜋ times height, ᜊ times width, ᜌ times height
        // and ᜉ times width. For example, ᜋ = 0.1 with HeightPixels = 200 passes 20 to the
        // formatter.
        object[] cropValues = new object[4];
        cropValues[0] = sprᧁ.ᜉ(style.ᜋ * imageSize.HeightPixels);
        cropValues[1] = sprᧁ.ᜉ(style.ᜊ * imageSize.WidthPixels);
        cropValues[2] = sprᧁ.ᜉ(style.ᜌ * imageSize.HeightPixels);
        cropValues[3] = sprᧁ.ᜉ(style.ᜉ * imageSize.WidthPixels);
        style.ᜍ = string.Format(WelriTec.BookmarkStart.b("", key), cropValues);
        style.ᜁ++;
    }

    /// <summary>
    /// A spacing of zero cancels the loop's increment and leaves the side unchanged. Any other
    /// value is converted by sprᬰ.ᜌ and then formatted into side.ᜃ.
    /// </summary>
    private void SetBorderSpacing(hq side, object value) {
        int spacing = (int)value;
        if (spacing == 0) {
            style.ᜁ--;
            return;
        }
        side.ᜃ = sprᧁ.ᜉ(sprᬰ.ᜌ(spacing));
    }

    /// <summary>
    /// Returns null when the matching arrow property (464 for start, 465 for end) is absent.
    /// Otherwise one of three string pairs is chosen, for Wide, Medium or any other width.
    /// </summary>
    private static string FormatArrowWidth(sprᷳ props, WelriTec.StrokeArrowWidth width, bool isStart) {
        int key = 9;
        int propertyId = isStart ? 464 : 465;
        if (!props.HasValue(propertyId)) {
            return null;
        }
        WelriTec.Fields.Shape.ArrowType arrowType = (WelriTec.Fields.Shape.ArrowType)props.ᜐ(propertyId);
        if (width == WelriTec.StrokeArrowWidth.Wide) {
            return FormatArrow(arrowType, WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        }
        if (width != WelriTec.StrokeArrowWidth.Medium) {
            return FormatArrow(arrowType, WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        }
        return FormatArrow(arrowType, WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
    }

    private static string FormatArrow(WelriTec.Fields.Shape.ArrowType arrowType, string openValue, string otherValue) {
        int key = 18;
        // Open arrows take the first string of the pair and every other arrow type takes the
        // second.
        string selected = arrowType == WelriTec.Fields.Shape.ArrowType.Open ? openValue : otherValue;
        return string.Format(WelriTec.BookmarkStart.b("", key), selected);
    }

    internal sprἉ ᜀ() {
        return style;
    }

    /// <summary>
    /// Lets a caller supply a style so that ᜀ(bool) can be run without collecting from a shape
    /// first.
    /// </summary>
    internal void ᜀ(sprἉ value) {
        style = value;
    }
}
