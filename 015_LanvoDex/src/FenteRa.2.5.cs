/*
 * Gathers several helpers for a document conversion library. LayoutBox holds box metrics that can
 * be copied wholesale or allocated as filled arrays, and PipelineFactory chains a reader, a
 * flow-layout converter and a table builder into one converter chain. ShapeDocumentBuilder
 * assembles a WordDocument holding one JPEG picture described through nested shape records.
 * RecognitionSettings forwards each property to a wrapped ConversionOptions, and VisitableNode
 * hands itself to a visitor. ByteDecoder maps single-byte characters through a 256-entry table,
 * and PathGeometry2 walks outline contours, issuing callbacks for moves, lines and curves, and can
 * shift, transform or measure its points.
 */
using System;
using System.Collections;

internal class LayoutBox {
  private int left, top, right, bottom, weight, height, width, depth;
  internal int Ordinal, Anchor, OffsetValue, Scale;
  internal bool Visible;
  internal int Rank, Mode, Level, Tier, Slot, Handle;
  internal LayoutContainer Container;

  internal LayoutBox() {
  }

  /// <summary>
  /// Every field is assigned, including the private metrics that are otherwise reachable only
  /// through properties, so afterward the two boxes report identical values.
  /// </summary>
  internal void CopyFrom(LayoutBox other) {
    left = other.left;
    top = other.top;
    right = other.right;
    bottom = other.bottom;
    weight = other.weight;
    height = other.height;
    width = other.width;
    depth = other.depth;
    Ordinal = other.Ordinal;
    Anchor = other.Anchor;
    OffsetValue = other.OffsetValue;
    Scale = other.Scale;
    Visible = other.Visible;
    Rank = other.Rank;
    Mode = other.Mode;
    Level = other.Level;
    Tier = other.Tier;
    Slot = other.Slot;
    Handle = other.Handle;
    Container = other.Container;
  }

  public int Left { get => left; set => left = value; }
  public int Top { get => top; set => top = value; }
  public int Right { get => right; set => right = value; }
  public int Bottom { get => bottom; set => bottom = value; }
  public int Weight { get => weight; set => weight = value; }
  public int Height { get => height; set => height = value; }
  public int Width { get => width; set => width = value; }
  public int Depth { get => depth; set => depth = value; }
  public int Offset => OffsetValue;

