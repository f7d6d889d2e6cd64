using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Fields;
using LanvoDex.Graphics;

/// <summary>
/// Widget annotation that ties a PDF form field to its on-page appearance, actions, border and
/// highlight settings, and writes those settings into the annotation dictionary.
/// </summary>
internal class FormFieldWidget : PdfAnnotation
{
    private PdfField formField;

    private PdfExtendedAppearance extendedAppearance;

    /// <summary>
    /// Created only on first access to Caption, so Save writes a caption entry only if Caption was
    /// read at least once.
    /// </summary>
    private GraphicsState5 caption;

    private PdfTextAlignment textAlignment;

    private PdfAnnotationActions actions;

    private PdfAppearance appearance;

    private string label;

    /// <summary>
    /// Border and destination exist from construction, so Initialize and Save can write them
    /// without null checks.
    /// </summary>
    private BorderOptions border = new BorderOptions();

    private Destination2 destination = new Destination2();

    /// <summary>
    /// Invert is the in-memory default, but it reaches the dictionary only after the HighlightMode
    /// setter receives a different value.
    /// </summary>
    private PdfHighlightMode highlightMode = PdfHighlightMode.Invert;

    internal event EventHandler Changed;

    public FormFieldWidget()
    {
    }

    public FormFieldWidget(RectangleF A_0)
        : base(A_0)
    {
    }

    public FormFieldWidget(PdfDictionary A_0)
        : base(A_0)
    {
    }

    public PdfField Field
    {
        get
        {
            return formField;
        }
        set
        {
            // Assigning the same field returns early and leaves the dictionary untouched.
            if (formField == value)
            {
                return;
            }
            formField = value;
            // A null field removes the entry, and a non-null field is stored wrapped in an
            // IndirectReference.
            if (formField == null)
            {
                Dictionary.Remove(PdfNamedAction.b("", 15));
            }
            else
            {
                Dictionary.SetValue(PdfNamedAction.b("", 15), new IndirectReference(formField));
            }
        }
    }

    public PdfExtendedAppearance ExtendedAppearance
    {
        get
        {
            if (extendedAppearance == null)
            {
                extendedAppearance = new PdfExtendedAppearance();
            }
            return extendedAppearance;
        }
        set
        {
            extendedAppearance = value;
        }
    }

    public GraphicsState5 Caption
    {
        get
        {
            if (caption == null)
            {
                caption = new GraphicsState5();
            }
            return caption;
        }
    }

    public BorderOptions Border
    {
        get
        {
            return border;
        }
    }

    public Destination2 Destination
    {
        get
        {
            return destination;
        }
    }

    public PdfHighlightMode HighlightMode
    {
        get
        {
            return highlightMode;
        }
        set
        {
            if (highlightMode != value)
            {
                highlightMode = value;
                // The stored name comes from GetHighlightModeName, so every enum value written
                // here passes through that mapping.
                Dictionary.SetName(PdfNamedAction.b("", 6), GetHighlightModeName(highlightMode));
            }
        }
    }

    public PdfTextAlignment TextAlignment
    {
        get
        {
            return textAlignment;
        }
        set
        {
            if (textAlignment != value)
            {
                textAlignment = value;
                // The alignment is written as the integer value of the enum, so the enum's numeric
                // values are what end up in the dictionary.
                Dictionary.SetValue(PdfNamedAction.b("", 10), new PdfNumber((int)textAlignment));
            }
        }
    }

    public PdfAnnotationActions Actions
    {
        get
        {
            if (actions == null)
            {
                // An existing entry is wrapped on first access, and the "as" cast gives the
                // wrapper null if that entry is not a dictionary.
                if (Dictionary.ContainsKey2(PdfNamedAction.b("", 5)))
                {
                    actions = new PdfAnnotationActions(Dictionary.kiu(PdfNamedAction.b("", 5)) as PdfDictionary);
                }
                else
                {
                    // With no existing entry, a new actions object is created and stored, so the
                    // cache and the dictionary hold the same instance.
                    actions = new PdfAnnotationActions();
                    Dictionary.SetValue(PdfNamedAction.b("", 5), actions);
                }
            }
            return actions;
        }
    }

