/*
 * Holds a horizontal and a vertical BorderImageRepeat keyword converted from one or two tokens,
 * and writes them back as text. The converter from CssEnumRegistry works in both directions:
 * Create in the parsing constructor, Format in BuildText.
 */
using System.Collections.Generic;
using System.Text;

internal class BorderImageRepeatValue : CssValue2
{
    /// <summary>
    /// Both fields are set only in a constructor and never change afterwards.
    /// </summary>
    private readonly LanvoDex.General.Paper.Css.Model.BorderImageRepeat horRepeat;
    private readonly LanvoDex.General.Paper.Css.Model.BorderImageRepeat verRepeat;

    internal BorderImageRepeatValue(IList<TokenReader> decls)
        : base(decls[0])
    {
        var evaHelper = CssEnumRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BorderImageRepeat>();
        switch (decls.Count)
        {
            // One token applies to both axes, e.g. round gives round horizontally and vertically.
            case 1:
                horRepeat = verRepeat = evaHelper.Create(decls[0]);
                break;
            case 2:
                horRepeat = evaHelper.Create(decls[0]);
                verRepeat = evaHelper.Create(decls[1]);
                break;
            // More than two tokens fail, and the error names the third token, decls[2].
            default:
                throw new CssParseException(decls[2]);
        }
    }

    /// <summary>
    /// No token was parsed for the default, so the base gets TokenReader.CreateInvalid(); both axes
    /// are Stretch.
    /// </summary>
    internal BorderImageRepeatValue()
        : base(TokenReader.CreateInvalid())
    {
        verRepeat = horRepeat = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
    }

    protected override string BuildText()
    {
        StringBuilder sb = new StringBuilder();
        IEnumConverter<LanvoDex.General.Paper.Css.Model.BorderImageRepeat> evaHelper = CssEnumRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BorderImageRepeat>();
        // Always writes both keywords separated by a space, even when they are equal, so one-token
        // input round comes back as round round.
        sb.AppendFormat("{0} {1}", evaHelper.Format(Horizontal), evaHelper.Format(Vertical));
        return sb.ToString();
    }

    public static BorderImageRepeatValue CreateDefault()
    {
        return new BorderImageRepeatValue();
    }

    public LanvoDex.General.Paper.Css.Model.BorderImageRepeat Horizontal
    {
        get
        {
            return horRepeat;
        }
    }

    public LanvoDex.General.Paper.Css.Model.BorderImageRepeat Vertical
    {
        get
        {
            return verRepeat;
        }
    }
}
