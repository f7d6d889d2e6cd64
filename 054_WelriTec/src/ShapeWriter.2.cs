/// <summary>
/// Gathers a shape's keyed properties into a fresh style object and then writes them out as one
/// "outline" element through a writer taken from the shared context. WriteShape resets Style, runs
/// CollectProperties, then calls WriteShapeProperties with the shape's inline flag.
/// CollectProperties keeps a running count in style.ᜁ of properties that produce output, and the
/// steps after its loop can raise or lower that count. WriteShapeProperties writes nothing unless
/// the count is positive. The context holds counters that advance as dash records and fills are
/// numbered, so the order in which shapes are written changes the numbers they receive.
/// </summary>
internal class ShapeWriter
{
    /// <summary>
    /// Replaced on every WriteShape call, so values from the previous shape never carry over; the
    /// Style property lets a caller read it or supply one before calling WriteShapeProperties
    /// directly.
    /// </summary>
    private sprἇ style;
    private readonly spr᜔ context;

    internal ShapeWriter(spr᜔ context)
    {
        this.context = context;
    }

    /// <summary>
    /// WriteShapeProperties reads only this field, so a caller that bypasses WriteShape must assign
    /// Style first.
    /// </summary>
    internal sprἇ Style
    {
        get { return style; }
        set { style = value; }
    }

    /// <summary>
    /// The order matters: the style must be new before collecting, and collecting must finish
    /// before writing, because the writer only reads fields that CollectProperties filled in.
    /// </summary>
    internal void WriteShape(WelriTec.Fields.Shape.ShapeBase shape)
    {
        style = new sprἇ();
        CollectProperties(shape);
        WriteShapeProperties(shape.IsInline);
    }

    internal void WriteShapeProperties(bool isInline)
    {
        // A count of zero or less means no property contributed, so no element is opened at all.
        if (style.ᜁ <= 0)
            return;

        // The values are passed to the writer in this fixed sequence under the same name, and the
        // element is finished by the closing call at the end of this method.
        ContentWriter writer = context.jfq();
        writer.ᜊ("outline");
        writer.ᜃ("outline", style.bqj);
        writer.ᜃ("outline", style.bqk);
        writer.ᜃ("outline", style.bql);
        writer.ᜃ("outline", style.bqm);
        writer.ᜃ("outline", style.bqn);
        writer.ᜃ("outline", style.bqo);
        writer.ᜃ("outline", style.ᜟ);
        writer.ᜃ("outline", style.bqp);
        writer.ᜃ("outline", style.ᜠ);

        // When the filled flag is set the collected fill type ᜦ is written; otherwise the literal
        // "one-pass" is written in its place.
        writer.ᜃ("outline", style.ᜧ ? style.ᜦ : "one-pass");
        writer.ᜃ("outline", style.ᜨ);
        writer.ᜃ("outline", style.ᜡ);
        writer.ᜃ("outline", style.ᜢ);
        writer.ᜃ("outline", style.ᜣ);
        writer.ᜃ("outline", style.ᜪ);
        writer.ᜃ("outline", style.ᜫ);

        // The colour values below go out only when the fill type differs from "one-pass"; ᜥ
        // additionally needs the context check to return false, and ᜑ and ᜏ need the filled flag.
        if (style.ᜦ != "one-pass")
        {
            writer.ᜃ("outline", style.ᜤ);
            if (!context.ᜍ().ᜁ())
                writer.ᜃ("outline", style.ᜥ);
            if (style.ᜧ)
            {
                writer.ᜃ("outline", style.ᜑ);
                writer.ᜃ("outline", style.ᜏ);
            }
        }

        writer.ᜃ("outline", style.ᜐ);
        writer.ᜃ("outline", style.ᜃ);
        writer.ᜃ("outline", style.ᜂ);
        writer.ᜃ("outline", style.ᜄ);
        // The border holder writes its own part into the same writer at this point in the
        // sequence.
        style.ᜀ.ᜀ(writer);

        // The four position values are left out for inline shapes.
        if (!isInline)
        {
            writer.ᜃ("outline", style.ᜇ);
            writer.ᜃ("outline", style.ᜈ);
            writer.ᜃ("outline", style.ᜅ);
            writer.ᜃ("outline", style.ᜆ);
        }

        writer.ᜃ("outline", style.ᜍ);
        writer.ᜃ("outline", style.ᜎ);
        writer.ᜃ("outline", style.bqd);
        writer.ᜃ("outline", style.bqg);
        writer.ᜃ("outline", style.bqh);
        writer.ᜃ("outline", style.bqi);
        writer.ᜃ("outline", style.ᜩ);
        // ᜬ comes from property 190 and chooses between the two literal strings.
        writer.ᜃ("outline", style.ᜬ ? "MultipageVerticalTextbox" : "MultipageVerticalText");
        writer.ᜃ("outline", style.ᜬ ? "" : "");
        writer.ᜇ("");
    }

