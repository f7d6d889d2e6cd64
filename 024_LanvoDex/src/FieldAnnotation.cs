/*
 * FieldAnnotation is a PDF annotation bound to a form field: it keeps its settings in private
 * fields and mirrors changes into the annotation's Dictionary, using keys built by spr9660.b.
 * Several members (ExtendedAppearance, Content, Actions, Appearance) create their objects lazily
 * on first read. Save runs after base.Save, raises Activated first, and then writes whichever
 * appearance data exists. The extended appearance path takes precedence over the plain one.
 * Initialize adds the Print flag and stores the border object in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;

class FieldAnnotation : PdfAnnotation
{
    PdfField field;
    PdfExtendedAppearance extendedAppearance;
    /// <summary>
    /// Border and ActionSet are created eagerly, so their getters never return null.
    /// </summary>
    BorderStyle2 border = new BorderStyle2();
    ActionDictionary actionSet = new ActionDictionary();
    FieldValue content;
    /// <summary>
    /// Invert is the starting value, so the setter writes nothing to the dictionary until a
    /// different mode is assigned.
    /// </summary>
    PdfHighlightMode highlightMode = PdfHighlightMode.Invert;
    PdfTextAlignment textAlignment;
    PdfAnnotationActions actions;
    PdfAppearance appearance;
    string caption;
    EventHandler activated;
    public FieldAnnotation()
        : base()
    {
    }
    public FieldAnnotation(RectangleF bounds)
        : base(bounds)
    {
    }
    public FieldAnnotation(PdfDictionary dictionary)
        : base(dictionary)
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
            // The check skips the dictionary update when the same field, or null twice, is
            // assigned. A new field is stored as a PdfReference, and assigning null takes the jry
            // branch.
            if (field != value)
            {
                field = value;
                if (field == null)
                {
                    Dictionary.jry(spr9660.b(spr7691.ageg, spr3861.aghz));
                }
                else
                {
                    Dictionary.jru(spr9660.b(spr7691.ageg, spr3861.aghz), new PdfReference(field));
                }
            }
        }
    }
    public PdfExtendedAppearance ExtendedAppearance
    {
        get
        {
            // Reading this property creates the object, and a non-null extendedAppearance decides
            // which branch Save takes.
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
    public FieldValue Content
    {
        get
        {
            if (content == null)
            {
                // Any read of Content creates it, and from then on Save writes its ToString result
                // as a PdfStringObject.
                content = new FieldValue();
            }
            return content;
        }
    }
    public BorderStyle2 Border
    {
        get
        {
            return border;
        }
    }
    public ActionDictionary ActionSet
    {
        get
        {
            return actionSet;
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
                // The mode is written as the name string chosen by GetHighlightModeName.
                Dictionary.jrl(spr9660.b(spr7691.ageg, spr3861.agah), GetHighlightModeName(highlightMode));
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
                // The enum is stored as its integer value, so an alignment whose underlying value
                // is 2 is written as PdfNumber 2.
                Dictionary.jru(spr9660.b(spr7691.ageg, spr3861.agab), new PdfNumber((int)textAlignment));
            }
        }
    }
    public PdfAnnotationActions Actions
    {
        get
        {
            if (actions == null)
            {
                // An existing entry is wrapped via an as cast, so a non-dictionary value reaches
                // the constructor as null. Otherwise a new empty set is created and stored under
                // the same key.
                if (Dictionary.jrx(spr9660.b(spr7691.ageg, spr3861.agab)))
                {
                    actions = new PdfAnnotationActions(Dictionary.jrm(spr9660.b(spr7691.ageg, spr3861.agab)) as PdfDictionary);
                }
                else
                {
                    actions = new PdfAnnotationActions();
                    Dictionary.jrl(spr9660.b(spr7691.ageg, spr3861.agab), actions);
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
                appearance = new PdfAppearance(this);
            }
            return appearance;
        }
        set
        {
            // Only the field changes here; the appearance reaches the dictionary in Save, and only
            // when its bjr() result is non-null.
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
                Dictionary.jrl(spr9660.b(spr7691.ageg, spr3861.agae), value);
            }
        }
    }
    internal event EventHandler Activated
    {
        add
        {
            // The lock-free compare-exchange pattern retries until no other thread has changed the
            // delegate between the read and the swap. The remove accessor below uses the same
            // pattern.
            EventHandler current, previous;
            current = this.activated;
            do
            {
                previous = current;
                current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.activated, (EventHandler)System.Delegate.Combine(previous, value), current);
            } while (current != previous);
        }
        remove
        {
            EventHandler current, previous;
            current = this.activated;
            do
            {
                previous = current;
                current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.activated, (EventHandler)System.Delegate.Remove(previous, value), current);
            } while (current != previous);
        }
    }
    protected override void Initialize()
    {
        base.Initialize();
        // OR keeps any flags that base.Initialize already set.
        this.Flags |= PdfAnnotationFlags.Print;
        Dictionary.jru(spr9660.b(spr7691.ageg, spr3861.agef), new PdfName(spr9660.b(spr7691.ageg, spr3861.agef)));
        Dictionary.jrl(spr9660.b(spr7691.ageg, spr3861.agef), border);
    }
    protected virtual void OnActivated(EventArgs ea)
    {
        // Handlers run synchronously on the saving thread.
        if (activated != null)
            activated(this, ea);
    }
    private string GetHighlightModeName(PdfHighlightMode mode)
    {
        // Outline, NoHighlighting and Push have their own names. Invert and any other value fall
        // to the default, which uses the same key as the initial highlight-mode write.
        switch (mode)
        {
            case PdfHighlightMode.Outline:
                return spr9660.b(spr7691.ageg, spr3861.agaf);
            case PdfHighlightMode.NoHighlighting:
                return spr9660.b(spr7691.ageg, spr3861.agai);
            default:
                return spr9660.b(spr7691.ageg, spr3861.agah);
            case PdfHighlightMode.Push:
                return spr9660.b(spr7691.ageg, spr3861.agag);
        }
    }
    protected override void Save()
    {
        base.Save();
        // Handlers run before any of this method's dictionary writes, so changes they make to the
        // annotation's properties are still picked up.
        this.OnActivated(new EventArgs());
        if (this.extendedAppearance != null)
        {
            Dictionary.jrl(spr9660.b(spr7691.ageg, spr3861.agab), this.extendedAppearance);
            Dictionary.jrl(spr9660.b(spr7691.ageg, spr3861.agab), this.actionSet);
        }
        else
        {
            // An appearance object whose bjr() is null counts as absent, and the null branch is
            // taken instead.
            if (this.appearance != null && this.appearance.bjr() != null)
            {
                Dictionary.jrl(spr9660.b(spr7691.ageg, spr3861.agab), this.appearance);
            }
            else
            {
                Dictionary.jru(spr9660.b(spr7691.ageg, spr3861.agab), null);
            }
            // A zero result from abee() triggers the cleanup below on the action set's inner
            // object.
            if (this.border.abee() == 0f)
            {
                IVisibility bale = ((IActionCollection)this.actionSet).__n6b86b273ff34fce19d6b804e();
                if (bale is PdfReference)
                {
                    // A reference is resolved through alie first, so the following dictionary
                    // check sees the target object.
                    bale = (bale as PdfReference).alie();
                }
                if (bale is PdfDictionary)
                {
                    (bale as PdfDictionary).jry(spr9660.b(spr7691.ageg, spr3861.agab));
                }
            }
            Dictionary.jrl(spr9660.b(spr7691.ageg, spr3861.agab), this.actionSet);
            Dictionary.jru(spr9660.b(spr7691.ageg, spr3861.agab), null);
        }
        // This holds only if Content was read at some point, because the getter is the only place
        // content is created.
        if (this.content != null)
        {
            Dictionary.jru(spr9660.b(spr7691.ageg, spr3861.agab), new PdfStringObject(this.content.ToString()));
        }
    }
    internal PdfAppearance CurrentAppearance()
    {
        // Unlike the Appearance getter, this does not create an appearance, so it returns null
        // until one is read or assigned.
        return this.appearance;
    }
}
