/*
 * A form-field widget annotation that keeps its settings in private fields and copies some of them
 * into its underlying dictionary. The Field, HighlightMode, Alignment and Label setters write to
 * the dictionary at once, and only when the value actually changes. ExtendedAppearance, TextValue,
 * Appearance and Actions are created lazily on first read. Save runs after base.Save, raises
 * Modified, then writes entries along one of two paths, chosen by whether ExtendedAppearance was
 * ever read or assigned.
 */
using System;

internal class PdfFieldWidget2 : LanvoDex.Annotations.PdfAnnotation
{
    /// <summary>
    /// Backing store for Field; setting it to null also removes the matching dictionary entry.
    /// </summary>
    private LanvoDex.Fields.PdfField field;
    private LanvoDex.Annotations.Appearance.PdfExtendedAppearance extendedAppearance;
    private TextState textValue;
    private LanvoDex.Graphics.PdfTextAlignment alignment;
    private LanvoDex.Actions.PdfAnnotationActions actions;
    private LanvoDex.Annotations.Appearance.PdfAppearance appearance;
    private string label;

    /// <summary>
    /// Created eagerly: Initialize writes it to the dictionary, and Save reads its border width.
    /// </summary>
    private AnnotationBorder borderStyle = new AnnotationBorder();

    /// <summary>
    /// Created eagerly because both branches of Save write it to the dictionary.
    /// </summary>
    private WidgetAnnotation actionLink = new WidgetAnnotation();
    /// <summary>
    /// Starts at Invert, so assigning Invert to a new widget hits the equality check and writes
    /// nothing to the dictionary.
    /// </summary>
    private LanvoDex.Fields.PdfHighlightMode highlightMode = LanvoDex.Fields.PdfHighlightMode.Invert;

    /// <summary>
    /// Raised once per Save call, after base.Save and before this class writes its own entries.
    /// </summary>
    internal event System.EventHandler Modified;

    public PdfFieldWidget2()
    {
    }

    public PdfFieldWidget2(System.Drawing.RectangleF bounds) : base(bounds)
    {
    }

    public PdfFieldWidget2(PdfObjectDictionary dictionary) : base(dictionary)
    {
    }

    public LanvoDex.Fields.PdfField Field
    {
        get
        {
            return this.field;
        }
        set
        {
            // Comparison is by reference, so assigning the same field again skips the dictionary
            // write.
            if (this.field == value)
            {
                return;
            }
            this.field = value;
            if (this.field == null)
            {
                Dictionary.RemoveName(LanvoDex.Actions.PdfNamedAction.b("Parent", 1));
                return;
            }

            // The field is stored wrapped in an IndirectObjectEntry rather than as a direct value.
            Dictionary.PutEntry(LanvoDex.Actions.PdfNamedAction.b("Parent", 1), new IndirectObjectEntry(this.field));
        }
    }

    public LanvoDex.Annotations.Appearance.PdfExtendedAppearance ExtendedAppearance
    {
        get
        {
            // Save checks the backing field, not this property. Merely reading ExtendedAppearance
            // therefore makes later saves take the extended-appearance branch.
            if (this.extendedAppearance == null)
            {
                this.extendedAppearance = new LanvoDex.Annotations.Appearance.PdfExtendedAppearance();
            }
            return this.extendedAppearance;
        }
        set
        {
            this.extendedAppearance = value;
        }
    }

    public TextState TextValue
    {
        get
        {
            // Only created on read. Once it exists, Save writes its ToString result as a
            // PdfString.
            if (this.textValue == null)
            {
                this.textValue = new TextState();
            }
            return this.textValue;
        }
    }

    public AnnotationBorder BorderStyle
    {
        get
        {
            return this.borderStyle;
        }
    }

    public WidgetAnnotation ActionLink
    {
        get
        {
            return this.actionLink;
        }
    }

    public LanvoDex.Fields.PdfHighlightMode HighlightMode
    {
        get
        {
            return this.highlightMode;
        }
        set
        {
            if (this.highlightMode == value)
            {
                return;
            }
            this.highlightMode = value;
            // The enum is turned into a name by GetHighlightModeName, so values it does not map
            // are written the same as Invert.
            Dictionary.SetNameValue(LanvoDex.Actions.PdfNamedAction.b("BS", 2), this.GetHighlightModeName(this.highlightMode));
        }
    }

    public LanvoDex.Graphics.PdfTextAlignment Alignment
    {
        get
        {
            return this.alignment;
        }
        set
        {
            if (this.alignment == value)
            {
                return;
            }
            this.alignment = value;
            // Stored as the enum's integer value cast into a PdfNumber.
            Dictionary.PutEntry(LanvoDex.Actions.PdfNamedAction.b("Q", 12), new PdfNumber((int)this.alignment));
        }
    }

