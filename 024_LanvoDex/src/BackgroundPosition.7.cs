/*
 * Holds a CSS background position as a horizontal and a vertical CssLength. The list constructor
 * maps keywords to fixed percentages and sends numeric components to one axis or the other, using
 * a small State value that records which axis was set last. A single component gets 50% on the
 * other axis. GetCssText writes both lengths through one format string.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPosition : ComponentValue
{
    /// <summary>
    /// Records which axis the last component set. Undefined means nothing has been set yet, or the
    /// last keyword was center.
    /// </summary>
    private enum State
    {
        Undefined,
        Horizontal,
        Vertical
    }

    private CssLength horizontal;
    private CssLength vertical;

    /// <summary>
    /// One component: "top" gives state Vertical, so the horizontal axis gets 50% and the result is
    /// 50% 0%. Two components: "10px 20px" puts 10px on the horizontal axis (state Undefined) and
    /// then 20px on the vertical axis (state Horizontal).
    /// </summary>
    internal BackgroundPosition(IList<ComponentValue2> components) : base(ComponentValue2.wiv())
    {
        IEnumerator<ComponentValue2> enumerator = components.GetEnumerator();
        State state = State.Undefined;
        enumerator.MoveNext();
        ApplyComponent(enumerator.Current, ref state);
        if (enumerator.MoveNext())
        {
            ApplyComponent(enumerator.Current, ref state);
            // With two components no 50% default is filled in, so each axis keeps whatever the two
            // ApplyComponent calls left.
            return;
        }

        if (state != State.Horizontal)
        {
            horizontal = new CssLength(50f, CssUnitType.Percent);
        }
        else
        {
            vertical = new CssLength(50f, CssUnitType.Percent);
        }
    }

    /// <summary>
    /// Default position is 0% 0%. CreateDefault uses this constructor.
    /// </summary>
    internal BackgroundPosition() : base(ComponentValue2.wiv())
    {
        horizontal = vertical = new CssLength(0f, CssUnitType.Percent);
    }

    private void ApplyComponent(ComponentValue2 component, ref State state)
    {
        switch (component.wit())
        {
            case TokenType.KeywordLeft:
                horizontal = new CssLength(0f, CssUnitType.Percent);
                state = State.Horizontal;
                return;
            case TokenType.KeywordCenter:
                horizontal = new CssLength(50f, CssUnitType.Percent);
                vertical = new CssLength(50f, CssUnitType.Percent);
                state = State.Undefined;
                return;
            case TokenType.KeywordRight:
                horizontal = new CssLength(100f, CssUnitType.Percent);
                state = State.Horizontal;
                return;
            case TokenType.KeywordTop:
                vertical = new CssLength(0f, CssUnitType.Percent);
                state = State.Vertical;
                return;
            case TokenType.KeywordBottom:
                vertical = new CssLength(100f, CssUnitType.Percent);
                state = State.Vertical;
                return;
        }

        // A non-keyword goes to the horizontal axis only when no axis has been set yet; any later
        // one goes to the vertical axis.
        if (state == State.Undefined)
        {
            horizontal = CssLength.__n5feceb66ffc86f38d952786c(new NumberParser(true).__n5feceb66ffc86f38d952786c(component));
            state = State.Horizontal;
        }
        else
        {
            vertical = CssLength.__n5feceb66ffc86f38d952786c(new NumberParser(true).__n5feceb66ffc86f38d952786c(component));
            state = State.Vertical;
        }
    }

    protected override string GetCssText()
    {
        int formatKey = 19;
        StringBuilder builder = new StringBuilder();
        // The format string comes from the lookup with key 19. The horizontal length is argument 0
        // and the vertical length is argument 1.
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", formatKey), (object)horizontal, (object)vertical);
        return builder.ToString();
    }

    public static BackgroundPosition CreateDefault()
    {
        return new BackgroundPosition();
    }

    public CssLength Horizontal
    {
        get { return horizontal; }
    }

    public CssLength Vertical
    {
        get { return vertical; }
    }
}
