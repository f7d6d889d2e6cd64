using System.Collections.Generic;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a pair of offsets.
/// </summary>
/// <remarks>
/// <para>
/// The dimensions are given by:
///   <list type="bullet">
///     <item>
///       <description>
///         The <see cref="CssLength"/> representing the horizontal offset.
///       </description>
///     </item>
///     <item>
///       <description>
///         The <see cref="CssLength"/> representing the vertical offset.
///       </description>
///     </item>
///   </list>
/// </para>
/// </remarks>
class FloatOffsetValue: CssValue2
{
    private readonly CssLength horizontalOffsetValue;
    private readonly CssLength verticalOffsetValue;

    internal FloatOffsetValue(IList<TokenReader> A_0)
        : base(A_0[0])
    {
        Parser2<CssLength> parser = new LengthParser(true);
        if (A_0.Count == 1)
        {
            horizontalOffsetValue = parser.Parse(A_0[0]);
            verticalOffsetValue = new CssLength(0f, CssUnitType.Number);
        }
        else if (A_0.Count == 2)
        {
            horizontalOffsetValue = parser.Parse(A_0[0]);
            verticalOffsetValue = parser.Parse(A_0[1]);
        }
        else
        {
            throw new CssParseException(A_0[2]);
        }
    }

    internal FloatOffsetValue()
        : base(TokenReader.Empty())
    {
        horizontalOffsetValue = verticalOffsetValue = new CssLength(0f, CssUnitType.Number);
    }

    protected override string ToCssText()
    {
        int nameLength = 18;
        return string.Format(PdfNamedAction.DecodeName("", nameLength), Horizontal(), Vertical());
    }

    public static FloatOffsetValue Default()
    {
        return new FloatOffsetValue();
    }

    public CssLength Vertical()
    {
        return verticalOffsetValue;
    }

    public CssLength Horizontal()
    {
        return horizontalOffsetValue;
    }
}