  /// <summary>
  /// Every slot gets its own new LayoutBox, so callers can write into elements without null checks.
  /// A count of 0 yields an empty array, and a negative count throws before anything is allocated.
  /// </summary>
  internal static LayoutBox[] CreateArray(int count) {
    if (count < 0)
      throw new ArgumentOutOfRangeException(
        LanvoDex.Actions.PdfNamedAction.b("", 3));
    LayoutBox[] boxes = new LayoutBox[count];
    for (int i = 0; i < boxes.Length; i++)
      boxes[i] = new LayoutBox();
    return boxes;
  }
}
internal class PipelineFactory {
  /// <summary>
  /// The stages are built in dependency order, each constructor taking the previous stage. The
  /// table stage can only be handed back to the reader once it exists, and it is the object the
  /// caller receives.
  /// </summary>
  internal static ConverterBase CreatePipeline(ConversionContext context) {
    ReaderStage reader = new ReaderStage(context);
    FlowLayoutConverter flow = new FlowLayoutConverter((ConverterBase) reader, context);
    TableBuilder tables = new TableBuilder((ConverterBase) flow, context);
    reader.__n5feceb66ffc86f38d952786c((ConverterBase) tables);
    return tables;
  }
}
internal class ShapeDocumentBuilder {
    internal WordDocument BuildDocument(DocumentSource source) {
        WordDocument mainObj = new WordDocument();

        #region OfficeArt FSP

        #region shape container

        #region build container drawgroup record
        mainObj.hni().jvc((short)0x0044);
        // The length of source.lgg() is stored here and again, plus 25, in pic.Reserved below, so
        // both values follow the same data.
        mainObj.hni().jvc(source.lgg().Length);
        mainObj.hni().jvc().emi((short)100);

        #region client rectangle (dummy)

        mainObj.hni().jve().pll(new ShapeAnchor(0, 0, 0, 0, false, false));
        mainObj.hni().jve().plk(new ShapeAnchor(0, 0, 0, 0, false, false));
        mainObj.hni().jve().plj(new ShapeAnchor(0, 0, 0, 0, false, false));
        mainObj.hni().jve().pli(new ShapeAnchor(0, 0, 0, 0, false, false));

        #endregion

        #region child anchor (inline image: WidthPoints/HeightPoints)

        // Width and height pass through MathUtil2.ygw and are then cast to short. In C#'s default
        // unchecked context, a result outside -32768..32767 wraps instead of throwing; for
        // example, 40000 becomes -25536.
        mainObj.hni().jve().plj((short)(MathUtil2.ygw(source.lgh().Width)));
        mainObj.hni().jve().pll((short)(MathUtil2.ygw(source.lgh().Height)));
        mainObj.hni().jve().pll(1000);
        mainObj.hni().jve().plj(1000);

        #endregion

        #region pic (client data)

        #region picture fsp
        ShapeRecord pic = new ShapeRecord();
        pic.ShapeType = LanvoDex.General.Paper.Word.Doc.Structures.ODRAW
            .Msobliptype.MsoblipJpeg;
        pic.PrimaryType = LanvoDex.General.Paper.Word.Doc.Structures.ODRAW
            .Msobliptype.MsoblipJpeg;
        pic.ShapeId = 1L;
        pic.Options = new EmptyBlip();
        #endregion

        #region bstore
        BlipRecord bstore = new BlipRecord();
        bstore.hob(source.lgg());
        bstore.hod(new byte[16]);
        bstore.hof(null);
        bstore.hog().ogv((short)1130);
        bstore.lft((short)(255));
        #endregion

        // The blip record is attached to pic's Options before pic is wrapped in spc, so the
        // picture record already carries its blip when it is added to the list.
        pic.Options.moq((RecordBase2)bstore);
        // Reserved is the data length plus 25; for 1000 bytes of source data it becomes 1025.
        pic.Reserved = (long)(source.lgg().Length + 25);
        pic.Guid = new byte[16];
        pic.Version = 255;

        EmptyBlip spc = new EmptyBlip();
        spc.moq(pic);
        mainObj.hnk().plt().Add(spc);
        #endregion

        #region opt

        // Throughout this block, wzd is called with a fresh record before the wzl and wzh
        // accessors are used on the same object.
        mainObj.hnk().pls().wzd(new ChunkRecord());
        mainObj.hnk().pls().wzl().stu = 2147483648;
        mainObj.hnk().pls().wzd(new BodyRecord());
        mainObj.hnk().pls().wzh().vsm(new ShapeBrush(126, 5));

        ShapeProperty protectionPair;
        BorderInfo boolValue;

        #region Set the field rgbOpt0 for record Props

        // Each property block creates its own ShapeProperty and BorderInfo. Reusing the variables
        // is harmless because each Add receives a distinct instance, so later blocks do not alter
        // entries already added.
        protectionPair = new ShapeProperty();
        protectionPair.abbp(1);
        boolValue = new BorderInfo();
        // ley is called twice, first with a number and then with false, which selects different
        // overloads. lfa is set to true only in this first property.
        boolValue.ley(260);
        boolValue.lfa(true);
        boolValue.ley(false);
        protectionPair.abbp(boolValue);

        mainObj.hnk().pls().wzh().vsl().ues().Add(protectionPair);
        #endregion

        #region Set the field rgbOpt1 for record Props

        protectionPair = new ShapeProperty();
        protectionPair.abbp(393216);
        boolValue = new BorderInfo();
        boolValue.ley(319);
        boolValue.lfa(false);
        boolValue.ley(false);
        protectionPair.abbp(boolValue);

        mainObj.hnk().pls().wzh().vsl().ues().Add(protectionPair);
        #endregion

        #region Set the field rgbOpt2 for record Props

        protectionPair = new ShapeProperty();
        protectionPair.abbp(1048576);
        boolValue = new BorderInfo();
        boolValue.ley(447);
        boolValue.lfa(false);
        boolValue.ley(false);
        protectionPair.abbp(boolValue);

        mainObj.hnk().pls().wzh().vsl().ues().Add(protectionPair);
        #endregion

        #region Set the field rgbOpt3 for record Props

        protectionPair = new ShapeProperty();
        protectionPair.abbp(524288);
        boolValue = new BorderInfo();
        boolValue.ley(511);
        boolValue.lfa(false);
        boolValue.ley(false);
        protectionPair.abbp(boolValue);

        mainObj.hnk().pls().wzh().vsl().ues().Add(protectionPair);
        #endregion

        #region Set the field rgbOpt4 for record Props

        protectionPair = new ShapeProperty();
        protectionPair.abbp(131072);
        boolValue = new BorderInfo();
        boolValue.ley(959);
        boolValue.lfa(false);
        boolValue.ley(false);
        protectionPair.abbp(boolValue);

        mainObj.hnk().pls().wzh().vsl().ues().Add(protectionPair);
        #endregion

        #endregion

        #region client anchor

        mainObj.hnk().pls().wzd(new IndexRecord());

        #region default ClientAnchor object
        mainObj.hnk().pls().wzf().vry();
        mainObj.hnk().pls().wzf().vsa(true);
        mainObj.hnk().pls().wzf().vsg(true);
        #endregion

        #endregion

        mainObj.hnj(string.Empty);
        #endregion

        #endregion

        #endregion

        return mainObj;
    }
}
internal class RecognitionSettings {
  /// <summary>
  /// All settings live in this ConversionOptions instance, and each property reads or writes it
  /// directly, with no copy kept here.
  /// </summary>
  internal ConversionOptions inner = new ConversionOptions();

