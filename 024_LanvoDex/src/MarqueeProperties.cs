/// <summary>
/// Reads marquee settings from a StyleContext. Each accessor looks up one PropertyType with
/// GetProperty, passing a fresh default property object of the expected type, then reads the result
/// through Header. Direction, Speed and Style return the enum value from GetValue. LoopCount and
/// PlayCount read a measure as a float. PlayCount returns that float as it is. LoopCount maps
/// positive infinity to int.MaxValue and truncates any other value toward zero, so 2.7 becomes 2
/// and -1.5 becomes -1.
/// </summary>
internal class MarqueeProperties: StyleBase
{
    internal MarqueeProperties(StyleContext sheet) : base(sheet)
    {}

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.MarqueeDirection Direction()
    {
        return GetProperty<MarqueeDirectionProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeDirection, MarqueeDirectionProperty.Instance()).Header().GetValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.MarqueeSpeed Speed()
    {
        return GetProperty<SpeedValueReader>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeSpeed, SpeedValueReader.CreateDefault()).Header().GetValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.MarqueeStyle Style()
    {
        return GetProperty<StyleValueReader>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeStyle, StyleValueReader.CreateDefault()).Header().GetValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int LoopCount()
    {
        float loop = GetProperty<MarqueeLoopProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeLoop, MarqueeLoopProperty.CreateInitial()).Header().Measure().ToFloat();

        if (float.IsPositiveInfinity(loop))
        {
            return int.MaxValue;
        }
        else
            return (int)loop;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float PlayCount()
    {
        return GetProperty<MarqueePlayCountProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueePlayCount, MarqueePlayCountProperty.CreateDefault()).Header().Measure().ToFloat();
    }
}
