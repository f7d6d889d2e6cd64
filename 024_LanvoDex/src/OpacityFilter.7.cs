/// <summary>
/// Returns a copy of the color with its third component raised by the parameter value times 255,
/// rounded, leaving the other components unchanged.
/// </summary>
internal class OpacityFilter : ColorFilter
{
    public override ColorValue Transform ( ColorValue A_0 )
    {
        return new ColorValue ( A_0 . GetFirst ( ) , A_0 .GetSecond ( ) , A_0 . GetThird ( ) + NumberHelper . Round ( 255.0 *GetParameter ( ). GetValue ( ) ) , A_0 .GetFourth ( ) ) ;
    }

    protected override ColorFilter Clone ( )
    {
        return new OpacityFilter ( )  ;
    }
}