  /// <summary>
  /// The getter and setter cast between two different enum types, so values carry over by their
  /// underlying number.
  /// </summary>
  public LanvoDex.General.Paper.Word.Doc.DocRecognitionMode RecognitionMode {
    get =>
      (LanvoDex.General.Paper.Word.Doc.DocRecognitionMode) inner.jrt();
    set =>
      inner.jrt((LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode) value);
  }

  public bool Enabled {
    get => inner.jru();
    set => inner.jru(value);
  }

  public bool Flag => inner.jrv();

  public bool Option {
    get => inner.jrw();
    set => inner.jrx(value);
  }

  public object Payload {
    get => inner.jrx();
    // The value is cast to IErrorMapper before it is stored, so a non-null object of any other
    // type throws InvalidCastException here.
    set => inner.jrt((object) (IErrorMapper) value);
  }

  public bool Active {
    get => inner.jry();
    set => inner.jry(value);
  }

  public float Ratio {
    get => inner.jrz();
    set => inner.jrt(value);
  }

  public bool Locked {
    get => inner.jsa();
    set => inner.jrw(value);
  }

  /// <summary>
  /// Strict is write-only; this class offers no way to read it back.
  /// </summary>
  public bool Strict {
    set => inner.jrt(value);
  }
}
internal class VisitableNode : ElementBase2 {
  private ArrayList
    items = new ArrayList(),
    spare = new ArrayList();

  private float angle, pitch, roll, yaw, zoom, gain;

  /// <summary>
  /// Items returns the list itself, so callers that add or remove entries change this node's
  /// contents.
  /// </summary>
  public ArrayList Items => items;

  public float Angle2 {
    get => angle;
    set => angle = value;
  }

  public float Pitch2 {
    get => pitch;
    set => pitch = value;
  }

  public float Roll2 {
    get => roll;
    set => roll = value;
  }

  public float Yaw2 {
    get => yaw;
    set => yaw = value;
  }

  public float Zoom2 {
    get => zoom;
    set => zoom = value;
  }

  public float Gain2 {
    get => gain;
    set => gain = value;
  }

