/// <summary>
/// Holds three replaceable values that start as PointD.MinimumPoint, a new TransformMatrix2 and a
/// new spr᷌; each has a getter, and a setter that replaces the value without checks.
/// </summary>
class FontDocument
{
private PointD platform ;
private TransformMatrix2 header ;
private spr᷌ metrics ;
public FontDocument ( )
{
SetHeader ( new TransformMatrix2 ( ) ) ;
platform = PointD . MinimumPoint ;
SetMetrics ( new spr᷌ ( ) ) ;
}
public PointD Platform ( )
{
return platform ;
}
public void SetPlatform ( PointD value )
{
platform = value ;
}
public TransformMatrix2 Header ( )
{
return header ;
}
public void SetHeader ( TransformMatrix2 value )
{
header = value ;
}
internal spr᷌ Metrics ( )
{
return metrics ;
}
internal void SetMetrics ( spr᷌ value )
{
metrics = value ;
}
}
