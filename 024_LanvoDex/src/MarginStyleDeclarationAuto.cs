/*
 * Overrides all four margin getters so that each side is first computed on a new style context
 * built from Element.HeaderElement, and that result is passed to this declaration's own lookup
 * where the base class passes the side's initial value. Every read builds a fresh context, so
 * nothing is cached between calls.
 */
using LanvoDex.General.Paper.Css.Model;

class MarginStyleDeclarationAuto : MarginProperties
{
    internal MarginStyleDeclarationAuto(StyleContext context) : base(context){}

    /// <summary>
    /// Gets the computed width of the top margin.
    /// </summary>
    public override Margin MarginTop
    {
        get
        {
            var context = new StyleContext(Element.HeaderElement);
            var marginTopProperty = context.GetCalculatedProperty(PropertyType.MarginTop, MarginTopProperty.Initial);
            return GetCalculatedProperty(PropertyType.MarginTop, marginTopProperty).Header();
        }
    }

    public override Margin MarginRight
    {
        get
        {
            var context = new StyleContext(Element.HeaderElement);
            var marginRightProperty = context.GetCalculatedProperty(PropertyType.MarginRight, MarginRightProperty.Initial);
            return GetCalculatedProperty(PropertyType.MarginRight, marginRightProperty).Header();
        }
    }

    public override Margin MarginBottom
    {
        get
        {
            var context = new StyleContext(Element.HeaderElement);
            // Bottom starts from MarginBottomProperty.CreateDefault() rather than an Initial
            // value, matching the base class's bottom getter.
            var marginBottomProperty = context.GetCalculatedProperty(PropertyType.MarginBottom, MarginBottomProperty.CreateDefault());
            return GetCalculatedProperty(PropertyType.MarginBottom, marginBottomProperty).Header();
        }
    }

    public override Margin MarginLeft
    {
        get
        {
            var context = new StyleContext(Element.HeaderElement);
            var marginLeftProperty = context.GetCalculatedProperty(PropertyType.MarginLeft, MarginLeftProperty.Initial);
            return GetCalculatedProperty(PropertyType.MarginLeft, marginLeftProperty).Header();
        }
    }
}