  /// <summary>
  /// This is double dispatch: the visitor's overload for VisitableNode is chosen at compile time
  /// from the static type of this.
  /// </summary>
  public void __n5feceb66ffc86f38d952786c(IDocumentVisitor visitor) {
    visitor.__n5feceb66ffc86f38d952786c(this);
  }
}
internal class ByteDecoder : IMapEntry {
  private byte[] glyphIds;

  public ByteDecoder(ushort platformId, ushort encodingId) : base(platformId, encodingId) {
  }

  /// <summary>
  /// The two ern results are read and discarded before the table. Exactly 256 bytes then fill
  /// glyphIds, one per character code, and the base ert call runs only after the table is read.
  /// </summary>
  internal override void Read(BigEndianReader reader) {
    reader.ern();
    reader.ern();
    glyphIds = new byte[256];
    for (int i = 0; i < glyphIds.Length; i++)
      glyphIds[i] = reader.erm();
    base.ert(reader);
  }

  /// <summary>
  /// Characters above U+00FF return 0; all others index the table directly, so 'A' (65) returns
  /// glyphIds[65].
  /// </summary>
  public override int MapChar(char c) {
    if (c < '\0' || c > '\u00FF')
      return 0;
    return (int) glyphIds[(int) c];
  }
}
internal class PathGeometry2 {
  public short ContourCount, PointCount;
  public Element2[] Points;
  public char[] Tags;
  public short[] Indices;
  public int Revision;

  /// <summary>
  /// Walks every contour, whose last point index is stored in Indices, and reports it through
  /// callbacks. Resources is called once at each contour's start, Annotations for straight
  /// segments, Contents for curves with one control point, and Parent for curves with two. The low
  /// two tag bits give each point's role: 1 means a point on the path, 0 a single control point,
  /// and 2 one of a pair. Any nonzero callback result is returned at once; malformed tags return
  /// 20; success returns 0.
  /// </summary>
  public int Traverse(
    PageRecord callbacks,
    object user) {
    Element2 last = new Element2(), control = new Element2(), start = new Element2();
    int limit = 0;
    int point = 0;
    int tag = 0;
    uint first = 0U;
    int contour = 0;
    int error;

