/*
 * Turns one shape's attribute table into a ShapeDefinition of ready-formatted strings, then writes
 * those strings as named values through the context's markup writer. WriteShape runs the two
 * phases in order: ReadShapeProperties fills the definition from the attribute loop and several
 * follow-up passes, and WriteShapeAttributes emits it. The definition field is the only state the
 * phases share. The context is also touched for its counters (zse/zsf and zsd/zrl), which number
 * dash patterns and border builders, and for the collections that receive them. pageIndex works as
 * a running count of attributes that produced output, and writing is skipped when it ends at zero
 * or below.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

/// <summary>
/// Holds one ShapeDefinition at a time, so the values of a previous shape are gone once the next
/// WriteShape call starts.
/// </summary>
internal class ShapeWriter
{
    /// <summary>
    /// Stays null until WriteShape or the State setter assigns it, and WriteShapeAttributes reads
    /// it without a null check, so one of those must run first.
    /// </summary>
    private ShapeDefinition definition;
    /// <summary>
    /// Supplies the markup writer, the numbering counters and the shared collections that dash
    /// patterns and border builders are registered in.
    /// </summary>
    private readonly DocumentContext2 context;

    internal ShapeWriter(DocumentContext2 context)
    {
        this.context = context;
    }

    /// <summary>
    /// Lets a caller read the definition built by WriteShape, or supply its own before calling
    /// WriteShapeAttributes directly.
    /// </summary>
    internal ShapeDefinition State
    {
        get { return this.definition; }
        set { this.definition = value; }
    }

    /// <summary>
    /// A fresh definition keeps values from an earlier shape from leaking into this one, and
    /// reading must finish before writing because the write step depends on the final count.
    /// </summary>
    internal void WriteShape(ShapeBase shape)
    {
        this.definition = new ShapeDefinition();
        this.ReadShapeProperties(shape);
        this.WriteShapeAttributes(shape.IsInline);
    }

    /// <summary>
    /// Writes the values in a fixed order between the jha and jhc calls, and several groups are
    /// emitted only under conditions set while reading.
    /// </summary>
    internal void WriteShapeAttributes(bool isInline)
    {
        // When no attribute contributed output, the whole block is skipped, including the jha/jhc
        // pair, so the writer never gets an empty element.
        if (this.definition.pageIndex <= 0)
        {
            return;
        }
        MarkupWriter2 writer = this.context.zre();
        writer.jha("");
        writer.WriteStringValue("a4", this.definition.pathData);
        writer.WriteStringValue("a5", this.definition.pathKind);
        writer.WriteStringValue("a6", this.definition.zOrder);
        writer.WriteStringValue("a7", this.definition.layerName);
        writer.WriteStringValue("a8", this.definition.fillHex);
        writer.WriteStringValue("a9", this.definition.strokeHex);
        writer.WriteStringValue("c6", this.definition.glowHex);
        writer.WriteStringValue("c7", this.definition.dev);
        writer.WriteStringValue("c8", this.definition.reflectHex);
        // Emits dashStyle only while isHidden is true, and an empty string otherwise. isHidden
        // comes from Filled or from key 443.
        writer.WriteStringValue("a1", this.definition.isHidden ? this.definition.dashStyle : "");
        writer.WriteStringValue("a2", this.definition.imageUrl);
        writer.WriteStringValue("d1", this.definition.softEdgeHex);
        writer.WriteStringValue("f1", this.definition.bevelHex);
        writer.WriteStringValue("e1", this.definition.lineHex);
        writer.WriteStringValue("f2", this.definition.imageCaption);
        writer.WriteStringValue("f3", this.definition.imageAlt);
        // Both an empty string and null are compared here, and a null dashStyle also passes the
        // test because null is not equal to "".
        if (this.definition.dashStyle != "")
        {
            writer.WriteStringValue("a3", this.definition.arrowHead);
            // The tail value is left out whenever the context flag returned by nwp() is set.
            if (!this.context.zrb().nwp())
            {
                writer.WriteStringValue("e2", this.definition.arrowTail);
            }
            // footnote and hyperlink were given "0" during reading when isHidden holds, so these
            // two calls never write null for that case.
            if (this.definition.isHidden)
            {
                writer.WriteStringValue("c2", this.definition.footnote);
                writer.WriteStringValue("c1", this.definition.hyperlink);
            }
        }
        writer.WriteStringValue("d3", this.definition.tooltip);
        writer.WriteStringValue("d4", this.definition.textFont);
        writer.WriteStringValue("e3", this.definition.textBody);
        writer.WriteStringValue("f4", this.definition.textColor);
        // The four side renderers write their own values at this point, which places their output
        // between the text values and the position values.
        this.definition.properties.adgg(writer);
        // The four position values (g1 to g4) are written only for floating shapes, and inline
        // shapes skip them entirely.
        if (!isInline)
        {
            writer.WriteStringValue("g1", this.definition.textLinks);
            writer.WriteStringValue("g2", this.definition.textAnchor);
            writer.WriteStringValue("g3", this.definition.textAlign);
            writer.WriteStringValue("g4", this.definition.textSize);
        }
        writer.WriteStringValue("b1", this.definition.altTextValue);
        writer.WriteStringValue("b2", this.definition.titleText);
        writer.WriteStringValue("b3", this.definition.captionText);
        writer.WriteStringValue("c3", this.definition.shapeId);
        writer.WriteStringValue("c4", this.definition.groupName);
        writer.WriteStringValue("c5", this.definition.shapeKey);
        writer.WriteStringValue("f6", this.definition.imageTitle);
        // Both of these outputs depend only on the locked state from key 190, and both are empty
        // when it is false.
        writer.WriteStringValue("f5", this.definition.isLocked ? "userDrawn=\"1\"" : "");
        writer.WriteStringValue("f1", this.definition.isLocked ? "scope=\"api\"" : "");
        // Closes the element opened by jha, so the two calls must stay paired.
        writer.jhc("gridList");
    }

    /// <summary>
    /// Each non-null attribute first raises pageIndex, and cases that produce nothing undo that
    /// step. After the loop, fallback values, anchors, dash patterns, cropping, wrapping and border
    /// flips are derived from what was collected.
    /// </summary>
    private void ReadShapeProperties(ShapeBase shape)
    {
        // This default is set before the loop, so key 133 can still replace or clear it.
        if (shape.un() || shape.IsWordArt)
        {
            if (!shape.IsGroup)
            {
                this.definition.imageTitle = "$main";
            }
        }
        // These "0" defaults survive only when keys 912 and 914 are absent.
        this.definition.textAnchor = "0";
        this.definition.textSize = "0";
        ShapeAttributes attributes = shape.ShapePr;
        BorderBuilder borderBuilder = new BorderBuilder();
        BorderSpec dashPattern = null;
        // These are the sizes used by ResolveAnchorText when keys 466 and 468 are absent.
        AttrSize horizontalSize = (AttrSize)1;
        AttrSize verticalSize = (AttrSize)1;
        string dashKey = null;
        // A shape that is not a ShapeObject counts as filled, and key 443 can still override this
        // in the loop.
        this.definition.isHidden = (shape as ShapeObject)?.Filled ?? true;
        bool swapEdges = false;
        bool hasStroke;
        // A stroke counts only for a stroked ShapeObject without image bytes.
        if (shape is ShapeObject && (shape as ShapeObject).Stroked)
        {
            hasStroke = !(shape as ShapeObject).HasImageBytes;
        }
        else
        {
            hasStroke = false;
        }
        int borderOffset = 0;
        bool hasBorderOffset = false;
        int borderSpacing = 0;
        if (!hasStroke)
        {
            this.definition.fillHex = "";
            this.definition.properties.adgb.leftBorderText = "";
            this.definition.properties.adgc.leftBorderText = "";
            this.definition.properties.adgd.leftBorderText = "";
            this.definition.properties.adge.leftBorderText = "";
        }
        if (shape.IsNeedDummyWhenInline && (bool)attributes.GetAttr(0x1fc))
        {
            this.definition.fillHex = "";
        }
        this.definition.wrapStyle = TextWrappingStyle.InFrontOfText;
        // Example: attributes 190, 4106 and an unknown key give +3, then -1 for 4106 and -1 for
        // the default case, so the net count is 1.
        for (int index = 0; index < attributes.Count; index++)
        {
            int key = attributes.GetKeyAt(index);
            object value = attributes.GetValueAt(index);
            // Null values are skipped before counting, so they never affect pageIndex.
            if (value == null)
            {
                continue;
            }
            this.definition.pageIndex++;
            switch (key)
            {
                // Flag 2 sets the title and flag 0 clears it. Any other flag keeps whatever was
                // set before the loop.
                case 133:
                    {
                        FlagValue flag = (FlagValue)value;
                        if (flag == (FlagValue)2)
                        {
                            this.definition.imageTitle = "$main";
                        }
                        else if ((int)flag == 0)
                        {
                            this.definition.imageTitle = "";
                        }
                        break;
                    }
                case 190:
                    this.definition.isLocked = (bool)value;
                    break;
                case 256:
                    // These four fixed-point values feed ApplyImageCrop, which does nothing when
                    // all four stay zero.
                    this.definition.scaleX = UnitConverter.FixedToDouble((int)value);
                    break;
                case 257:
                    this.definition.scaleY = UnitConverter.FixedToDouble((int)value);
                    break;
                case 258:
                    this.definition.offsetX = UnitConverter.FixedToDouble((int)value);
                    break;
                case 259:
                    this.definition.offsetY = UnitConverter.FixedToDouble((int)value);
                    break;
                case 264:
                    this.definition.textBody = DocumentFormatHelper.FormatSignedPercent((int)value);
                    break;
                case 265:
                    this.definition.textFont = DocumentFormatHelper.FormatPercentDouble((int)value);
                    break;
                // A false value takes back its count, so only true values for keys 317 and 318
                // count toward output.
                case 317:
                case 318:
                    if ((bool)value)
                    {
                        this.definition.textColor = "";
                    }
                    else
                    {
                        this.definition.pageIndex--;
                    }
                    break;
                case 384:
                    // A non-empty dashStyle makes ApplyBorderFlip return early, and it also
                    // enables the a3/e2/c2/c1 group in the writer.
                    this.definition.dashStyle = DocEnumConverter.GetBorderStyleTitle((FillKind)value);
                    borderBuilder.abro(DocEnumConverter.GetBorderStyleName((FillKind)value));
                    break;
                case 385:
                    // One color serves both hyperlink and footnote, and the border builder gets
                    // the same string.
                    this.definition.hyperlink = DocumentFormatHelper.FormatColorHex((Color)value);
                    this.definition.footnote = this.definition.hyperlink;
                    borderBuilder.abrp(this.definition.hyperlink);
                    break;
                case 386:
                    // The head and tail strings both come from the same integer, one as a direct
                    // percentage and one as its inverse.
                    this.definition.arrowHead = DocumentFormatHelper.FormatPercentOf((int)value);
                    this.definition.arrowTail = DocumentFormatHelper.FormatPercentInverse((int)value);
                    borderBuilder.abrr(this.definition.arrowHead);
                    break;
                case 387:
                    borderBuilder.abrv(DocumentFormatHelper.FormatColorHex((Color)value));
                    break;
                case 388:
                    borderBuilder.abrn(DocumentFormatHelper.FormatPercentOf((int)value));
                    break;
                case 395:
                    // The raw spacing is kept as well, because ApplyBorderFlip tests its sign.
                    borderSpacing = (int)value;
                    borderBuilder.abrt(DocumentFormatHelper.FormatRotationDegrees(borderSpacing));
                    break;
                case 396:
                    // The flag separates a real zero offset from a missing one, which the flip
                    // rule after the loop treats differently.
                    borderOffset = (int)value;
                    hasBorderOffset = true;
                    break;
                case 397:
                    borderBuilder.abrq(DocumentFormatHelper.FormatPercentValue((int)value));
                    break;
                case 398:
                    borderBuilder.abrs(DocumentFormatHelper.FormatPercentValue((int)value));
                    break;
                case 412:
                    // swapEdges is true only for this one exact value, and it is later passed to
                    // FlipEdge.
                    swapEdges = (int)value == 1073741835;
                    break;
                case 443:
                    this.definition.isHidden = (bool)value;
                    break;
                case 448:
                    {
                        Color color = (Color)value;
                        // An empty or transparent color falls back to black. dev then replaces the
                        // per-side border colors in BuildBorderTexts.
                        if (color.IsEmpty || color == Color.Transparent)
                        {
                            color = Color.Black;
                        }
                        this.definition.dev = DocumentFormatHelper.FormatColorHex(color);
                        break;
                    }
                case 449:
                    this.definition.reflectHex = DocumentFormatHelper.FormatPercentOf((int)value);
                    break;
                case 459:
                    // When set, glowHex replaces each side's line width in BuildBorderTexts.
                    this.definition.glowHex = DocumentFormatHelper.FormatIntAsInches((int)value);
                    break;
                case 462:
                    {
                        LineDashing dashing = (LineDashing)value;
                        // Solid lines create no pattern. A dashed line takes its index from the
                        // shared collection when zqx holds. Otherwise it takes the context counter
                        // and advances it, so counter 4 gives pattern 4 and leaves 5 for the next
                        // one.
                        if (dashing != LineDashing.Solid)
                        {
                            int patternIndex;
                            if (DocumentContext2.zqx((DocumentObject)shape))
                            {
                                patternIndex = this.context.zry().dfw();
                            }
                            else
                            {
                                patternIndex = this.context.zse();
                                this.context.zsf(this.context.zse() + 1);
                            }
                            dashPattern = DocEnumConverter.CreateLineDashPattern(shape, patternIndex);
                            this.definition.strokeHex = dashPattern.dge();
                            // A dashed outline clears fillHex, and the border-text pass after the
                            // loop then applies its empty-fill handling.
                            this.definition.fillHex = "";
                        }
                        break;
                    }
                case 464:
                    // A non-empty result here later causes pathData (horizontal) or pathKind
                    // (vertical) to be filled by ResolveAnchorText.
                    this.definition.zOrder = this.context.zqx(attributes, (AnchorKind2)value, true);
                    break;
                case 465:
                    this.definition.layerName = this.context.zqx(attributes, (AnchorKind2)value, false);
                    break;
                case 466:
                    // Only stored at this point, because the size is used after the loop together
                    // with the anchor kind.
                    horizontalSize = (AttrSize)value;
                    break;
                case 468:
                    verticalSize = (AttrSize)value;
                    break;
                case 471:
                    dashKey = (int)(BorderType2)shape.ShapePr.GetAttr(471) == 0 ? "" : "";
                    break;
                case 508:
                    // Counts only when a fill value already exists, and otherwise takes back its
                    // increment.
                    if (this.definition.fillHex != "")
                    {
                        this.definition.fillHex = (bool)value ? "" : "";
                    }
                    else
                    {
                        this.definition.pageIndex--;
                    }
                    break;
                case 513:
                    this.definition.softEdgeHex = DocumentFormatHelper.FormatColorHex((Color)value);
                    break;
                case 516:
                    this.definition.lineHex = DocumentFormatHelper.FormatPercentOf((int)value);
                    break;
                case 517:
                    this.definition.imageCaption = DocumentFormatHelper.FormatIntAsInches((int)value);
                    break;
                case 518:
                    this.definition.imageAlt = DocumentFormatHelper.FormatIntAsInches((int)value);
                    break;
                case 574:
                    this.definition.bevelHex = (bool)value ? "" : "";
                    break;
                case 647:
                    this.definition.tooltip = DocumentFormatHelper.FormatColorHex((Color)value);
                    break;
                case 900:
                    // Keys 900 to 903 go to adgd, adgb, adge and adgc in that order, and a zero
                    // spacing is not counted.
                    this.ApplyBorderSpacing(this.definition.properties.adgd, value);
                    break;
                case 901:
                    this.ApplyBorderSpacing(this.definition.properties.adgb, value);
                    break;
                case 902:
                    this.ApplyBorderSpacing(this.definition.properties.adge, value);
                    break;
                case 903:
                    this.ApplyBorderSpacing(this.definition.properties.adgc, value);
                    break;
                case 911:
                    this.definition.textLinks = DocEnumConverter.HorizontalPositionToName((HorizontalPosition)value);
                    break;
                case 912:
                    this.definition.textAnchor = DocEnumConverter.RelativeHorizontalPositionToName((RelativeHorizontalPosition)value);
                    break;
                case 913:
                    this.definition.textAlign = DocEnumConverter.ShapeVerticalAlignmentToName((ShapeVerticalAlignment)value);
                    break;
                case 914:
                    this.definition.textSize = DocEnumConverter.RelativeVerticalPositionToName((RelativeVerticalPosition)value);
                    break;
                case 954:
                    this.definition.shapeId = (bool)value ? "" : "";
                    break;
                case 4097:
                    // The wrap style is applied only after the loop, through
                    // ApplyTextWrappingStyle.
                    this.definition.wrapStyle = (TextWrappingStyle)value;
                    break;
                case 4098:
                    this.definition.del = (TextWrappingType)value;
                    break;
                case 4106:
                    // Keys 4106 to 4109 store a border format on each side but give no output of
                    // their own, so they are not counted.
                    this.definition.properties.adgb.borderFormat = (WelriTec.Formatting.Border)value;
                    this.definition.pageIndex--;
                    break;
                case 4107:
                    this.definition.properties.adgd.borderFormat = (WelriTec.Formatting.Border)value;
                    this.definition.pageIndex--;
                    break;
                case 4108:
                    this.definition.properties.adgc.borderFormat = (WelriTec.Formatting.Border)value;
                    this.definition.pageIndex--;
                    break;
                case 4109:
                    this.definition.properties.adge.borderFormat = (WelriTec.Formatting.Border)value;
                    this.definition.pageIndex--;
                    break;
                // Unrecognised keys take back their increment.
                default:
                    this.definition.pageIndex--;
                    break;
            }
        }
        // Gives footnote and hyperlink a "0" fallback when nns rejects their value, so the
        // writer's c2/c1 pair has a value.
        if (this.definition.isHidden)
        {
            if (!StringHelper.nns(this.definition.footnote))
            {
                this.definition.footnote = "0";
            }
            if (!StringHelper.nns(this.definition.hyperlink))
            {
                this.definition.hyperlink = "0";
            }
        }
        // The side renderers add one count when they report output for the current stroke state.
        if (this.definition.properties.adgg(hasStroke, false))
        {
            this.definition.pageIndex++;
        }
        // Runs after the loop so that dev, glowHex and fillHex are final, and it overwrites the
        // leftBorderText values cleared earlier.
        BuildBorderTexts(this.definition, attributes, shape);
        // With an empty fill, a null side text is replaced by an empty string.
        if (this.definition.fillHex == "")
        {
            if (this.definition.properties.adgb.leftBorderText == null || this.definition.properties.adgb.leftBorderText == "")
            {
                this.definition.properties.adgb.leftBorderText = "";
            }
            if (this.definition.properties.adgc.leftBorderText == null || this.definition.properties.adgc.leftBorderText == "")
            {
                this.definition.properties.adgc.leftBorderText = "";
            }
            if (this.definition.properties.adgd.leftBorderText == null || this.definition.properties.adgd.leftBorderText == "")
            {
                this.definition.properties.adgd.leftBorderText = "";
            }
            if (this.definition.properties.adge.leftBorderText == null || this.definition.properties.adge.leftBorderText == "")
            {
                this.definition.properties.adge.leftBorderText = "";
            }
        }
        // The anchor text is resolved only when the matching z-order or layer string passes nns.
        if (StringHelper.nns(this.definition.zOrder))
        {
            this.definition.pathData = ResolveAnchorText(attributes, horizontalSize, true);
        }
        if (StringHelper.nns(this.definition.layerName))
        {
            this.definition.pathKind = ResolveAnchorText(attributes, verticalSize, false);
        }
        // A dash pattern is added to the shared collection only when lookup by its dge() key finds
        // nothing, so two shapes using one pattern share a single entry.
        if (dashPattern != null && DocumentContext2.zqx((DocumentObject)shape))
        {
            dashPattern.ujq(dashKey);
            if (this.context.zry().dfv(dashPattern.dge(), (string)null, false, false) == null)
            {
                this.context.zry().dfv((BodyElement2)dashPattern, false, false);
            }
        }
        // Cropping runs after the loop because it needs all four scale and offset values at once.
        this.ApplyImageCrop(shape);
        if (this.definition.textAlign == null || this.definition.textSize == "")
        {
            this.definition.textAlign = "";
        }
        if (this.definition.textAlign == "" && !StringHelper.nns(this.definition.textSize))
        {
            this.definition.textSize = "";
        }
        // A missing textLinks gets an empty value and is counted as output.
        if (this.definition.textLinks == null)
        {
            this.definition.textLinks = "";
            this.definition.pageIndex++;
        }
        DocEnumConverter.ApplyTextWrappingStyle(this.definition.wrapStyle, this.definition);
        if (this.definition.captionText != null)
        {
            this.definition.pageIndex++;
        }
        // A missing titleText gets an empty value and is counted, just like textLinks.
        if (this.definition.titleText == null)
        {
            this.definition.titleText = "";
            this.definition.pageIndex++;
        }
        // Runs last, because the flip rules need the spacing, offset and swap values gathered in
        // the loop.
        this.ApplyBorderFlip(borderBuilder, borderSpacing, borderOffset, hasBorderOffset, swapEdges);
    }

    /// <summary>
    /// Builds each side's text from its own color and width, unless dev or glowHex override all
    /// four. fillHex is appended, and each side's topBorderText is the matching text-box margin
    /// converted from points.
    /// </summary>
    private static void BuildBorderTexts(ShapeDefinition definition, ShapeAttributes attributes, ShapeBase shape)
    {
        definition.properties.adgb.leftBorderText = string.Format("", definition.dev ?? DocumentFormatHelper.FormatColorHex(attributes.GetBorders().Top.Color), definition.glowHex ?? DocumentFormatHelper.FormatPointsAsInches((double)attributes.GetBorders().Top.LineWidth), definition.fillHex);
        definition.properties.adgc.leftBorderText = string.Format("", definition.dev ?? DocumentFormatHelper.FormatColorHex(attributes.GetBorders().Bottom.Color), definition.glowHex ?? DocumentFormatHelper.FormatPointsAsInches((double)attributes.GetBorders().Bottom.LineWidth), definition.fillHex);
        definition.properties.adgd.leftBorderText = string.Format("", definition.dev ?? DocumentFormatHelper.FormatColorHex(attributes.GetBorders().Left.Color), definition.glowHex ?? DocumentFormatHelper.FormatPointsAsInches((double)attributes.GetBorders().Left.LineWidth), definition.fillHex);
        definition.properties.adge.leftBorderText = string.Format("", definition.dev ?? DocumentFormatHelper.FormatColorHex(attributes.GetBorders().Right.Color), definition.glowHex ?? DocumentFormatHelper.FormatPointsAsInches((double)attributes.GetBorders().Right.LineWidth), definition.fillHex);
        definition.properties.adgb.topBorderText = DocumentFormatHelper.FormatPointsAsInches((double)shape.TextBoxInernalMarginTop);
        definition.properties.adgc.topBorderText = DocumentFormatHelper.FormatPointsAsInches((double)shape.TextBoxInernalMarginBottom);
        definition.properties.adgd.topBorderText = DocumentFormatHelper.FormatPointsAsInches((double)shape.TextBoxInernalMarginLeft);
        definition.properties.adge.topBorderText = DocumentFormatHelper.FormatPointsAsInches((double)shape.TextBoxInernalMarginRight);
    }

    /// <summary>
    /// Does nothing for dashed shapes. Otherwise it numbers the builder from the context counter,
    /// stores its dge() result as imageUrl, registers it in the zsr() collection, and then
    /// rearranges its values according to the edge and offset rules.
    /// </summary>
    private void ApplyBorderFlip(BorderBuilder builder, int spacing, int offset, bool hasOffset, bool swapEdges)
    {
        if (this.definition.dashStyle != "")
        {
            return;
        }
        // Reading the counter and then advancing it gives each builder a distinct number.
        builder.dgf(string.Format("", ValueConverter2.FormatIntegerDefault(this.context.zsd())));
        this.context.zrl(this.context.zsd() + 1);
        this.definition.imageUrl = builder.dge();
        this.context.zsr().dfv((BodyElement2)builder, false, false);
        // With edge "t" and an offset above zero or exactly -100, the abrv value moves into abrp
        // and the abrs value moves into abrv. An offset of 50 triggers this, and -50 does not.
        if (builder.abrn() == "t" && (offset > 0 || offset == -100))
        {
            string first = builder.abrs();
            builder.abrp(builder.abrv());
            builder.abrv(first);
        }
        if (builder.abrn() == "b")
        {
            // An offset that is not a multiple of 100 clears the style. For example, 150 clears it
            // and 200 keeps it.
            if (offset % 100 != 0)
            {
                builder.abro("");
            }
            // A missing offset stays 0 with hasOffset false, so this swap then happens whatever
            // the spacing is.
            if (offset >= 0 && offset < 100 && (spacing >= 0 || !hasOffset))
            {
                string first = builder.abrs();
                builder.abrp(builder.abrv());
                builder.abrv(first);
                string last = builder.abrt();
                builder.abrr(builder.abrq());
                builder.abrn(last);
            }
        }
        // Edge flipping is applied to both values as the final step.
        builder.abrp(FlipEdge(builder.abrs(), swapEdges));
        builder.abrv(FlipEdge(builder.abrv(), swapEdges));
    }

    /// <summary>
    /// Only "t" is affected, and it becomes "b" when swap is true. Every other value, including
    /// "b", comes back unchanged.
    /// </summary>
    private static string FlipEdge(string edge, bool swap)
    {
        if (edge == "t")
        {
            return swap ? "b" : "t";
        }
        return edge;
    }

    /// <summary>
    /// Applies only to top-level ShapeObjects that have image bytes, a valid image size and at
    /// least one non-zero crop value. It multiplies the crop values by the image's pixel dimensions
    /// and counts one more output.
    /// </summary>
    private void ApplyImageCrop(ShapeBase shape)
    {
        if (!shape.IsTopLevel)
        {
            return;
        }
        if (!(shape is ShapeObject))
        {
            return;
        }
        ShapeObject shapeObject = (ShapeObject)shape;
        // When all four values are zero, the shape has no crop and nothing is written.
        if (this.definition.offsetX == 0d && this.definition.offsetY == 0d && this.definition.scaleX == 0d && this.definition.scaleY == 0d)
        {
            return;
        }
        if (!shapeObject.HasImageBytes)
        {
            return;
        }
        ImageSize imageSize = new ImageSize((int)shapeObject.ImageData.Size.Width, (int)shapeObject.ImageData.Size.Height);
        if (!imageSize.IsValid)
        {
            return;
        }
        this.definition.altTextValue = string.Format("", DocumentFormatHelper.FormatPointsAsInches(this.definition.scaleX * imageSize.HeightPixels), DocumentFormatHelper.FormatPointsAsInches(this.definition.offsetY * imageSize.WidthPixels), DocumentFormatHelper.FormatPointsAsInches(this.definition.scaleY * imageSize.HeightPixels), DocumentFormatHelper.FormatPointsAsInches(this.definition.offsetX * imageSize.WidthPixels));
        this.definition.pageIndex++;
    }

    /// <summary>
    /// The value is in EMU and goes through points before being formatted as inches. Zero takes
    /// back the loop's count and leaves the side unchanged.
    /// </summary>
    private void ApplyBorderSpacing(BorderRenderer border, object value)
    {
        int spacing = (int)value;
        if (spacing == 0)
        {
            this.definition.pageIndex--;
            return;
        }
        border.bottomBorderText = DocumentFormatHelper.FormatPointsAsInches(UnitConverter.EmuToPoints(spacing));
    }

    /// <summary>
    /// Uses key 464 for horizontal and 465 for vertical, and returns null when that key is absent.
    /// Sizes 1 and 2 give the same argument order, and any other size swaps the two texts.
    /// </summary>
    private static string ResolveAnchorText(ShapeAttributes attributes, AttrSize size, bool horizontal)
    {
        int key = horizontal ? 464 : 465;
        if (!attributes.HasValue(key))
        {
            return null;
        }
        AnchorKind2 anchor = (AnchorKind2)attributes.GetAttr(key);
        if (size == (AttrSize)2)
        {
            return FormatAnchor(anchor, "0", "");
        }
        if (size != (AttrSize)1)
        {
            return FormatAnchor(anchor, "", "0");
        }
        return FormatAnchor(anchor, "0", "");
    }

    /// <summary>
    /// An anchor kind cast from 5 selects defaultText, and every other kind selects otherText.
    /// </summary>
    private static string FormatAnchor(AnchorKind2 anchor, string defaultText, string otherText)
    {
        string text = anchor != (AnchorKind2)5 ? otherText : defaultText;
        return string.Format("", text);
    }
}