    public LanvoDex.Actions.PdfAnnotationActions Actions
    {
        get
        {
            if (this.actions != null)
            {
                return this.actions;
            }
            // If the dictionary already holds an entry, it is wrapped. The `as` cast passes null
            // when that entry is not a PdfObjectDictionary.
            if (Dictionary.ContainsName(LanvoDex.Actions.PdfNamedAction.b("AA", 19)))
            {
                this.actions = new LanvoDex.Actions.PdfAnnotationActions((object)Dictionary.GetEntry(LanvoDex.Actions.PdfNamedAction.b("AA", 19)) as PdfObjectDictionary);
            }
            else
            {
                // With no existing entry, a new empty actions object is created and put into the
                // dictionary at once, so reading Actions changes the dictionary.
                this.actions = new LanvoDex.Actions.PdfAnnotationActions();
                Dictionary.PutEntryOrRemove(LanvoDex.Actions.PdfNamedAction.b("AA", 19), this.actions);
            }
            return this.actions;
        }
    }

    public LanvoDex.Annotations.Appearance.PdfAppearance Appearance
    {
        get
        {
            if (this.appearance == null)
            {
                // The widget passes itself to the new appearance.
                this.appearance = new LanvoDex.Annotations.Appearance.PdfAppearance(this);
            }
            return this.appearance;
        }
        set
        {
            if (this.appearance == value)
            {
                return;
            }
            this.appearance = value;
        }
    }

    internal string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            if (this.label == value)
            {
                return;
            }
            this.label = value;
            // The raw label string goes to the dictionary through SetNameValue, and the field
            // keeps a copy for the getter.
            Dictionary.SetNameValue(LanvoDex.Actions.PdfNamedAction.b("DV", 7), value);
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        // The OR keeps any flags base.Initialize already set and adds Print.
        this.Flags |= LanvoDex.Annotations.PdfAnnotationFlags.Print;
        Dictionary.PutEntry(LanvoDex.Actions.PdfNamedAction.b("FT", 10), new PdfName(LanvoDex.Actions.PdfNamedAction.b("Tx", 10)));
        Dictionary.PutEntryOrRemove(LanvoDex.Actions.PdfNamedAction.b("DA", 10), this.borderStyle);
    }

    protected virtual void OnModified(System.EventArgs e)
    {
        // With no subscribers the event is null and nothing is raised.
        if (this.Modified != null)
        {
            this.Modified(this, e);
        }
    }

    protected override void Save()
    {
        base.Save();
        this.OnModified(new System.EventArgs());
        // This path writes only the extended appearance and actionLink. It skips the appearance
        // and border-width handling below.
        if (this.extendedAppearance != null)
        {
            Dictionary.PutEntryOrRemove(LanvoDex.Actions.PdfNamedAction.b("DR", 8), this.extendedAppearance);
            Dictionary.PutEntryOrRemove(LanvoDex.Actions.PdfNamedAction.b("DA", 8), this.actionLink);
        }
        else
        {
            // The appearance is written only when it was created and has a normal appearance.
            if (this.appearance != null && this.appearance.GetNormal() != null)
            {
                Dictionary.PutEntryOrRemove(LanvoDex.Actions.PdfNamedAction.b("AP", 8), this.appearance);
            }
            else
            {
                Dictionary.PutEntry(LanvoDex.Actions.PdfNamedAction.b("AP", 8), null);
            }
            // Only an exact zero border width triggers this. The content of actionLink is resolved
            // through GetOrCreateObject when it is indirect, and the key is removed only when the
            // result is a dictionary.
            if (this.borderStyle.BorderWidth() == 0f)
            {
                IEnabledState obj = ((IProvider2)this.actionLink).Content();
                if (obj is IndirectObjectEntry)
                {
                    obj = (obj as IndirectObjectEntry).GetOrCreateObject();
                }
                if (obj is PdfObjectDictionary)
                {
                    (obj as PdfObjectDictionary).RemoveName(LanvoDex.Actions.PdfNamedAction.b("Q", 8));
                }
            }
            Dictionary.PutEntryOrRemove(LanvoDex.Actions.PdfNamedAction.b("DA", 8), this.actionLink);
            Dictionary.PutEntry(LanvoDex.Actions.PdfNamedAction.b("AP", 8), null);
        }
        // Runs after either branch, so a created TextValue is written in both cases.
        if (this.textValue != null)
        {
            Dictionary.PutEntry(LanvoDex.Actions.PdfNamedAction.b("Q", 8), new PdfString(this.textValue.ToString()));
        }
    }

    private string GetHighlightModeName(LanvoDex.Fields.PdfHighlightMode mode)
    {
        // Maps each highlight mode to the name used by the HighlightMode setter. Any unlisted
        // value falls through to the same result as Invert.
        switch (mode)
        {
            case LanvoDex.Fields.PdfHighlightMode.NoHighlighting:
            {
                return LanvoDex.Actions.PdfNamedAction.b("N", 17);
            }

            case LanvoDex.Fields.PdfHighlightMode.Invert:
            {
                return LanvoDex.Actions.PdfNamedAction.b("I", 17);
            }

            case LanvoDex.Fields.PdfHighlightMode.Outline:
            {
                return LanvoDex.Actions.PdfNamedAction.b("O", 17);
            }

            case LanvoDex.Fields.PdfHighlightMode.Push:
            {
                return LanvoDex.Actions.PdfNamedAction.b("P", 17);
            }
        }
        return LanvoDex.Actions.PdfNamedAction.b("I", 17);
    }

    /// <summary>
    /// Returns the backing field without creating it, so unlike Appearance this can return null.
    /// </summary>
    internal LanvoDex.Annotations.Appearance.PdfAppearance GetAppearance()
    {
        return this.appearance;
    }
}
