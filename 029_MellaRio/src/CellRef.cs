/*
 * Lazily builds and caches a FontInfo2 for a BinaryPart at a given level. BuildBuffer is the only
 * place the font is created. It starts at integer size 10, then takes its content either from the
 * workbook font list at Position or from the part's display font. Current, Enabled and CopyFrom
 * all go through BuildBuffer, so the first of them to run fixes the cached font, and later
 * Position changes are ignored. Criteria and Filter read and write one shared field.
 */
using System.Collections;

internal class CellRef
{
    private BinaryPart part;
    private bool finished;
    /// <summary>
    /// -1 means no workbook font is selected.
    /// </summary>
    private int position = -1;
    private bool enabled = true;
    private FontInfo2 font;
    private int level;
    private CellStyle3 criteria;

    internal CellRef(BinaryPart part, int level)
    {
        this.part = part;
        this.level = level;
    }

    public bool Finished
    {
        get
        {
            return this.finished;
        }
        set
        {
            this.finished = value;
        }
    }

    public FontInfo2 BuildBuffer()
    {
        if (this.font != null)
        {
            return this.font;
        }

        this.font = new FontInfo2(this.part.GetEnvironment().Workbook, null, true);
        this.font.SetIntegerSize(10);
        if (this.position != -1)
        {
            ArrayList fonts = this.part.GetEnvironment().Workbook.rht();
            // Positions above 4 are shifted down by one: position 6 reads list index 5, while
            // positions 4 and 5 both read index 4.
            FontInfo2 source = (FontInfo2)fonts[(this.position > 4) ? (this.position - 1) : this.position];
            this.font.CopyFrom(source);
            LayoutCursor cursor = this.part.GetEnvironment().pto(this.position);
            if (cursor != null)
            {
                // The environment's cursor is copied so the font gets its own tag object rather
                // than sharing one.
                LayoutCursor copy = new LayoutCursor(cursor.Host, 0, false);
                copy.CopyFrom(cursor);
                this.font.Tag(copy);
            }
            // This path returns before the Enabled check, so a cursor tag is set here even when
            // disabled.
            return this.font;
        }

        if (this.part.ResolveDisplay() != null)
        {
            this.font.CopyFrom(this.part.BuildDisplay());
        }

        if (this.Enabled)
        {
            this.font.Tag(new LayoutCursor(this.part.GetEnvironment(), this.font.IntegerSize(), true));
        }

        return this.font;
    }

    public virtual FontInfo2 Current
    {
        get
        {
            return this.BuildBuffer();
        }
    }

    /// <summary>
    /// Unlike BuildBuffer, nothing is created or cached here, and the position is passed to rgc
    /// without the shift applied in BuildBuffer.
    /// </summary>
    internal FontInfo2 FindCurrent()
    {
        if (this.font == null)
        {
            if (this.position == -1)
            {
                return null;
            }

            return this.part.GetEnvironment().Workbook.rgc(this.position);
        }

        return this.font;
    }

    internal int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    internal int Level
    {
        get
        {
            return this.level;
        }
        set
        {
            this.level = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return this.enabled;
        }
        set
        {
            if (this.enabled == value)
            {
                return;
            }

            if (!value)
            {
                // Disabling may build the font first so that its tag can be cleared.
                this.BuildBuffer().Tag(null);
            }
            else if (this.font != null)
            {
                // With no font built yet, enabling sets no tag now; BuildBuffer adds one when the
                // font is first built.
                this.font.Tag(new LayoutCursor(this.part.GetEnvironment(), this.font.IntegerSize(), true));
            }

            this.enabled = value;
        }
    }

    /// <summary>
    /// Sets the flag without adding or clearing the font's tag.
    /// </summary>
    internal void ApplyEnabled(bool value)
    {
        this.enabled = value;
    }

    public CellStyle3 Criteria
    {
        get
        {
            return this.criteria;
        }
        set
        {
            this.criteria = value;
        }
    }

    public CellStyle3 Filter
    {
        get
        {
            return this.criteria;
        }
        set
        {
            this.criteria = value;
        }
    }

    internal void CopyFrom(CellRef source)
    {
        this.enabled = source.enabled;
        this.criteria = source.criteria;
        // The copy never refers to a workbook font by position; it always gets a separate font, or
        // none.
        this.position = -1;
        if (source.font == null && source.position == -1)
        {
            this.font = null;
        }
        else
        {
            this.font = new FontInfo2(this.part.GetEnvironment().Workbook, null, true);
            // Calling source.BuildBuffer may create and cache the source's own font as a side
            // effect.
            this.font.CopyFrom(source.BuildBuffer());
            if (source.BuildBuffer().Tag() != null && source.enabled)
            {
                LayoutCursor cursor = (LayoutCursor)source.BuildBuffer().Tag();
                LayoutCursor copy = new LayoutCursor(this.part.GetEnvironment(), 0, false);
                copy.CopyFrom(cursor);
                this.font.Tag(copy);
            }
        }
    }
}
