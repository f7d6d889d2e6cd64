/*
 * Turns a shape's property table into string attributes on a FloatingShape and then writes them
 * through the MarkupWriter that the context supplies. WriteShape creates a fresh holder,
 * CollectAttributes maps each recognised property onto it and fills in derived values such as
 * border lines, position styles, the image crop and labels, and WriteStyleAttributes emits the
 * values in a fixed order. ZOrder serves as a running count of contributing values, and nothing is
 * written unless it ends above zero. Counters and collections on the context are advanced when
 * dash specs and label sets are created, so each shape written changes shared context state.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeMarkupWriter
{
    /// <summary>
    /// Holder for the shape currently being written. Each WriteShape call replaces it, and so does
    /// the Format setter. Every other method here reads or fills this same instance.
    /// </summary>
    private FloatingShape shapeAttributes;

    /// <summary>
    /// Supplies the writer, the shared index counters (ztf/ztg and zte/zsm) and the collections
    /// that dash specs and label sets are added to.
    /// </summary>
    private readonly DocumentContext2 context;

    internal ShapeMarkupWriter(DocumentContext2 converter)
    {
        context = converter;
    }

    /// <summary>
    /// The order matters. A new holder must exist before CollectAttributes assigns to it, and
    /// WriteStyleAttributes reads that same holder. Calling WriteStyleAttributes on its own writes
    /// whatever the last collection or Format assignment left behind.
    /// </summary>
    internal void WriteShape(ShapeBase shape)
    {
        shapeAttributes = new FloatingShape();
        CollectAttributes(shape);
        WriteStyleAttributes(shape.IsInline);
    }

    /// <summary>
    /// Opens with jhn, writes a run of pvq pairs, and closes with jhp. Each pair uses the value
    /// from BookmarkStart.b with this method's constant as its first argument. Null or unset holder
    /// fields are passed to pvq exactly as they are.
    /// </summary>
    internal void WriteStyleAttributes(bool isInline)
    {
        const int key = 9;
        // A count of zero or less means no property contributed and nothing derived was added. In
        // that case not even the jhn/jhp pair is written.
        if (shapeAttributes.ZOrder <= 0)
        {
            return;
        }
        MarkupWriter writer = context.zsf();
        writer.jhn(BookmarkStart.b("", key));
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Prefix);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Suffix);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Language);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Author);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Version);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Created);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Owner);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Modified);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Group);
        // Color is written only for visible shapes. Otherwise the second BookmarkStart.b value is
        // written in its place.
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.IsVisible ? shapeAttributes.Color : BookmarkStart.b("", key));
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Comment);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Layer);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Style);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Theme);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Path);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Location);
        // Font, FontFamily, dev and Fill are written only when Color differs from this comparison
        // value. FontFamily is also skipped whenever context.zsc().nxp() is true, and dev and Fill
        // need the shape to be visible.
        if (shapeAttributes.Color != BookmarkStart.b("", key))
        {
            writer.pvq(BookmarkStart.b("", key), shapeAttributes.Font);
            if (!context.zsc().nxp())
            {
                writer.pvq(BookmarkStart.b("", key), shapeAttributes.FontFamily);
            }
            if (shapeAttributes.IsVisible)
            {
                writer.pvq(BookmarkStart.b("", key), shapeAttributes.dev);
                writer.pvq(BookmarkStart.b("", key), shapeAttributes.Fill);
            }
        }
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Stroke);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Label);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Id);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.AltText);
        // The Format holder's own adhm overload receives the writer here. Whatever it writes
        // therefore falls between AltText and the positioning group.
        shapeAttributes.Format.adhm(writer);
        // del, Anchor, Caption and Tag are written only for floating shapes. Inline shapes skip
        // all four.
        if (!isInline)
        {
            writer.pvq(BookmarkStart.b("", key), shapeAttributes.del);
            writer.pvq(BookmarkStart.b("", key), shapeAttributes.Anchor);
            writer.pvq(BookmarkStart.b("", key), shapeAttributes.Caption);
            writer.pvq(BookmarkStart.b("", key), shapeAttributes.Tag);
        }
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Source);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Target);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Opacity);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Hyperlink);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Href);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Tooltip);
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.Reference);
        // The last two pairs are chosen by IsLocked, which only property 190 sets.
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.IsLocked ? BookmarkStart.b("", key) : BookmarkStart.b("", key));
        writer.pvq(BookmarkStart.b("", key), shapeAttributes.IsLocked ? BookmarkStart.b("", key) : BookmarkStart.b("", key));
        writer.jhp(BookmarkStart.b("", key));
    }

    /// <summary>
    /// Sets defaults, then walks every property by index and maps known ids onto the holder. After
    /// the loop it derives border lines, position styles, dash-spec registration, the crop,
    /// fallback values and labels. ZOrder is raised for each non-null property. Every case that
    /// produces nothing lowers it again: unknown ids, zero widths, false 317/318, the 4106–4109
    /// border objects, and 508 when Version already matches.
    /// </summary>
    private void CollectAttributes(ShapeBase shape)
    {
        const int key = 12;
        // Shapes for which ul() or IsWordArt is true have Reference cleared, unless they are
        // groups. Property 133 in the loop can still overwrite it.
        if (shape.ul() || shape.IsWordArt)
        {
            if (!shape.IsGroup)
            {
                shapeAttributes.Reference = "";
            }
        }
        // Anchor and Tag get defaults before the loop, so properties 912 and 914 replace them only
        // when present.
        shapeAttributes.Anchor = BookmarkStart.b("", key);
        shapeAttributes.Tag = BookmarkStart.b("", key);
        ShapeProperties props = shape.ShapePr;
        LabelSet labels = new LabelSet();
        TextRecord2 dashSpec = null;
        // Both kinds default to ColumnKind value 1. GetPositionStyle therefore takes its kind-1
        // branch when property 466 or 468 is absent.
        ColumnKind horizontalKind = (ColumnKind)1;
        ColumnKind verticalKind = (ColumnKind)1;
        string linkText = null;

        // Starts from Filled for ShapeObject and from true for any other shape. Property 443 later
        // overrides this if present.
        shapeAttributes.IsVisible = shape is ShapeObject ? (shape as ShapeObject).Filled : true;
        bool flipped = false;

        bool hasOutline = false;
        // hasOutline is true only for a stroked ShapeObject with no image bytes. For example, a
        // stroked picture that carries image data gives false.
        if (shape is ShapeObject)
        {
            if ((shape as ShapeObject).Stroked)
            {
                hasOutline = !(shape as ShapeObject).HasImageBytes;
            }
        }

        int rotation = 0;
        bool hasRotation = false;
        int adjustValue = 0;

        // Without an outline, Version and all four side LeftLine values are set to the empty
        // string. Version is read again by case 508, by the post-loop check and by
        // ApplyBorderLines.
        if (!hasOutline)
        {
            shapeAttributes.Version = "";
            shapeAttributes.Format.adhh.LeftLine = "";
            shapeAttributes.Format.adhi.LeftLine = "";
            shapeAttributes.Format.adhj.LeftLine = "";
            shapeAttributes.Format.adhk.LeftLine = "";
        }

        // Inline shapes that need a dummy also get an empty Version when property 508 reads as
        // true.
        if (shape.IsNeedDummyWhenInline && (bool)props.dbt(508))
        {
            shapeAttributes.Version = "";
        }

        // Default wrap style; only property 4097 changes it. The final value is handed to
        // ApplyWrappingStyle after the loop.
        shapeAttributes.WrapStyle = TextWrappingStyle.InFrontOfText;
        // For index i, jdd gives the property id and jde gives its value. A later property of the
        // same kind overwrites an earlier one.
        for (int i = 0; i < props.Count; i++)
        {
            int propID = props.jdd(i);
            object prop = props.jde(i);
            // Null values are skipped before the counter is touched, so they never need undoing.
            if (prop == null)
            {
                continue;
            }
            // Every property is counted first, and cases that yield no output take the count back.
            // For example, three non-null properties with one unknown id leave ZOrder at 2.
            shapeAttributes.ZOrder++;
            switch (propID)
            {
                case 133:
                    {
                        // Positions 2 and 0 both set Reference. Any other position leaves the
                        // value chosen before the loop.
                        ContentPosition position = (ContentPosition)prop;
                        if (position == (ContentPosition)2)
                        {
                            shapeAttributes.Reference = BookmarkStart.b("", key);
                        }
                        if (position == 0)
                        {
                            shapeAttributes.Reference = BookmarkStart.b("", key);
                        }
                        break;
                    }
                case 190:
                    shapeAttributes.IsLocked = (bool)prop;
                    break;
                case 256:
                    // The four size/offset values are converted by aboi. WriteImageCrop later
                    // skips the crop when all four are zero.
                    shapeAttributes.Width = UnitConverter3.aboi((int)prop);
                    break;
                case 257:
                    shapeAttributes.Height = UnitConverter3.aboi((int)prop);
                    break;
                case 258:
                    shapeAttributes.Left = UnitConverter3.aboi((int)prop);
                    break;
                case 259:
                    shapeAttributes.Top = UnitConverter3.aboi((int)prop);
                    break;
                case 264:
                    shapeAttributes.Id = UnitConverter4.ntu((int)prop);
                    break;
                case 265:
                    shapeAttributes.Label = UnitConverter4.ntw((int)prop);
                    break;
                case 317:
                case 318:
                    // Properties 317 and 318 are handled alike. A true value sets AltText, and a
                    // false one uncounts itself.
                    if ((bool)prop)
                    {
                        shapeAttributes.AltText = BookmarkStart.b("", key);
                    }
                    else
                    {
                        shapeAttributes.ZOrder--;
                    }
                    break;
                case 384:
                    // Color and the label header come from the same LanguageId. Color then decides
                    // whether ApplyLabels runs and whether the Font group is written.
                    shapeAttributes.Color = CharacterCodes.ResultCodeToText((LanguageId)prop);
                    labels.HeaderText = CharacterCodes.ResultCodeToLabel((LanguageId)prop);
                    break;
                case 385:
                    // One converted colour feeds Fill, dev and the label prefix together.
                    shapeAttributes.Fill = UnitConverter4.ntc((System.Drawing.Color)prop);
                    shapeAttributes.dev = shapeAttributes.Fill;
                    labels.PrefixText = shapeAttributes.Fill;
                    break;
                case 386:
                    shapeAttributes.Font = UnitConverter4.nte((int)prop);
                    shapeAttributes.FontFamily = UnitConverter4.ntc((int)prop);
                    labels.SeparatorText = shapeAttributes.Font;
                    break;
                case 387:
                    labels.SuffixText = UnitConverter4.ntc((System.Drawing.Color)prop);
                    break;
                case 388:
                    labels.EmptyText = UnitConverter4.nte((int)prop);
                    break;
                case 395:
                    // Kept for ApplyLabels, where a negative value together with an explicit
                    // rotation prevents the second swap.
                    adjustValue = (int)prop;
                    labels.NoteText = UnitConverter4.ntf(adjustValue);
                    break;
                case 396:
                    rotation = (int)prop;
                    // hasRotation tells an explicit rotation of 0 apart from a missing one. Both
                    // leave rotation at 0.
                    hasRotation = true;
                    break;
                case 397:
                    labels.FooterText = UnitConverter4.nty((int)prop);
                    break;
                case 398:
                    labels.TitleText = UnitConverter4.nty((int)prop);
                    break;
                case 412:
                    // flipped is true only for this exact value; any other value makes it false.
                    // NormalizeLabel reads it.
                    flipped = (int)prop == 1073741835;
                    break;
                case 443:
                    shapeAttributes.IsVisible = (bool)prop;
                    break;
                case 448:
                    {
                        System.Drawing.Color lineColor = (System.Drawing.Color)prop;
                        // An empty or transparent line colour is written as black. When Modified
                        // is set, it overrides every side's colour in ApplyBorderLines.
                        if (lineColor.IsEmpty || lineColor == System.Drawing.Color.Transparent)
                        {
                            lineColor = System.Drawing.Color.Black;
                        }
                        shapeAttributes.Modified = UnitConverter4.ntc(lineColor);
                        break;
                    }
                case 449:
                    shapeAttributes.Group = UnitConverter4.nte((int)prop);
                    break;
                case 459:
                    // Owner likewise overrides every side's line width in ApplyBorderLines when it
                    // is set.
                    shapeAttributes.Owner = UnitConverter4.nuk((int)prop);
                    break;
                case 462:
                    {
                        LineDashing dashing = (LineDashing)prop;
                        // Non-solid dashing creates a dash spec. Its index comes from
                        // context.zsz().dgj() when DocumentContext2.zry(shape) is true. Otherwise
                        // it comes from the context counter, which is advanced so the next shape
                        // gets the next number: a counter at 4 uses 4 and leaves 5.
                        if (dashing != LineDashing.Solid)
                        {
                            int dashIndex;
                            if (DocumentContext2.zry(shape))
                            {
                                dashIndex = context.zsz().dgj();
                            }
                            else
                            {
                                dashIndex = context.ztf();
                                context.ztg(context.ztf() + 1);
                            }
                            dashSpec = CharacterCodes.BuildDashSpec(shape, dashIndex);
                            shapeAttributes.Created = dashSpec.dgr();
                            shapeAttributes.Version = BookmarkStart.b("", key);
                        }
                        break;
                    }
                case 464:
                    // Properties 464 and 465 go through the same context call, with true and false
                    // respectively. Text in the results later unlocks Prefix and Suffix.
                    shapeAttributes.Language = context.zry(props, (LineStyle2)prop, true);
                    break;
                case 465:
                    shapeAttributes.Author = context.zry(props, (LineStyle2)prop, false);
                    break;
                case 466:
                    horizontalKind = (ColumnKind)prop;
                    break;
                case 468:
                    verticalKind = (ColumnKind)prop;
                    break;
                case 471:
                    // Reads property 471 again through dbs instead of using prop. linkText is used
                    // only if the dash spec is registered after the loop.
                    linkText = (HeaderKind)shape.ShapePr.dbs(471) == 0 ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
                    break;
                case 508:
                    // Version changes only while it differs from the comparison value. Otherwise
                    // the property uncounts itself.
                    if (shapeAttributes.Version != BookmarkStart.b("", key))
                    {
                        shapeAttributes.Version = (bool)prop ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
                    }
                    else
                    {
                        shapeAttributes.ZOrder--;
                    }
                    break;
                case 513:
                    shapeAttributes.Layer = UnitConverter4.ntc((System.Drawing.Color)prop);
                    break;
                case 516:
                    shapeAttributes.Theme = UnitConverter4.nte((int)prop);
                    break;
                case 517:
                    shapeAttributes.Path = UnitConverter4.nuk((int)prop);
                    break;
                case 518:
                    shapeAttributes.Location = UnitConverter4.nuk((int)prop);
                    break;
                case 574:
                    shapeAttributes.Style = (bool)prop ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
                    break;
                case 647:
                    shapeAttributes.Stroke = UnitConverter4.ntc((System.Drawing.Color)prop);
                    break;
                case 900:
                    // Properties 900–903 set widths on the sides that ApplyBorderLines pairs with
                    // left, top, right and bottom: adhj, adhh, adhk and adhi.
                    SetBorderWidth(shapeAttributes.Format.adhj, prop);
                    break;
                case 901:
                    SetBorderWidth(shapeAttributes.Format.adhh, prop);
                    break;
                case 902:
                    SetBorderWidth(shapeAttributes.Format.adhk, prop);
                    break;
                case 903:
                    SetBorderWidth(shapeAttributes.Format.adhi, prop);
                    break;
                case 911:
                    shapeAttributes.del = CharacterCodes.zvn((HorizontalPosition)prop);
                    break;
                case 912:
                    shapeAttributes.Anchor = CharacterCodes.zvn((RelativeHorizontalPosition)prop);
                    break;
                case 913:
                    shapeAttributes.Caption = CharacterCodes.zvn((ShapeVerticalAlignment)prop);
                    break;
                case 914:
                    shapeAttributes.Tag = CharacterCodes.zvn((RelativeVerticalPosition)prop);
                    break;
                case 954:
                    // The written value is the negation of prop: true gives "f" and false gives
                    // "t".
                    shapeAttributes.Hyperlink = (bool)prop ? "f" : "t";
                    break;
                case 4097:
                    shapeAttributes.WrapStyle = (TextWrappingStyle)prop;
                    break;
                case 4098:
                    shapeAttributes.WrapType = (TextWrappingType)prop;
                    break;
                case 4106:
                    // Properties 4106–4109 store Border objects on the four sides but never count
                    // as written values.
                    shapeAttributes.Format.adhh.Border = (WelriTec.Formatting.Border)prop;
                    shapeAttributes.ZOrder--;
                    break;
                case 4107:
                    shapeAttributes.Format.adhj.Border = (WelriTec.Formatting.Border)prop;
                    shapeAttributes.ZOrder--;
                    break;
                case 4108:
                    shapeAttributes.Format.adhi.Border = (WelriTec.Formatting.Border)prop;
                    shapeAttributes.ZOrder--;
                    break;
                case 4109:
                    shapeAttributes.Format.adhk.Border = (WelriTec.Formatting.Border)prop;
                    shapeAttributes.ZOrder--;
                    break;
                default:
                    shapeAttributes.ZOrder--;
                    break;
            }
        }

        // After the loop, visible shapes whose dev or Fill is still without text get a fallback
        // value.
        if (shapeAttributes.IsVisible)
        {
            if (!SupportUtils.HasText(shapeAttributes.dev))
            {
                shapeAttributes.dev = BookmarkStart.b("", key);
            }
            if (!SupportUtils.HasText(shapeAttributes.Fill))
            {
                shapeAttributes.Fill = BookmarkStart.b("", key);
            }
        }
        // One more value is counted when Format.adhm reports true for the outline state.
        if (shapeAttributes.Format.adhm(hasOutline, false))
        {
            shapeAttributes.ZOrder++;
        }
        // Must follow the loop, because it reads Modified, Owner and Version as the loop left
        // them.
        ApplyBorderLines(shapeAttributes, props, shape);
        // Only when Version is exactly the empty string does each side's LeftLine get normalised:
        // a null or "None" value becomes empty.
        if (shapeAttributes.Version == "")
        {
            if (shapeAttributes.Format.adhh.LeftLine == null)
            {
                shapeAttributes.Format.adhh.LeftLine = "";
            }
            else
            {
                if (shapeAttributes.Format.adhh.LeftLine == "None")
                {
                    shapeAttributes.Format.adhh.LeftLine = "";
                }
            }
            if (shapeAttributes.Format.adhi.LeftLine == null)
            {
                shapeAttributes.Format.adhi.LeftLine = "";
            }
            else
            {
                if (shapeAttributes.Format.adhi.LeftLine == "None")
                {
                    shapeAttributes.Format.adhi.LeftLine = "";
                }
            }
            if (shapeAttributes.Format.adhj.LeftLine == null)
            {
                shapeAttributes.Format.adhj.LeftLine = "";
            }
            else
            {
                if (shapeAttributes.Format.adhj.LeftLine == "None")
                {
                    shapeAttributes.Format.adhj.LeftLine = "";
                }
            }
            if (shapeAttributes.Format.adhk.LeftLine == null)
            {
                shapeAttributes.Format.adhk.LeftLine = "";
            }
            else
            {
                if (shapeAttributes.Format.adhk.LeftLine == "None")
                {
                    shapeAttributes.Format.adhk.LeftLine = "";
                }
            }
        }

        // Prefix and Suffix are computed only when the matching 464/465 result has text.
        // GetPositionStyle still returns null if that property is absent.
        if (SupportUtils.HasText(shapeAttributes.Language))
        {
            shapeAttributes.Prefix = GetPositionStyle(props, horizontalKind, true);
        }
        if (SupportUtils.HasText(shapeAttributes.Author))
        {
            shapeAttributes.Suffix = GetPositionStyle(props, verticalKind, false);
        }
        // The dash spec is added to the zsz collection only when no entry is found for its dgr()
        // value, so repeated shapes do not add it twice. FirstValue is set before the lookup.
        if (dashSpec != null && DocumentContext2.zry(shape))
        {
            dashSpec.FirstValue = linkText;
            if (context.zsz().dgi(dashSpec.dgr(), (string)null, false, false) == null)
            {
                context.zsz().dgi((ContainerNode)dashSpec, false, false);
            }
        }
        // Runs after the loop, because it needs the collected sizes and offsets.
        WriteImageCrop(shape);

        // Caption falls back when it is null or when Tag equals the comparison value. The inner
        // check counts it only if Caption is still null after that assignment.
        if (shapeAttributes.Caption == null || shapeAttributes.Tag == BookmarkStart.b("", key))
        {
            shapeAttributes.Caption = BookmarkStart.b("", key);
            if (shapeAttributes.Caption == null)
            {
                shapeAttributes.ZOrder++;
            }
        }
        if (shapeAttributes.Caption == BookmarkStart.b("", key) && !SupportUtils.HasText(shapeAttributes.Tag))
        {
            shapeAttributes.Tag = BookmarkStart.b("", key);
        }
        // A missing del gets a default that also counts toward ZOrder, and Target is treated the
        // same way below.
        if (shapeAttributes.del == null)
        {
            shapeAttributes.del = BookmarkStart.b("", key);
            shapeAttributes.ZOrder++;
        }
        CharacterCodes.ApplyWrappingStyle(shapeAttributes.WrapStyle, shapeAttributes);
        // Opacity is tested after ApplyWrappingStyle, which receives the whole holder and can set
        // it.
        if (shapeAttributes.Opacity != null)
        {
            shapeAttributes.ZOrder++;
        }
        if (shapeAttributes.Target == null)
        {
            shapeAttributes.Target = BookmarkStart.b("", key);
            shapeAttributes.ZOrder++;
        }
        // Labels are built last, from the values gathered in the loop.
        ApplyLabels(labels, adjustValue, rotation, hasRotation, flipped);
    }

    /// <summary>
    /// Formats each side's LeftLine from one template with three arguments: a colour, a width and
    /// Version. The colour is Modified when set, otherwise that side's colour from props.adys().
    /// The width is Owner when set, otherwise that side's line width. For example, with Modified
    /// set and Owner null, all sides share one colour but keep their own widths. TopLine takes that
    /// side's text box internal margin.
    /// </summary>
    private static void ApplyBorderLines(FloatingShape attributes, ShapeProperties props, ShapeBase shape)
    {
        const int key = 19;
        attributes.Format.adhh.LeftLine = string.Format(BookmarkStart.b("", key),
            attributes.Modified != null ? attributes.Modified : UnitConverter4.ntc(props.adys().Top.Color),
            attributes.Owner != null ? attributes.Owner : UnitConverter4.ntf((double)props.adys().Top.LineWidth),
            attributes.Version);
        attributes.Format.adhi.LeftLine = string.Format(BookmarkStart.b("", key),
            attributes.Modified != null ? attributes.Modified : UnitConverter4.ntc(props.adys().Bottom.Color),
            attributes.Owner != null ? attributes.Owner : UnitConverter4.ntf((double)props.adys().Bottom.LineWidth),
            attributes.Version);
        attributes.Format.adhj.LeftLine = string.Format(BookmarkStart.b("", key),
            attributes.Modified != null ? attributes.Modified : UnitConverter4.ntc(props.adys().Left.Color),
            attributes.Owner != null ? attributes.Owner : UnitConverter4.ntf((double)props.adys().Left.LineWidth),
            attributes.Version);
        attributes.Format.adhk.LeftLine = string.Format(BookmarkStart.b("", key),
            attributes.Modified != null ? attributes.Modified : UnitConverter4.ntc(props.adys().Right.Color),
            attributes.Owner != null ? attributes.Owner : UnitConverter4.ntf((double)props.adys().Right.LineWidth),
            attributes.Version);
        attributes.Format.adhh.TopLine = UnitConverter4.ntf((double)shape.TextBoxInernalMarginTop);
        attributes.Format.adhi.TopLine = UnitConverter4.ntf((double)shape.TextBoxInernalMarginBottom);
        attributes.Format.adhj.TopLine = UnitConverter4.ntf((double)shape.TextBoxInernalMarginLeft);
        attributes.Format.adhk.TopLine = UnitConverter4.ntf((double)shape.TextBoxInernalMarginRight);
    }

    /// <summary>
    /// Runs only when Color equals the comparison value. The label set gets an id formatted from
    /// the context counter zte, the counter is advanced, Comment takes labels.dgr(), and the set is
    /// added to the zts collection. The swaps below happen after that add.
    /// </summary>
    private void ApplyLabels(LabelSet labels, int adjustValue, int rotation, bool hasRotation, bool flipped)
    {
        const int key = 7;
        if (shapeAttributes.Color != BookmarkStart.b("", key))
        {
            return;
        }
        labels.dgs(string.Format(BookmarkStart.b("", key), ValueConverter.ades(context.zte())));
        context.zsm(context.zte() + 1);
        shapeAttributes.Comment = labels.dgr();
        context.zts().dgi((ContainerNode)labels, false, false);

        // Example: with rotation 50 the prefix and suffix swap here. HeaderText then changes
        // because 50 % 100 is not 0. If adjustValue is not negative, the second block swaps prefix
        // and suffix back and also swaps separator and empty text. With rotation 100, only this
        // first swap happens.
        if (labels.HeaderText == BookmarkStart.b("", key) && (rotation > 0 || rotation == -100))
        {
            string prefix = labels.PrefixText;
            labels.PrefixText = labels.SuffixText;
            labels.SuffixText = prefix;
        }
        // This test is made once, so the block below still runs after HeaderText is reassigned
        // inside it.
        if (labels.HeaderText == BookmarkStart.b("", key))
        {
            if (rotation % 100 != 0)
            {
                labels.HeaderText = BookmarkStart.b("", key);
            }
            // A missing rotation counts as 0 and always passes the adjustValue test. The swap
            // therefore happens whenever the header matches and no rotation was given.
            if (rotation >= 0 && rotation < 100 && (adjustValue >= 0 || !hasRotation))
            {
                string prefix = labels.PrefixText;
                labels.PrefixText = labels.SuffixText;
                labels.SuffixText = prefix;
                string separator = labels.SeparatorText;
                labels.SeparatorText = labels.EmptyText;
                labels.EmptyText = separator;
            }
        }
        // Both prefix and suffix go through NormalizeLabel after the swaps, so the flipped choice
        // applies to their final positions.
        labels.PrefixText = NormalizeLabel(labels.PrefixText, flipped);
        labels.SuffixText = NormalizeLabel(labels.SuffixText, flipped);
    }

    /// <summary>
    /// Returns any value other than the comparison value unchanged. A matching value is replaced by
    /// one of two results chosen by flipped.
    /// </summary>
    private static string NormalizeLabel(string value, bool flipped)
    {
        const int key = 14;
        if (value != BookmarkStart.b("", key))
        {
            return value;
        }
        return flipped ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
    }

    /// <summary>
    /// Sets Source only for a top-level ShapeObject that has image bytes, a valid ImageSize and at
    /// least one non-zero size or offset. Pixel dimensions are truncated to int.
    /// </summary>
    private void WriteImageCrop(ShapeBase shape)
    {
        const int key = 10;
        if (!shape.IsTopLevel || !(shape is ShapeObject))
        {
            return;
        }
        ShapeObject shapeObject = (ShapeObject)shape;
        if (shapeAttributes.Left == 0d && shapeAttributes.Top == 0d && shapeAttributes.Width == 0d && shapeAttributes.Height == 0d)
        {
            return;
        }
        if (!shapeObject.HasImageBytes)
        {
            return;
        }
        System.Drawing.SizeF size = shapeObject.ImageData.Size;
        ImageSize imageSize = new ImageSize((int)size.Width, (int)size.Height);
        if (!imageSize.IsValid)
        {
            return;
        }
        // The four values are products of collected numbers and pixel dimensions, in the order
        // Width×HeightPixels, Top×WidthPixels, Height×HeightPixels, Left×WidthPixels. For example,
        // Width 2 with HeightPixels 100 gives ntf(200) first.
        shapeAttributes.Source = string.Format(BookmarkStart.b("", key), new object[]
        {
            UnitConverter4.ntf(shapeAttributes.Width * imageSize.HeightPixels),
            UnitConverter4.ntf(shapeAttributes.Top * imageSize.WidthPixels),
            UnitConverter4.ntf(shapeAttributes.Height * imageSize.HeightPixels),
            UnitConverter4.ntf(shapeAttributes.Left * imageSize.WidthPixels)
        });
        shapeAttributes.ZOrder++;
    }

    /// <summary>
    /// A zero width takes back the count its property added and leaves the side untouched. Any
    /// other width goes through abon and then ntf into RightLine. A value that is not a boxed int
    /// makes the cast throw InvalidCastException.
    /// </summary>
    private void SetBorderWidth(BorderPainter border, object value)
    {
        int width = (int)value;
        if (width == 0)
        {
            shapeAttributes.ZOrder--;
            return;
        }
        border.RightLine = UnitConverter4.ntf(UnitConverter3.abon(width));
    }

    private static string GetPositionStyle(ShapeProperties props, ColumnKind kind, bool horizontal)
    {
        const int key = 1;
        // Uses the same ids 464 and 465 that the loop used for Language and Author, and returns
        // null if that property is absent.
        int propertyId = horizontal ? 464 : 465;
        if (!props.HasValue(propertyId))
        {
            return null;
        }
        LineStyle2 style = (LineStyle2)props.dbs(propertyId);
        // Kind 2, kind 1 and all other kinds each pass their own pair of strings. The style value
        // then picks between them.
        if (kind == (ColumnKind)2)
        {
            return FormatPositionStyle(style, BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        if (kind == (ColumnKind)1)
        {
            return FormatPositionStyle(style, BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        return FormatPositionStyle(style, BookmarkStart.b("", key), BookmarkStart.b("", key));
    }

    /// <summary>
    /// Picks absoluteValue when style is LineStyle2 value 5 and relativeValue otherwise, then
    /// places the result in the fixed position template.
    /// </summary>
    private static string FormatPositionStyle(LineStyle2 style, string absoluteValue, string relativeValue)
    {
        string value = (style == (LineStyle2)5) ? absoluteValue : relativeValue;
        return string.Format("position:absolute;mso-position-horizontal-relative:{0}", value);
    }

    /// <summary>
    /// Lets callers read or replace the holder. A later WriteShape discards any value set here.
    /// </summary>
    internal FloatingShape Format
    {
        get
        {
            return shapeAttributes;
        }
        set
        {
            shapeAttributes = value;
        }
    }
}
