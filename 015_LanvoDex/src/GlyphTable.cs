/*
 * Reads glyph outlines from a TrueType 'glyf' table and writes glyphs back into a new one.
 * LoadGlyph opens a reader and calls ReadGlyph, which chooses metrics and then passes to
 * ReadSimpleGlyph or ReadCompositeGlyph. ReadSimpleGlyph turns quadratic contours into move, line,
 * cubic and close elements. ReadCompositeGlyph recurses into components up to a depth of 50. The
 * serializing ᜀ(DocumentSource, out byte[]) encodes a glyph, caches the bytes in glyphData under a
 * key in glyphIndices, and the table writer joins those cached bytes in insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

internal class GlyphTable : FontTable
{
    /// <summary>
    /// TrueType table tag for glyph outlines.
    /// </summary>
    public const string nwb = "glyf";
    public const string nwc = "glyf";

    /// <summary>
    /// Serialized bytes of each glyph, in the order the serializer produced them; positions here
    /// are the values stored in glyphIndices.
    /// </summary>
    private ArrayList glyphData = new ArrayList();
    private ArrayList glyphs = new ArrayList();
    /// <summary>
    /// Maps a GetGlyphKey string to its position in glyphData.
    /// </summary>
    private Hashtable glyphIndices = new Hashtable();

    public GlyphTable(spr᷏ font)
        : base(font)
    {
    }

    public GlyphTable(sprᮡ source, uint checksum, uint offset, uint length)
        : base(source, checksum, offset, length)
    {
    }

    /// <summary>
    /// True only when glyphIndex is in the range from 0 up to, but not including, the count
    /// returned by the chained call, so -1 and the count itself both give false.
    /// </summary>
    public virtual bool ᜀ(int glyphIndex)
    {
        if (glyphIndex < 0)
        {
            return false;
        }
        return glyphIndex < ᜣ().ᜇ().ᜁ();
    }

    public virtual DocumentSource ᜁ(int glyphIndex)
    {
        return LoadGlyph(glyphIndex);
    }

    /// <summary>
    /// Adds each component index of a composite glyph to container, skipping any already present;
    /// simple and empty glyphs add nothing, and components are not followed recursively.
    /// </summary>
    public void ᜀ(int glyphIndex, FontContainer container)
    {
        using (sprᾪ reader = new sprᾪ(ᜥ().ᜀ().ᜁ()))
        {
            uint start = ᜣ().ᜏ().ᜀ().ᜀ(glyphIndex);
            uint end = ᜣ().ᜏ().ᜀ().ᜀ(glyphIndex + 1);
            // The uint subtraction is cast to long, so this holds only when end equals start; for
            // start 100, end 100 the glyph has no bytes and nothing is read.
            if (Math.Abs((long)(end - start)) <= 0L)
            {
                return;
            }
            reader.ᜀ((long)(ᜨ() + start));
            short contourCount = reader.ᜎ();
            if (contourCount >= 0)
            {
                return;
            }
            // Skips the four 16-bit bounding-box values that follow the contour count.
            reader.ᜀ(reader.ᜊ() + 8L);
            while (true)
            {
                ushort flags = reader.ᜄ();
                GlyphLocation component = new GlyphLocation(reader.ᜄ());
                if (!container.ᜂ(component))
                {
                    container.ᜄ(component);
                }
                // Without the more-components bit this record is the last one, so its arguments
                // and scale need not be skipped.
                if ((flags & 0x20) == 0)
                {
                    break;
                }
                // Bytes after flags and index: arguments take 4 bytes as words or 2 as bytes, plus
                // 2 for one scale, 4 for x and y scales or 8 for a 2x2 matrix; for flags 0x21 with
                // 0x08, 4 + 2 = 6.
                int skip;
                if ((flags & 1) != 0)
                {
                    skip = 4;
                }
                else
                {
                    skip = 2;
                }
                if ((flags & 8) != 0)
                {
                    skip += 2;
                }
                else if ((flags & 0x40) != 0)
                {
                    skip += 4;
                }
                if ((flags & 0x80) != 0)
                {
                    skip += 8;
                }
                reader.ᜀ(reader.ᜊ() + skip);
            }
        }
    }

    /// <summary>
    /// A truncated stream does not throw to the caller: the glyph comes back empty and marked
    /// ParsedWithErrors, with the same integer set as on success.
    /// </summary>
    private DocumentSource LoadGlyph(int glyphIndex)
    {
        DocumentSource result;
        using (sprᾪ reader = new sprᾪ(ᜥ().ᜀ().ᜁ()))
        {
            try
            {
                ReadGlyph(reader, glyphIndex, out result, 0);
                result.ᜀ((int)ᜣ().ᜁ().ᜌ());
            }
            catch (EndOfStreamException ex)
            {
                ke.ᜀ(string.Format(PdfNamedAction.b("", 4), glyphIndex, ex.ToString()));
                result = new DocumentSource();
                result.ᜀ((int)ᜣ().ᜁ().ᜌ());
                result.ᜀ(GliphStateEnum.ParsedWithErrors);
            }
        }

        return result;
    }

    private void ReadGlyph(sprᾪ reader, int glyphIndex, out DocumentSource glyph, int depth)
    {
        uint start = ᜣ().ᜏ().ᜀ().ᜀ(glyphIndex);
        uint end = ᜣ().ᜏ().ᜀ().ᜀ(glyphIndex + 1);
        double leftSideBearing = 0.0;
        double offset = 0.0;
        double advanceWidth = 0.0;
        double minY = 0.0;
        GlyphBounds bounds = new GlyphBounds();
        // With exactly one entry, every glyph takes entry 0's advance and the first value of the
        // second array; a glyphIndex past the entries takes the advance from ᜣ().ᜅ().ᜂ() and the
        // value at glyphIndex minus the count, so with 10 entries glyph 12 reads index 2.
        if (ᜣ().ᜈ().ᜁ().ᜀ() == 1)
        {
            advanceWidth = ᜣ().ᜈ().ᜁ().ᜀ(0).ᜀ;
            leftSideBearing = ᜣ().ᜈ().ᜀ()[0];
        }
        else if (glyphIndex > ᜣ().ᜈ().ᜁ().ᜀ() - 1)
        {
            advanceWidth = ᜣ().ᜅ().ᜂ();
            leftSideBearing = ᜣ().ᜈ().ᜀ()[glyphIndex - ᜣ().ᜈ().ᜁ().ᜀ()];
        }
        else
        {
            advanceWidth = ᜣ().ᜈ().ᜁ().ᜀ(glyphIndex).ᜀ;
            leftSideBearing = ᜣ().ᜈ().ᜁ().ᜀ(glyphIndex).ᜁ;
        }
        // An empty range gives a glyph with zero-length content and default bounds, but it still
        // gets the metrics chosen above.
        if (Math.Abs((long)(end - start)) <= 0L)
        {
            glyph = new DocumentSource();
            glyph.ᜀ(new DocumentSource.GlyphContent(ᜥ(), new GlyphLocation(glyphIndex), new byte[0]));
        }
        else
        {
            reader.ᜀ((long)(ᜨ() + start));
            short contourCount = reader.ᜎ();
            short xMin = reader.ᜏ();
            short yMin = reader.ᜏ();
            short xMax = reader.ᜏ();
            short yMax = reader.ᜏ();
            bounds = new GlyphBounds();
            bounds.ᜀ = xMin;
            bounds.ᜂ = xMax;
            bounds.ᜁ = yMin;
            bounds.ᜃ = yMax;
            minY = yMin;
            // A negative contour count marks a composite glyph; zero or more is a simple outline.
            if (contourCount <= -1)
            {
                CompositeGlyph composite = new CompositeGlyph();
                glyph = composite;
                ReadCompositeGlyph(reader, glyphIndex, depth, composite);
            }
            else
            {
                glyph = new DocumentSource();
                ReadSimpleGlyph(reader, glyphIndex, glyph, start, contourCount);
            }
        }
        // offset is never changed above, so it is always 0.0 here.
        glyph.ᜂ(leftSideBearing);
        glyph.ᜁ(offset);
        glyph.ᜀ(advanceWidth);
        glyph.ᜃ(minY);
        glyph.ᜀ(bounds);
    }

    private void ReadSimpleGlyph(sprᾪ reader, int glyphIndex, DocumentSource glyph, uint glyphOffset, short contourCount)
    {
        // A glyph with no contours gets no outline elements and no content here.
        if (contourCount == 0)
        {
            return;
        }

        ushort[] contourEnds = new ushort[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            contourEnds[i] = reader.ᜄ();
        }

        // The hinting instructions are read only so the reader reaches the flag array.
        ushort instructionLength = reader.ᜄ();
        byte[] instructions = new byte[instructionLength];
        for (int i = 0; i < instructionLength; i++)
        {
            instructions[i] = reader.ᜇ();
        }

        // The point count is the largest contour end index plus one; ends 3 and 7 give 8 points.
        int pointCount = 0;
        foreach (ushort contourEnd in contourEnds)
        {
            if (pointCount < contourEnd)
            {
                pointCount = contourEnd;
            }
        }

        pointCount++;
        byte[] flags = new byte[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            byte flag = reader.ᜇ();
            flags[i] = flag;
            // A repeat flag is followed by a count of further copies; flag 0x09 then 3 fills four
            // slots, and the inner bound stops copies past the last point.
            if ((flag & 8) != 0)
            {
                int repeatCount = reader.ᜇ();
                for (int n = 0; n < repeatCount && i + 1 < pointCount; n++)
                {
                    i++;
                    flags[i] = flag;
                }
            }
        }

        short[] xDeltas = new short[pointCount];
        double[] xs = new double[pointCount];
        // Each delta is one unsigned byte, positive when bit 0x10 is set and negated otherwise,
        // under bit 2. With bit 0x10 alone it is zero, meaning the same value as before, and with
        // neither bit it is a signed 16-bit word. Sums give absolute values: 10, -3, 5 give 10, 7,
        // 12.
        for (int i = 0; i < pointCount; i++)
        {
            if ((flags[i] & 2) != 0)
            {
                if ((flags[i] & 0x10) != 0)
                {
                    xDeltas[i] = reader.ᜇ();
                }
                else
                {
                    xDeltas[i] = (short)(-reader.ᜇ());
                }
            }
            else if ((flags[i] & 0x10) != 0)
            {
                xDeltas[i] = 0;
            }
            else
            {
                xDeltas[i] = reader.ᜎ();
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
        // Same scheme as x, using bit 4 for a one-byte delta and bit 0x20 for its sign or a
        // repeated value.
        for (int i = 0; i < pointCount; i++)
        {
            if ((flags[i] & 4) != 0)
            {
                if ((flags[i] & 0x20) != 0)
                {
                    yDeltas[i] = reader.ᜇ();
                }
                else
                {
                    yDeltas[i] = (short)(-reader.ᜇ());
                }
            }
            else if ((flags[i] & 0x20) != 0)
            {
                yDeltas[i] = 0;
            }
            else
            {
                yDeltas[i] = reader.ᜎ();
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

        // Only the on-curve bit is kept, so later tests just check bit 1.
        for (int i = 0; i < pointCount; i++)
        {
            flags[i] &= 1;
        }

        int lastEnd = -1;
        for (int contour = 0; contour < contourEnds.Length; contour++)
        {
            double startX = 0.0;
            double startY = 0.0;
            bool started = false;
            int contourEnd = contourEnds[contour];
            int point = lastEnd + 1;
            while (point <= contourEnd)
            {
                // The first element starts at the contour's first point when it is on-curve or the
                // last point is off-curve, and the point is consumed. Otherwise it starts at the
                // on-curve last point, and the first point stays to be handled as an off-curve
                // control.
                if (point == lastEnd + 1 && !started)
                {
                    if ((flags[point] & 1) != 0 || (flags[contourEnd] & 1) == 0)
                    {
                        startX = xs[point];
                        startY = ys[point];
                        glyph.ᜀ().ᜀ().ᜀ(new BoxElement(startX, startY));
                        point++;
                    }
                    else
                    {
                        startX = xs[contourEnd];
                        startY = ys[contourEnd];
                        glyph.ᜀ().ᜀ().ᜀ(new BoxElement(startX, startY));
                    }

                    started = true;
                    continue;
                }

                if ((flags[point] & 1) != 0)
                {
                    glyph.ᜀ().ᜀ().ᜀ(new FrameElement(xs[point], ys[point]));
                    point++;
                    continue;
                }

                int previous = point - 1;
                // The segment starts at the point before the off-curve run, wrapping to the
                // contour's last point when the run begins the contour.
                int from = previous == lastEnd ? contourEnd : previous;
                int to;
                int offCount = 0;
                // Advances over the off-curve run; to is the next on-curve point or, past the
                // contour end, the first point, so the outline closes.
                while (true)
                {
                    if (point == contourEnd + 1)
                    {
                        to = lastEnd + 1;
                        break;
                    }

                    if ((flags[point] & 1) != 0)
                    {
                        to = point;
                        break;
                    }

                    point++;
                    offCount++;
                }

                switch (offCount)
                {
                    case 0:
                        glyph.ᜀ().ᜀ().ᜀ(new FrameElement(xs[to], ys[to]));
                        break;
                    // One quadratic control Q between P0 and P2 becomes the cubic controls
                    // (P0+2Q)/3 and (2Q+P2)/3; for x values 0, 30, 60 this gives 20 and 40.
                    case 1:
                        glyph.ᜀ().ᜀ().ᜀ(new CurveElement((xs[from] + 2.0 * xs[previous + 1]) / 3.0, (ys[from] + 2.0 * ys[previous + 1]) / 3.0, (2.0 * xs[previous + 1] + xs[to]) / 3.0, (2.0 * ys[previous + 1] + ys[to]) / 3.0, xs[to], ys[to]));
                        break;
                    case 2:
                        glyph.ᜀ().ᜀ().ᜀ(new CurveElement((-xs[from] + 4.0 * xs[previous + 1]) / 3.0, (-ys[from] + 4.0 * ys[previous + 1]) / 3.0, (4.0 * xs[previous + 2] - xs[to]) / 3.0, (4.0 * ys[previous + 2] - ys[to]) / 3.0, xs[to], ys[to]));
                        break;
                    // Between consecutive off-curve points sits an implied on-curve midpoint, so
                    // three controls give three quadratic pieces, each raised to a cubic with
                    // controls (a+5b)/6 and (5b+c)/6 and ending at a midpoint.
                    case 3:
                        glyph.ᜀ().ᜀ().ᜀ(new CurveElement((xs[from] + 2.0 * xs[previous + 1]) / 3.0, (ys[from] + 2.0 * ys[previous + 1]) / 3.0, (5.0 * xs[previous + 1] + xs[previous + 2]) / 6.0, (5.0 * ys[previous + 1] + ys[previous + 2]) / 6.0, (xs[previous + 1] + xs[previous + 2]) / 2.0, (ys[previous + 1] + ys[previous + 2]) / 2.0));
                        glyph.ᜀ().ᜀ().ᜀ(new CurveElement((xs[previous + 1] + 5.0 * xs[previous + 2]) / 6.0, (ys[previous + 1] + 5.0 * ys[previous + 2]) / 6.0, (5.0 * xs[previous + 2] + xs[previous + 3]) / 6.0, (5.0 * ys[previous + 2] + ys[previous + 3]) / 6.0, (xs[previous + 3] + xs[previous + 2]) / 2.0, (ys[previous + 3] + ys[previous + 2]) / 2.0));
                        glyph.ᜀ().ᜀ().ᜀ(new CurveElement((xs[previous + 2] + 5.0 * xs[previous + 3]) / 6.0, (ys[previous + 2] + 5.0 * ys[previous + 3]) / 6.0, (2.0 * xs[previous + 3] + xs[to]) / 3.0, (2.0 * ys[previous + 3] + ys[to]) / 3.0, xs[to], ys[to]));
                        break;
                    // Same midpoint scheme for any longer run: a first piece, one piece for each
                    // inner control k, and a last piece ending at to.
                    default:
                        int last = previous + offCount;
                        glyph.ᜀ().ᜀ().ᜀ(new CurveElement((xs[from] + 2.0 * xs[previous + 1]) / 3.0, (ys[from] + 2.0 * ys[previous + 1]) / 3.0, (5.0 * xs[previous + 1] + xs[previous + 2]) / 6.0, (5.0 * ys[previous + 1] + ys[previous + 2]) / 6.0, (xs[previous + 1] + xs[previous + 2]) / 2.0, (ys[previous + 1] + ys[previous + 2]) / 2.0));
                        for (int k = previous + 2; k <= last - 1; k++)
                        {
                            glyph.ᜀ().ᜀ().ᜀ(new CurveElement((xs[k - 1] + 5.0 * xs[k]) / 6.0, (ys[k - 1] + 5.0 * ys[k]) / 6.0, (5.0 * xs[k] + xs[k + 1]) / 6.0, (5.0 * ys[k] + ys[k + 1]) / 6.0, (xs[k] + xs[k + 1]) / 2.0, (ys[k] + ys[k + 1]) / 2.0));
                        }

                        glyph.ᜀ().ᜀ().ᜀ(new CurveElement((xs[last - 1] + 5.0 * xs[last]) / 6.0, (ys[last - 1] + 5.0 * ys[last]) / 6.0, (2.0 * xs[last] + xs[to]) / 3.0, (2.0 * ys[last] + ys[to]) / 3.0, xs[to], ys[to]));
                        break;
                }

                // After the run point sits on to, which the curve already ended at, so it is
                // skipped.
                point++;
            }

            lastEnd = contourEnd;
            // Each contour ends with a close element carrying its start coordinates.
            glyph.ᜀ().ᜀ().ᜀ(new sprỮ(startX, startY));
        }

        // The reader now sits after the last y delta; seeking back to the glyph start and reading
        // the difference keeps the original bytes, so with start 1000 and position 1062, 62 bytes.
        uint position = (uint)reader.ᜊ();
        reader.ᜀ((long)(ᜨ() + glyphOffset));
        byte[] data = reader.ᜁ((int)(position - (ᜨ() + glyphOffset)));
        glyph.ᜀ(new DocumentSource.GlyphContent(ᜥ(), new GlyphLocation(glyphIndex), data));
    }

    internal bool ᜂ(DocumentSource glyph)
    {
        // Glyphs whose content is the shared ᜃ instance have no key and count as not registered.
        if ((object)glyph.ᜅ() == (object)DocumentSource.GlyphContent.ᜃ)
        {
            return false;
        }

        string key = GetGlyphKey(glyph);
        return glyphIndices.ContainsKey(key);
    }

    /// <summary>
    /// The key must already be in glyphIndices, because the stored value is unboxed straight to
    /// ushort.
    /// </summary>
    public ushort ᜁ(DocumentSource glyph)
    {
        string key = GetGlyphKey(glyph);
        return (ushort)glyphIndices[key];
    }

    private void ReadCompositeGlyph(sprᾪ reader, int glyphIndex, int depth, CompositeGlyph glyph)
    {
        ushort flags;
        do
        {
            flags = reader.ᜄ();
            ushort componentIndex = reader.ᜄ();
            sprᮤ matrix = new sprᮤ();
            // Offsets are two 16-bit words when bit 1 is set, otherwise two narrower values read
            // with ᜌ.
            int dx;
            int dy;
            if ((flags & 1) != 0)
            {
                dx = reader.ᜎ();
                dy = reader.ᜎ();
            }
            else
            {
                dx = reader.ᜌ();
                dy = reader.ᜌ();
            }

            // Bit 8 reads one scale and also sets the second value from the first. Bit 0x40 reads
            // separate x and y scales. Bit 0x80 reads all four matrix values.
            if ((flags & 8) != 0)
            {
                matrix.ᜀ(reader.ᜁ());
                matrix.ᜅ(matrix.ᜂ());
            }
            else if ((flags & 0x40) != 0)
            {
                matrix.ᜀ(reader.ᜁ());
                matrix.ᜅ(reader.ᜁ());
            }
            else if ((flags & 0x80) != 0)
            {
                matrix.ᜀ(reader.ᜁ());
                matrix.ᜂ(reader.ᜁ());
                matrix.ᜁ(reader.ᜁ());
                matrix.ᜅ(reader.ᜁ());
            }

            // Two further matrix values come from the largest magnitudes of matrix entries, and
            // each is doubled from a base value when the two magnitudes it compares are equal.
            matrix.ᜃ(Math.Max(Math.Abs(matrix.ᜂ()), Math.Abs(matrix.ᜄ())));
            matrix.ᜄ(Math.Max(Math.Abs(matrix.ᜃ()), Math.Abs(matrix.ᜆ())));
            if (Math.Abs(Math.Abs(matrix.ᜂ()) - Math.Abs(matrix.ᜃ())) <= 0.0)
            {
                matrix.ᜃ(2.0 * matrix.ᜀ());
            }

            if (Math.Abs(Math.Abs(matrix.ᜃ()) - Math.Abs(matrix.ᜆ())) <= 0.0)
            {
                matrix.ᜄ(2.0 * matrix.ᜁ());
            }

            // With bit 2 the offsets are x and y values, and each is multiplied by a matrix value
            // before being stored.
            if ((flags & 2) != 0)
            {
                matrix.ᜃ(matrix.ᜀ() * dx);
                matrix.ᜄ(matrix.ᜁ() * dy);
            }

            // ReadGlyph seeks elsewhere for the component, so the position is saved and restored;
            // the next record is then read from the right place.
            long position = reader.ᜊ();
            // Components nested 50 levels deep or more are left out, which stops endless recursion
            // when a glyph refers to itself.
            if (depth < 50)
            {
                DocumentSource component;
                ReadGlyph(reader, componentIndex, out component, depth + 1);
                glyph.ᜁ().ᜀ(new sprΊ(component, matrix));
            }

            reader.ᜀ(position);
        }
        while ((flags & 0x20) != 0);

        // Instructions after the last component are read only to move the reader past them.
        if ((flags & 0x100) != 0)
        {
            byte[] instructions = new byte[reader.ᜎ()];
            for (int i = 0; i < instructions.Length; i++)
            {
                instructions[i] = reader.ᜇ();
            }
        }

        // Composite content carries no raw bytes; its bytes are rebuilt from the components when
        // written.
        glyph.ᜀ(new DocumentSource.GlyphContent(ᜥ(), new GlyphLocation(glyphIndex), null));
    }

    /// <summary>
    /// Returns the glyph's bytes, reusing cached bytes when its key is already registered.
    /// Otherwise it builds them, appends them to glyphData and, when the key is not null, records
    /// their index.
    /// </summary>
    public void ᜀ(DocumentSource glyph, out byte[] data)
    {
        string key = GetGlyphKey(glyph);
        if (key != null && glyphIndices.ContainsKey(key))
        {
            ushort index = (ushort)glyphIndices[key];
            data = (byte[])glyphData[index];
            return;
        }

        ArrayList contours = new ArrayList();
        PointList contour = null;
        int lastX = 0;
        int lastY = 0;
        glyphs.Add(glyph);
        // A simple glyph whose content source is the same object as this table's source reuses its
        // original bytes as they are.
        if (!(glyph is CompositeGlyph) && ᜥ().ᜂ() != null && (object)glyph.ᜅ() != (object)DocumentSource.GlyphContent.ᜃ && (object)ᜥ().ᜂ() == (object)glyph.ᜅ().ᜂ())
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (sprạ writer = new sprạ(stream))
                {
                    data = glyph.ᜅ().ᜁ();
                    writer.ᜀ(data);
                }
            }
        }
        else if (glyph is CompositeGlyph)
        {
            CompositeGlyph composite = (CompositeGlyph)glyph;
            using (MemoryStream stream = new MemoryStream())
            {
                using (sprạ writer = new sprạ(stream))
                {
                    // A contour count of -1 marks the written glyph as composite.
                    writer.ᜀ((short)(-1));
                    writer.ᜀ((short)glyph.ᜋ().ᜀ);
                    writer.ᜀ((short)glyph.ᜋ().ᜁ);
                    writer.ᜀ((short)glyph.ᜋ().ᜂ);
                    writer.ᜀ((short)glyph.ᜋ().ᜃ);
                    for (int i = 0; i < composite.ᜁ().Count; i++)
                    {
                        sprΊ component = composite.ᜁ().ᜀ(i);
                        // Each component is written with word offsets, x/y values and a full 2x2
                        // matrix, and every record except the last sets the more-components bit.
                        ushort flags = 0;
                        flags |= 1;
                        flags |= 0x80;
                        flags |= 2;
                        if (i < composite.ᜁ().Count - 1)
                        {
                            flags |= 0x20;
                        }

                        writer.ᜁ(flags);
                        // Each component's index comes from glyphIndices, so components must be
                        // serialized before the composite that uses them.
                        string componentKey = GetGlyphKey(composite.ᜁ().ᜀ(i).ᜁ());
                        ushort componentIndex = (ushort)glyphIndices[componentKey];
                        writer.ᜁ(componentIndex);
                        int dx = (int)component.ᜀ().ᜀ();
                        int dy = (int)component.ᜀ().ᜁ();
                        writer.ᜀ((short)dx);
                        writer.ᜀ((short)dy);
                        writer.ᜀ(component.ᜀ().ᜂ());
                        writer.ᜀ(component.ᜀ().ᜄ());
                        writer.ᜀ(component.ᜀ().ᜃ());
                        writer.ᜀ(component.ᜀ().ᜆ());
                    }
                }

                stream.Close();
                data = stream.ToArray();
            }
        }
        else
        {
            foreach (sprỏ element in glyph.ᜀ().ᜀ())
            {
                // A close element ends the current contour, and the next element starts a new one.
                if (element is sprỮ)
                {
                    contour = null;
                    continue;
                }

                if (contour == null)
                {
                    contour = new PointList();
                    contours.Add(contour);
                }

                BoxElement move = element as BoxElement;
                if (move != null)
                {
                    AddPoint(contour, (int)move.ᜃ(), (int)move.ᜂ(), 1, ref lastX, ref lastY);
                    continue;
                }

                FrameElement line = element as FrameElement;
                if (line != null)
                {
                    AddPoint(contour, (int)line.ᜃ(), (int)line.ᜂ(), 1, ref lastX, ref lastY);
                    continue;
                }

                CurveElement curve = element as CurveElement;
                // Each cubic is approximated by two off-curve quadratic points, (3*c1+start)/4 and
                // (3*c2+end)/4, then the on-curve end; x values 0, 40, 80, 120 give 30, 90, 120.
                if (curve != null)
                {
                    int previousX = lastX;
                    int previousY = lastY;
                    AddPoint(contour, (int)((curve.ᜈ() * 3.0 + previousX) / 4.0), (int)((curve.ᜇ() * 3.0 + previousY) / 4.0), 0, ref lastX, ref lastY);
                    AddPoint(contour, (int)((curve.ᜅ() * 3.0 + curve.ᜆ()) / 4.0), (int)((curve.ᜄ() * 3.0 + curve.ᜂ()) / 4.0), 0, ref lastX, ref lastY);
                    AddPoint(contour, (int)curve.ᜆ(), (int)curve.ᜂ(), 1, ref lastX, ref lastY);
                }
            }

            using (MemoryStream stream = new MemoryStream())
            {
                using (sprạ writer = new sprạ(stream))
                {
                    // An outline with no contours gives an empty byte array.
                    if (contours.Count > 0)
                    {
                        writer.ᜀ((short)contours.Count);
                        writer.ᜀ((short)glyph.ᜋ().ᜀ);
                        writer.ᜀ((short)glyph.ᜋ().ᜁ);
                        writer.ᜀ((short)glyph.ᜋ().ᜂ);
                        writer.ᜀ((short)glyph.ᜋ().ᜃ);
                        // Contour end indices are cumulative; contours of 4 and 3 points write 3
                        // and 6.
                        int pointTotal = 0;
                        foreach (PointList item in contours)
                        {
                            pointTotal += item.Count;
                            writer.ᜁ((ushort)(pointTotal - 1));
                        }

                        // An instruction length of 0, so no hinting is written.
                        writer.ᜁ((ushort)0);
                        foreach (PointList item in contours)
                        {
                            for (int i = 0; i < item.Count; i++)
                            {
                                // One flag per point with no repeats; only the on-curve bit can be
                                // set, so every delta below is read back as a signed 16-bit word.
                                writer.ᜀ(item[i].Flag);
                            }
                        }

                        // lastX and lastY carry across contours, so each delta is relative to the
                        // previous point of the whole glyph, as the format requires.
                        foreach (PointList item in contours)
                        {
                            for (int i = 0; i < item.Count; i++)
                            {
                                writer.ᜀ((short)item[i].DeltaX);
                            }
                        }

                        foreach (PointList item in contours)
                        {
                            for (int i = 0; i < item.Count; i++)
                            {
                                writer.ᜀ((short)item[i].DeltaY);
                            }
                        }
                    }
                }

                stream.Close();
                data = stream.ToArray();
            }
        }

        glyphData.Add(data);
        if (key != null)
        {
            glyphIndices[key] = (ushort)(glyphData.Count - 1);
        }
    }

    /// <summary>
    /// The key combines the hash code of the content's source with the glyph index, so the same
    /// index from different sources gives different keys; content equal to ᜃ gives null.
    /// </summary>
    private static string GetGlyphKey(DocumentSource glyph)
    {
        if ((object)glyph.ᜅ() != (object)DocumentSource.GlyphContent.ᜃ)
        {
            int hashCode = glyph.ᜅ().ᜂ().GetHashCode();
            int value = ((GlyphLocation)glyph.ᜅ().ᜀ()).ᜂ();
            return string.Format(PdfNamedAction.b("", 0), hashCode, value);
        }

        return null;
    }

    /// <summary>
    /// Stores the point as a delta from the last point and makes it the new last point; from (10,
    /// 20) to (15, 18) the deltas are 5 and -2.
    /// </summary>
    private void AddPoint(PointList contour, int x, int y, byte flag, ref int lastX, ref int lastY)
    {
        OutlinePoint point = default(OutlinePoint);
        point.Flag = (byte)(point.Flag | flag);
        point.DeltaX = x - lastX;
        point.DeltaY = y - lastY;
        contour.Add(point);
        lastX = x;
        lastY = y;
    }

    /// <summary>
    /// When ᜤ() is true the table is rebuilt by joining the cached glyph bytes in insertion order;
    /// otherwise the inherited writer produces it.
    /// </summary>
    internal override void ᜀ(out byte[] data, out uint checksum, out uint length)
    {
        if (ᜤ())
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (sprạ writer = new sprạ(stream, true))
                {
                    foreach (byte[] item in glyphData)
                    {
                        writer.ᜀ(item);
                    }

                    this.ᜀ(writer, stream, out data, out checksum, out length);
                }
            }
        }
        else
        {
            base.ᜀ(out data, out checksum, out length);
        }
    }

    /// <summary>
    /// A minimal list of outline points; its new Count hides the one from CollectionBase and
    /// reports the inner list.
    /// </summary>
    private class PointList : CollectionBase
    {
        private List<OutlinePoint> points = new List<OutlinePoint>();

        public void Add(OutlinePoint point)
        {
            points.Add(point);
        }

        public new int Count
        {
            get
            {
                return points.Count;
            }
        }

        public OutlinePoint this[int index]
        {
            get
            {
                return points[index];
            }
        }
    }

    /// <summary>
    /// Values match the numeric flags tested when composite records are read and written.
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
    /// Values match the per-point flag bits tested when simple outlines are read.
    /// </summary>
    [Flags]
    private enum OutlineFlagsEnum : byte
    {
        OnCurve = 1,
        XShortVector = 2,
        YShortVector = 4,
        Repeat = 8,
        PositiveXShortVector = 16,
        PositiveYShortVector = 32,
    }

    /// <summary>
    /// One point to be written: only the on-curve bit in Flag, and its offsets from the previous
    /// point.
    /// </summary>
    private struct OutlinePoint
    {
        public byte Flag;
        public int DeltaX;
        public int DeltaY;
    }
}
