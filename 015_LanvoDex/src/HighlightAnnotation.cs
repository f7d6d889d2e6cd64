using System;
using System.Drawing;
using System.Threading;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Fields;
using LanvoDex.Graphics;

internal class HighlightAnnotation : PdfAnnotation
{
    private PdfField field;

    private PdfExtendedAppearance extendedAppearance;

    private BorderSettings borderSettings = new BorderSettings();

    private ActionHolder actionHolder = new ActionHolder();

    private TextValue textContent;

    private PdfHighlightMode highlightMode = PdfHighlightMode.Invert;

    private PdfTextAlignment textAlignment;

    private PdfAnnotationActions annotationActions;

    private PdfAppearance appearance;

    private string caption;

    private EventHandler valueChanged;

    public HighlightAnnotation()
    {
    }

    public HighlightAnnotation(RectangleF A_0)
        : base(A_0)
    {
    }

    public HighlightAnnotation(PdfField A_0)
        : base(A_0.Dictionary)
    {
    }

    public PdfField Field
    {
        get
        {
            return field;
        }
        set
        {
            if (field != value)
            {
                field = value;
                if (field == null)
                {
                    base.Dictionary.RemoveKey(PdfNamedAction.DecryptString("", 16));
                }
                else
                {
                    base.Dictionary.SetEntry(PdfNamedAction.DecryptString("", 16), new PdfReferenceHolder(field));
                }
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

    public TextValue TextContent
    {
        get
        {
            if (textContent == null)
            {
                textContent = new TextValue();
            }
            return textContent;
        }
    }

    public BorderSettings BorderSettings
    {
        get
        {
            return borderSettings;
        }
    }

    public ActionHolder ActionHolder
    {
        get
        {
            return actionHolder;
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
                base.Dictionary.SetName(PdfNamedAction.DecryptString("", 0), HighlightModeToName(highlightMode));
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
                base.Dictionary.SetEntry(PdfNamedAction.DecryptString("", 10), new PdfNumber((int)textAlignment));
            }
        }
    }

    public PdfAnnotationActions AnnotationActions
    {
        get
        {
            if (annotationActions == null)
            {
                if (!base.Dictionary.ContainsKey2(PdfNamedAction.DecryptString("", 6)))
                {
                    annotationActions = new PdfAnnotationActions();
                    base.Dictionary.SetEntryFrom(PdfNamedAction.DecryptString("", 6), annotationActions);
                }
                else
                {
                    annotationActions = new PdfAnnotationActions(base.Dictionary.GetEntry(PdfNamedAction.DecryptString("", 6)) as PdfDictionary2);
                }
            }
            return annotationActions;
        }
    }

    public PdfAppearance Appearance
    {
        get
        {
            if (appearance == null)
            {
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

    internal string Caption
    {
        get
        {
            return caption;
        }
        set
        {
            if (caption != value)
            {
                caption = value;
                base.Dictionary.SetName(PdfNamedAction.DecryptString("", 15), value);
            }
        }
    }

    internal void AddValueChanged(EventHandler A_0)
    {
        EventHandler eventHandler;
        EventHandler eventHandler2 = valueChanged;
        do
        {
            eventHandler = eventHandler2;
            EventHandler value = (EventHandler)Delegate.Combine(eventHandler, A_0);
            eventHandler2 = Interlocked.CompareExchange(ref valueChanged, value, eventHandler);
        }
        while ((object)eventHandler2 != eventHandler);
    }

    internal void RemoveValueChanged(EventHandler A_0)
    {
        EventHandler eventHandler;
        EventHandler eventHandler2 = valueChanged;
        do
        {
            eventHandler = eventHandler2;
            EventHandler value = (EventHandler)Delegate.Remove(eventHandler, A_0);
            eventHandler2 = Interlocked.CompareExchange(ref valueChanged, value, eventHandler);
        }
        while ((object)eventHandler2 != eventHandler);
    }

    protected override void Initialize()
    {
        base.Initialize();
        base.Flags |= PdfAnnotationFlags.Print;
        base.Dictionary.SetEntry(PdfNamedAction.DecryptString("", 10), new PdfName(PdfNamedAction.DecryptString("", 10)));
        base.Dictionary.SetEntryFrom(PdfNamedAction.DecryptString("", 10), borderSettings);
    }

    protected virtual void OnValueChanged(EventArgs A_0)
    {
        valueChanged?.Invoke(this, A_0);
    }

    protected override void Save()
    {
        base.Save();
        OnValueChanged(new EventArgs());
        if (extendedAppearance != null)
        {
            base.Dictionary.SetEntryFrom(PdfNamedAction.DecryptString("", 3), extendedAppearance);
            base.Dictionary.SetEntryFrom(PdfNamedAction.DecryptString("", 3), actionHolder);
        }
        else
        {
            if (appearance != null && appearance.GetNormal() != null)
            {
                base.Dictionary.SetEntryFrom(PdfNamedAction.DecryptString("", 3), appearance);
            }
            else
            {
                base.Dictionary.SetEntry(PdfNamedAction.DecryptString("", 3), null);
            }
            if (borderSettings.GetWidth() == 0f)
            {
                IPdfPrimitive element = ((IPdfWrapper)actionHolder).GetElement();
                if (element is PdfReferenceHolder referenceHolder)
                {
                    element = referenceHolder.GetObject();
                }
                if (element is PdfDictionary2 dictionary)
                {
                    dictionary.RemoveKey(PdfNamedAction.DecryptString("", 3));
                }
            }
            base.Dictionary.SetEntryFrom(PdfNamedAction.DecryptString("", 3), actionHolder);
            base.Dictionary.SetEntry(PdfNamedAction.DecryptString("", 3), null);
        }
        if (textContent != null)
        {
            base.Dictionary.SetEntry(PdfNamedAction.DecryptString("", 3), new PdfString(textContent.ToString()));
        }
    }

    private string HighlightModeToName(PdfHighlightMode A_0)
    {
        return A_0 switch
        {
            PdfHighlightMode.Invert => PdfNamedAction.DecryptString("", 6), 
            PdfHighlightMode.NoHighlighting => PdfNamedAction.DecryptString("", 6), 
            PdfHighlightMode.Outline => PdfNamedAction.DecryptString("", 6), 
            PdfHighlightMode.Push => PdfNamedAction.DecryptString("", 6), 
            _ => PdfNamedAction.DecryptString("", 6), 
        };
    }

    internal PdfAppearance GetAppearance()
    {
        return appearance;
    }
}
