namespace LanvoDex.General.Paper.Font;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

// Summary:
//     Processes the parsed glyf tables of an OpenType font.
internal class GlyfTable : TableBase
{
    // Summary:
    //     The name of the 'glyf' table tag.
    public const string TableTag = "glyf";
    // Summary:
    //     The name of the 'glyf' table.
    public const string GlyfTableName = "glyf";
    // Summary:
    //     Stores the serialized glyph data.
    private ArrayList glyphData = new ArrayList();
    // Summary:
    //     Stores the glyphs in the order they were serialized.
    private ArrayList writtenGlyphs = new ArrayList();
    // Summary:
    //     Stores the matching information between the glyph keys and the indexes of
    //     their serialized data.
    private Hashtable glyphIndexMap = new Hashtable();
    // Summary:
    //     Creates a new instance of the "GlyfTable" class.
    //
    // Parameters:
    //   font:
    //     The "FontFile3" object.
    public GlyfTable(FontFile3 font)
    : base(font)
    {
    }
    // Summary:
    //     Creates a new instance of the "GlyfTable" class.
    //
    // Parameters:
    //   font:
    //     The "FontFile" object.
    //
    //   offset:
    //     The "uint" object: The offset.
    //
    //   length:
    //     The "uint" object: The length.
    //
    //   checkSum:
    //     The "uint" object: The check sum.
    public GlyfTable(FontFile font, uint offset, uint length, uint checkSum) : base(font, offset, length, checkSum)
    {
    }
    // Summary:
    //     Gets a value indicating whether the specified index is valid.
    //
    // Parameters:
    //   glyphIndex:
    //     The "int" object: The index to check.
    //
    // Returns:
    //     The boolean result indicating whether the specified index presented in the
    //     font.
    public virtual bool IsGlyphIndexValid(int glyphIndex)
    {
        return glyphIndex >= 0 && glyphIndex < iwd().asxi().amtv();
    }
    // Summary:
    //     Gets the parsed glyph from the specified index.
    //
    // Parameters:
    //   glyphIndex:
    //     The "int" object: The glyph index.
    public virtual DocumentModel GetGlyph(int glyphIndex)
    {
        return this.ParseGlyph(glyphIndex);
    }
    // Summary:
    //     Collects the component glyph indexes of the specified composite glyph.
    //
    // Parameters:
    //   glyphIndex:
    //     The "int" object: The glyph index.
    //
    //   owner:
    //     The "IDocumentOwner" object: Receives the component glyph indexes.
    public void ReadComponentsInto(int glyphIndex, IDocumentOwner owner)
    {
        using (BinaryStream reader = new BinaryStream(iwe().ugk().aetw()))
        {
            uint start = iwd().asxj().__nbdd2d3af3a5a1213497d4f1f().adey(glyphIndex);
            uint end = iwd().asxj().__nbdd2d3af3a5a1213497d4f1f().adey(glyphIndex + 1);
            if (end - start == 0)
            {
                return;
            }
            reader.iwt((long)(iwh() + start));
            short contourCount = reader.ixb();
            if (contourCount >= 0)
            {
                return;
            }
            reader.iwt(reader.iwq() + 8L);
            while (true)
            {
                ushort flags = reader.ixf();
                ElementIdentity component = new ElementIdentity(reader.ixf());
                if (!owner.ahcw((ComparableElement)component))
                {
                    owner.Add(component);
                }
                if ((flags & 32) == 0)
                {
                    break;
                }
                int skip = (flags & 1) != 0 ? 4 : 2;
                if ((flags & 8) != 0)
                {
                    skip += 2;
                }
                else if ((flags & 64) != 0)
                {
                    skip += 4;
                }
                if ((flags & 128) != 0)
                {
                    skip += 8;
                }
                reader.iwt(reader.iwq() + skip);
            }
        }
    }
    // Summary:
    //     Gets the parsed glyph from the specified glyph index.
    //
    // Parameters:
    //   glyphIndex:
    //     The "int" object: The glyph index to get the glyph from.
    //
    // Returns:
    //     The "DocumentModel" object: Represents the glyph parsed from the specified index.
    private DocumentModel ParseGlyph(int glyphIndex)
    {
        DocumentModel glyph;
        using (BinaryStream reader = new BinaryStream(iwe().ugk().aetw()))
        {
            try
            {
                this.ReadGlyph(reader, glyphIndex, out glyph, 0);
                glyph.ujk((int)iwd().asxg().amvh());
            }
            catch (EndOfStreamException ex)
            {
                Logger.Log(string.Format("Glyph with index {0} has an error: {1}", glyphIndex, ex.ToString()));
                glyph = new DocumentModel();
                glyph.ujk((int)iwd().asxg().amvh());
                glyph.ujk(Paper.Font.Common.GliphStateEnum.ParsedWithErrors);
            }
        }
        return glyph;
    }
    // Summary:
    //     Reads the glyph at the specified index from the opened stream.
    //
    // Parameters:
    //   reader:
    //     The "BinaryStream" object: Represents the reader.
    //
    //   glyphIndex:
    //     The "int" object: The index of the glyph.
    //
    //   glyph:
    //     The "DocumentModel" object: The read glyph.
    //
    //   depth:
    //     The "int" object: The level of recursion of the composite glyph expansion.
    private void ReadGlyph(BinaryStream reader, int glyphIndex, out DocumentModel glyph, int depth)
    {
        uint start = iwd().asxj().__nbdd2d3af3a5a1213497d4f1f().adey(glyphIndex);
        uint end = iwd().asxj().__nbdd2d3af3a5a1213497d4f1f().adey(glyphIndex + 1);
        double sideBearing = 0d;
        double verticalBearing = 0d;
        double advance = 0d;
        double minY = 0d;
        BoundingBox bounds = new BoundingBox();
        if (iwd().asxn().akrt().aksa() == 1)
        {
            advance = iwd().asxn().akrt().aksa(0).akrx;
            sideBearing = iwd().asxn().akru()[0];
        }
        else if (glyphIndex > iwd().asxn().akrt().aksa() - 1)
        {
            advance = iwd().asxm().ahbx();
            sideBearing = iwd().asxn().akru()[glyphIndex - iwd().asxn().akrt().aksa()];
        }
        else
        {
            advance = iwd().asxn().akrt().aksa(glyphIndex).akrx;
            sideBearing = iwd().asxn().akrt().aksa(glyphIndex).akry;
        }
        if (end - start != 0)
        {
            reader.iwt((long)(iwh() + start));
            short contourCount = reader.ixb();
            short xMin = reader.iwz();
            short yMin = reader.iwz();
            short xMax = reader.iwz();
            short yMax = reader.iwz();
            bounds = new BoundingBox();
            bounds.lrp = xMin;
            bounds.lrr = xMax;
            bounds.lrq = yMin;
            bounds.lrs = yMax;
            minY = yMin;
            if (contourCount <= -1)
            {
                PageCollection composite = new PageCollection();
                glyph = composite;
                this.ReadCompositeGlyph(reader, glyphIndex, depth, composite);
            }
            else
            {
                glyph = new DocumentModel();
                this.ReadSimpleGlyph(reader, glyphIndex, glyph, start, contourCount);
            }
        }
        else
        {
            glyph = new DocumentModel();
            glyph.ujk(new DocumentModel.er(iwe(), new ElementIdentity(glyphIndex), new byte[0]));
        }
        glyph.ujl(sideBearing);
        glyph.ujk(verticalBearing);
        glyph.ujq(advance);
        glyph.ujr(minY);
        glyph.ujq(bounds);
    }
    // Summary:
    //     Reads the simple glyph from the opened stream and builds its outline.
    //
    // Parameters:
    //   reader:
    //     The "BinaryStream" object: Represents the reader.
    //
    //   glyphIndex:
    //     The "int" object: The index of the glyph.
    //
    //   glyph:
    //     The "DocumentModel" object.
    //
    //   glyphOffset:
    //     The "uint" object: The offset of the glyph in the table.
    //
    //   contourCount:
    //     The "short" object: The number of contours.
    private void ReadSimpleGlyph(BinaryStream reader, int glyphIndex, DocumentModel glyph, uint glyphOffset, short contourCount)
    {
        if (contourCount == 0)
        {
            return;
        }
        ushort[] endPoints = new ushort[contourCount];
        for (int contour = 0; contour < contourCount; contour++)
        {
            endPoints[contour] = reader.ixf();
        }
        ushort instructionLength = reader.ixf();
        byte[] instructions = new byte[instructionLength];
        for (int i = 0; i < instructionLength; i++)
        {
            instructions[i] = reader.ixe();
        }
        int pointCount = 0;
        foreach (ushort endPoint in endPoints)
        {
            if (pointCount < endPoint)
            {
                pointCount = endPoint;
            }
        }
        pointCount++;
        byte[] flags = new byte[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            byte flag = reader.ixe();
            flags[i] = flag;
            if ((flag & 8) != 0)
            {
                int repeatCount = reader.ixe();
                for (int n = 0; n < repeatCount && i + 1 < pointCount; n++)
                {
                    i++;
                    flags[i] = flag;
                }
            }
        }
        short[] xDeltas = new short[pointCount];
        double[] xs = new double[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            if ((flags[i] & 2) != 0)
            {
                if ((flags[i] & 16) != 0)
                {
                    xDeltas[i] = reader.ixe();
                }
                else
                {
                    xDeltas[i] = (short)(-reader.ixe());
                }
            }
            else
            {
                if ((flags[i] & 16) != 0)
                {
                    xDeltas[i] = 0;
                }
                else
                {
                    xDeltas[i] = reader.ixb();
                }
            }
            if (i != 0)
            {
                xs[i] = xDeltas[i] + xs[i - 1];
            }
            else
            {
                xs[i] = xDeltas[i];
            }
        }
        short[] yDeltas = new short[pointCount];
        double[] ys = new double[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            if ((flags[i] & 4) != 0)
            {
                if ((flags[i] & 32) != 0)
                {
                    yDeltas[i] = reader.ixe();
                }
                else
                {
                    yDeltas[i] = (short)(-reader.ixe());
                }
            }
            else
            {
                if ((flags[i] & 32) != 0)
                {
                    yDeltas[i] = 0;
                }
                else
                {
                    yDeltas[i] = reader.ixb();
                }
            }
            if (i != 0)
            {
                ys[i] = yDeltas[i] + ys[i - 1];
            }
            else
            {
                ys[i] = yDeltas[i];
            }
        }
        for (int i = 0; i < pointCount; i++)
        {
            flags[i] &= 1;
        }
        int previousEnd = -1;
        for (int contour = 0; contour < endPoints.Length; contour++)
        {
            int contourEnd = endPoints[contour];
            int contourStart = previousEnd + 1;
            double startX = 0d;
            double startY = 0d;
            bool started = false;
            int index = contourStart;
            while (index <= contourEnd)
            {
                if (index == contourStart && !started)
                {
                    if ((flags[index] & 1) == 0 && (flags[contourEnd] & 1) != 0)
                    {
                        startX = xs[contourEnd];
                        startY = ys[contourEnd];
                        glyph.ujk().ugv().yph((Element3)new Point2D(startX, startY));
                        index--;
                    }
                    else
                    {
                        startX = xs[index];
                        startY = ys[index];
                        glyph.ujk().ugv().yph((Element3)new Point2D(startX, startY));
                    }
                    started = true;
                }
                else if ((flags[index] & 1) != 0)
                {
                    glyph.ujk().ugv().yph((Element3)new ArcShape(xs[index], ys[index]));
                }
                else
                {
                    int before = index - 1;
                    int previous = before == previousEnd ? contourEnd : before;
                    int next;
                    int offCurveCount = 0;
                    while (true)
                    {
                        if (index == contourEnd + 1)
                        {
                            next = contourStart;
                            break;
                        }
                        if ((flags[index] & 1) != 0)
                        {
                            next = index;
                            break;
                        }
                        index++;
                        offCurveCount++;
                    }
                    switch (offCurveCount)
                    {
                        case 0:
                            glyph.ujk().ugv().yph((Element3)new ArcShape(xs[next], ys[next]));
                            break;
                        case 1:
                            glyph.ujk().ugv().yph((Element3)new CurveShape((xs[previous] + 2d * xs[before + 1]) / 3d, (ys[previous] + 2d * ys[before + 1]) / 3d, (2d * xs[before + 1] + xs[next]) / 3d, (2d * ys[before + 1] + ys[next]) / 3d, xs[next], ys[next]));
                            break;
                        case 2:
                            glyph.ujk().ugv().yph((Element3)new CurveShape((-xs[previous] + 4d * xs[before + 1]) / 3d, (-ys[previous] + 4d * ys[before + 1]) / 3d, (4d * xs[before + 2] - xs[next]) / 3d, (4d * ys[before + 2] - ys[next]) / 3d, xs[next], ys[next]));
                            break;
                        case 3:
                            glyph.ujk().ugv().yph((Element3)new CurveShape((xs[previous] + 2d * xs[before + 1]) / 3d, (ys[previous] + 2d * ys[before + 1]) / 3d, (5d * xs[before + 1] + xs[before + 2]) / 6d, (5d * ys[before + 1] + ys[before + 2]) / 6d, (xs[before + 1] + xs[before + 2]) / 2d, (ys[before + 1] + ys[before + 2]) / 2d));
                            glyph.ujk().ugv().yph((Element3)new CurveShape((xs[before + 1] + 5d * xs[before + 2]) / 6d, (ys[before + 1] + 5d * ys[before + 2]) / 6d, (5d * xs[before + 2] + xs[before + 3]) / 6d, (5d * ys[before + 2] + ys[before + 3]) / 6d, (xs[before + 3] + xs[before + 2]) / 2d, (ys[before + 3] + ys[before + 2]) / 2d));
                            glyph.ujk().ugv().yph((Element3)new CurveShape((xs[before + 2] + 5d * xs[before + 3]) / 6d, (ys[before + 2] + 5d * ys[before + 3]) / 6d, (2d * xs[before + 3] + xs[next]) / 3d, (2d * ys[before + 3] + ys[next]) / 3d, xs[next], ys[next]));
                            break;
                        default:
                            {
                                int lastOffCurve = before + offCurveCount;
                                glyph.ujk().ugv().yph((Element3)new CurveShape((xs[previous] + 2d * xs[before + 1]) / 3d, (ys[previous] + 2d * ys[before + 1]) / 3d, (5d * xs[before + 1] + xs[before + 2]) / 6d, (5d * ys[before + 1] + ys[before + 2]) / 6d, (xs[before + 1] + xs[before + 2]) / 2d, (ys[before + 1] + ys[before + 2]) / 2d));
                                for (int middle = before + 2; middle <= lastOffCurve - 1; middle++)
                                {
                                    glyph.ujk().ugv().yph((Element3)new CurveShape((xs[middle - 1] + 5d * xs[middle]) / 6d, (ys[middle - 1] + 5d * ys[middle]) / 6d, (5d * xs[middle] + xs[middle + 1]) / 6d, (5d * ys[middle] + ys[middle + 1]) / 6d, (xs[middle] + xs[middle + 1]) / 2d, (ys[middle] + ys[middle + 1]) / 2d));
                                }
                                glyph.ujk().ugv().yph((Element3)new CurveShape((xs[lastOffCurve - 1] + 5d * xs[lastOffCurve]) / 6d, (ys[lastOffCurve - 1] + 5d * ys[lastOffCurve]) / 6d, (2d * xs[lastOffCurve] + xs[next]) / 3d, (2d * ys[lastOffCurve] + ys[next]) / 3d, xs[next], ys[next]));
                                break;
                            }
                    }
                }
                index++;
            }
            glyph.ujk().ugv().yph((Element3)new OffsetAction(startX, startY));
            previousEnd = contourEnd;
        }
        uint glyphEnd = (uint)reader.iwq();
        reader.iwt((long)(iwh() + glyphOffset));
        byte[] glyphBytes = reader.iwt((int)(glyphEnd - (iwh() + glyphOffset)));
        glyph.ujk(new DocumentModel.er(iwe(), new ElementIdentity(glyphIndex), glyphBytes));
    }
    // Summary:
    //     Tests whether the specified glyph is already present in the current font program.
    //
    // Parameters:
    //   glyph:
    //     The "DocumentModel" object: The glyph to test.
    //
    // Returns:
    //     The boolean result indicating the success of the operation.
    internal bool IsCached(DocumentModel glyph)
    {
        if ((object)glyph.ujj() != (object)DocumentModel.er.ujy)
        {
            string key = CreateKey(glyph);
            return glyphIndexMap.ContainsKey((object)key);
        }
        return false;
    }
    // Summary:
    //     Gets the index of the glyph from the specified glyph.
    //
    // Parameters:
    //   glyph:
    //     The "DocumentModel" object: Represents the glyph to get the index from.
    //
    // Returns:
    //     The "ushort" object: Represents the glyph index.
    public ushort GetGlyphIndex(DocumentModel glyph)
    {
        string key = CreateKey(glyph);
        return (ushort)glyphIndexMap[(object)key];
    }
    // Summary:
    //     Reads the components of a composite glyph from the opened stream.
    //
    // Parameters:
    //   reader:
    //     The "BinaryStream" object: Represents the reader.
    //
    //   glyphIndex:
    //     The "int" object: The index of the glyph.
    //
    //   depth:
    //     The "int" object: The level of recursion of the composite glyph expansion.
    //
    //   composite:
    //     The "PageCollection" object: The composite glyph to fill.
    private void ReadCompositeGlyph(BinaryStream reader, int glyphIndex, int depth, PageCollection composite)
    {
        ushort flags;
        do
        {
            flags = reader.ixf();
            ushort componentIndex = reader.ixf();
            BindingOptions transform = new BindingOptions();
            int argument1;
            int argument2;
            if ((flags & 1) != 0)
            {
                argument1 = reader.ixb();
                argument2 = reader.ixb();
            }
            else
            {
                argument1 = reader.iwt();
                argument2 = reader.iwt();
            }
            bool adjustScale = true;
            if ((flags & 8) != 0)
            {
                transform.uij(reader.ixa());
                transform.uii(transform.uii());
            }
            else if ((flags & 64) != 0)
            {
                transform.uij(reader.ixa());
                transform.uii(reader.ixa());
                adjustScale = false;
            }
            else if ((flags & 128) != 0)
            {
                transform.uij(reader.ixa());
                transform.uil(reader.ixa());
                transform.uik(reader.ixa());
                transform.uii(reader.ixa());
            }
            if (adjustScale)
            {
                transform.uim(Math.Max(Math.Abs(transform.uii()), Math.Abs(transform.uik())));
                transform.uio(Math.Max(Math.Abs(transform.uij()), Math.Abs(transform.uim())));
                if (Math.Abs(Math.Abs(transform.uii()) - Math.Abs(transform.uij())) <= 0d)
                {
                    transform.uim(2d * transform.uin());
                }
                if (Math.Abs(Math.Abs(transform.uij()) - Math.Abs(transform.uim())) <= 0d)
                {
                    transform.uio(2d * transform.uio());
                }
            }
            if ((flags & 2) != 0)
            {
                transform.uim(transform.uin() * argument1);
                transform.uio(transform.uio() * argument2);
            }
            long position = reader.iwq();
            if (depth < 50)
            {
                DocumentModel component;
                this.ReadGlyph(reader, (int)componentIndex, out component, depth + 1);
                composite.Pages().amyh(new ResourcePair(component, transform));
            }
            reader.iwt(position);
        } while ((flags & 32) != 0);
        if ((flags & 256) != 0)
        {
            byte[] instructions = new byte[(int)reader.ixb()];
            for (int i = 0; i < instructions.Length; i++)
            {
                instructions[i] = reader.ixe();
            }
        }
        composite.ujk(new DocumentModel.er(iwe(), new ElementIdentity(glyphIndex), null));
    }
    // Summary:
    //     Serializes the specified glyph.
    //
    // Parameters:
    //   glyph:
    //     The "DocumentModel" object: The glyph to serialize.
    //
    //   data:
    //     The "byte" stream: Represents the serialized glyph.
    public void SerializeGlyph(DocumentModel glyph, out byte[] data)
    {
        string key = CreateKey(glyph);
        if (key != null && glyphIndexMap.ContainsKey((object)key))
        {
            ushort index = (ushort)glyphIndexMap[(object)key];
            data = (byte[])glyphData[(int)index];
            return;
        }
        ArrayList contours = new ArrayList();
        GlyfTable.ContourList contour = null;
        int lastX = 0;
        int lastY = 0;
        writtenGlyphs.Add((object)glyph);
        if (!(glyph is PageCollection) && iwe().ugm() != null && (object)glyph.ujj() != (object)DocumentModel.er.ujy)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BigEndianWriter writer = new BigEndianWriter(stream);
                data = glyph.ujj().ukb();
                writer.lqn(data);
            }
        }
        else if (!(glyph is PageCollection))
        {
            foreach (Element3 element in glyph.ujk().ugv())
            {
                if (element is OffsetAction)
                {
                    contour = null;
                    continue;
                }
                if (contour == null)
                {
                    contour = new GlyfTable.ContourList();
                    contours.Add((object)contour);
                }
                Point2D point = element as Point2D;
                if (point != null)
                {
                    this.AppendPoint(contour, (int)point.X(), (int)point.Y(), (byte)1, ref lastX, ref lastY);
                    continue;
                }
                ArcShape line = element as ArcShape;
                if (line != null)
                {
                    this.AppendPoint(contour, (int)line.asye(), (int)line.asyg(), (byte)1, ref lastX, ref lastY);
                    continue;
                }
                CurveShape curve = element as CurveShape;
                if (curve != null)
                {
                    int previousX = lastX;
                    int previousY = lastY;
                    this.AppendPoint(contour, (int)((curve.uhd() * 3d + previousX) / 4d), (int)((curve.uhf() * 3d + previousY) / 4d), (byte)0, ref lastX, ref lastY);
                    this.AppendPoint(contour, (int)((curve.uhh() * 3d + curve.uhj()) / 4d), (int)((curve.uhe() * 3d + curve.uhk()) / 4d), (byte)0, ref lastX, ref lastY);
                    this.AppendPoint(contour, (int)curve.uhj(), (int)curve.uhk(), (byte)1, ref lastX, ref lastY);
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                BigEndianWriter writer = new BigEndianWriter(stream);
                if (contours.Count > 0)
                {
                    writer.lqp((short)contours.Count);
                    writer.lqp((short)glyph.ujt().lrp);
                    writer.lqp((short)glyph.ujt().lrq);
                    writer.lqp((short)glyph.ujt().lrr);
                    writer.lqp((short)glyph.ujt().lrs);
                    int pointTotal = 0;
                    foreach (GlyfTable.ContourList item in contours)
                    {
                        pointTotal += item.PointCount;
                        writer.lqp((ushort)(pointTotal - 1));
                    }
                    writer.lqp((ushort)0);
                    foreach (GlyfTable.ContourList item in contours)
                    {
                        for (int i = 0; i < item.PointCount; i++)
                        {
                            GlyfTable.ContourPoint contourPoint = item[i];
                            writer.lqp(contourPoint.Flags);
                        }
                    }
                    foreach (GlyfTable.ContourList item in contours)
                    {
                        for (int i = 0; i < item.PointCount; i++)
                        {
                            GlyfTable.ContourPoint contourPoint = item[i];
                            writer.lqp((short)contourPoint.DeltaX);
                        }
                    }
                    foreach (GlyfTable.ContourList item in contours)
                    {
                        for (int i = 0; i < item.PointCount; i++)
                        {
                            GlyfTable.ContourPoint contourPoint = item[i];
                            writer.lqp((short)contourPoint.DeltaY);
                        }
                    }
                }
                data = stream.ToArray();
            }
        }
        else
        {
            PageCollection composite = (PageCollection)glyph;
            using (MemoryStream stream = new MemoryStream())
            {
                BigEndianWriter writer = new BigEndianWriter(stream);
                writer.lqp((short)(-1));
                writer.lqp((short)glyph.ujt().lrp);
                writer.lqp((short)glyph.ujt().lrq);
                writer.lqp((short)glyph.ujt().lrr);
                writer.lqp((short)glyph.ujt().lrs);
                for (int i = 0; i < composite.Pages().Count; i++)
                {
                    ResourcePair component = composite.Pages().amyh(i);
                    ushort flags = 0;
                    flags |= 1;
                    flags |= 128;
                    flags |= 2;
                    if (i < composite.Pages().Count - 1)
                    {
                        flags |= 32;
                    }
                    writer.lqp(flags);
                    string componentKey = CreateKey(composite.Pages().amyh(i).Primary());
                    ushort componentIndex = (ushort)glyphIndexMap[(object)componentKey];
                    writer.lqp(componentIndex);
                    int offsetX = (int)component.Secondary().uin();
                    int offsetY = (int)component.Secondary().uio();
                    writer.lqp((short)offsetX);
                    writer.lqp((short)offsetY);
                    writer.lqn(component.Secondary().uii());
                    writer.lqn(component.Secondary().uik());
                    writer.lqn(component.Secondary().uij());
                    writer.lqn(component.Secondary().uim());
                }
                data = stream.ToArray();
            }
        }
        glyphData.Add((object)data);
        if (key != null)
        {
            glyphIndexMap[(object)key] = (object)(ushort)(glyphData.Count - 1);
        }
    }
    // Summary:
    //     Creates the key for a matching between the glyph program and the glyph from
    //     the 'maxp' table.
    //
    // Parameters:
    //   glyph:
    //     The "DocumentModel" object: Represents the glyph to get the key for.
    //
    // Returns:
    //     The "string" object: Represents the key.
    private static string CreateKey(DocumentModel glyph)
    {
        if (!((object)glyph.ujj() == (object)DocumentModel.er.ujy))
        {
            int fontHash = glyph.ujj().ujz().GetHashCode();
            int index = ((ElementIdentity)glyph.ujj().uka()).get_Value();
            return string.Format("{0}_{1}", fontHash, index);
        }
        return null;
    }
    // Summary:
    //     Adds a point to the contour as a delta from the previous point.
    //
    // Parameters:
    //   contour:
    //     The "GlyfTable+ContourList" object: The contour to add the point to.
    //
    //   x:
    //     The "int" object: The absolute X value.
    //
    //   y:
    //     The "int" object: The absolute Y value.
    //
    //   onCurve:
    //     The "byte" object: Handles an on/off state of the point.
    //
    //   lastX:
    //     The "int" object: The absolute X value of the previous point.
    //
    //   lastY:
    //     The "int" object: The absolute Y value of the previous point.
    private void AppendPoint(GlyfTable.ContourList contour, int x, int y, byte onCurve, ref int lastX, ref int lastY)
    {
        GlyfTable.ContourPoint point = default(GlyfTable.ContourPoint);
        point.Flags = (byte)(point.Flags | onCurve);
        point.DeltaX = x - lastX;
        point.DeltaY = y - lastY;
        contour.AddPoint(point);
        lastX = x;
        lastY = y;
    }

    internal override void WriteTableData(out byte[] data, out uint offset, out uint length)
    {
        if (!iwf())
        {
            base.iwg(out data, out offset, out length);
            return;
        }

        using (MemoryStream stream = new MemoryStream())
        {
            BigEndianWriter writer = new BigEndianWriter(stream, true);
            foreach (byte[] glyphBytes in glyphData)
            {
                writer.lqn(glyphBytes);
            }
            iwg(writer, stream, out data, out offset, out length);
        }
    }
    // Summary:
    //     Represents a structure needed for glyph writing.
    private struct ContourWrapper
    {
        // Summary:
        //     Stores the simple glyph data.
        private GlyfTable.ContourList contour;
        // Summary:
        //     Creates a new instance of the "GlyfTable+ContourWrapper" structure.
        //
        // Parameters:
        //   contour:
        //     The "GlyfTable+ContourList" object: The simple glyph data.
        public ContourWrapper(GlyfTable.ContourList contour)
        {
            this.contour = contour;
        }
    }
    // Summary:
    //     Represents a contour of a simple glyph description.
    private class ContourList : CollectionBase
    {
        private List<GlyfTable.ContourPoint> points = new List<GlyfTable.ContourPoint>();
        // Summary:
        //     Adds the specified point to this collection.
        //
        // Parameters:
        //   point:
        //     The "GlyfTable+ContourPoint" object: The point to add.
        public void AddPoint(GlyfTable.ContourPoint point)
        {
            points.Add(point);
        }
        // Summary:
        //     Gets the amount of the elements in this collection.
        public int PointCount
        {
            get
            {
                return points.Count;
            }
        }
        // Summary:
        //     Gets the point from the specified index.
        //
        // Parameters:
        //   index:
        //     The "int" object: The index of the point to get.
        public GlyfTable.ContourPoint this[int index]
        {
            get
            {
                return points[index];
            }
        }
    }
    // Summary:
    //     Represents a point coordinate.
    private struct ContourPoint
    {
        // Summary:
        //     Stores the point's flag value.
        public byte Flags;
        // Summary:
        //     Stores the X coordinate.
        public int DeltaX;
        // Summary:
        //     Stores the Y coordinate.
        public int DeltaY;
    }
    // Summary:
    //     Flags of components.
    [Flags]
    private enum ComponentFlagsEnum : ushort
    {
        // Summary:
        //     Arg1 and 2 are words.
        ARG_1_AND_2_ARE_WORDS = 0x0001,
        // Summary:
        //     Args are xy values.
        ARGS_ARE_XY_VALUES = 0x0002,
        // Summary:
        //     Round xy to grid.
        ROUND_XY_TO_GRID = 0x0004,
        // Summary:
        //     We have a scale.
        WE_HAVE_A_SCALE = 0x0008,
        // Summary:
        //     More components.
        MORE_COMPONENTS = 0x0020,
        // Summary:
        //     We have an X and Y scale.
        WE_HAVE_AN_X_AND_Y_SCALE = 0x0040,
        // Summary:
        //     We have a two by two.
        WE_HAVE_A_TWO_BY_TWO = 0x0080,
        // Summary:
        //     We have instructions.
        WE_HAVE_INSTRUCTIONS = 0x0100,
        // Summary:
        //     Use metrics from this component.
        USE_MY_METRICS = 0x0200,
        // Summary:
        //     Overlapping compound.
        OVERLAP_COMPOUND = 0x0400,
    }
    // Summary:
    //     Flags of an outline.
    [Flags]
    private enum OutlineFlagsEnum : byte
    {
        // Summary:
        //     On curve
        OnCurve = 0x01,
        // Summary:
        //     X is 1 byte
        XShortVector = 0x02,
        // Summary:
        //     Y is 1 byte.
        YShortVector = 0x04,
        // Summary:
        //     Repeat count.
        Repeat = 0x08,
        // Summary:
        //     X sign
        PositiveXShortVector = 0x10,
        // Summary:
        //     Y sign
        PositiveYShortVector = 0x20,
    }
}