    // first holds the index of the contour's first point and moves to lastIndex + 1 after each
    // contour, so contours must lie back to back in Points.
    for (; contour < ContourCount; contour++)
    {
      int lastIndex = Indices[contour];
      limit = lastIndex;
      start = Points[first];
      last = Points[lastIndex];
      control.adlq = start.adlq;
      control.adlr = start.adlr;
      point = (int) first;
      tag = (int) first;
      int kind = Tags[tag] & 3;

      // A contour may not begin with a point tagged as one of a control pair.
      if (kind == 2)
        return 20;

      // When the first point is a single control point, the start is taken from elsewhere. If the
      // last point lies on the path, it becomes the start and is dropped from the scan by lowering
      // limit. Otherwise the start is the midpoint of the first and last points: (0,0) and (10,20)
      // give (5,10), with long division truncating toward zero. Stepping point and tag back makes
      // the loop revisit the first point as a control.
      if (kind == 0)
      {
        if ((Tags[lastIndex] & 3) == 1)
        {
          start = last;
          limit--;
        }
        else
        {
          start.adlq = (start.adlq + last.adlq) / 2L;
          start.adlr = (start.adlr + last.adlr) / 2L;
          last = start;
        }
        point--;
        tag--;
      }

      error = callbacks.Resources(start, user);
      if (error != 0)
        return error;

      bool closed = false;
      // The scan ends at limit, or earlier once a curve has closed the contour back to its start.
      while (!closed && point < limit)
      {
        point++;
        tag++;
        kind = Tags[tag] & 3;

        if (kind == 1)
        {
          Element2 vec = new Element2();
          vec.adlq = Points[point].adlq;
          vec.adlr = Points[point].adlr;
          error = callbacks.Annotations(vec, user);
          if (error != 0)
            return error;
        }
        else if (kind == 0)
        {
          // Consecutive single control points imply an on-path point midway between them. Controls
          // (0,0) then (10,10) emit a curve ending at (5,5), and (10,10) becomes the next control.
          control.adlq = Points[point].adlq;
          control.adlr = Points[point].adlr;
          while (true)
          {
            // Running out of points while holding a control closes the contour with a curve back
            // to start. The result of that call is checked after the loop.
            if (point >= limit)
            {
              error = callbacks.Contents(control, start, user);
              closed = true;
              break;
            }

            Element2 vec = new Element2();
            Element2 middle = new Element2();
            point++;
            tag++;
            kind = Tags[tag] & 3;
            vec.adlq = Points[point].adlq;
            vec.adlr = Points[point].adlr;

            if (kind == 1)
            {
              error = callbacks.Contents(control, vec, user);
              if (error != 0)
                return error;
              break;
            }

            if (kind != 0)
              return 20;

            middle.adlq = (control.adlq + vec.adlq) / 2L;
            middle.adlr = (control.adlr + vec.adlr) / 2L;
            error = callbacks.Contents(control, middle, user);
            if (error != 0)
              return error;
            control = vec;
          }
        }
        else
        {
          Element2 vec1 = new Element2();
          Element2 vec2 = new Element2();
          // A pair-control segment needs a second tag-2 point right after this one within the
          // contour; otherwise the walk returns 20.
          if (point + 1 > limit || (Tags[tag + 1] & 3) != 2)
            return 20;

          point += 2;
          tag += 2;
          vec1.adlq = Points[point - 2].adlq;
          vec1.adlr = Points[point - 2].adlr;
          vec2.adlq = Points[point - 1].adlq;
          vec2.adlr = Points[point - 1].adlr;

          // If the pair used up the contour, the curve ends at start and closes it. Otherwise the
          // curve ends at the next point, which is consumed so the following pass starts after it.
          if (point > limit)
          {
            error = callbacks.Parent(vec1, vec2, start, user);
            closed = true;
          }
          else
          {
            Element2 vec = new Element2();
            vec.adlq = Points[point].adlq;
            vec.adlr = Points[point].adlr;
            error = callbacks.Parent(vec1, vec2, vec, user);
            if (error != 0)
              return error;
          }
        }
      }

      // A contour not already closed by a curve gets a straight segment back to start.
      if (!closed)
        error = callbacks.Annotations(start, user);
      if (error != 0)
        return error;

      first = (uint) (lastIndex + 1);
    }

    return 0;
  }

  /// <summary>
  /// Only the first PointCount entries are shifted; any later entries in Points are left as they
  /// are.
  /// </summary>
  public void Translate(long dx, long dy) {
    for (int i = 0; i < PointCount; i++)
    {
      Points[i].adlq += dx;
      Points[i].adlr += dy;
    }
  }

  /// <summary>
  /// A null matrix leaves the points unchanged.
  /// </summary>
  public void ApplyTransform(Transform2 matrix) {
    int count = PointCount;
    if (matrix == null)
      return;
    for (int i = 0; i < count; i++)
      Points[i].adls(matrix);
  }

  /// <summary>
  /// Writes the bounding box of the first PointCount points into bounds, with yzo/yzq holding the x
  /// minimum and maximum and yzp/yzr the y minimum and maximum. Points (3,7) and (-2,4) give x from
  /// -2 to 3 and y from 4 to 7. With no points all four values are 0, and a null bounds does
  /// nothing.
  /// </summary>
  public void Emit(OutputBounds bounds) {
    if (bounds == null)
      return;

    long xMin, yMin, xMax, yMax;
    if (PointCount != 0)
    {
      xMin = xMax = Points[0].adlq;
      yMin = yMax = Points[0].adlr;
      for (int i = 1; i < PointCount; i++)
      {
        long x = Points[i].adlq;
        if (x < xMin)
          xMin = x;
        if (x > xMax)
          xMax = x;
        long y = Points[i].adlr;
        if (y < yMin)
          yMin = y;
        if (y > yMax)
          yMax = y;
      }
    }
    else
    {
      xMin = 0L;
      yMin = 0L;
      xMax = 0L;
      yMax = 0L;
    }

    bounds.yzo = xMin;
    bounds.yzq = xMax;
    bounds.yzp = yMin;
    bounds.yzr = yMax;
  }
}
