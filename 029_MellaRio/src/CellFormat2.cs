internal partial class CellFormat2
{
    /// <summary>
    /// Holds the settings object for the current mode. Its runtime type is FillColorSettings for
    /// Solid, GradientFill for Gradient, WorkbookEncryption for Texture and CellShading for
    /// Pattern, and it is null for Auto and None.
    /// </summary>
    private object handler;

    internal Workbook2 workbook;

    /// <summary>
    /// The object this format belongs to. It is passed to every handler built here, and when it is
    /// a ShapeColorFormat, ReleaseTarget resets it.
    /// </summary>
    private object source;

    private FillKind mode;

    /// <summary>
    /// Load sets this to true only when it resolves an Automatic fill to FillKind.Auto. Nothing in
    /// this class clears it.
    /// </summary>
    internal bool Dirty;

    public FillKind GetMode()
    {
        return this.mode;
    }

    /// <summary>
    /// Switching to a mode keeps the existing handler if it already has the matching type, so
    /// repeated calls keep its settings. Otherwise a fresh handler is built from source and
    /// workbook. Every mode except Auto, None and unknown values also resets a ShapeColorFormat
    /// source.
    /// </summary>
    public void SetMode(FillKind value)
    {
        this.mode = value;
        switch (value)
        {
            case FillKind.Auto:
                this.handler = null;
                return;

            case FillKind.None:
                this.handler = null;
                return;

            case FillKind.Solid:
                if (!(this.handler is FillColorSettings))
                {
                    this.handler = new FillColorSettings(this.source, this.workbook);
                }

                this.ReleaseTarget();
                return;

            case FillKind.Gradient:
                if (!(this.handler is GradientFill))
                {
                    this.handler = new GradientFill(this.source, this.workbook);
                }

                this.ReleaseTarget();
                return;

            case FillKind.Texture:
                if (!(this.handler is WorkbookEncryption))
                {
                    this.handler = new WorkbookEncryption(this.source, this.workbook);
                }

                this.ReleaseTarget();
                return;

            case FillKind.Pattern:
                if (!(this.handler is CellShading))
                {
                    this.handler = new CellShading(this.source, this.workbook);
                }

                this.ReleaseTarget();
                return;

            // An unrecognised value is still stored in mode, but the handler is left as it was.
            default:
                return;
        }
    }

    /// <summary>
    /// Returns null whenever source is not a ShapeColorFormat.
    /// </summary>
    internal ShapeColorFormat GetTarget()
    {
        return this.source as ShapeColorFormat;
    }

    internal object GetSource()
    {
        return this.source;
    }

    internal CellFormat2(object source, Workbook2 workbook)
    {
        this.source = source;
        this.workbook = workbook;
    }

    /// <summary>
    /// Builds the format and fills it from the codes right away. The force argument lets Load run
    /// even while the codes report a pending state.
    /// </summary>
    internal CellFormat2(ColorCodes codes, object source, Workbook2 workbook, bool force)
    {
        this.source = source;
        this.workbook = workbook;
        this.Load(codes, force);
    }

    /// <summary>
    /// Solid, Auto and None all report FillKind4.None here, because only the three richer modes
    /// have their own value.
    /// </summary>
    public FillKind4 GetStatus()
    {
        switch (this.GetMode())
        {
            case FillKind.Gradient:
                return FillKind4.Gradient;

            case FillKind.Texture:
                return FillKind4.Texture;

            case FillKind.Pattern:
                return FillKind4.Pattern;

            default:
                return FillKind4.None;
        }
    }

    /// <summary>
    /// Maps back onto SetMode. There is no FillKind4 value that leads to Solid or Auto, and unknown
    /// values change nothing.
    /// </summary>
    public void SetStatus(FillKind4 status)
    {
        switch (status)
        {
            case FillKind4.Pattern:
                this.SetMode(FillKind.Pattern);
                return;

            case FillKind4.Gradient:
                this.SetMode(FillKind.Gradient);
                return;

            case FillKind4.Texture:
                this.SetMode(FillKind.Texture);
                return;

            case FillKind4.None:
                this.SetMode(FillKind.None);
                return;

            default:
                return;
        }
    }

    internal object GetHandler()
    {
        return this.handler;
    }

    /// <summary>
    /// Returns null outside Gradient mode. In Gradient mode it creates the GradientFill lazily if
    /// the handler is missing or has another type. The three getters that follow work the same way
    /// for their own modes.
    /// </summary>
    public GradientFill GetFillHandler()
    {
        if (this.GetMode() != FillKind.Gradient)
        {
            return null;
        }

        if (!(this.handler is GradientFill))
        {
            this.handler = new GradientFill(this.source, this.workbook);
        }

        return (GradientFill)this.handler;
    }

    public WorkbookEncryption GetBorderHandler()
    {
        if (this.GetMode() != FillKind.Texture)
        {
            return null;
        }

        if (!(this.handler is WorkbookEncryption))
        {
            this.handler = new WorkbookEncryption(this.source, this.workbook);
        }

        return (WorkbookEncryption)this.handler;
    }

    public FillColorSettings GetFontHandler()
    {
        if (this.GetMode() != FillKind.Solid)
        {
            return null;
        }

        if (!(this.handler is FillColorSettings))
        {
            this.handler = new FillColorSettings(this.source, this.workbook);
        }

        return (FillColorSettings)this.handler;
    }

    public CellShading GetAlignmentHandler()
    {
        if (this.GetMode() != FillKind.Pattern)
        {
            return null;
        }

        if (!(this.handler is CellShading))
        {
            this.handler = new CellShading(this.source, this.workbook);
        }

        return (CellShading)this.handler;
    }

    internal void ReleaseTarget()
    {
        if (this.source is ShapeColorFormat)
        {
            ((ShapeColorFormat)this.source).Reset();
        }
    }

    /// <summary>
    /// The gradient getters from here on throw CriteriaException with InvalidState when the mode is
    /// not Gradient. They do not return a default value.
    /// </summary>
    public BindingMode GetFillType()
    {
        if (this.GetMode() != FillKind.Gradient)
        {
            throw new CriteriaException(StatusCode.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }

        return this.GetFillHandler().Shape();
    }

    public Orientation3 GetGradientStyle()
    {
        if (this.GetMode() != FillKind.Gradient)
        {
            throw new CriteriaException(StatusCode.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        return this.GetFillHandler().Kind();
    }

    public System.Drawing.Color GetForeColor()
    {
        if (this.GetMode() != FillKind.Gradient)
        {
            throw new CriteriaException(StatusCode.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }

        // A Preset gradient has no single start colour to report, so asking for it throws.
        if (this.GetFillHandler().Shape() == BindingMode.Preset)
        {
            throw new CriteriaException(StatusCode.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }

        return this.GetFillHandler().GetStartColor();
    }

    public System.Drawing.Color GetBackColor()
    {
        if (this.GetMode() != FillKind.Gradient)
        {
            throw new CriteriaException(StatusCode.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        // Both Preset and OneColor gradients are rejected here, so an end colour is only returned
        // for the remaining shapes.
        switch (this.GetFillHandler().Shape())
        {
            case BindingMode.Preset:
            case BindingMode.OneColor:
                throw new CriteriaException(StatusCode.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        return this.GetFillHandler().GetEndColor();
    }

    /// <summary>
    /// Only a OneColor gradient carries a weight. Any other gradient shape returns 0 instead of
    /// throwing.
    /// </summary>
    public double GetOpacity()
    {
        if (this.GetMode() != FillKind.Gradient)
        {
            throw new CriteriaException(StatusCode.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        if (this.GetFillHandler().Shape() == BindingMode.OneColor)
        {
            return this.GetFillHandler().Weight();
        }

        return 0d;
    }

    public int GetIndent()
    {
        if (this.GetMode() != FillKind.Gradient)
        {
            throw new CriteriaException(StatusCode.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        return this.GetFillHandler().Size();
    }

    public BorderStyle5 GetColorIndex()
    {
        if (this.GetMode() != FillKind.Gradient)
        {
            throw new CriteriaException(StatusCode.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }

        return this.GetFillHandler().Mode();
    }

    /// <summary>
    /// The gradient setters all reset the target, switch to Gradient mode (which keeps an existing
    /// GradientFill) and then write the new values into that handler.
    /// </summary>
    public void SetGradient(System.Drawing.Color color, double weight, Orientation3 style, int variant)
    {
        this.ReleaseTarget();
        this.SetMode(FillKind.Gradient);
        this.GetFillHandler().SetSingleColor(color, weight, style, variant);
    }

    public void SetTwoColorGradient(System.Drawing.Color startColor, System.Drawing.Color endColor, Orientation3 style, int variant)
    {
        this.ReleaseTarget();
        this.SetMode(FillKind.Gradient);
        this.GetFillHandler().SetColorPair(startColor, endColor, style, variant);
    }

    /// <summary>
    /// A None preset is ignored completely, so the current mode and handler stay as they are.
    /// </summary>
    public void SetSolidColor(BorderStyle5 preset, Orientation3 style, int variant)
    {
        if (preset == BorderStyle5.None)
        {
            return;
        }

        this.ReleaseTarget();
        this.SetMode(FillKind.Gradient);
        this.GetFillHandler().Initialize(preset, style, variant);
    }

    /// <summary>
    /// Outside Texture mode this returns NotSet instead of throwing, unlike the gradient getters.
    /// </summary>
    public ChannelKind GetLineStyle()
    {
        if (this.GetMode() != FillKind.Texture)
        {
            return ChannelKind.NotSet;
        }

        return this.GetBorderHandler().GetEncryptionType();
    }

    /// <summary>
    /// The handler is reset only after the new type is set. NotSet is treated as "no change" and
    /// leaves the mode alone.
    /// </summary>
    public void SetLineStyle(ChannelKind value)
    {
        if (value == ChannelKind.NotSet)
        {
            return;
        }

        this.SetMode(FillKind.Texture);
        this.GetBorderHandler().SetEncryptionType(value);
        this.ReleaseTarget();
    }

    public ColorPalette6 GetUnderline()
    {
        if (this.GetMode() != FillKind.Pattern)
        {
            return ColorPalette6.None;
        }

        return this.GetAlignmentHandler().Pattern;
    }

    /// <summary>
    /// ColorPalette6.None does nothing. Any other value switches to Pattern mode, keeping an
    /// existing CellShading and its colours.
    /// </summary>
    public void SetUnderline(ColorPalette6 value)
    {
        if (value == ColorPalette6.None)
        {
            return;
        }

        this.SetMode(FillKind.Pattern);
        this.GetAlignmentHandler().Pattern = value;
        this.ReleaseTarget();
    }

    /// <summary>
    /// Mirrors the other format's mode and then copies that mode's handler settings. The other
    /// format's getter creates a handler there too if it lacks one. For Auto, None or unknown modes
    /// the local handler is cleared.
    /// </summary>
    internal void CopyFrom(CellFormat2 other)
    {
        this.SetMode(other.mode);
        switch (this.mode)
        {
            case FillKind.Solid:
                this.GetFontHandler().CopyFrom(other.GetFontHandler());
                return;

            case FillKind.Gradient:
                this.GetFillHandler().CopyFrom(other.GetFillHandler());
                return;

            case FillKind.Texture:
                this.GetBorderHandler().CopyFrom(other.GetBorderHandler());
                return;

            case FillKind.Pattern:
                this.GetAlignmentHandler().CopyFrom(other.GetAlignmentHandler());
                return;

            default:
                this.handler = null;
                return;
        }
    }

    /// <summary>
    /// Texture width and zoom live in the handler's standard info. The getters fall back to
    /// default(AlignmentMode2) and to 100 when that info is absent or the mode is not Texture.
    /// </summary>
    public AlignmentMode2 GetWidth()
    {
        if (this.GetMode() != FillKind.Texture)
        {
            return default(AlignmentMode2);
        }

        if (this.GetBorderHandler().GetStandardInfo() == null)
        {
            return default(AlignmentMode2);
        }

        return this.GetBorderHandler().GetStandardInfo().Fill;
    }

    /// <summary>
    /// Unlike SetLineStyle, this setter never switches mode: outside Texture it silently does
    /// nothing. Inside Texture it creates the standard info on first use.
    /// </summary>
    public void SetWidth(AlignmentMode2 value)
    {
        if (this.GetMode() != FillKind.Texture)
        {
            return;
        }

        if (this.GetBorderHandler().GetStandardInfo() == null)
        {
            this.GetBorderHandler().SetStandardInfo(new CellFormat4());
        }

        this.GetBorderHandler().GetStandardInfo().Fill = value;
    }

    public double GetZoom()
    {
        if (this.GetMode() != FillKind.Texture)
        {
            return 100d;
        }

        if (this.GetBorderHandler().GetStandardInfo() == null)
        {
            return 100d;
        }

        return this.GetBorderHandler().GetStandardInfo().Scale;
    }

    public void SetZoom(double value)
    {
        if (this.GetMode() != FillKind.Texture)
        {
            return;
        }

        if (this.GetBorderHandler().GetStandardInfo() == null)
        {
            this.GetBorderHandler().SetStandardInfo(new CellFormat4());
        }

        this.GetBorderHandler().GetStandardInfo().Scale = value;
    }

    public byte[] GetRawData()
    {
        if (this.GetMode() == FillKind.Texture)
        {
            return this.GetBorderHandler().GetHeaderPayload();
        }

        return null;
    }

    /// <summary>
    /// Always forces Texture mode before loading the header bytes, whatever the mode was before.
    /// </summary>
    public void SetRawData(byte[] value)
    {
        this.SetMode(FillKind.Texture);
        this.GetBorderHandler().LoadEncryptionHeader(value);
        this.ReleaseTarget();
    }

    /// <summary>
    /// Turns stored fill codes into a mode and handler. A null codes object, or a pending state
    /// without force, leaves the format untouched. Most fill types return from inside the switch.
    /// Only the shade types break out of it and go on to the gradient decoding below.
    /// </summary>
    internal void Load(ColorCodes codes, bool force)
    {
        if (codes == null)
        {
            return;
        }

        if (codes.hlt.IsPendingState() && !force)
        {
            return;
        }

        Orientation3 style = Orientation3.Unknown;
        int angle = (int)codes.hmh();
        PrintScaleKind fillType = codes.hlv();
        switch (fillType)
        {
            case PrintScaleKind.Solid:
                if (codes.hpg())
                {
                    this.SetMode(FillKind.Solid);
                    this.GetFontHandler().SetForegroundColor(codes.hlx());
                    this.GetFontHandler().SetBackgroundColor(codes.hmc());
                    this.GetFontHandler().SetOpacity(codes.hlz());
                    return;
                }

                this.SetMode(FillKind.None);
                return;

            // SetUnderline ignores ColorPalette6.None. In that case the colour writes below reach
            // whatever handler the current mode has, and GetAlignmentHandler returns null unless
            // the mode is already Pattern.
            case PrintScaleKind.Pattern:
                this.SetUnderline(codes.hmx());
                this.GetAlignmentHandler().BackgroundRgb = codes.hlx();
                this.GetAlignmentHandler().ForegroundRgb = codes.hmc();
                return;

            case PrintScaleKind.Texture:
                codes.hou();
                this.SetMode(FillKind.Texture);
                this.GetBorderHandler().SetEncryptionHeader(codes.hmt());
                this.GetBorderHandler().SetSpinDiscount(codes.hlz());
                this.GetBorderHandler().SetAgileInfo(new PageLayout3());
                return;

            case PrintScaleKind.Picture:
                this.SetMode(FillKind.Texture);
                this.GetBorderHandler().SetEncryptionHeader(codes.hmt());
                this.GetBorderHandler().SetSpinDiscount(codes.hlz());
                return;

            // For linear shades only four angle pairs are recognised; for example, 45 and -135
            // both give DiagonalDown. Any other angle returns without changing the format.
            case PrintScaleKind.Shade:
            case PrintScaleKind.ShadeScale:
                switch (angle)
                {
                    case -45:
                    case 135:
                        style = Orientation3.DiagonalUp;
                        break;

                    case -135:
                    case 45:
                        style = Orientation3.DiagonalDown;
                        break;

                    case 0:
                    case 180:
                        style = Orientation3.Vertical;
                        break;

                    case -90:
                    case 90:
                    case 270:
                        style = Orientation3.Horizontal;
                        break;

                    default:
                        return;
                }

                break;

            case PrintScaleKind.ShadeCenter:
                style = Orientation3.FromCorner;
                break;

            case PrintScaleKind.ShadeShape:
                style = Orientation3.FromCenter;
                break;

            // Unknown fill types are ignored. Automatic becomes None when hpg is false, Auto
            // (flagged Dirty) when hmi is false, and otherwise a Solid fill built like the Solid
            // case.
            default:
                if (fillType != PrintScaleKind.Automatic)
                {
                    return;
                }

                if (!codes.hpg())
                {
                    this.SetMode(FillKind.None);
                    return;
                }

                if (!codes.hmi())
                {
                    this.SetMode(FillKind.Auto);
                    this.Dirty = true;
                    return;
                }

                this.SetMode(FillKind.Solid);
                this.GetFontHandler().SetForegroundColor(codes.hlx());
                this.GetFontHandler().SetBackgroundColor(codes.hmc());
                this.GetFontHandler().SetOpacity(codes.hlz());
                return;
        }

        // Gradient decoding starts here. A focus of 1, 0, 0.5 or -0.5 selects variant 1 to 4, and
        // any other focus leaves variant 0. Vertical counts as non-linear, so the negative-angle
        // swaps below skip it.
        this.SetMode(FillKind.Gradient);
        float focus = codes.hmk();
        int variant = 0;
        bool linear = style == Orientation3.Horizontal || style == Orientation3.DiagonalUp || style == Orientation3.DiagonalDown;
        if (focus == 1f)
        {
            variant = 1;
            // For a corner gradient, all four values at 0.5 turn it into a centre gradient.
            // Otherwise hml and hmm choose the corner: for example, hml 0 and hmm 1 give variant
            // 3, and hml 1 and hmm 0 give variant 2.
            if (style == Orientation3.FromCorner)
            {
                if (codes.hml() == 0.5 && codes.hmm() == 0.5 && codes.hmo() == 0.5 && codes.hmq() == 0.5)
                {
                    style = Orientation3.FromCenter;
                    if (codes.hpc() && codes.hox() == BorderStyle5.None)
                    {
                        variant = 2;
                    }
                }
                else if (codes.hml() == 0d)
                {
                    variant = codes.hmm() != 0d ? 3 : 1;
                }
                else
                {
                    variant = codes.hmm() != 0d ? 4 : 2;
                }
            }
        }
        else if (focus == 0f)
        {
            variant = 2;
        }
        else if (focus == 0.5f)
        {
            variant = 3;
            if (linear && angle < 0)
            {
                variant = 4;
                if (codes.hpc() && codes.hox() == BorderStyle5.None)
                {
                    variant = 3;
                }
            }
        }
        else if (focus == -0.5f)
        {
            variant = 4;
            if (linear && angle < 0)
            {
                variant = 3;
                if (codes.hpc() && codes.hox() == BorderStyle5.None)
                {
                    variant = 4;
                }
            }
        }

        System.Drawing.Color foreColor = codes.hlx();
        // A one-colour gradient is chosen when hpe is Linear, or when it is Default and every bit
        // of the constant mask is set in hmd.
        if (codes.hpe() == FontFlags.Linear || (codes.hpe() == FontFlags.Default && (codes.hmd() & 268435696) == 268435696))
        {
            int shadeFlags = codes.hmd();
            double weight;
            // Weight is the masked, shifted field of hmd divided by 512, inverted when bit 256 is
            // clear. For example, a field of 128 gives 1 - 128/512 = 0.75 without the bit and 0.25
            // with it.
            if ((shadeFlags & 256) == 0)
            {
                weight = 1d - ((shadeFlags & 16711680) >> 16) / 512d;
            }
            else
            {
                weight = ((shadeFlags & 16711680) >> 16) / 512d;
            }

            this.SetGradient(foreColor, weight, style, variant);
            return;
        }

        if (!codes.hpc())
        {
            System.Drawing.Color backColor = codes.hmc();
            this.SetTwoColorGradient(foreColor, backColor, style, variant);
            return;
        }

        // With hpc set, a None preset means the gradient is built from raw bytes. Mode is already
        // Gradient from above, so the fill handler exists. Any other preset goes through
        // SetSolidColor.
        BorderStyle5 preset = codes.hox();
        if (preset == BorderStyle5.None)
        {
            this.GetFillHandler().InitializeFromBytes(codes.hpb(), style, variant);
            return;
        }

        this.SetSolidColor(preset, style, variant);
    }

    /// <summary>
    /// Returns null for a missing or empty record list. Otherwise the new PropertySet2 is handed to
    /// the ColorCodes constructor first, and only then filled by ReadRecords.
    /// </summary>
    internal ColorCodes Build(System.Collections.ArrayList records)
    {
        if (records == null || records.Count == 0)
        {
            return null;
        }

        PropertySet2 properties = new PropertySet2(this);
        ColorCodes codes = new ColorCodes(null, properties, this.workbook);
        ReadRecords(records, properties);
        return codes;
    }

    /// <summary>
    /// The first chunk starts with an entry count, taken as its first 16-bit value shifted right by
    /// 4. Six-byte entries follow from offset 8. For example, 51 gives 3 entries, and their binary
    /// data starts at 8 + 3 * 6 = 26. A negative count reads no entries.
    /// </summary>
    internal static void ReadRecords(System.Collections.ArrayList records, PropertySet2 properties)
    {
        byte[] header = (byte[])records[0];
        int offset = 0;
        int count = System.BitConverter.ToInt16(header, offset) >> 4;
        offset += 8;
        int dataOffset = offset + count * 6;
        int chunkIndex = 0;
        // The loop also stops once a full six-byte entry no longer fits in the first chunk, so a
        // short header just yields fewer properties.
        for (int index = 0; index < count && offset + 6 <= header.Length; index++)
        {
            ushort id = System.BitConverter.ToUInt16(header, offset);
            int value = System.BitConverter.ToInt32(header, offset + 2);
            // With the high bit of the id clear, the 32-bit value is stored as an integer. With it
            // set, the value is a byte length for data read in entry order from the shared data
            // area.
            if ((id & 32768) == 0)
            {
                properties.Set(id, PropertyKind.Integer, value);
            }
            else if (value != 0)
            {
                // A negative length, or one larger than all bytes left across the chunks, ends
                // parsing. Properties read so far are kept, and a zero length is skipped without
                // storing anything.
                if (value < 0 || value > AvailableBytes(records, dataOffset, chunkIndex))
                {
                    break;
                }

                byte[] data = new byte[value];
                // The returned offset and chunk index move the data cursor forward, so the next
                // binary property starts right after this one, even in a later chunk.
                int[] position = CopyChunk(data, dataOffset, records, chunkIndex);
                dataOffset = position[0];
                chunkIndex = position[1];
                properties.Set(id, PropertyKind.Binary, data);
            }

            offset += 6;
        }
    }

    /// <summary>
    /// Sums the bytes from offset in the starting chunk through every later chunk, using a long so
    /// large totals cannot overflow. An out-of-range offset, or a start index past the end, gives
    /// 0.
    /// </summary>
    private static long AvailableBytes(System.Collections.ArrayList chunks, int offset, int chunkIndex)
    {
        long total = 0;
        for (int i = chunkIndex; i < chunks.Count; i++)
        {
            byte[] chunk = (byte[])chunks[i];
            if (i == chunkIndex)
            {
                if (offset < 0 || offset > chunk.Length)
                {
                    return 0;
                }

                total += chunk.Length - offset;
            }
            else
            {
                total += chunk.Length;
            }
        }

        return total;
    }

    /// <summary>
    /// Fills target from the chunks starting at chunks[chunkIndex][offset], moving into later
    /// chunks as needed. It returns the new offset and chunk index. For example, chunks of 10 and
    /// 20 bytes with offset 6 and 8 bytes wanted copy 4 and then 4, returning {4, 1}.
    /// </summary>
    internal static int[] CopyChunk(byte[] target, int offset, System.Collections.ArrayList chunks, int chunkIndex)
    {
        int copied = 0;
        while (chunkIndex < chunks.Count)
        {
            byte[] chunk = (byte[])chunks[chunkIndex];
            int length = chunk.Length - offset;
            // When the rest of the target fits in this chunk, copying stops there. If it fills the
            // chunk exactly, the returned offset equals the chunk length and the index stays on
            // that chunk.
            if (target.Length - copied <= length)
            {
                length = target.Length - copied;
                System.Array.Copy(chunk, offset, target, copied, length);
                offset += length;
                break;
            }

            System.Array.Copy(chunk, offset, target, copied, length);
            // A chunk that is used up moves the cursor to the start of the next chunk. If the
            // chunks run out first, the result is offset 0 with the index equal to the chunk
            // count, so callers check the size with AvailableBytes beforehand.
            offset = 0;
            copied += length;
            chunkIndex++;
        }

        int[] result = new int[2];
        result[0] = offset;
        result[1] = chunkIndex;
        return result;
    }
}
