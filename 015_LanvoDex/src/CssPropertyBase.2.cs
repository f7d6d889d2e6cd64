/*
 * Forms the shared base for a style property: its type, its owning token, its important and
 * default flags, and its value source. Subclasses supply the value node, cloning and cascading.
 * CopyTo lets a clone take over this state. CompareWith orders properties by selector specificity
 * first, then by their owner tokens' context.
 */
using System;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal abstract class CssPropertyBase : IStyle
{
    private bool _important;
    private bool _isDefault;
    private PropertyType _type;
    private CssToken _token;
    private CssPropertyDefinition _definition;
    private string _sourceText;
    private ActionFilterBase _valueSource;
    private PseudoElement _pseudoElement;
    private DocumentModel _source;

    protected abstract CssValueNode GetNode();
    internal abstract CssPropertyBase CloneProperty();
    internal abstract CssPropertyBase Cascade(CssPropertyBase other);

    protected CssPropertyBase()
    { }

    protected CssPropertyBase(DocumentModel source)
    {
        _source = source;
    }

    internal CssToken GetOwner()
    {
        return _token;
    }

    internal void SetOwner(CssToken token)
    {
        _token = token;
    }

    internal virtual void SetValue(ActionFilterBase valueSource)
    {
        _valueSource = valueSource;
    }

    internal ActionFilterBase GetValueSource()
    {
        return _valueSource;
    }

    /// <summary>
    /// The type of the property, e.g. background.
    /// </summary>
    public PropertyType GetPropertyType()
    {
        return _type;
    }

    protected void SetPropertyType(PropertyType type)
    {
        _type = type;
    }

    /// <summary>
    /// The name of the property, e.g. background.
    /// </summary>
    public String GetPropertyName()
    {
        return GetDefinition().Name();
    }

    CssValueNode IStyle.GetValue()
    {
        return GetNode();
    }

    /// <summary>
    /// The pseudo-element is resolved from the value source on first use and then cached. If
    /// resolution yields null, every call tries again.
    /// </summary>
    public PseudoElement ResolveCurrent()
    {
        if (PseudoElement.AreEqual(_pseudoElement, null))
            _pseudoElement = ActionFilterBase.GetPseudoElement(_valueSource);

        return _pseudoElement;
    }

    /// <summary>
    /// Gets if the style is marked as important.
    /// </summary>
    public bool IsImportant()
    {
        return _important;
    }

    /// <summary>
    /// Sets if the style is marked as important.
    /// </summary>
    protected internal void SetImportant(bool important)
    {
        _important = important;
    }

    /// <summary>
    /// This resolves the definition afresh from the property type instead of using the cached
    /// GetDefinition.
    /// </summary>
    public bool AppliesTo(ElementNode2 element)
    {
        return CssPropertyDefinition.Resolve(GetPropertyType()).Children().Contains(element);
    }

    public bool IsDefault()
    {
        return _isDefault;
    }

    protected internal void SetDefault(bool isDefault)
    {
        _isDefault = isDefault;
    }

    /// <summary>
    /// Looked up once per instance and then reused. CopyTo carries the cached definition over to
    /// copies.
    /// </summary>
    private CssPropertyDefinition GetDefinition()
    {
        return _definition ?? (_definition = CssPropertyDefinition.Resolve(GetPropertyType()));
    }

    protected DocumentModel GetSource()
    {
        return _source;
    }

    /// <summary>
    /// Builds the text from the property name, a fixed piece, then either a second fixed piece
    /// (when default) or the value node's text, and finally a fixed piece if important.
    /// </summary>
    public virtual string ToDeclarationString()
    {
        var sb = new StringBuilder();
        sb.Append(GetPropertyName());
        sb.Append(PdfNamedAction.DecryptString("", 7));

        if (IsDefault())
            sb.Append(PdfNamedAction.DecryptString("", 7));
        else
            sb.Append(GetNode());

        if (IsImportant())
            sb.Append(PdfNamedAction.DecryptString("", 7));

        return sb.ToString();
    }

    /// <summary>
    /// Copies every field except _pseudoElement, so the target resolves it again on its first
    /// ResolveCurrent call.
    /// </summary>
    protected virtual CssPropertyBase CopyTo(CssPropertyBase target)
    {
        target._important = _important;
        target._isDefault = _isDefault;
        target._type = _type;
        target._token = _token;
        target._definition = _definition;
        target._sourceText = _sourceText;
        target._valueSource = _valueSource;
        target._source = _source;
        return target;
    }

    /// <summary>
    /// When specificity ties, both properties need an owner token, because their contexts break the
    /// tie.
    /// </summary>
    internal int CompareWith(CssPropertyBase other)
    {
        var result = SpecificityComparer.CompareSelectors(this, other);
        if (result == 0)
            result = GetOwner().Context.CompareTo(other.GetOwner().Context);

        return result;
    }
}