    /// <summary>
    /// Every non-null property first adds one to style.ᜁ, and cases that produce nothing subtract
    /// it again. For example, a list holding key 264 and an unhandled key 999 leaves the count at 1
    /// after the loop. Cases that only set local variables, such as 395, 396, 412, 466 and 468,
    /// keep their count.
    /// </summary>
    private void CollectProperties(WelriTec.Fields.Shape.ShapeBase shape)
    {
        // Non-group shapes for which ថ() is true or that are WordArt start with "Xml" here, and
        // key 133 can overwrite it during the loop.
        if ((shape.ថ() || shape.IsWordArt) && !shape.IsGroup)
            style.ᜩ = "Xml";

        style.ᜈ = "";
        style.ᜆ = "";
        sprᷱ properties = shape.ShapePr;
        sprẴ fill = new sprẴ();
        ShapeRecord record = null;
        WelriTec.StrokeArrowWidth startArrowWidth = WelriTec.StrokeArrowWidth.Medium;
        WelriTec.StrokeArrowWidth endArrowWidth = WelriTec.StrokeArrowWidth.Medium;
        string lineStyle = null;

        WelriTec.Fields.ShapeObject shapeObject = shape as WelriTec.Fields.ShapeObject;
        // Shapes that are not ShapeObject count as filled; key 443 can still override this inside
        // the loop.
        style.ᜧ = shapeObject != null ? shapeObject.Filled : true;
        bool useAlternate = false;
        // Stroked is false for shapes that are not ShapeObject, for unstroked ones and for ones
        // that carry image bytes.
        bool stroked = shapeObject != null && shapeObject.Stroked && !shapeObject.HasImageBytes;
        int focus = 0;
        bool hasFocus = false;
        int angle = 0;

        // An unstroked shape starts with "Vertical" in bqn and in every edge's ebm; ApplyBorders
        // later replaces each ebm with a string that ends in bqn.
        if (!stroked)
        {
            style.bqn = "Vertical";
            style.ᜀ.ᜂ.ebm = "Vertical";
            style.ᜀ.ᜃ.ebm = "Vertical";
            style.ᜀ.ᜄ.ebm = "Vertical";
            style.ᜀ.ᜅ.ebm = "Vertical";
        }

        // Blanking bqn here also changes how key 508 is handled in the loop, where that case then
        // takes back its count.
        if (shape.IsNeedDummyWhenInline && (bool)properties.bpm(508))
            style.bqn = "";

        // Default wrapping before the loop; key 4097 replaces it, and the result is applied after
        // the loop.
        style.bqe = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
        for (int index = 0; index < properties.Count; index++)
        {
            int key = properties.dxe(index);
            object value = properties.dxf(index);
            // Null values are skipped before counting, so they never affect whether the element is
            // written.
            if (value == null)
                continue;

            style.ᜁ++;
            switch (key)
            {
                // Both of these wrap modes clear any "Xml" set earlier; other modes leave it
                // unchanged.
                case 133:
                    WelriTec.TextBoxWrapMode wrapMode = (WelriTec.TextBoxWrapMode)value;
                    if (wrapMode == WelriTec.TextBoxWrapMode.None)
                        style.ᜩ = "";
                    if (wrapMode == WelriTec.TextBoxWrapMode.Square)
                        style.ᜩ = "";
                    break;
                case 190:
                    style.ᜬ = (bool)value;
                    break;
                case 256:
                    style.ᜋ = EnumFormatter.ᜁ((int)value);
                    break;
                case 257:
                    style.ᜌ = EnumFormatter.ᜁ((int)value);
                    break;
                case 258:
                    style.ᜉ = EnumFormatter.ᜁ((int)value);
                    break;
                case 259:
                    style.ᜊ = EnumFormatter.ᜁ((int)value);
                    break;
                case 264:
                    style.ᜂ = ColorConverter.ᜇ((int)value);
                    break;
                case 265:
                    style.ᜃ = ColorConverter.ᜆ((int)value);
                    break;
                // Keys 317 and 318 both write ᜄ, so whichever appears later in the property list
                // wins; a false value only takes back the count.
                case 317:
                    if ((bool)value)
                        style.ᜄ = "True";
                    else
                        style.ᜁ--;
                    break;
                case 318:
                    if ((bool)value)
                        style.ᜄ = "TrailingSpace";
                    else
                        style.ᜁ--;
                    break;
                case 384:
                    style.ᜦ = EnumMapper.ᜁ((WelriTec.Fields.Shape.FillType)value);
                    fill.ᜀ(EnumMapper.ᜀ((WelriTec.Fields.Shape.FillType)value));
                    break;
                // The colour goes into ᜏ, ᜑ and the fill, which keeps the written values and the
                // fill definition in step.
                case 385:
                    style.ᜏ = ColorConverter.ᜀ((System.Drawing.Color)value);
                    style.ᜑ = style.ᜏ;
                    fill.ᜂ(style.ᜏ);
                    break;
                case 386:
                    style.ᜤ = ColorConverter.ᜁ((int)value);
                    style.ᜥ = ColorConverter.ᜀ((int)value);
                    fill.ᜃ(style.ᜤ);
                    break;
                case 387:
                    fill.ᜄ(ColorConverter.ᜀ((System.Drawing.Color)value));
                    break;
                case 388:
                    fill.ᜁ(ColorConverter.ᜁ((int)value));
                    break;
                case 395:
                    angle = (int)value;
                    fill.ᜅ(ColorConverter.ᜉ(angle));
                    break;
                case 396:
                    focus = (int)value;
                    hasFocus = true;
                    break;
                case 397:
                    fill.ᜇ(ColorConverter.ᜅ((int)value));
                    break;
                case 398:
                    fill.ᜈ(ColorConverter.ᜅ((int)value));
                    break;
                case 412:
                    // The flag is true only for this exact value, and it later chooses between the
                    // two replacements in ResolveColor.
                    useAlternate = (int)value == 1073741835;
                    break;
                case 443:
                    style.ᜧ = (bool)value;
                    break;
                case 448:
                    System.Drawing.Color lineColor = (System.Drawing.Color)value;
                    // An empty or transparent line colour is written as black.
                    if (lineColor.IsEmpty || lineColor == System.Drawing.Color.Transparent)
                        lineColor = System.Drawing.Color.Black;
                    style.bqp = ColorConverter.ᜀ(lineColor);
                    break;
                case 449:
                    style.ᜠ = ColorConverter.ᜁ((int)value);
                    break;
                case 459:
                    style.ᜟ = ColorConverter.ᜂ((int)value);
                    break;
                case 462:
                    // A non-solid dash builds a record whose index comes from the context's jge()
                    // holder when spr᜔.ᜀ(shape) is true, and otherwise from the context counter,
                    // which is then advanced so the next shape gets the next index. The record's
                    // name goes into bqo and bqn is blanked.
                    WelriTec.LineDashing dashing = (WelriTec.LineDashing)value;
                    if (dashing != WelriTec.LineDashing.Solid)
                    {
                        int dashIndex;
                        if (spr᜔.ᜀ(shape))
                        {
                            dashIndex = context.jge().ᜁ();
                        }
                        else
                        {
                            dashIndex = context.ᜭ();
                            context.ᜇ(context.ᜭ() + 1);
                        }

                        record = EnumMapper.ᜀ(shape, dashIndex);
                        style.bqo = record.bqv();
                        style.bqn = "";
                    }
                    break;
                case 464:
                    // The context formats the arrow text; the last argument is true for the start
                    // arrow (464) and false for the end arrow (465).
                    style.bql = context.ᜀ(properties, (WelriTec.Fields.Shape.ArrowType)value, true);
                    break;
                case 465:
                    style.bqm = context.ᜀ(properties, (WelriTec.Fields.Shape.ArrowType)value, false);
                    break;
                case 466:
                    startArrowWidth = (WelriTec.StrokeArrowWidth)value;
                    break;
                case 468:
                    endArrowWidth = (WelriTec.StrokeArrowWidth)value;
                    break;
                case 471:
                    // Rereads key 471 from the shape instead of using value; a round cap gives
                    // "Single", and the result is used only when a dash record is registered after
                    // the loop.
                    lineStyle = (WelriTec.Core.DataStreamParser.Escher.LineCap)shape.ShapePr.ᜐ(471) == WelriTec.Core.DataStreamParser.Escher.LineCap.Round
                        ? "Single"
                        : "";
                    break;
                case 508:
                    // An already empty bqn, for example from a non-solid dash or the dummy case
                    // above, is left alone and the key is not counted.
                    if (style.bqn != "")
                        style.bqn = (bool)value ? "True" : "Vertical";
                    else
                        style.ᜁ--;
                    break;
                case 513:
                    style.ᜡ = ColorConverter.ᜀ((System.Drawing.Color)value);
                    break;
                case 516:
                    style.ᜣ = ColorConverter.ᜁ((int)value);
                    break;
                case 517:
                    style.ᜪ = ColorConverter.ᜂ((int)value);
                    break;
                case 518:
                    style.ᜫ = ColorConverter.ᜂ((int)value);
                    break;
                case 574:
                    style.ᜢ = (bool)value ? "True" : "Vertical";
                    break;
                case 647:
                    style.ᜐ = ColorConverter.ᜀ((System.Drawing.Color)value);
                    break;
                case 900:
                    // Keys 900 to 903 map to edges ᜄ, ᜂ, ᜅ and ᜃ in that order, not in the order
                    // the edges appear elsewhere.
                    ApplyBorderWidth(style.ᜀ.ᜄ, value);
                    break;
                case 901:
                    ApplyBorderWidth(style.ᜀ.ᜂ, value);
                    break;
                case 902:
                    ApplyBorderWidth(style.ᜀ.ᜅ, value);
                    break;
                case 903:
                    ApplyBorderWidth(style.ᜀ.ᜃ, value);
                    break;
                case 911:
                    style.ᜇ = EnumMapper.ᜀ((WelriTec.HorizontalPosition)value);
                    break;
                case 912:
                    style.ᜈ = EnumMapper.ᜀ((WelriTec.RelativeHorizontalPosition)value);
                    break;
                case 913:
                    WelriTec.ShapeVerticalAlignment verticalAlignment = (WelriTec.ShapeVerticalAlignment)value;
                    style.ᜅ = EnumMapper.ᜀ(verticalAlignment);
                    break;
                case 914:
                    style.ᜆ = EnumMapper.ᜀ((WelriTec.RelativeVerticalPosition)value);
                    break;
                case 954:
                    style.bqg = (bool)value ? "" : "";
                    break;
                case 4097:
                    style.bqe = (WelriTec.Documents.TextWrappingStyle)value;
                    break;
                case 4098:
                    style.bqf = (WelriTec.Documents.TextWrappingType)value;
                    break;
                // Keys 4106 to 4109 store Border objects on the edges but do not count, because
                // the edge values are written by the border holder itself.
                case 4106:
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

        // For filled shapes, ᜑ and ᜏ are set to the empty string whenever the ᜋ check returns
        // false for them.
        if (style.ᜧ)
        {
            if (!StringChecks.ᜋ(style.ᜑ))
                style.ᜑ = "";
            if (!StringChecks.ᜋ(style.ᜏ))
                style.ᜏ = "";
        }

        // The border holder decides from the stroked flag whether it adds output, and a true
        // result counts it.
        if (style.ᜀ.ᜀ(stroked, false))
            style.ᜁ++;
        // ApplyBorders runs after the loop so it sees the final bqp, ᜟ and bqn values.
        ApplyBorders(style, properties, shape);

        if (style.bqn == "")
        {
            if (style.ᜀ.ᜂ.ebm == null || style.ᜀ.ᜂ.ebm == "")
                style.ᜀ.ᜂ.ebm = "";
            if (style.ᜀ.ᜃ.ebm == null || style.ᜀ.ᜃ.ebm == "")
                style.ᜀ.ᜃ.ebm = "";
            if (style.ᜀ.ᜄ.ebm == null || style.ᜀ.ᜄ.ebm == "")
                style.ᜀ.ᜄ.ebm = "";
            if (style.ᜀ.ᜅ.ebm == null || style.ᜀ.ᜅ.ebm == "")
                style.ᜀ.ᜅ.ebm = "";
        }

        // Arrow styles are built only when the arrow text passes the ᜋ check; widths stay Medium
        // if keys 466 or 468 were absent.
        if (StringChecks.ᜋ(style.bql))
            style.bqj = GetArrowStyle(properties, startArrowWidth, true);
        if (StringChecks.ᜋ(style.bqm))
            style.bqk = GetArrowStyle(properties, endArrowWidth, false);

        // The dash record is looked up by its name and added only when none is found, so shapes
        // with identical dash records share one entry.
        if (record != null && spr᜔.ᜀ(shape))
        {
            record.ᜀ(lineStyle);
            if (context.jge().ᜀ(record.bqv(), (string)null, false, false) == null)
                context.jge().ᜀ((FormatHolder)record, false, false);
        }

        // Cropping runs after the loop because it needs the four values from keys 256 to 259.
        ApplyCrop(shape);

        if (style.ᜅ == null || style.ᜆ == "")
            style.ᜅ = "";

        if (style.ᜅ == "" && !StringChecks.ᜋ(style.ᜆ))
            style.ᜆ = "";

        // If ᜇ is still null, for example because key 911 was absent, it becomes empty and is
        // counted, which on its own makes the count positive.
        if (style.ᜇ == null)
        {
            style.ᜇ = "";
            style.ᜁ++;
        }

        // Applies the final wrapping style, including any value from key 4097, to the style.
        EnumMapper.ᜀ(style.bqe, style);

        if (style.bqd != null)
            style.ᜁ++;

        if (style.ᜎ == null)
        {
            style.ᜎ = "";
            style.ᜁ++;
        }

        // The fill runs last, after ᜦ has its final value, and it sets ᜨ before
        // WriteShapeProperties reads it.
        WriteFill(fill, angle, focus, hasFocus, useAlternate);
    }

    /// <summary>
    /// Each edge string is "solid", a colour, a width followed by "pt", a tab and bqn. The line
    /// colour bqp and line width ᜟ from the property loop take priority, and the matching edge of
    /// the property border is used only when they are null.
    /// </summary>
    private static void ApplyBorders(sprἇ target, sprᷱ properties, WelriTec.Fields.Shape.ShapeBase shape)
    {
        target.ᜀ.ᜂ.ebm =
            $"solid {target.bqp ?? ColorConverter.ᜀ(properties.ᜄ().Top.Color)} {target.ᜟ ?? ColorConverter.ᜉ(properties.ᜄ().Top.LineWidth)}pt \t{target.bqn}";
        target.ᜀ.ᜃ.ebm =
            $"solid {target.bqp ?? ColorConverter.ᜀ(properties.ᜄ().Bottom.Color)} {target.ᜟ ?? ColorConverter.ᜉ(properties.ᜄ().Bottom.LineWidth)}pt \t{target.bqn}";
        target.ᜀ.ᜄ.ebm =
            $"solid {target.bqp ?? ColorConverter.ᜀ(properties.ᜄ().Left.Color)} {target.ᜟ ?? ColorConverter.ᜉ(properties.ᜄ().Left.LineWidth)}pt \t{target.bqn}";
        target.ᜀ.ᜅ.ebm =
            $"solid {target.bqp ?? ColorConverter.ᜀ(properties.ᜄ().Right.Color)} {target.ᜟ ?? ColorConverter.ᜉ(properties.ᜄ().Right.LineWidth)}pt \t{target.bqn}";
        // Text box internal margins are converted into the same edge objects, one per side.
        target.ᜀ.ᜂ.ᜂ = ColorConverter.ᜉ(shape.TextBoxInernalMarginTop);
        target.ᜀ.ᜃ.ᜂ = ColorConverter.ᜉ(shape.TextBoxInernalMarginBottom);
        target.ᜀ.ᜄ.ᜂ = ColorConverter.ᜉ(shape.TextBoxInernalMarginLeft);
        target.ᜀ.ᜅ.ᜂ = ColorConverter.ᜉ(shape.TextBoxInernalMarginRight);
    }

    private void WriteFill(sprẴ fill, int angle, int focus, bool hasFocus, bool useAlternate)
    {
        // Fill definitions are built only for the "one-pass" fill type.
        if (style.ᜦ != "one-pass")
            return;

        // The fill is named from the context's fill counter, and the counter is advanced so the
        // next fill gets a new name; ᜨ keeps the name for writing.
        fill.ᜊ($"{sprẫ.ᜍ(context.ᜆ())}");
        spr᜔ owner = context;
        owner.ᜀ(owner.ᜆ() + 1);
        style.ᜨ = fill.bqv();
        context.ᜇ().ᜀ((FormatHolder)fill, false, false);

        // When the ᜇ() text is empty and focus is positive or exactly -100, the two colours ᜁ and
        // ᜄ are swapped.
        if (fill.ᜇ() == "" && (focus > 0 || focus == -100))
        {
            string first = fill.ᜁ();
            fill.ᜂ(fill.ᜄ());
            fill.ᜄ(first);
        }

        if (fill.ᜇ() == "MultipageVerticalText")
        {
            // A focus that is not a multiple of 100 changes the type, for example 50, since 50 %
            // 100 is 50.
            if (focus % 100 != 0)
                fill.ᜀ("one-pass");

            // When focus is from 0 to 99 and the angle is not negative, or when key 396 was never
            // seen, both colour pairs are swapped. With no focus key, focus stays 0 and the swap
            // always happens.
            if (focus >= 0 && focus < 100 && (angle >= 0 || !hasFocus))
            {
                string first = fill.ᜁ();
                fill.ᜂ(fill.ᜄ());
                fill.ᜄ(first);
                string second = fill.ᜅ();
                fill.ᜃ(fill.ᜀ());
                fill.ᜁ(second);
            }
        }

        // The placeholder "direct" is resolved only after all swaps, so it is replaced in
        // whichever slot it ended up in.
        fill.ᜂ(ResolveColor(fill.ᜁ(), useAlternate));
        fill.ᜄ(ResolveColor(fill.ᜄ(), useAlternate));
    }

    /// <summary>
    /// Only the exact text "direct" is replaced: "one-pass" when the alternate flag is set,
    /// otherwise "multi-pass".
    /// </summary>
    private static string ResolveColor(string color, bool useAlternate)
    {
        if (color != "direct")
            return color;
        return useAlternate ? "one-pass" : "multi-pass";
    }

    /// <summary>
    /// Crop is written only for top-level ShapeObjects that have image bytes, at least one non-zero
    /// crop value from keys 256 to 259, and a valid image size.
    /// </summary>
    private void ApplyCrop(WelriTec.Fields.Shape.ShapeBase shape)
    {
        if (!shape.IsTopLevel)
            return;
        WelriTec.Fields.ShapeObject shapeObject = shape as WelriTec.Fields.ShapeObject;
        if (shapeObject == null)
            return;
        if (style.ᜉ == 0d && style.ᜊ == 0d && style.ᜋ == 0d && style.ᜌ == 0d)
            return;
        if (!shapeObject.HasImageBytes)
            return;

        System.Drawing.SizeF size = shapeObject.ImageData.Size;
        var width = (int)size.Width;
        size = shapeObject.ImageData.Size;
        WelriTec.Fields.Shape.ImageSize imageSize = new WelriTec.Fields.Shape.ImageSize(width, (int)size.Height);
        if (!imageSize.IsValid)
            return;

        // The values are multiplied by the image size in pixels in the order ᜋ×height, ᜊ×width,
        // ᜌ×height, ᜉ×width. For example, ᜋ of 0.1 on a 200-pixel-high image gives 20 for the
        // first value.
        style.ᜍ = $"{ColorConverter.ᜉ(style.ᜋ * imageSize.HeightPixels)} {ColorConverter.ᜉ(style.ᜊ * imageSize.WidthPixels)} {ColorConverter.ᜉ(style.ᜌ * imageSize.HeightPixels)} {ColorConverter.ᜉ(style.ᜉ * imageSize.WidthPixels)}";
        style.ᜁ++;
    }

    /// <summary>
    /// A zero width takes back the count the loop added and leaves the edge unchanged; any other
    /// width is passed through EnumFormatter.ᜌ and then ColorConverter.ᜉ.
    /// </summary>
    private void ApplyBorderWidth(BorderEdge edge, object value)
    {
        int width = (int)value;
        if (width == 0)
        {
            style.ᜁ--;
            return;
        }

        edge.ᜃ = ColorConverter.ᜉ(EnumFormatter.ᜌ(width));
    }

    /// <summary>
    /// Reads the same arrow key the loop used, 464 for the start and 465 for the end, and returns
    /// null when that key is absent.
    /// </summary>
    private static string GetArrowStyle(sprᷱ properties, WelriTec.StrokeArrowWidth width, bool start)
    {
        int key = start ? 464 : 465;
        if (!properties.HasValue(key))
            return null;

        WelriTec.Fields.Shape.ArrowType arrowType = (WelriTec.Fields.Shape.ArrowType)properties.ᜐ(key);
        if (width == WelriTec.StrokeArrowWidth.Wide)
            return FormatArrow(arrowType, "", "");
        if (width == WelriTec.StrokeArrowWidth.Medium)
            return FormatArrow(arrowType, "", "");
        // Any width other than Wide and Medium passes "World" and "XPoint".
        return FormatArrow(arrowType, "World", "XPoint");
    }

    /// <summary>
    /// The first text is chosen for Open arrows and the second for all other types, with "!" in
    /// front; Open with "World" and "XPoint" gives "!World".
    /// </summary>
    private static string FormatArrow(WelriTec.Fields.Shape.ArrowType arrowType, string openValue, string otherValue)
    {
        string value = arrowType == WelriTec.Fields.Shape.ArrowType.Open ? openValue : otherValue;
        return $"!{value}";
    }
}
