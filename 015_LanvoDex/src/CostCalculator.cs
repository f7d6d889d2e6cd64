/// <summary>
/// Glyph metrics taken from a font and its runs.
/// </summary>
internal class CostCalculator : CostModel
{
    private PdfFont2 font;
    private uint unitsCount;
    /// <summary>
    /// Lock object guarding the one-time computation of unitsCount in Count.
    /// </summary>
    private object syncRoot = new object();

    public CostCalculator(PdfFont2 font)
    {
        this.font = font;
    }

    public override double Weight
    {
        // Weight and Descent are the top and bottom of the current run's bounds, so they follow
        // whichever run the font reports at the moment of reading.
        get { return Bounds.Top; }
    }

    public override double Descent
    {
        get { return Bounds.Bottom; }
    }

    public override BoundingBox3 Bounds
    {
        get { return font.GetCurrentRun().Sink().Bounds; }
    }

    public override AffineMatrix Matrix
    {
        get
        {
            // Uses OptimizerSettings.DefaultSolver when the current run's sink has no Solver.
            if (font.GetCurrentRun().Sink().Solver != null)
            {
                return font.GetCurrentRun().Sink().Solver;
            }
            return OptimizerSettings.DefaultSolver;
        }
    }

    public AffineMatrix GetGlyphMatrix(ValueBase glyph)
    {
        int glyphIndex;
        // The glyph must be a ZeroValue, which gives its index directly, or a NameValue, whose
        // name is looked up; any other type makes the cast throw InvalidCastException.
        if (glyph is ZeroValue)
        {
            glyphIndex = ((ZeroValue)glyph).GetValue();
        }
        else
        {
            glyphIndex = font.FindGlyphIndex(((NameValue)glyph).Name());
        }

        TableBuildContext run = font.GetCurrentRun();
        if (font.GetRuns() != null && font.GetRuns().Length != 0)
        {
            // The run table maps the glyph index to a byte run number; a number at or beyond the
            // run count leaves the current run in place.
            byte runIndex = font.GetCharMap().RunTable.Lookup(glyphIndex);
            if (runIndex < font.GetRuns().Length)
            {
                run = font.GetRuns()[runIndex];
            }
        }

        // For a glyph from another run that has its own solver, returns that solver times the
        // current run's solver, or the other solver alone if the current run has none; every other
        // case gives the same result as Matrix.
        if (!ReferenceEquals(run, font.GetCurrentRun()) && run.Sink().Solver != null)
        {
            if (font.GetCurrentRun().Sink().Solver == null)
            {
                return run.Sink().Solver;
            }
            return run.Sink().Solver.Multiply(font.GetCurrentRun().Sink().Solver);
        }

        if (font.GetCurrentRun().Sink().Solver != null)
        {
            return font.GetCurrentRun().Sink().Solver;
        }
        return OptimizerSettings.DefaultSolver;
    }

    public override uint Count
    {
        get
        {
            // Computes 1 / M11 once and truncates it to uint, for example 2048 when M11 is 1/2048.
            // The check inside the lock stops two threads from both computing it. Zero means not
            // yet computed, so an M11 above 1, which truncates to 0, is computed again on every
            // read.
            if (unitsCount == 0u)
            {
                lock (syncRoot)
                {
                    if (unitsCount == 0u)
                    {
                        unitsCount = (uint)(1d / Matrix.M11);
                    }
                }
            }
            return unitsCount;
        }
    }

    public override double GetWidth(ValueBase glyph)
    {
        double width = base.GetWidth(glyph);
        // A stored width of 0 and a missing width both lead here, and the glyph page's OffsetX is
        // used when a page exists.
        if (width == 0d)
        {
            GlyphPage page = font.GetGlyphPage(glyph);
            if (page != null)
            {
                return page.OffsetX;
            }
        }
        return width;
    }

    public override int GetKey(ValueBase glyph)
    {
        // A ZeroValue is keyed by the hash of its integer, which equals that integer, so two
        // ZeroValue objects with the same index share a key; other glyphs use their own hash.
        ZeroValue zero = glyph as ZeroValue;
        if (zero != null)
        {
            return zero.GetValue().GetHashCode();
        }
        return glyph.GetHashCode();
    }
}
