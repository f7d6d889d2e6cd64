/// <summary>
/// Holds the display options of a chart data table: four border, outline and key flags that stay
/// false until set, plus shape and text property objects. The getters create those objects on first
/// read and then return the same instance; neither has a setter, so callers change them in place.
/// </summary>
internal class DataTableOptions
{
public DataTableOptions()
{

}
internal bool ShowHorizontalBorder
{
get
{
return showHorizontalBorder;
}
set
{
showHorizontalBorder=value;
}
}
internal bool ShowVerticalBorder
{
get
{
return showVerticalBorder;
}
set
{
showVerticalBorder=value;
}
}
internal bool ShowOutline
{
get
{
return showOutline;
}
set
{
showOutline=value;
}
}
internal bool ShowKeys
{
get
{
return showKeys;
}
set
{
showKeys=value;
}
}
internal ShapeProperties ShapeProperties
{
get
{
if(shapeProperties==null)
shapeProperties=new ShapeProperties();
return shapeProperties;
}
}
internal TextProperties TextProperties
{
get
{
if(textProperties==null)
textProperties=new TextProperties();
return textProperties;
}
}
private ShapeProperties shapeProperties;
private TextProperties textProperties;
private bool showHorizontalBorder;
private bool showVerticalBorder;
private bool showOutline;
private bool showKeys;
}
