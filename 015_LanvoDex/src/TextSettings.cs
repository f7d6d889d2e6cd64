/*
 * Holds a set of flags, a spacing value, a recognition mode and a context as plain properties with
 * no validation. Spacing starts at 1.5 and Enabled and Trimming start true. Every other flag
 * starts false, Recognition starts at its enum default and Context starts null.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextSettings
{
    private RecognitionMode recognition;
    private bool visible;
    private RenderContext4 context;
    private bool active;
    private bool dirty;
    private bool pinned;
    private float spacing = 1.5F;
    private bool enabled = true;
    private bool trimming = true;

    public bool Pinned
    {
        get
        {
            return this.pinned;
        }
        set
        {
            this.pinned = value;
        }
    }

    public RecognitionMode Recognition
    {
        get
        {
            return this.recognition;
        }
        set
        {
            this.recognition = value;
        }
    }

    public bool Visible
    {
        get
        {
            return this.visible;
        }
        set
        {
            this.visible = value;
        }
    }

    public bool Trimming
    {
        get
        {
            return this.trimming;
        }
        set
        {
            this.trimming = value;
        }
    }

    /// <summary>
    /// The property is exposed as object but stored as RenderContext4. The setter casts, so
    /// assigning any other type throws InvalidCastException, while null is accepted.
    /// </summary>
    public object Context
    {
        get
        {
            return this.context;
        }
        set
        {
            this.context = (RenderContext4)value;
        }
    }

    public bool Active
    {
        get
        {
            return this.active;
        }
        set
        {
            this.active = value;
        }
    }

    public float Spacing
    {
        get
        {
            return this.spacing;
        }
        set
        {
            this.spacing = value;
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
            this.enabled = value;
        }
    }

    public bool Dirty
    {
        get
        {
            return this.dirty;
        }
        set
        {
            this.dirty = value;
        }
    }

    public TextSettings()
    {
    }
}
