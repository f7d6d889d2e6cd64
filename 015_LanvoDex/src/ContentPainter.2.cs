/*
 * Runs named drawing operators for a host object: each operator name maps to an index in a lazily
 * built table, and each index goes to one handler method. Handlers read their numeric inputs
 * through the object that ᜃ() returns, often copying all of them into the 48-slot operands buffer
 * with CollectOperands. They then build lines and curves through sprỺ and pass them to the kd
 * renderer, or compute a value and hand it back through ᜃ().ᜀ. State shared between calls is the
 * operands buffer, the 32-slot colors array, saveCount, a lazily created Random and a static
 * fontNameTable built once. Initialize must run before any operator because it creates the
 * renderer, the buffers and operandQueue, and the constructor calls it last.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class ContentPainter : sprᶌ
{
    /// <summary>
    /// Stores the four arguments in fields before calling Initialize, which needs page to build the
    /// renderer.
    /// </summary>
    public ContentPainter(hu host, FontBase font, FontProgram program, GlyphInfo glyph)
        : base(host)
    {
        this.textRun = new GlyphSpan();
        this.resourceCache = font;
        this.textState = program;
        this.page = glyph;
        // Calling this last matters: Initialize reads this.page, which would still be null if it
        // ran before the assignment above.
        this.Initialize();
    }

    /// <summary>
    /// Public, so a second call replaces the renderer and the operands buffer, clears every stored
    /// color slot and resets saveCount to zero.
    /// </summary>
    public void Initialize()
    {
        ((sprᶌ)this).ᜂ().ᜀ().ᜀ(new sprᲭ(0.0, 0.0));
        // The renderer is tied to the page given to the constructor, so the page must be set
        // before this line runs.
        this.renderer = new kd(this.page);
        // 48 slots hold every value CollectOperands gathers.
        this.operands = new double[48];
        // StoreColorValue and LoadColorValue bound their index by this length, so valid slots are
        // 0 to 31.
        this.colors = new double[32];
        this.saveCount = 0;
        // operandQueue is built from the object ᜃ() returns at this point, and its checks guard
        // most handlers below.
        this.operandQueue = new OperandQueue(((sprᶌ)this).ᜃ());
    }

    /// <summary>
    /// Runs once per process before the class is first used, so DrawTextGlyph can always rely on
    /// fontNameTable being filled.
    /// </summary>
    static ContentPainter()
    {
        fontNameTable = new FontNameTable();
        fontNameTable.ᜀ();
    }

    /// <summary>
    /// Returns the page given to the constructor; DrawTextGlyph reads its position through this.
    /// </summary>
    public GlyphInfo GetPage()
    {
        return this.page;
    }

    /// <summary>
    /// A null name and a name that is not in the table both return without doing anything, and so
    /// does index 8, whose handler is empty.
    /// </summary>
    public override void ExecuteOperator(string name)
    {
        if (name == null)
        {
            return;
        }

        // The table is built on the first call and stored in the static
        // OperatorLookup.indexByName, so later calls only look names up.
        if (OperatorLookup.indexByName == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(48);
            dictionary.Add(PdfNamedAction.b("\n", 14), 0);
            dictionary.Add(PdfNamedAction.b("\f", 14), 1);
            dictionary.Add(PdfNamedAction.b("\u000e", 14), 2);
            dictionary.Add(PdfNamedAction.b("\u000e", 14), 3);
            dictionary.Add(PdfNamedAction.b("\u000b", 14), 4);
            dictionary.Add(PdfNamedAction.b("\b", 14), 5);
            dictionary.Add(PdfNamedAction.b("\u000b", 14), 6);
            dictionary.Add(PdfNamedAction.b("\u000b", 14), 7);
            dictionary.Add(PdfNamedAction.b("\t", 14), 8);
            dictionary.Add(PdfNamedAction.b("\u0007", 14), 9);
            dictionary.Add(PdfNamedAction.b("\u0007", 14), 10);
            dictionary.Add(PdfNamedAction.b("\a", 14), 11);
            dictionary.Add(PdfNamedAction.b("\u0011", 14), 12);
            dictionary.Add(PdfNamedAction.b("\u0014", 14), 13);
            dictionary.Add(PdfNamedAction.b("", 14), 14);
            dictionary.Add(PdfNamedAction.b("\u0002", 14), 15);
            dictionary.Add(PdfNamedAction.b("\u0012", 14), 16);
            dictionary.Add(PdfNamedAction.b("\u0006", 14), 17);
            dictionary.Add(PdfNamedAction.b("\u0006", 14), 18);
            dictionary.Add(PdfNamedAction.b("\u0006", 14), 19);
            dictionary.Add(PdfNamedAction.b("\u0006", 14), 20);
            dictionary.Add(PdfNamedAction.b("\u0006", 14), 21);
            dictionary.Add(PdfNamedAction.b("\u0003", 14), 22);
            dictionary.Add(PdfNamedAction.b("\u0010", 14), 23);
            dictionary.Add(PdfNamedAction.b("\u0004", 14), 24);
            dictionary.Add(PdfNamedAction.b("\u000b", 14), 25);
            dictionary.Add(PdfNamedAction.b("\u0006", 14), 26);
            dictionary.Add(PdfNamedAction.b("\f", 14), 27);
            dictionary.Add(PdfNamedAction.b("\u000e", 14), 28);
            dictionary.Add(PdfNamedAction.b("\u0012", 14), 29);
            dictionary.Add(PdfNamedAction.b("\u0012", 14), 30);
            dictionary.Add(PdfNamedAction.b("\u0013", 14), 31);
            dictionary.Add(PdfNamedAction.b("\u0007", 14), 32);
            dictionary.Add(PdfNamedAction.b("\n", 14), 33);
            dictionary.Add(PdfNamedAction.b("", 14), 34);
            dictionary.Add(PdfNamedAction.b("\u001c", 14), 35);
            dictionary.Add(PdfNamedAction.b("\u0007", 14), 36);
            dictionary.Add(PdfNamedAction.b("\b", 14), 37);
            dictionary.Add(PdfNamedAction.b("\u0001", 14), 38);
            dictionary.Add(PdfNamedAction.b("\u000b", 14), 39);
            dictionary.Add(PdfNamedAction.b("\u0012", 14), 40);
            dictionary.Add(PdfNamedAction.b("\u0004", 14), 41);
            dictionary.Add(PdfNamedAction.b("\u0017", 14), 42);
            dictionary.Add(PdfNamedAction.b("\u0003", 14), 43);
            dictionary.Add(PdfNamedAction.b("\u0013", 14), 44);
            dictionary.Add(PdfNamedAction.b("\u001f", 14), 45);
            dictionary.Add(PdfNamedAction.b("\u000e", 14), 46);
            dictionary.Add(PdfNamedAction.b("\u0006", 14), 47);
            OperatorLookup.indexByName = dictionary;
        }

        int num;
        // An unrecognised name is ignored without reporting anything.
        if (!OperatorLookup.indexByName.TryGetValue(name, out num))
        {
            return;
        }

        // Each index from 0 to 47 maps to exactly one handler, and every case returns at once.
        switch (num)
        {
            case 0:
                this.ReadTextState();
                return;
            case 1:
                this.ReadTextSpacing();
                return;
            case 2:
                this.ReadTextOffset();
                return;
            case 3:
                this.EndPath();
                return;
            case 4:
                this.SetClipTrue();
                return;
            case 5:
                this.SetClipFalse();
                return;
            case 6:
                this.ClosePathAndStroke();
                return;
            case 7:
                this.DrawFormObject();
                return;
            case 8:
                this.NoOpOperator();
                return;
            case 9:
                this.ProcessPendingOperators();
                return;
            case 10:
                this.ReadTextRise();
                return;
            case 11:
                this.ReadCharSpacing();
                return;
            case 12:
                this.ReadLeading();
                return;
            case 13:
                this.ReadTextMatrix();
                return;
            case 14:
                this.ReadLineSegment();
                return;
            case 15:
                this.ReadWordSpacing();
                return;
            case 16:
                this.ApplyDashPattern();
                return;
            case 17:
                this.ApplyLineStyle();
                return;
            case 18:
                this.ReadCubicCurve();
                return;
            case 19:
                this.ReadCurveSegments();
                return;
            case 20:
                this.DrawImageObject();
                return;
            case 21:
                this.ClipPathOdd();
                return;
            case 22:
                this.FillPathTrue();
                return;
            case 23:
                this.ReadCompareOperands();
                return;
            case 24:
                this.ReadZeroCheck();
                return;
            case 25:
                this.ReadNonZeroCheck();
                return;
            case 26:
                this.ReadHorizontalScale();
                return;
            case 27:
                this.ReadAngleOperand();
                return;
            case 28:
                this.ReadTextDrawOffset();
                return;
            case 29:
                this.ReadPolarAngle();
                return;
            case 30:
                this.ReadScaleOperand();
                return;
            case 31:
                this.ReadEqualityCheck();
                return;
            case 32:
                this.ConsumeOperand();
                return;
            case 33:
                this.StoreColorValue();
                return;
            case 34:
                this.LoadColorValue();
                return;
            case 35:
                this.ReadOrderedPair();
                return;
            case 36:
                this.GenerateRandomValue();
                return;
            case 37:
                this.ReadRatioAngle();
                return;
            case 38:
                this.ReadRatioScale();
                return;
            case 39:
                this.DuplicateOperand();
                return;
            case 40:
                this.ReadPairOperands();
                return;
            case 41:
                this.ReadNumericArray();
                return;
            case 42:
                this.ReadIntegerArray();
                return;
            case 43:
                this.DrawRectangleStroke();
                return;
            case 44:
                this.ReadRectangle();
                return;
            case 45:
                this.DrawRectangleFill();
                return;
            case 46:
                this.ReadQuadCurve();
                return;
            case 47:
                this.ClearOperands();
                return;
        }
    }

    /// <summary>
    /// Order matters here: the font resource is resolved first, and the count check on the next
    /// branch is read only after DrawTextGlyph has made its four ᜄ() calls, so it sees whatever
    /// count remains then.
    /// </summary>
    public void ProcessPendingOperators()
    {
        this.ResolveFontResource();
        // Needs at least four values, the number DrawTextGlyph takes.
        if (((sprᶌ)this).ᜃ().ᜇ() >= 4)
        {
            this.DrawTextGlyph();
        }

        // Exactly one value left is taken as an advance width.
        if (((sprᶌ)this).ᜃ().ᜇ() == 1)
        {
            this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
        }

        // Called whether or not either branch above ran.
        this.renderer.ᜀ();
    }

    /// <summary>
    /// Takes four values in the order accent code, base code, vertical offset, horizontal offset;
    /// the order is the reverse of how they are written before the operator.
    /// </summary>
    public void DrawTextGlyph()
    {
        int accentCode = (int)((sprᶌ)this).ᜃ().ᜄ();
        int baseCode = (int)((sprᶌ)this).ᜃ().ᜄ();
        double offsetY = ((sprᶌ)this).ᜃ().ᜄ();
        double offsetX = ((sprᶌ)this).ᜃ().ᜄ();
        // Both codes stay in resourceCache.Entries() while they are drawn and are removed in
        // finally, so a nested call for a code already being drawn returns here instead of drawing
        // it again.
        if (this.resourceCache.Entries().Contains((object)accentCode))
        {
            return;
        }

        if (this.resourceCache.Entries().Contains((object)baseCode))
        {
            return;
        }

        // Added before the try so that the finally block always has both codes to remove, even
        // when a lookup or a draw throws.
        this.resourceCache.Entries().Add((object)accentCode);
        this.resourceCache.Entries().Add((object)baseCode);
        try
        {
            // Each code is cut to 16 bits before the name lookup, for example 65601 becomes 65 and
            // -1 becomes 65535.
            GlyphRef accentRef = new PdfReference(fontNameTable.ᜀ((int)(ushort)accentCode));
            GlyphInfo accent = this.resourceCache.GetGlyphByObject(accentRef);
            GlyphRef baseRef = new PdfReference(fontNameTable.ᜀ((int)(ushort)baseCode));
            GlyphInfo baseGlyph = this.resourceCache.GetGlyphByObject(baseRef);
            double x = 0.0;
            double y = 0.0;
            // The offsets are applied only when the base glyph was found; otherwise an accent is
            // drawn at (0, 0).
            if (baseGlyph != null)
            {
                x = this.GetPage().ᜈ() + offsetX;
                y = this.GetPage().ᜇ() + offsetY;
            }

            if (accent != null)
            {
                // The accent is drawn at the computed point, while the base glyph is passed
                // without a position.
                this.renderer.ᜀ(accent.ᜀ(), x, y);
            }

            if (baseGlyph != null)
            {
                this.renderer.ᜀ(baseGlyph.ᜀ());
            }
        }
        finally
        {
            this.resourceCache.Entries().Remove((object)accentCode);
            this.resourceCache.Entries().Remove((object)baseCode);
        }
    }

    /// <summary>
    /// Takes the vertical delta first and the horizontal delta second, then, if exactly one value
    /// remains, applies it as an advance width before building the move.
    /// </summary>
    public void ReadTextMatrix()
    {
        this.ResolveFontResource();
        // When the check fails, the handler passes an encoded string to ᜅ().ᜀ and draws nothing.
        if (this.operandQueue.ᜀ())
        {
            double dy = ((sprᶌ)this).ᜃ().ᜄ();
            double dx = ((sprᶌ)this).ᜃ().ᜄ();
            if (((sprᶌ)this).ᜃ().ᜇ() == 1)
            {
                this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
            }

            PathSegment segment = sprỺ.ᜂ(this, dx, dy);
            this.renderer.ᜀ(segment);
        }
        else
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u000b", 3));
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Single-value move along the horizontal axis, with the vertical delta fixed at 0; it works
    /// the same way as ReadTextMatrix.
    /// </summary>
    public void ReadLineSegment()
    {
        this.ResolveFontResource();
        if (this.operandQueue.ᜁ())
        {
            double dx = ((sprᶌ)this).ᜃ().ᜄ();
            if (((sprᶌ)this).ᜃ().ᜇ() == 1)
            {
                this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
            }

            PathSegment segment = sprỺ.ᜂ(this, dx, 0.0);
            this.renderer.ᜀ(segment);
        }
        else
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u000e", 3));
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// The advance is relative to textState.ᜁ().ᜁ, for example a base of 500 and a width of -40
    /// gives 460, always passed with a vertical value of 0.
    /// </summary>
    private void SetAdvanceWidth(double width)
    {
        double x = this.textState.ᜁ().ᜁ + width;
        this.renderer.ᜀ(x, 0.0);
    }

    /// <summary>
    /// Single-value move along the vertical axis, the mirror of ReadLineSegment.
    /// </summary>
    public void ReadTextOffset()
    {
        this.ResolveFontResource();
        if (this.operandQueue.ᜁ())
        {
            double dy = ((sprᶌ)this).ᜃ().ᜄ();
            if (((sprᶌ)this).ᜃ().ᜇ() == 1)
            {
                this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
            }

            PathSegment segment = sprỺ.ᜂ(this, 0.0, dy);
            this.renderer.ᜀ(segment);
        }
        else
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u0010", 16));
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Draws every gathered value pair as a line, keeping nothing back.
    /// </summary>
    public void EndPath()
    {
        this.DrawGlyphRun(0);
        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Uses all gathered values except the last trailing ones as (x, y) pairs, one line each. The
    /// kept values are then handed back through ᜃ().ᜀ in slot order, so a later helper can read
    /// them. For example, 8 values with trailing 6 give one line from slots 0 and 1 and hand back
    /// slots 2 to 7.
    /// </summary>
    public void DrawGlyphRun(int trailing)
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count - trailing)
        {
            double x = this.operands[index++];
            double y = this.operands[index++];
            PathCommand line = sprỺ.ᜀ((hu)this, x, y);
            this.renderer.ᜀ(line);
        }

        for (int remaining = trailing; remaining > 0; remaining--)
        {
            // Skips a kept slot when fewer values were gathered than trailing asks for.
            if (count - remaining >= 0)
            {
                ((sprᶌ)this).ᜃ().ᜀ(this.operands[count - remaining]);
            }
        }
    }

    /// <summary>
    /// Alternating lines, starting with one that moves only horizontally.
    /// </summary>
    public void SetClipTrue()
    {
        this.DrawAlternatingLines(true);
        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Alternating lines, starting with one that moves only vertically.
    /// </summary>
    public void SetClipFalse()
    {
        this.DrawAlternatingLines(false);
        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Each value becomes one line on a single axis, and the axis flips after each value. For
    /// example, with horizontal true, values a, b, c give (a, 0), (0, b) and (c, 0).
    /// </summary>
    private void DrawAlternatingLines(bool horizontal)
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            double value = this.operands[index++];
            PathCommand line;
            if (horizontal)
            {
                line = sprỺ.ᜀ((hu)this, value, 0.0);
            }
            else
            {
                line = sprỺ.ᜀ((hu)this, 0.0, value);
            }

            this.renderer.ᜀ(line);
            horizontal = !horizontal;
        }
    }

    /// <summary>
    /// Draws every gathered group of six values as one curve, keeping nothing back.
    /// </summary>
    public void ClosePathAndStroke()
    {
        this.DrawCurveSet(0);
        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Uses six values per curve (three delta pairs) up to count minus trailing, then hands back
    /// the last trailing values in slot order, exactly as DrawGlyphRun does.
    /// </summary>
    public void DrawCurveSet(int trailing)
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count - trailing)
        {
            double dx1 = this.operands[index++];
            double dy1 = this.operands[index++];
            double dx2 = this.operands[index++];
            double dy2 = this.operands[index++];
            double dx3 = this.operands[index++];
            double dy3 = this.operands[index++];
            sprṧ curve = sprỺ.ᜀ((hu)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.renderer.ᜀ(curve);
        }

        for (int remaining = trailing; remaining > 0; remaining--)
        {
            if (count - remaining >= 0)
            {
                ((sprᶌ)this).ᜃ().ᜀ(this.operands[count - remaining]);
            }
        }
    }

    /// <summary>
    /// Uses groups of four values per curve, with the end delta on the vertical axis fixed at 0. A
    /// leftover value, when count is not a multiple of 4, is read first and only for the first
    /// curve, as its starting vertical delta. For example, 5 values v0 to v4 give dy1 = v0, dx1 =
    /// v1, dx2 = v2, dy2 = v3, dx3 = v4.
    /// </summary>
    public void ReadCurveSegments()
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            double dy1 = 0.0;
            double dy3 = 0.0;
            if (index == 0 && count % 4 > 0)
            {
                dy1 = this.operands[index++];
            }

            double dx1 = this.operands[index++];
            double dx2 = this.operands[index++];
            double dy2 = this.operands[index++];
            double dx3 = this.operands[index++];
            sprṧ curve = sprỺ.ᜀ((hu)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.renderer.ᜀ(curve);
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Alternating curves whose first group starts horizontally.
    /// </summary>
    public void FillPathTrue()
    {
        this.FillPathWithRule(true);
        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// With exactly six values pending, the first five taken are kept, the sixth is taken and
    /// dropped, and the five are handed back in the order they were taken. The rest then runs in
    /// groups of four, switching between a curve that starts vertically and one that starts
    /// horizontally.
    /// </summary>
    public void FillPathWithRule(bool horizontalStart)
    {
        if (((sprᶌ)this).ᜃ().ᜇ() == 6)
        {
            double[] kept = new double[5];
            for (int i = 0; i < kept.Length; i++)
            {
                kept[i] = ((sprᶌ)this).ᜃ().ᜄ();
            }

            ((sprᶌ)this).ᜃ().ᜄ();
            for (int i = 0; i < kept.Length; i++)
            {
                ((sprᶌ)this).ᜃ().ᜀ(kept[i]);
            }
        }

        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            // Picks the curve form from the group number index / 4. With horizontalStart true,
            // group 0 starts horizontally, group 1 vertically, and so on; with false, the order is
            // reversed.
            bool verticalFirst = horizontalStart ? !(index / 4 % 2 == 0) : index / 4 % 2 == 0;
            double dx1;
            double dy1;
            double dx2;
            double dy2;
            double dx3;
            double dy3;
            if (verticalFirst)
            {
                dx1 = 0.0;
                dy3 = 0.0;
                dy1 = this.operands[index++];
                dx2 = this.operands[index++];
                dy2 = this.operands[index++];
                dx3 = this.operands[index++];
                // A single value left at the very end becomes the last curve's final delta on the
                // other axis. For example, with horizontalStart true and 9 values, group 1 reads
                // v4 to v7 and then v8 as dy3.
                if (index == count - 1 && count % 4 > 0)
                {
                    dy3 = this.operands[index++];
                }
            }
            else
            {
                dy1 = 0.0;
                dx3 = 0.0;
                dx1 = this.operands[index++];
                dx2 = this.operands[index++];
                dy2 = this.operands[index++];
                dy3 = this.operands[index++];
                if (index == count - 1 && count % 4 > 0)
                {
                    dx3 = this.operands[index++];
                }
            }

            sprṧ curve = sprỺ.ᜀ((hu)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.renderer.ᜀ(curve);
        }
    }

    /// <summary>
    /// Curves from all but the last two values, then those two are handed back and drawn as one
    /// line. For example, 8 values give one curve and one line.
    /// </summary>
    public void ApplyDashPattern()
    {
        this.DrawCurveSet(2);
        this.DrawGlyphRun(0);
        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Lines from all but the last six values, then those six are handed back and drawn as one
    /// curve. For example, 10 values give two lines and one curve.
    /// </summary>
    public void ApplyLineStyle()
    {
        this.DrawGlyphRun(6);
        this.DrawCurveSet(0);
        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Alternating curves whose first group starts vertically.
    /// </summary>
    public void ClipPathOdd()
    {
        this.FillPathWithRule(false);
        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Mirror of ReadCurveSegments: groups of four per curve with the end delta on the horizontal
    /// axis fixed at 0, and a leftover value read first as the first curve's starting horizontal
    /// delta.
    /// </summary>
    public void ReadCubicCurve()
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            double dx1 = 0.0;
            double dx3 = 0.0;
            if (index == 0 && count % 4 > 0)
            {
                dx1 = this.operands[index++];
            }

            double dy1 = this.operands[index++];
            double dx2 = this.operands[index++];
            double dy2 = this.operands[index++];
            double dy3 = this.operands[index++];
            sprṧ curve = sprỺ.ᜀ((hu)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.renderer.ᜀ(curve);
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Needs the operandQueue check for 13. The first value taken is dropped; the next twelve are
    /// read last-to-first (dy6 down to dx1) and drawn as two curves.
    /// </summary>
    public void ReadRectangle()
    {
        if (this.operandQueue.ᜀ(13))
        {
            ((sprᶌ)this).ᜃ().ᜄ();
            double dy6 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx6 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy5 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx5 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy4 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx4 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy3 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx3 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy2 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx2 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy1 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx1 = ((sprᶌ)this).ᜃ().ᜄ();
            sprṧ curve = sprỺ.ᜀ((hu)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.renderer.ᜀ(curve);
            curve = sprỺ.ᜀ((hu)this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.renderer.ᜀ(curve);
        }
        else
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\t", 0));
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Seven values, read last-to-first, fill only dx1, dx2, dy2, dx3, dx4, dx5 and dx6; every
    /// other delta is 0. This gives two curves whose end points stay at the starting height.
    /// </summary>
    public void DrawRectangleStroke()
    {
        if (this.operandQueue.ᜀ(7))
        {
            double dy6 = 0.0;
            double dx6 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy5 = 0.0;
            double dx5 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy4 = 0.0;
            double dx4 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy3 = 0.0;
            double dx3 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy2 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx2 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy1 = 0.0;
            double dx1 = ((sprᶌ)this).ᜃ().ᜄ();
            sprṧ curve = sprỺ.ᜀ((hu)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.renderer.ᜀ(curve);
            curve = sprỺ.ᜀ((hu)this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.renderer.ᜀ(curve);
        }
        else
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\a", 19));
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Nine values, read last-to-first, fill dx1, dy1, dx2, dy2, dx3, dx4, dx5, dy5 and dx6; dy3,
    /// dy4 and dy6 stay 0.
    /// </summary>
    public void DrawRectangleFill()
    {
        if (this.operandQueue.ᜀ(9))
        {
            double dy6 = 0.0;
            double dx6 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy5 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx5 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy4 = 0.0;
            double dx4 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy3 = 0.0;
            double dx3 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy2 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx2 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy1 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx1 = ((sprᶌ)this).ᜃ().ᜄ();
            sprṧ curve = sprỺ.ᜀ((hu)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.renderer.ᜀ(curve);
            curve = sprỺ.ᜀ((hu)this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.renderer.ᜀ(curve);
        }
        else
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\n", 16));
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// The last value is taken before the check and is gone even when the check fails.
    /// </summary>
    public void ReadQuadCurve()
    {
        double last = ((sprᶌ)this).ᜃ().ᜄ();
        if (this.operandQueue.ᜀ(10))
        {
            double dy6 = 0.0;
            double dx6 = 0.0;
            double dy5 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx5 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy4 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx4 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy3 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx3 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy2 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx2 = ((sprᶌ)this).ᜃ().ᜄ();
            double dy1 = ((sprᶌ)this).ᜃ().ᜄ();
            double dx1 = ((sprᶌ)this).ᜃ().ᜄ();
            double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            // The final delta goes on the axis that moved further over the first five deltas. For
            // example, sums of 30 horizontally and -40 vertically put last in dy6; a tie also goes
            // to dy6.
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                dx6 = last;
            }
            else
            {
                dy6 = last;
            }

            sprṧ curve = sprỺ.ᜀ((hu)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.renderer.ᜀ(curve);
            curve = sprỺ.ᜀ((hu)this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.renderer.ᜀ(curve);
        }
        else
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u0019", 1));
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// When the check passes, takes one pair and then further pairs while at least two values
    /// remain, discarding them all. A single leftover value becomes an advance width.
    /// </summary>
    public void ReadTextState()
    {
        if (this.operandQueue.ᜀ())
        {
            ((sprᶌ)this).ᜃ().ᜄ();
            ((sprᶌ)this).ᜃ().ᜄ();
            while (((sprᶌ)this).ᜃ().ᜇ() >= 2)
            {
                ((sprᶌ)this).ᜃ().ᜄ();
                ((sprᶌ)this).ᜃ().ᜄ();
            }
        }

        if (((sprᶌ)this).ᜃ().ᜇ() == 1)
        {
            this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Same steps as ReadTextState: pairs are taken and discarded, and one leftover value is
    /// applied as an advance width.
    /// </summary>
    public void ReadTextSpacing()
    {
        if (this.operandQueue.ᜀ())
        {
            ((sprᶌ)this).ᜃ().ᜄ();
            ((sprᶌ)this).ᜃ().ᜄ();
            while (((sprᶌ)this).ᜃ().ᜇ() >= 2)
            {
                ((sprᶌ)this).ᜃ().ᜄ();
                ((sprᶌ)this).ᜃ().ᜄ();
            }
        }

        if (((sprᶌ)this).ᜃ().ᜇ() == 1)
        {
            this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Like ReadTextState, but each discarded pair also adds one to saveCount, which persists
    /// between calls.
    /// </summary>
    public void ReadTextRise()
    {
        if (this.operandQueue.ᜀ())
        {
            ((sprᶌ)this).ᜃ().ᜄ();
            ((sprᶌ)this).ᜃ().ᜄ();
            this.saveCount++;
            while (((sprᶌ)this).ᜃ().ᜇ() >= 2)
            {
                ((sprᶌ)this).ᜃ().ᜄ();
                ((sprᶌ)this).ᜃ().ᜄ();
                this.saveCount++;
            }
        }

        if (((sprᶌ)this).ᜃ().ᜇ() == 1)
        {
            this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Same as ReadTextRise: one saveCount step per discarded pair.
    /// </summary>
    public void ReadWordSpacing()
    {
        if (this.operandQueue.ᜀ())
        {
            ((sprᶌ)this).ᜃ().ᜄ();
            ((sprᶌ)this).ᜃ().ᜄ();
            this.saveCount++;
            while (((sprᶌ)this).ᜃ().ᜇ() >= 2)
            {
                ((sprᶌ)this).ᜃ().ᜄ();
                ((sprᶌ)this).ᜃ().ᜄ();
                this.saveCount++;
            }
        }

        if (((sprᶌ)this).ᜃ().ᜇ() == 1)
        {
            this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
        }

        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Takes pairs with no operandQueue check and counts each in saveCount. Afterwards it hands
    /// back saveCount divided by 8, rounded up, for example 9 gives 2, 8 gives 1 and 0 gives 0.
    /// </summary>
    public void ReadCharSpacing()
    {
        while (((sprᶌ)this).ᜃ().ᜇ() > 1)
        {
            ((sprᶌ)this).ᜃ().ᜄ();
            ((sprᶌ)this).ᜃ().ᜄ();
            this.saveCount++;
        }

        if (((sprᶌ)this).ᜃ().ᜇ() == 1)
        {
            this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
        }

        ((sprᶌ)this).ᜃ().ᜅ();
        ((sprᶌ)this).ᜃ().ᜀ((double)(this.saveCount + 7 >> 3));
    }

    /// <summary>
    /// Same steps as ReadCharSpacing, including the rounded-up saveCount / 8 result.
    /// </summary>
    public void ReadLeading()
    {
        while (((sprᶌ)this).ᜃ().ᜇ() > 1)
        {
            ((sprᶌ)this).ᜃ().ᜄ();
            ((sprᶌ)this).ᜃ().ᜄ();
            this.saveCount++;
        }

        if (((sprᶌ)this).ᜃ().ᜇ() == 1)
        {
            this.SetAdvanceWidth(((sprᶌ)this).ᜃ().ᜄ());
        }

        ((sprᶌ)this).ᜃ().ᜅ();
        ((sprᶌ)this).ᜃ().ᜀ((double)(this.saveCount + 7 >> 3));
    }

    /// <summary>
    /// Only calls ᜃ().ᜅ(), the same call that ends the path handlers above.
    /// </summary>
    public void ClearOperands()
    {
        ((sprᶌ)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// One value is passed through ali.ᜂ and the result handed back. The value handlers from here
    /// down do not call ᜃ().ᜅ().
    /// </summary>
    public void ReadHorizontalScale()
    {
        if (this.operandQueue.ᜁ())
        {
            double x = ((sprᶌ)this).ᜃ().ᜄ();
            ((sprᶌ)this).ᜃ().ᜀ(ali.ᜂ(x));
            return;
        }

        ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u0010", 16));
    }

    /// <summary>
    /// Two values are passed to ali.ᜃ in the reverse of the order taken (second taken first).
    /// </summary>
    public void ReadAngleOperand()
    {
        if (this.operandQueue.ᜀ())
        {
            double num3 = ((sprᶌ)this).ᜃ().ᜄ();
            double num4 = ((sprᶌ)this).ᜃ().ᜄ();
            double x = ali.ᜃ(num4, num3);
            ((sprᶌ)this).ᜃ().ᜀ(x);
            return;
        }

        ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u0012", 18));
    }

    /// <summary>
    /// Same pattern as ReadAngleOperand, using ali.ᜂ with two arguments.
    /// </summary>
    public void ReadTextDrawOffset()
    {
        if (!this.operandQueue.ᜀ())
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\n", 10));
            return;
        }

        double num3 = ((sprᶌ)this).ᜃ().ᜄ();
        double num4 = ((sprᶌ)this).ᜃ().ᜄ();
        double value = ali.ᜂ(num4, num3);
        ((sprᶌ)this).ᜃ().ᜀ(value);
    }

    /// <summary>
    /// Two values, reversed, go to ali.ᜁ.
    /// </summary>
    public void ReadPolarAngle()
    {
        if (this.operandQueue.ᜀ())
        {
            double num2 = ((sprᶌ)this).ᜃ().ᜄ();
            double num3 = ((sprᶌ)this).ᜃ().ᜄ();
            double value = ali.ᜁ(num3, num2);
            ((sprᶌ)this).ᜃ().ᜀ(value);
            return;
        }

        ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\a", 7));
    }

    /// <summary>
    /// One value goes to ali.ᜁ.
    /// </summary>
    public void ReadScaleOperand()
    {
        if (this.operandQueue.ᜁ())
        {
            double x = ((sprᶌ)this).ᜃ().ᜄ();
            double value = ali.ᜁ(x);
            ((sprᶌ)this).ᜃ().ᜀ(value);
            return;
        }

        ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u0011", 17));
    }

    /// <summary>
    /// Random is created on first use and kept. NextDouble returns values in [0, 1), and the loop
    /// rejects 0.0, so the value handed back is strictly between 0 and 1.
    /// </summary>
    public void GenerateRandomValue()
    {
        if (this.random == null)
        {
            this.random = new Random();
        }

        double num = 0.0;
        while (num == 0.0)
        {
            num = this.random.NextDouble();
        }

        ((sprᶌ)this).ᜃ().ᜀ(num);
    }

    /// <summary>
    /// Two values, reversed, go to ali.ᜀ.
    /// </summary>
    public void ReadRatioAngle()
    {
        if (this.operandQueue.ᜀ())
        {
            double x = ((sprᶌ)this).ᜃ().ᜄ();
            double x2 = ((sprᶌ)this).ᜃ().ᜄ();
            double value = ali.ᜀ(x2, x);
            ((sprᶌ)this).ᜃ().ᜀ(value);
            return;
        }

        ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u0011", 17));
    }

    /// <summary>
    /// One value goes to ali.ᜀ.
    /// </summary>
    public void ReadRatioScale()
    {
        if (this.operandQueue.ᜁ())
        {
            double x = ((sprᶌ)this).ᜃ().ᜄ();
            double value = ali.ᜀ(x);
            ((sprᶌ)this).ᜃ().ᜀ(value);
            return;
        }

        ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\n", 10));
    }

    /// <summary>
    /// Takes one value and discards it.
    /// </summary>
    public void ConsumeOperand()
    {
        ((sprᶌ)this).ᜃ().ᜄ();
    }

    /// <summary>
    /// Hands the two values back in the order they were taken.
    /// </summary>
    public void ReadPairOperands()
    {
        double x = ((sprᶌ)this).ᜃ().ᜄ();
        double x2 = ((sprᶌ)this).ᜃ().ᜄ();
        ((sprᶌ)this).ᜃ().ᜀ(x);
        ((sprᶌ)this).ᜃ().ᜀ(x2);
    }

    /// <summary>
    /// The position is truncated toward zero, for example 1.9 becomes 1. A position outside 0 to
    /// count minus 1 hands back 0.0 and leaves the other values alone.
    /// </summary>
    public void ReadNumericArray()
    {
        long position = (long)((sprᶌ)this).ᜃ().ᜄ();
        if (position < 0L || position >= ((sprᶌ)this).ᜃ().ᜇ())
        {
            ((sprᶌ)this).ᜃ().ᜀ(0.0);
            return;
        }

        int count = this.CollectOperands();
        // Slot count - 1 - position counts back from the top slot, so position 0 picks slot count
        // - 1, the first value CollectOperands took. All values are then handed back in slot
        // order, with the picked one added last.
        double picked = this.operands[count - 1 - position];
        for (int i = 0; i < count; i++)
        {
            ((sprᶌ)this).ᜃ().ᜀ(this.operands[i]);
        }

        ((sprᶌ)this).ᜃ().ᜀ(picked);
    }

    /// <summary>
    /// Takes a shift and then a span; a span of zero or less returns after both have been taken.
    /// Otherwise every gathered value is collected.
    /// </summary>
    public void ReadIntegerArray()
    {
        long shift = (long)((sprᶌ)this).ᜃ().ᜄ();
        long span = (long)((sprᶌ)this).ᜃ().ᜄ();
        if (span <= 0L)
        {
            return;
        }

        int count = this.CollectOperands();
        long start = count - 1 - span;
        // Slots below start are handed back unchanged and in order.
        for (long i = 0L; i < start; i++)
        {
            ((sprᶌ)this).ᜃ().ᜀ(this.operands[i]);
        }

        // For a shift of zero or more, the last shift + 1 slots go back first, followed by slots
        // start + 1 up to count - 2 - shift.
        if (shift >= 0L)
        {
            for (long i = count - 1 - shift; i < count; i++)
            {
                ((sprᶌ)this).ᜃ().ᜀ(this.operands[i]);
            }

            for (long i = start + 1L; i < count - 1 - shift; i++)
            {
                ((sprᶌ)this).ᜃ().ᜀ(this.operands[i]);
            }
        }
        else
        {
            // For a negative shift, slots from start + |shift| + 1 to the top go first, followed
            // by the |shift| slots just above start.
            for (long i = start + (int)Math.Abs(shift) + 1L; i < count; i++)
            {
                ((sprᶌ)this).ᜃ().ᜀ(this.operands[i]);
            }

            for (long i = start + 1L; i < start + (int)Math.Abs(shift) + 1L; i++)
            {
                ((sprᶌ)this).ᜃ().ᜀ(this.operands[i]);
            }
        }
    }

    /// <summary>
    /// One value taken, the same value handed back twice.
    /// </summary>
    public void DuplicateOperand()
    {
        double x = ((sprᶌ)this).ᜃ().ᜄ();
        ((sprᶌ)this).ᜃ().ᜀ(x);
        ((sprᶌ)this).ᜃ().ᜀ(x);
    }

    /// <summary>
    /// Takes the slot index first and the value second. An out-of-range index drops both without
    /// storing anything, and the index is truncated toward zero.
    /// </summary>
    public void StoreColorValue()
    {
        if (!this.operandQueue.ᜁ())
        {
            return;
        }

        int index = (int)((sprᶌ)this).ᜃ().ᜄ();
        double value = ((sprᶌ)this).ᜃ().ᜄ();
        if (index < 0 || index >= this.colors.Length)
        {
            return;
        }

        this.colors[index] = value;
    }

    /// <summary>
    /// An out-of-range index hands back 0.0 instead of a stored color.
    /// </summary>
    public void LoadColorValue()
    {
        if (!this.operandQueue.ᜁ())
        {
            return;
        }

        int index = (int)((sprᶌ)this).ᜃ().ᜄ();
        if (index < 0 || index >= this.colors.Length)
        {
            ((sprᶌ)this).ᜃ().ᜀ(0.0);
            return;
        }

        ((sprᶌ)this).ᜃ().ᜀ(this.colors[index]);
    }

    /// <summary>
    /// Hands back 1 only when both values are non-zero, otherwise 0.
    /// </summary>
    public void ReadCompareOperands()
    {
        if (!this.operandQueue.ᜀ())
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u0003", 3));
            return;
        }

        double num = ((sprᶌ)this).ᜃ().ᜄ();
        double num2 = ((sprᶌ)this).ᜃ().ᜄ();
        if (num2 == 0.0 || num == 0.0)
        {
            ((sprᶌ)this).ᜃ().ᜀ(0.0);
        }
        else
        {
            ((sprᶌ)this).ᜃ().ᜀ(1.0);
        }
    }

    /// <summary>
    /// Hands back 1 when either value is non-zero, and 0 only when both are zero.
    /// </summary>
    public void ReadZeroCheck()
    {
        if (!this.operandQueue.ᜀ())
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\f", 12));
            return;
        }

        double num = ((sprᶌ)this).ᜃ().ᜄ();
        double num2 = ((sprᶌ)this).ᜃ().ᜄ();
        if (num2 != 0.0 || num != 0.0)
        {
            ((sprᶌ)this).ᜃ().ᜀ(1.0);
        }
        else
        {
            ((sprᶌ)this).ᜃ().ᜀ(0.0);
        }
    }

    /// <summary>
    /// Hands back 1 for a zero value and 0 for any other value.
    /// </summary>
    public void ReadNonZeroCheck()
    {
        if (!this.operandQueue.ᜁ())
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u0007", 3));
            return;
        }

        double num = ((sprᶌ)this).ᜃ().ᜄ();
        if (num == 0.0)
        {
            ((sprᶌ)this).ᜃ().ᜀ(1.0);
        }
        else
        {
            ((sprᶌ)this).ᜃ().ᜀ(0.0);
        }
    }

    /// <summary>
    /// Hands back 1 when the two values compare equal; NaN never equals anything, so it gives 0.
    /// </summary>
    public void ReadEqualityCheck()
    {
        if (!this.operandQueue.ᜀ())
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\u0005", 1));
            return;
        }

        double num = ((sprᶌ)this).ᜃ().ᜄ();
        double num2 = ((sprᶌ)this).ᜃ().ᜄ();
        if (num2 != num)
        {
            ((sprᶌ)this).ᜃ().ᜀ(0.0);
        }
        else
        {
            ((sprᶌ)this).ᜃ().ᜀ(1.0);
        }
    }

    /// <summary>
    /// Takes four values. If the second taken is greater than the first, the third is handed back,
    /// otherwise the fourth. For example, first 2 and second 5 hand back the third. A NaN in the
    /// comparison also picks the third.
    /// </summary>
    public void ReadOrderedPair()
    {
        if (!this.operandQueue.ᜀ(4))
        {
            ((sprᶌ)this).ᜅ().ᜀ(PdfNamedAction.b("\f", 12));
            return;
        }

        double num = ((sprᶌ)this).ᜃ().ᜄ();
        double num2 = ((sprᶌ)this).ᜃ().ᜄ();
        double num3 = ((sprᶌ)this).ᜃ().ᜄ();
        double num4 = ((sprᶌ)this).ᜃ().ᜄ();
        if (!(num2 <= num))
        {
            ((sprᶌ)this).ᜃ().ᜀ(num3);
        }
        else
        {
            ((sprᶌ)this).ᜃ().ᜀ(num4);
        }
    }

    /// <summary>
    /// The taken index is shifted by textState.ᜀ().ᜀ() and must fall below textState.ᜃ().ᜅ(), or
    /// nothing runs.
    /// </summary>
    public void DrawFormObject()
    {
        if (!this.operandQueue.ᜁ())
        {
            return;
        }

        int index = (int)((sprᶌ)this).ᜃ().ᜄ();
        index += this.textState.ᜀ().ᜀ();
        if (index >= this.textState.ᜃ().ᜅ())
        {
            return;
        }

        int offset;
        int length;
        try
        {
            // The offset and length found for the index fill the shared textRun, which this.ᜀ then
            // runs.
            this.textState.ᜃ().ᜀ(index, out offset, out length);
            this.textRun.ᜀ(this.textState.ᜃ().ᜀ(), offset, length);
            this.ᜀ(this.textRun);
        }
        finally
        {
            // textRun is reset in finally, so it is cleared even when running it throws.
            this.textRun.ᜁ();
        }
    }

    /// <summary>
    /// Same flow as DrawFormObject, but the index base, the bound and the data come from
    /// resourceCache.Encoding().
    /// </summary>
    public void DrawImageObject()
    {
        if (!this.operandQueue.ᜁ())
        {
            return;
        }

        int index = (int)((sprᶌ)this).ᜃ().ᜄ();
        index += this.resourceCache.Encoding().ᜅ().ᜀ();
        if (index >= this.resourceCache.Encoding().ᜈ().ᜅ())
        {
            return;
        }

        int offset;
        int length;
        try
        {
            this.resourceCache.Encoding().ᜈ().ᜀ(index, out offset, out length);
            this.textRun.ᜀ(this.resourceCache.Encoding().ᜈ().ᜀ(), offset, length);
            this.ᜀ(this.textRun);
        }
        finally
        {
            this.textRun.ᜁ();
        }
    }

    /// <summary>
    /// Index 8 maps here, so that name is accepted but has no effect.
    /// </summary>
    public void NoOpOperator()
    {
    }

    /// <summary>
    /// The slot index is read from ᜇ() before each ᜄ() call. Values therefore fill the buffer from
    /// slot count - 1 down to slot 0, and the loop ends only if each ᜄ() call lowers ᜇ(). The
    /// returned count is the number of values present on entry.
    /// </summary>
    private int CollectOperands()
    {
        int num = ((sprᶌ)this).ᜃ().ᜇ();
        while (((sprᶌ)this).ᜃ().ᜇ() > 0)
        {
            this.operands[((sprᶌ)this).ᜃ().ᜇ() - 1] = ((sprᶌ)this).ᜃ().ᜄ();
        }

        return num;
    }

    public void ResolveFontResource()
    {
        // Only a non-null result from sprỺ.ᜀ is passed to the renderer; a null result leaves it
        // unchanged.
        ci font = sprỺ.ᜀ((hu)this);
        if (font != null)
        {
            this.renderer.ᜀ(font);
        }
    }
}