    public PdfAppearance Appearance
    {
        get
        {
            if (appearance == null)
            {
                // Created lazily with this widget passed in as its owner.
                appearance = new PdfAppearance(this);
            }
            return appearance;
        }
        set
        {
            if (appearance != value)
            {
                appearance = value;
            }
        }
    }

    internal string Label
    {
        get
        {
            return label;
        }
        set
        {
            if (label != value)
            {
                label = value;
                // Like the other setters, the dictionary is written only when the value actually
                // changes.
                Dictionary.SetName(PdfNamedAction.b("", 10), value);
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Print is OR-ed onto whatever flags base.Initialize left, so flags set earlier are kept.
        Flags |= PdfAnnotationFlags.Print;
        Dictionary.SetValue(PdfNamedAction.b("", 5), new PdfName(PdfNamedAction.b("", 5)));
        Dictionary.SetValue(PdfNamedAction.b("", 5), border);
    }

    /// <summary>
    /// Raised from Save after base.Save and before this widget writes its own entries, so handlers
    /// run before those entries are updated.
    /// </summary>
    protected virtual void OnChanged(EventArgs A_0)
    {
        if (Changed != null)
        {
            Changed(this, A_0);
        }
    }

    protected override void Save()
    {
        base.Save();
        OnChanged(new EventArgs());
        // An extended appearance takes precedence, and the plain appearance is written only when
        // there is none.
        if (extendedAppearance != null)
        {
            Dictionary.SetValue(PdfNamedAction.b("", 14), extendedAppearance);
            Dictionary.SetValue(PdfNamedAction.b("", 14), destination);
        }
        else
        {
            // The plain appearance is stored only if it exists and gri() returns non-null;
            // otherwise the entry is set to null.
            if (appearance != null && appearance.gri() != null)
            {
                Dictionary.SetValue(PdfNamedAction.b("", 14), appearance);
            }
            else
            {
                Dictionary.SetValue(PdfNamedAction.b("", 14), (PdfObject)null);
            }
            // When border.abvx() is 0, an entry is removed from the destination's brush
            // dictionary, after unwrapping it if it is an indirect reference.
            if (border.abvx() == 0f)
            {
                PdfObject obj = ((IBrushProvider)destination).GetBrush();
                if (obj is IndirectReference)
                {
                    obj = ((IndirectReference)obj).GetInnerObject();
                }
                PdfDictionary dictionary = obj as PdfDictionary;
                if (dictionary != null)
                {
                    dictionary.Remove(PdfNamedAction.b("", 14));
                }
            }
            Dictionary.SetValue(PdfNamedAction.b("", 14), destination);
            Dictionary.SetValue(PdfNamedAction.b("", 14), (PdfObject)null);
        }
        // A caption is written as its ToString text and only when the Caption getter has created
        // it.
        if (caption != null)
        {
            Dictionary.SetValue(PdfNamedAction.b("", 14), new PdfString(caption.ToString()));
        }
    }

    /// <summary>
    /// Maps each highlight mode to a name, and any unlisted value falls through to the Invert case.
    /// </summary>
    private string GetHighlightModeName(PdfHighlightMode A_0)
    {
        string result;
        switch (A_0)
        {
            case PdfHighlightMode.Outline:
                result = PdfNamedAction.b("", 0);
                break;
            case PdfHighlightMode.NoHighlighting:
                result = PdfNamedAction.b("", 0);
                break;
            case PdfHighlightMode.Push:
                result = PdfNamedAction.b("", 0);
                break;
            case PdfHighlightMode.Invert:
            default:
                result = PdfNamedAction.b("", 0);
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns the backing field without the lazy creation done by Appearance, so the result is
    /// null until an appearance has been created or assigned.
    /// </summary>
    internal PdfAppearance GetAppearance()
    {
        return appearance;
    }
}
