/*
 * Holds one rectangle and its payload, a leaf object or a nested list of items, plus IsPlaced and
 * Placement marks the packer's cursors set while grouping and splitting.
 */
using System.Drawing;
internal partial class RectanglePacker{
internal class PackItem
{
internal enum TsEnum : int
{
None,
Left,
Rest
}
internal TsEnum Placement
{
get
{
return placement;
}
set
{
placement = value;
}
}
internal bool IsPlaced
{
get
{
return isPlaced;
}
set
{
isPlaced = value;
}
}
internal RectangleF Area
{
get
{
return area;
}
set
{
area = value;
}
}
internal object Payload
{
get
{
return payload;
}
set
{
payload = value;
}
}
private RectangleF area;
private object payload;
private bool isPlaced;
private TsEnum placement;
internal PackItem(RectangleF itemArea, object itemPayload)
{
area = itemArea;
payload = itemPayload;
}
}
}
