/*
 * Reads outlines from a TrueType-style glyf table and writes them back out. GetGlyph seeks to a
 * glyph using the offsets fetched for its index and the next index, reads its header, and builds
 * one of two kinds of glyph: a simple glyph, whose quadratic points become line and cubic
 * segments, or a composite glyph, whose components are parsed recursively from the same reader.
 * SerializeGlyph turns a GlyphInfo back into glyf bytes and caches each result in m_Storage under
 * a key from GetGlyfKey; ExportTable joins the cached bytes in serialization order. The components
 * of a composite glyph must be serialized before the composite itself, because their indices are
 * looked up in that cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// Holds the serialization cache. m_Storage keeps the byte arrays in the order they were produced,
/// and m_upTable maps a glyph key to that position, which composite records written by
/// SerializeGlyph use as the component index.
/// </summary>
internal class GlyphLoader : FontTable
{
  #region Constants
  public const string DefaultName = "glyf";
  public const string GlyfTableTag = "glyf";
  #endregion

  //------------------- Fields ------------------------------------
  #region Fields

  private ArrayList m_Storage;
  /// <summary>
  /// Receives each glyph that SerializeGlyph did not find in the cache, in the same order as
  /// m_Storage; nothing in this class reads it back.
  /// </summary>
  private ArrayList m_indexStorage;
  /// <summary>
  /// Maps the string from GetGlyfKey to a boxed ushort position in m_Storage; glyphs whose key is
  /// null are never entered.
  /// </summary>
  private Hashtable m_upTable;
  #endregion

  #region ConstructorsMethods
  /// <summary>
  /// Создает новый экземпляр класса GlyphLoader
  /// </summary>
  /// <param name="tableDirectory">Таблица из сборника таблиц файла шрифта</param>
  public GlyphLoader(TableRecord2 tableDirectory): base(tableDirectory)
  {
    // Whichever constructor is used, all three collections start empty, so ExportTable has nothing
    // of its own to write until SerializeGlyph fills m_Storage.
    m_Storage = new ArrayList();
    m_indexStorage = new ArrayList();
    m_upTable = new Hashtable();
  }
  public GlyphLoader(GlyphIdentifier stream, uint offsetInFile, uint size, uint crc)
    : base(stream, offsetInFile, size, crc)
  {
    m_Storage = new ArrayList();
    m_indexStorage = new ArrayList();
    m_upTable = new Hashtable();
  }
  #endregion

  #region Methods
  /// <summary>
  /// Проверяет существует ли глиф под данным порядковым номером
  /// </summary>
  /// <param name="glyfIndex">Номер глифа</param>
  /// <returns>True если глиф существует</returns>
  public virtual bool HasGlyph(int glyfIndex)
  {
    // Valid indices run from 0 up to, but not including, the count returned by amvd(); a negative
    // index gives false without touching the table.
    return (glyfIndex < 0) ? false : (glyfIndex < ixy().asyl().amvd());
  }
  /// <summary>
  /// Получает глиф
  /// </summary>
  /// <param name="glyfIndex">Порядковый номер глифа</param>
  /// <returns>Глиф с данным порядковым номером</returns>
  public virtual GlyphInfo GetGlyph(int glyfIndex)
  {
    // Always returns a glyph, because running out of data is turned into an empty glyph marked
    // ParsedWithErrors.
    return GetGlyfInfo(glyfIndex);
  }

  /// <summary>
  /// Adds the direct component ids of a composite glyph to components, skipping ids that ahei
  /// already reports. Simple and empty glyphs add nothing, and components of components are not
  /// followed.
  /// </summary>
  public void ReadGlyphComponents(int glyfIndex, GlyphComponentList components)
  {
    using (GlyphDataReader stream = new GlyphDataReader(ixz().uhl().aevb()))
    {
      uint offsetInFile = ixy().asym().__nbdd2d3af3a5a1213497d4f1f().adgd(glyfIndex);
      uint nextOffsetInFile = ixy().asym().__nbdd2d3af3a5a1213497d4f1f().adgd(glyfIndex + 1);

      // Equal offsets for an index and the next one mean the glyph has no data.
      if (offsetInFile == nextOffsetInFile) // Empty glyf
      {
        return;
      }

      stream.iyo((long)(iyc() + offsetInFile));
      short numberOfContours = stream.iyw();
      // Only a negative contour count marks a composite glyph.
      if (numberOfContours >= 0)
      {
        return;
      }

      // Skips the four 16-bit bounds values (8 bytes) that follow the contour count.
      stream.iyo(stream.iyl() + 8L);

      while (true)
      {
        ushort bitwiseComponentFlags = stream.iza();
        GlyphId componentId = new GlyphId(stream.iza());
        if (!components.ahei((FontTagKey)componentId))
        {
          components.Add(componentId);
        }

        if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) == 0)
        {
          break;
        }

        // Skips only the bytes that come after the flags and the glyph index. The two arguments
        // take 2 bytes as bytes or 4 as words, plus 2 for one scale, 4 for separate x and y scales
        // and 8 for a two-by-two matrix; for example, word arguments with a single scale give 4 +
        // 2 = 6 bytes.
        int skip = (bitwiseComponentFlags & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) == 0 ? 2 : 4;
        if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
        {
          skip += 2;
        }
        else if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
        {
          skip += 4;
        }
        if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
        {
          skip += 8;
        }
        stream.iyo(stream.iyl() + skip);
      }
    }
  }

  /// <summary>
  /// Opens its own reader, so each call parses independently. The glyph's Code comes from
  /// ixy().asyj().amwp() in both the success path and the error path.
  /// </summary>
  private GlyphInfo GetGlyfInfo(int glyfIndex)
  {
    GlyphInfo glyf;

    using (GlyphDataReader stream = new GlyphDataReader(ixz().uhl().aevb()))
    {
      try
      {
        ParseGlyf(stream, glyfIndex, out glyf, 0);
        glyf.Code = (int)ixy().asyj().amwp();
      }
      catch (EndOfStreamException e)
      {
        // Only EndOfStreamException is caught. The index and the exception text are logged and a
        // fresh glyph replaces whatever ParseGlyf produced, so callers never get a partial outline
        // from this method.
        Logger.lsx(string.Format(PdfNamedAction.b("", 7), glyfIndex, e.ToString()));
        glyf = new GlyphInfo();
        glyf.Code = (int)ixy().asyj().amwp();
        glyf.State = GliphStateEnum.ParsedWithErrors;
      }
    }

    return glyf;
  }

  /// <summary>
  /// Разбирает битовый поток
  /// </summary>
  /// <param name="stream">Поток</param>
  /// <param name="glyfIndex">Порядковый номер глифа</param>
  /// <param name="glyf">Глиф</param>
  /// <param name="depth">Глубина вложенности составного глифа</param>
  private void ParseGlyf(GlyphDataReader stream, int glyfIndex, out GlyphInfo glyf, int depth)
  {
    // Metrics are filled in even for empty glyphs, and depth rises by one for each composite
    // level.
    uint offsetInFile = ixy().asym().__nbdd2d3af3a5a1213497d4f1f().adgd(glyfIndex);
    uint nextOffsetInFile = ixy().asym().__nbdd2d3af3a5a1213497d4f1f().adgd(glyfIndex + 1);

    double leftSideBearing = 0d;
    double minY = 0d;
    double advance = 0d;
    double height = 0d;
    BoundingBox rect = new BoundingBox();

    // Chooses where the advance and the left side bearing come from. With exactly one entry from
    // aktb(), every glyph uses entry 0 and aktc()[0]. An index past the last entry takes its
    // advance from asyp().ahdj() and its bearing from aktc() at glyfIndex minus the entry count;
    // for example, with 10 entries, index 12 reads aktc()[2]. Any other index uses its own entry.
    if (ixy().asyq().aktb().aktm() == 1)
    {
      advance = ixy().asyq().aktb().aktm(0).aktf;
      leftSideBearing = ixy().asyq().aktc()[0];
    }
    else if (glyfIndex > ixy().asyq().aktb().aktm() - 1)
    {
      advance = ixy().asyp().ahdj();
      leftSideBearing = ixy().asyq().aktc()[glyfIndex - ixy().asyq().aktb().aktm()];
    }
    else
    {
      advance = ixy().asyq().aktb().aktm(glyfIndex).aktf;
      leftSideBearing = ixy().asyq().aktb().aktm(glyfIndex).aktk;
    }

    // An empty glyph gets a descriptor with no bytes and keeps the default bounds.
    if (offsetInFile == nextOffsetInFile) // Empty glyf
    {
      glyf = new GlyphInfo();
      glyf.Descriptor = new GlyphInfo.GlyphDescriptor(ixz(), new GlyphId(glyfIndex), new byte[0]);
    }
    else
    {
      // Positions the reader at the glyph, which starts at iyc() plus the glyph's offset.
      stream.iyo((long)(iyc() + offsetInFile));

      short numberOfContours = stream.iyw();

      short minX = stream.iyu();
      short minYValue = stream.iyu();
      short maxX = stream.iyu();
      short maxY = stream.iyu();

      rect = new BoundingBox();
      rect.lsy = minX;
      rect.lta = maxX;
      rect.lsz = minYValue;
      rect.ltb = maxY;
      height = minYValue;

      // The composite's component list is filled in place through compositeGlyf, which glyf
      // already refers to.
      if (numberOfContours <= -1) // Составной глиф
      {
        CompositeGlyph compositeGlyf = new CompositeGlyph();
        glyf = compositeGlyf;
        ParseCompositeGlyf(stream, glyfIndex, depth, compositeGlyf);
      }
      else // простой глиф
      {
        glyf = new GlyphInfo();
        ParseSimpleGlyf(stream, glyfIndex, glyf, offsetInFile, numberOfContours);
      }
    }

    // MinX receives the left side bearing rather than a bounds value, and MinY keeps its initial
    // 0.
    glyf.MinX = leftSideBearing;
    glyf.MinY = minY;
    glyf.Advance = advance;
    glyf.Height = height;
    glyf.Bounds = rect;
  }

  /// <summary>
  /// Reads, in order, the contour end indices, the instructions, the point flags and the x and then
  /// y coordinates, then turns the points into segments on glyf.Contours. A zero contour count
  /// returns at once, leaving no contours and no descriptor set here.
  /// </summary>
  private void ParseSimpleGlyf(GlyphDataReader stream, int glyfIndex, GlyphInfo glyf, uint offsetInFile, short numberOfContours)
  {
    if (numberOfContours == 0)
    {
      return;
    }

    ushort[] endsOfContours = new ushort[numberOfContours];

    int endOfContoursPosition = 0;
    while (endOfContoursPosition < endsOfContours.Length)
    {
      endsOfContours[endOfContoursPosition++] = stream.iza();
    }

    // The instructions are read only to move the reader past them; they are not stored.
    ushort instructionLength = stream.iza();

    byte[] instructions = new byte[instructionLength];
    int instructionPosition = 0;
    while (instructionPosition < instructions.Length)
    {
      instructions[instructionPosition++] = stream.iyz();
    }

    // The point count is the largest contour end plus one; for example, ends 3 and 7 give 8
    // points.
    int pointCount = 0;
    foreach (ushort endOfContour in endsOfContours)
    {
      if (pointCount < endOfContour)
      {
        pointCount = endOfContour;
      }
    }
    pointCount++;

    byte[] outlineFlags = new byte[pointCount];
    int outlineFlagsPosition = 0;
    while (outlineFlagsPosition < outlineFlags.Length)
    {
      byte currentOutlineFlag = stream.iyz();
      outlineFlags[outlineFlagsPosition] = currentOutlineFlag;
      // A repeat flag is followed by a count byte. The flag is copied into that many further
      // slots, stopping at the end of the array so that a large count cannot overrun it.
      if ((currentOutlineFlag & (byte)OutlineFlagsEnum.Repeat) != 0)
      {
        int repeatTime = stream.iyz();
        for (int i = 0; i < repeatTime && outlineFlagsPosition + 1 < outlineFlags.Length; i++)
        {
          outlineFlagsPosition++;
          outlineFlags[outlineFlagsPosition] = currentOutlineFlag;
        }
      }
      outlineFlagsPosition++;
    }

    short[] xCoordinates = new short[pointCount];
    double[] xPoints = new double[pointCount];
    for (int i = 0; i < pointCount; i++)
    {
      byte outlineFlag = outlineFlags[i];
      // Each x value is a delta. Without the short bit, a clear positive bit means a signed 16-bit
      // read and a set positive bit means the same x as the previous point (delta 0). With the
      // short bit, the delta is one unsigned byte whose sign comes from the positive bit.
      if ((outlineFlag & (byte)OutlineFlagsEnum.XShortVector) == 0)
      {
        if ((outlineFlag & (byte)OutlineFlagsEnum.PositiveXShortVector) == 0)
          xCoordinates[i] = stream.iyw();
        else
          xCoordinates[i] = 0;
      }
      else
      {
        if ((outlineFlag & (byte)OutlineFlagsEnum.PositiveXShortVector) == 0)
          xCoordinates[i] = (short)(-stream.iyz());
        else
          xCoordinates[i] = stream.iyz();
      }
      // Deltas are summed into absolute positions; for example, deltas 10, -3 and 0 give x = 10, 7
      // and 7.
      xPoints[i] = (i != 0) ? xCoordinates[i] + xPoints[i - 1] : xCoordinates[i];
    }

    short[] yCoordinates = new short[pointCount];
    double[] yPoints = new double[pointCount];
    for (int i = 0; i < pointCount; i++)
    {
      byte outlineFlag = outlineFlags[i];
      if ((outlineFlag & (byte)OutlineFlagsEnum.YShortVector) == 0)
      {
        if ((outlineFlag & (byte)OutlineFlagsEnum.PositiveYShortVector) == 0)
          yCoordinates[i] = stream.iyw();
        else
          yCoordinates[i] = 0;
      }
      else
      {
        if ((outlineFlag & (byte)OutlineFlagsEnum.PositiveYShortVector) == 0)
          yCoordinates[i] = (short)(-stream.iyz());
        else
          yCoordinates[i] = stream.iyz();
      }
      // Same accumulation as for x, using the y bits of each flag.
      yPoints[i] = (i != 0) ? yCoordinates[i] + yPoints[i - 1] : yCoordinates[i];
    }

    for (int i = 0; i < pointCount; i++)
    {
      // From here on only bit 0 matters: 1 means the point lies on the curve, and 0 means it is a
      // quadratic control point.
      outlineFlags[i] &= 1;
    }

    // previousEnd holds the last point index of the previous contour, so each contour spans
    // previousEnd + 1 through its own end index.
    int previousEnd = -1;
    for (int contour = 0; contour < endsOfContours.Length; contour++)
    {
      int contourEnd = endsOfContours[contour];
      double startX = 0d;
      double startY = 0d;
      bool started = false;

      for (int i = previousEnd + 1; i <= contourEnd; i++)
      {
        // The first point becomes the start point. If it is off the curve but the contour's last
        // point is on it, the contour starts at that last point and i is stepped back; the loop's
        // increment then brings the first point round again as the first control point of a curve.
        if (i == previousEnd + 1 && !started)
        {
          if ((outlineFlags[i] & 1) == 0 && (outlineFlags[contourEnd] & 1) != 0)
          {
            startX = xPoints[contourEnd];
            startY = yPoints[contourEnd];
            i--;
          }
          else
          {
            startX = xPoints[i];
            startY = yPoints[i];
          }
          glyf.Contours.uhw().yqf(new Point2D(startX, startY));
          started = true;
          continue;
        }

        // An on-curve point after the start is joined to the path by a straight ArcSegment.
        if ((outlineFlags[i] & 1) != 0)
        {
          glyf.Contours.uhw().yqf(new ArcSegment(xPoints[i], yPoints[i]));
          continue;
        }

        // A run of off-curve points begins here. curveStart is the on-curve point before the run,
        // which is the contour's last point when the run begins at the contour's first point. The
        // loop counts the run and stops at the next on-curve point, or wraps to the contour's
        // first point on passing its end.
        int previous = i - 1;
        int curveStart = (previous == previousEnd) ? contourEnd : previous;
        int offCurveCount = 0;
        int curveEnd;
        while (true)
        {
          if (i == contourEnd + 1)
          {
            curveEnd = previousEnd + 1;
            break;
          }
          if ((outlineFlags[i] & 1) != 0)
          {
            curveEnd = i;
            break;
          }
          i++;
          offCurveCount++;
        }

        double endX = xPoints[curveEnd];
        double endY = yPoints[curveEnd];
        // Each case turns the quadratic run into cubic segments. With one control point Q, the
        // cubic controls are (start + 2Q)/3 and (2Q + end)/3; for example, start 0, Q 30 and end
        // 60 give 20 and 40. Case 2 uses its own formula, (4Q1 - start)/3 and (4Q2 - end)/3.
        switch (offCurveCount)
        {
          case 0:
            glyf.Contours.uhw().yqf(new ArcSegment(endX, endY));
            break;
          case 1:
            glyf.Contours.uhw().yqf(new CubicCurveSegment(
              (xPoints[curveStart] + 2d * xPoints[previous + 1]) / 3d, (yPoints[curveStart] + 2d * yPoints[previous + 1]) / 3d,
              (2d * xPoints[previous + 1] + xPoints[curveEnd]) / 3d, (2d * yPoints[previous + 1] + yPoints[curveEnd]) / 3d,
              endX, endY));
            break;
          case 2:
            glyf.Contours.uhw().yqf(new CubicCurveSegment(
              (-xPoints[curveStart] + 4d * xPoints[previous + 1]) / 3d, (-yPoints[curveStart] + 4d * yPoints[previous + 1]) / 3d,
              (4d * xPoints[previous + 2] - xPoints[curveEnd]) / 3d, (4d * yPoints[previous + 2] - yPoints[curveEnd]) / 3d,
              xPoints[curveEnd], yPoints[curveEnd]));
            break;
          // With three or more control points, the midpoint of each pair of neighbouring controls
          // serves as an implied on-curve point, and each piece is raised to a cubic. For example,
          // the first piece ends at (Q1 + Q2)/2, and its second control is (2Q1 + (Q1 + Q2)/2)/3 =
          // (5Q1 + Q2)/6.
          case 3:
            glyf.Contours.uhw().yqf(new CubicCurveSegment(
              (xPoints[curveStart] + 2d * xPoints[previous + 1]) / 3d, (yPoints[curveStart] + 2d * yPoints[previous + 1]) / 3d,
              (5d * xPoints[previous + 1] + xPoints[previous + 2]) / 6d, (5d * yPoints[previous + 1] + yPoints[previous + 2]) / 6d,
              (xPoints[previous + 1] + xPoints[previous + 2]) / 2d, (yPoints[previous + 1] + yPoints[previous + 2]) / 2d));
            glyf.Contours.uhw().yqf(new CubicCurveSegment(
              (xPoints[previous + 1] + 5d * xPoints[previous + 2]) / 6d, (yPoints[previous + 1] + 5d * yPoints[previous + 2]) / 6d,
              (5d * xPoints[previous + 2] + xPoints[previous + 3]) / 6d, (5d * yPoints[previous + 2] + yPoints[previous + 3]) / 6d,
              (xPoints[previous + 3] + xPoints[previous + 2]) / 2d, (yPoints[previous + 3] + yPoints[previous + 2]) / 2d));
            glyf.Contours.uhw().yqf(new CubicCurveSegment(
              (xPoints[previous + 2] + 5d * xPoints[previous + 3]) / 6d, (yPoints[previous + 2] + 5d * yPoints[previous + 3]) / 6d,
              (2d * xPoints[previous + 3] + xPoints[curveEnd]) / 3d, (2d * yPoints[previous + 3] + yPoints[curveEnd]) / 3d,
              endX, endY));
            break;
          // Does the same for a run of any length. It emits a first piece up to the Q1/Q2
          // midpoint, then one piece for each inner control k, running between the midpoints on
          // either side of k, then a last piece from the final midpoint to curveEnd.
          default:
            int lastOffCurve = previous + offCurveCount;
            glyf.Contours.uhw().yqf(new CubicCurveSegment(
              (xPoints[curveStart] + 2d * xPoints[previous + 1]) / 3d, (yPoints[curveStart] + 2d * yPoints[previous + 1]) / 3d,
              (5d * xPoints[previous + 1] + xPoints[previous + 2]) / 6d, (5d * yPoints[previous + 1] + yPoints[previous + 2]) / 6d,
              (xPoints[previous + 1] + xPoints[previous + 2]) / 2d, (yPoints[previous + 1] + yPoints[previous + 2]) / 2d));
            for (int k = previous + 2; k <= lastOffCurve - 1; k++)
            {
              glyf.Contours.uhw().yqf(new CubicCurveSegment(
                (xPoints[k - 1] + 5d * xPoints[k]) / 6d, (yPoints[k - 1] + 5d * yPoints[k]) / 6d,
                (5d * xPoints[k] + xPoints[k + 1]) / 6d, (5d * yPoints[k] + yPoints[k + 1]) / 6d,
                (xPoints[k] + xPoints[k + 1]) / 2d, (yPoints[k] + yPoints[k + 1]) / 2d));
            }
            glyf.Contours.uhw().yqf(new CubicCurveSegment(
              (xPoints[lastOffCurve - 1] + 5d * xPoints[lastOffCurve]) / 6d, (yPoints[lastOffCurve - 1] + 5d * yPoints[lastOffCurve]) / 6d,
              (2d * xPoints[lastOffCurve] + xPoints[curveEnd]) / 3d, (2d * yPoints[lastOffCurve] + yPoints[curveEnd]) / 3d,
              endX, endY));
            break;
        }
      }

      // Every contour is closed back to its start point with a CloseContourSegment, which
      // SerializeGlyph uses to split contours.
      previousEnd = contourEnd;
      glyf.Contours.uhw().yqf(new CloseContourSegment(startX, startY));
    }

    // After parsing, the raw bytes from the glyph's start to the reader's current position are
    // read back through the int overload of iyo and kept as the descriptor's data, which
    // SerializeGlyph can copy unchanged.
    uint endPosition = (uint)stream.iyl();
    stream.iyo((long)(iyc() + offsetInFile));
    byte[] outlines = stream.iyo((int)(endPosition - (iyc() + offsetInFile)));
    glyf.Descriptor = new GlyphInfo.GlyphDescriptor(ixz(), new GlyphId(glyfIndex), outlines);
  }

  /// <summary>
  /// A glyph with an Empty descriptor has no key, so it is never reported as contained, even after
  /// serialization.
  /// </summary>
  internal bool ContainsGlyph(GlyphInfo glyf)
  {
    if (glyf.Descriptor != GlyphInfo.GlyphDescriptor.Empty)
    {
      string key = GetGlyfKey(glyf);
      return m_upTable.ContainsKey(key);
    }
    return false;
  }

  /// <summary>
  /// The glyph must already be in m_upTable; a missing key makes the unboxing cast to ushort fail.
  /// </summary>
  public ushort GetGlyphIndex(GlyphInfo glyf)
  {
    string key = GetGlyfKey(glyf);
    ushort result = (ushort)m_upTable[key];
    return result;
  }

  /// <summary>
  /// Reads component records until one lacks MORE_COMPONENTS. Each record gives a glyph index, two
  /// offsets stored as words or bytes, and optional scale values that fill an AffineMatrix2.
  /// </summary>
  private void ParseCompositeGlyf(GlyphDataReader stream, int glyfIndex, int depth, CompositeGlyph compositeGlyf)
  {
    ushort bitwiseComponentFlags;

    do
    {
      bitwiseComponentFlags = stream.iza();
      ushort glyphIndex = stream.iza();
      AffineMatrix2 matrix = new AffineMatrix2();

      int offsetX;
      int offsetY;
      if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) != 0)
      {
        offsetX = stream.iyw();
        offsetY = stream.iyw();
      }
      else
      {
        offsetX = stream.iyo();
        offsetY = stream.iyo();
      }

      if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
      {
        matrix.ujk(stream.iyv());
        matrix.ujj(matrix.ujk());
      }
      else if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
      {
        matrix.ujk(stream.iyv());
        matrix.ujj(stream.iyv());
      }
      else if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
      {
        matrix.ujk(stream.iyv());
        matrix.ujm(stream.iyv());
        matrix.ujl(stream.iyv());
        matrix.ujj(stream.iyv());
      }

      matrix.ujn(Math.Max(Math.Abs(matrix.ujj()), Math.Abs(matrix.ujl())));
      matrix.ujp(Math.Max(Math.Abs(matrix.ujk()), Math.Abs(matrix.ujn())));
      if (Math.Abs(Math.Abs(matrix.ujj()) - Math.Abs(matrix.ujk())) <= 0d)
      {
        matrix.ujn(2d * matrix.ujo());
      }
      if (Math.Abs(Math.Abs(matrix.ujk()) - Math.Abs(matrix.ujn())) <= 0d)
      {
        matrix.ujp(2d * matrix.ujp());
      }
      // The offsets enter the matrix only when ARGS_ARE_XY_VALUES is set; otherwise they are read
      // and not used.
      if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES) != 0)
      {
        matrix.ujn(matrix.ujo() * offsetX);
        matrix.ujp(matrix.ujp() * offsetY);
      }

      // ParseGlyf seeks elsewhere, so the position after the record is saved and restored. Nesting
      // stops at depth 50, and indices rejected by HasGlyph are skipped; in both cases no
      // component is added.
      long position = stream.iyl();
      if (depth < 50 && HasGlyph(glyphIndex))
      {
        GlyphInfo componentGlyf;
        ParseGlyf(stream, glyphIndex, out componentGlyf, depth + 1);
        compositeGlyf.aewo().amzp(new ComponentReference(componentGlyf, matrix));
      }
      stream.iyo(position);
    }
    while ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) != 0);

    // Any instructions after the last record are read only to move past them. The descriptor gets
    // null data, and SerializeGlyph never copies descriptor bytes for a composite.
    if ((bitwiseComponentFlags & (ushort)ComponentFlagsEnum.WE_HAVE_INSTRUCTIONS) != 0)
    {
      byte[] instructions = new byte[stream.iyw()];
      for (int i = 0; i < instructions.Length; i++)
      {
        instructions[i] = stream.iyz();
      }
    }

    compositeGlyf.Descriptor = new GlyphInfo.GlyphDescriptor(ixz(), new GlyphId(glyfIndex), null);
  }

  /// <summary>
  /// Returns the cached bytes when the glyph's key is already in m_upTable. Otherwise it builds the
  /// bytes in one of three ways, appends them to m_Storage and records their position under the
  /// key. A null key still appends, so a glyph with an Empty descriptor is stored again on every
  /// call.
  /// </summary>
  public void SerializeGlyph(GlyphInfo glyf, out byte[] commands)
  {
    string key = GetGlyfKey(glyf);
    if (key != null && m_upTable.ContainsKey(key))
    {
      ushort index = (ushort)m_upTable[key];
      commands = (byte[])m_Storage[index];
      return;
    }

    ArrayList contours = new ArrayList();
    Contour contour = null;
    int lastX = 0;
    int lastY = 0;
    m_indexStorage.Add(glyf);

    // A simple glyph with a non-Empty descriptor reuses the bytes kept by ParseSimpleGlyf when
    // ixz().uhn() is set; commands is the descriptor's own array, not the stream's contents.
    if (!(glyf is CompositeGlyph) && ixz().uhn() != null && glyf.Descriptor != GlyphInfo.GlyphDescriptor.Empty)
    {
      using (MemoryStream memStream = new MemoryStream())
      {
        var writer = new BigEndianWriter(memStream);
        commands = glyf.Descriptor.Data;
        writer.lru(commands);
      }
    }
    else if (glyf is CompositeGlyph)
    {
      CompositeGlyph compositeGlyf = (CompositeGlyph)glyf;

      using (MemoryStream memStream = new MemoryStream())
      {
        var writer = new BigEndianWriter(memStream);

        // Composite output is a contour count of -1 and the four bounds, then one record per
        // component. Each record uses word arguments, a two-by-two matrix and x/y offsets, and
        // every record but the last sets MORE_COMPONENTS.
        writer.lrw((short)-1); // numberOfContours.
        writer.lrw((short)glyf.Bounds.lsy); // xMin.
        writer.lrw((short)glyf.Bounds.lsz); // yMin.
        writer.lrw((short)glyf.Bounds.lta); // xMax.
        writer.lrw((short)glyf.Bounds.ltb); // yMax.

        for (int j = 0; j < compositeGlyf.aewo().Count; ++j)
        {
          ComponentReference component = compositeGlyf.aewo().amzp(j);
          ushort flags = 0;
          flags |= (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS;
          flags |= (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO;
          flags |= (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES;
          if (j < compositeGlyf.aewo().Count - 1)
          {
            flags |= (ushort)ComponentFlagsEnum.MORE_COMPONENTS;
          }
          writer.lrw(flags);

          // The component's index is its position in m_Storage, so the component glyph must be
          // serialized before the composite.
          string componentKey = GetGlyfKey(component.jau());
          ushort glyph = (ushort)m_upTable[componentKey];
          writer.lrw(glyph);

          int transformMatrixC = (int)component.jav().ujo();
          int transformMatrixD = (int)component.jav().ujp();
          writer.lrw((short)transformMatrixC);
          writer.lrw((short)transformMatrixD);
          writer.lru(component.jav().ujj());
          writer.lru(component.jav().ujl());
          writer.lru(component.jav().ujk());
          writer.lru(component.jav().ujn());
        }
        commands = memStream.ToArray();
      }
    }
    else
    {
      // Any other glyph is rebuilt from its segments. Each CloseContourSegment ends the current
      // contour, Point2D and ArcSegment ends become on-curve points, and each cubic becomes two
      // off-curve points followed by its on-curve end.
      foreach (ICloneablePoint segment in glyf.Contours.uhw())
      {
        if (segment is CloseContourSegment)
        {
          contour = null;
          continue;
        }

        if (contour == null)
        {
          contour = new Contour();
          contours.Add(contour);
        }

        Point2D point = segment as Point2D;
        ArcSegment line = segment as ArcSegment;
        CubicCurveSegment curve = segment as CubicCurveSegment;
        if (point != null)
        {
          AddContourPoint(contour, (int)point.X, (int)point.Y, 1, ref lastX, ref lastY);
        }
        else if (line != null)
        {
          AddContourPoint(contour, (int)line.aszh(), (int)line.aszj(), 1, ref lastX, ref lastY);
        }
        else if (curve != null)
        {
          int previousX = lastX;
          int previousY = lastY;
          // Each off-curve point weights a cubic control three parts to one against the
          // neighbouring end point; for example, control 100 and previous point 0 give 75.
          AddContourPoint(contour, (int)((curve.uie() * 3d + previousX) / 4d), (int)((curve.uig() * 3d + previousY) / 4d), 0, ref lastX, ref lastY);
          AddContourPoint(contour, (int)((curve.uii() * 3d + curve.uik()) / 4d), (int)((curve.uif() * 3d + curve.uil()) / 4d), 0, ref lastX, ref lastY);
          AddContourPoint(contour, (int)curve.uik(), (int)curve.uil(), 1, ref lastX, ref lastY);
        }
      }

      using (MemoryStream memStream = new MemoryStream())
      {
        var writer = new BigEndianWriter(memStream);
        // A glyph with no segments produces an empty byte array.
        if (contours.Count > 0)
        {
          writer.lrw((short)contours.Count); // numberOfContours.
          writer.lrw((short)glyf.Bounds.lsy); // xMin.
          writer.lrw((short)glyf.Bounds.lsz); // yMin.
          writer.lrw((short)glyf.Bounds.lta); // xMax.
          writer.lrw((short)glyf.Bounds.ltb); // yMax.

          // Contour ends are cumulative point indices; for example, contours of 4 and 3 points
          // give 3 and 6.
          int pointCount = 0;
          foreach (Contour item in contours)
          {
            pointCount += item.PointCount;
            writer.lrw((ushort)(pointCount - 1));
          }

          // No instructions are written, and the flags carry only the on-curve bit. Every delta is
          // therefore written through the short overload, with all x values before all y values.
          writer.lrw((ushort)0); // instructionLength.

          foreach (Contour item in contours)
          {
            for (int k = 0; k < item.PointCount; k++)
            {
              writer.lrw(item[k].flags);
            }
          }
          foreach (Contour item in contours)
          {
            for (int k = 0; k < item.PointCount; k++)
            {
              writer.lrw((short)item[k].deltaX);
            }
          }
          foreach (Contour item in contours)
          {
            for (int k = 0; k < item.PointCount; k++)
            {
              writer.lrw((short)item[k].deltaY);
            }
          }
        }
        commands = memStream.ToArray();
      }
    }

    m_Storage.Add(commands);
    if (key != null)
    {
      m_upTable[key] = (ushort)(m_Storage.Count - 1);
    }
  }

  /// <summary>
  /// The key joins the hash of the descriptor's Key with the glyph id from aewh() on its Spacing,
  /// as in "12345.7". Glyphs with an Empty descriptor get null.
  /// </summary>
  private static string GetGlyfKey(GlyphInfo glyf)
  {
    if (glyf.Descriptor != GlyphInfo.GlyphDescriptor.Empty)
    {
      var hash = glyf.Descriptor.Key.GetHashCode();
      var glyphId = ((GlyphId)(object)glyf.Descriptor.Spacing).aewh();
      var result = $"{hash}.{glyphId}";
      return result;
    }
    return null;
  }

  /// <summary>
  /// Stores the point as an offset from the previously added point, then moves lastX and lastY to
  /// it. The caller never resets them between contours, so the deltas run on across the whole
  /// glyph.
  /// </summary>
  private void AddContourPoint(Contour contour, int x, int y, byte flags, ref int lastX, ref int lastY)
  {
    ContourPoint point = new ContourPoint();
    point.flags = (byte)(point.flags | flags);
    point.deltaX = x - lastX;
    point.deltaY = y - lastY;
    contour.AddPoint(point);
    lastX = x;
    lastY = y;
  }

  /// <summary>
  /// When iya() is false, the base class exports the table as it is. Otherwise the table is
  /// m_Storage joined in serialization order and passed to iyb, which produces the bytes, length
  /// and crc.
  /// </summary>
  internal override void ExportTable(out byte[] writedTable, out uint length, out uint crc)
  {
    if (!iya())
    {
      base.ExportTable(out writedTable, out length, out crc);
      return;
    }

    using (MemoryStream outputGlyfStream = new MemoryStream())
    {
      BigEndianWriter streamWriter = new BigEndianWriter(outputGlyfStream, true);
      foreach (byte[] commands in m_Storage)
      {
        streamWriter.lru(commands);
      }

      iyb(streamWriter, outputGlyfStream, out writedTable, out length, out crc);
    }
  }
  #endregion

  private struct ContourHolder
  {
    private GlyphLoader.Contour storage;

    public ContourHolder(GlyphLoader.Contour storage)
    {
      this.storage = storage;
    }
  }

  /// <summary>
  /// Keeps its points in its own list rather than in the CollectionBase storage.
  /// </summary>
  private class Contour : System.Collections.CollectionBase
  {
    public void AddPoint(GlyphLoader.ContourPoint point)
    {
      this.points.Add(point);
    }

    public int PointCount
    {
      get { return this.points.Count; }
    }

    public GlyphLoader.ContourPoint this[int index]
    {
      get { return this.points[index]; }
    }

    private List<GlyphLoader.ContourPoint> points = new List<GlyphLoader.ContourPoint>();

    public Contour()
    {
    }
  }

  /// <summary>
  /// flags holds only the on-curve bit; deltaX and deltaY are relative to the previously added
  /// point.
  /// </summary>
  private struct ContourPoint
  {
    public byte flags;
    public int deltaX;
    public int deltaY;
  }

  /// <summary>
  /// Bit values of the component record flags in the glyf format; ROUND_XY_TO_GRID, USE_MY_METRICS
  /// and OVERLAP_COMPOUND are not read here.
  /// </summary>
  [Flags]
  private enum ComponentFlagsEnum : ushort
  {
    ARG_1_AND_2_ARE_WORDS = 1,
    ARGS_ARE_XY_VALUES = 2,
    ROUND_XY_TO_GRID = 4,
    WE_HAVE_A_SCALE = 8,
    MORE_COMPONENTS = 32,
    WE_HAVE_AN_X_AND_Y_SCALE = 64,
    WE_HAVE_A_TWO_BY_TWO = 128,
    WE_HAVE_INSTRUCTIONS = 256,
    USE_MY_METRICS = 512,
    OVERLAP_COMPOUND = 1024,
  }
  /// <summary>
  /// Bit values of the simple-glyph point flags. A Positive bit gives the sign of a short delta, or
  /// marks a repeated coordinate when the short bit is clear.
  /// </summary>
  [Flags]
  private enum OutlineFlagsEnum : byte
  {
    OnCurve = 1,
    XShortVector = 2,
    YShortVector = 4,
    Repeat = 8,
    PositiveXShortVector = 16,
    PositiveYShortVector = 32
  }
}
