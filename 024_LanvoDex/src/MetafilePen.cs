/// <summary>
/// Holds a metafile pen read from one of three record layouts and turns it into a DrawingPen.
/// ReadPen16, ReadPen32 or ReadBrushedPen fills in the style, width and color, and for brushed pens
/// the hatch or pattern data. Each reader ends by re-checking the style, so a Null style switches
/// the pen off. CreatePen then picks a plain, hatched or pattern brush from the pen type. It also
/// applies dash, cap and join, each taken from masked bits of the same style value.
/// </summary>
internal class MetafilePen : spr2832 {
    private enum PenType : int {
        None = 0,
        Solid = 1,
        Hatched = 2,
        Brushed = 3,
    }
    private ColorValue penColor;
    /// <summary>
    /// Set from the record by ReadPen32 and ReadBrushedPen; ReadPen16 leaves it untouched, so on
    /// that path it holds only what SetObjectIndex stored.
    /// </summary>
    private int objectIndex;
    private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle hatchStyle;
    private byte[] patternBits;
    /// <summary>
    /// Starts as Solid. ReadBrushedPen can change it to Hatched or Brushed, and UpdatePenType can
    /// change it to None, which makes CreatePen return null.
    /// </summary>
    private PenType penType;
    private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle penStyle;
    private float width;
    internal MetafilePen() {
        penStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Solid;
        width = 1f;
        penColor = ColorValue.aake;
        hatchStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle.Horizontal;
        penType = PenType.Solid;
    }
    internal void SetPenStyle(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle style) {
        penStyle = style;
        UpdatePenType();
    }
    internal void SetPenColor(ColorValue color) {
        penColor = color;
    }
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType spr2832.__nd4735e3a265e16eee03f5971() {
        return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Pen;
    }
    public int GetObjectIndex() {
        return objectIndex;
    }
    public void SetObjectIndex(int index) {
        objectIndex = index;
    }
    /// <summary>
    /// Reads the style, then the width, then one further 16-bit value that is discarded, and
    /// finally the color.
    /// </summary>
    internal void ReadPen16(MetafileReader reader) {
        penStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle)reader.ReadInt16();
        // Width is clamped to at least 1, so a stored 0 or -3 both become 1.
        width = System.Math.Max(reader.ReadInt16(), (short)1);
        reader.ReadInt16();
        penColor = reader.nxp();
        UpdatePenType();
    }
    /// <summary>
    /// Reads fields in the same order as ReadPen16, but they are 32-bit and follow a leading object
    /// index; the width is clamped the same way.
    /// </summary>
    internal void ReadPen32(BinaryReader2 reader) {
        objectIndex = reader.ReadInt32();
        penStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle)reader.ReadInt32();
        width = System.Math.Max(reader.ReadInt32(), 1);
        reader.ReadInt32();
        penColor = reader.anzq();
        UpdatePenType();
    }
    /// <summary>
    /// Reads the index, the two offsets later handed to ImageReader, then style, width and brush
    /// style; which color, hatch and pattern data follow depends on the brush style.
    /// </summary>
    internal void ReadBrushedPen(BinaryReader2 reader) {
        objectIndex = reader.ReadInt32();
        reader.ReadInt32();
        int bitmapOffset = reader.ReadInt32();
        reader.ReadInt32();
        int bitsOffset = reader.ReadInt32();
        penStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle)reader.ReadUInt32();
        width = System.Math.Max(reader.ReadInt32(), 1);
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle brushStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle)reader.ReadUInt32();
        // Only solid and hatched brushes take their color from here. Other styles still consume
        // the 32-bit value, so the hatch field after it is read from the right position.
        if (brushStyle == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Solid
            || brushStyle == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Hatched) {
            penColor = reader.anzq();
        } else {
            reader.ReadInt32();
        }
        hatchStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle)reader.ReadInt32();
        // This is a bitwise test, so any brush style that contains all of Hatched's bits selects a
        // hatched pen.
        if ((brushStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Hatched) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Hatched) {
            penType = PenType.Hatched;
        }
        reader.anzh();
        // A DIB pattern skips one more 32-bit value and decodes its pattern from the two offsets
        // read earlier.
        if (brushStyle == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.DibPatternPt) {
            penType = PenType.Brushed;
            reader.ReadInt32();
            patternBits = ImageReader.irs(reader, bitmapOffset, bitsOffset);
        }
        // Runs last so that a Null style overrides whichever type was chosen above.
        UpdatePenType();
    }
    /// <summary>
    /// Builds a new pen on each call and returns null for PenType.None, so callers must handle a
    /// missing pen. backColor is used only by hatched pens, where penColor draws the hatch lines.
    /// </summary>
    internal DrawingPen CreatePen(ColorValue backColor) {
        DrawingPen pen;
        BrushRecord brush;
        switch (penType) {
        case PenType.None:
            return null;
        case PenType.Hatched:
            // The cast keeps the numeric value, so each GdiHatchStyle must share its number with
            // the matching System.Drawing hatch style.
            brush = new HatchBrush2((System.Drawing.Drawing2D.HatchStyle)hatchStyle, penColor, backColor);
            pen = new DrawingPen(brush, width);
            break;
        case PenType.Brushed:
            brush = new PsBrush(patternBits, System.Drawing.Drawing2D.WrapMode.Tile);
            pen = new DrawingPen(brush, width);
            break;
        default:
            pen = new DrawingPen(penColor, width);
            break;
        }
        // One style value carries three independent settings; each mask isolates one setting
        // before it is mapped.
        SetDashStyle(pen, penStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.StyleMask);
        SetLineCap(pen, penStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.EndCapMask);
        SetLineJoin(pen, penStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.JoinMask);
        return pen;
    }
    /// <summary>
    /// Only ever changes the type to None. Any other style keeps the current type, so a hatched or
    /// brushed type survives.
    /// </summary>
    private void UpdatePenType() {
        if ((penStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.StyleMask) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Null) {
            penType = PenType.None;
        }
    }
    private static void SetDashStyle(DrawingPen pen, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle style) {
        switch (style) {
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Dot:
            pen.yhk(System.Drawing.Drawing2D.DashStyle.Dot);
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Dash:
            pen.yhk(System.Drawing.Drawing2D.DashStyle.Dash);
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.DashDot:
            pen.yhk(System.Drawing.Drawing2D.DashStyle.DashDot);
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Solid:
            pen.yhk(System.Drawing.Drawing2D.DashStyle.Solid);
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.DashDotDot:
            pen.yhk(System.Drawing.Drawing2D.DashStyle.DashDotDot);
            return;
        // Dash bits that match none of the cases leave the pen's dash unchanged.
        default:
            return;
        }
    }
    private static void SetLineCap(DrawingPen pen, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle style) {
        System.Drawing.Drawing2D.LineCap cap;
        switch (style) {
        // A masked value equal to Solid gives round ends.
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Solid:
            cap = System.Drawing.Drawing2D.LineCap.Round;
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.EndCapSquare:
            cap = System.Drawing.Drawing2D.LineCap.Square;
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.EndCapFlat:
            cap = System.Drawing.Drawing2D.LineCap.Flat;
            break;
        // Cap values outside the three handled cases throw, which aborts CreatePen.
        default:
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("গ␠⌢㨤↦ँ᜸१❪ऺℬᜦ࡮浰❲ء⬺ॾਂ⽸㻊Ⳣ૒䵤⓶㛨", 17));
        }
        pen.yhk(cap);
        pen.yhn(cap);
    }
    private static void SetLineJoin(DrawingPen pen, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle style) {
        switch (style) {
        // As with caps, a masked value equal to Solid gives round joins, and any join value not
        // listed throws.
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Solid:
            pen.yhk(System.Drawing.Drawing2D.LineJoin.Round);
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.JoinBevel:
            pen.yhk(System.Drawing.Drawing2D.LineJoin.Bevel);
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.JoinMiter:
            pen.yhk(System.Drawing.Drawing2D.LineJoin.Miter);
            return;
        default:
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("গ␠⌢㨤↦ँ᜸१❪ऺℬᜦ࡮浰❲ء⬺ॾਂ⽸㻊Ⳣ૒䵤⓶㛨", 14));
        }
    }
}
