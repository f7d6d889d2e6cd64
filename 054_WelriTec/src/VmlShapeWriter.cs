/// <summary>
/// Gathers shape properties by numeric id and, if any lock flag was true, writes one o:lock element
/// through the shared DrawingXmlWriter2. Call ApplyValue for every property before WriteShape; ids
/// 120, 124, 125 and 828 are lock flags, other listed ids are stored, unknown ids ignored.
/// </summary>
internal class VmlShapeWriter
{
private DrawingXmlWriter2 writer;

/// <summary>
/// Count of lock flags applied as true; a repeated true id counts again, which only affects the
/// above-zero check in WriteShape.
/// </summary>
private int lockCount;

private string value119;

private string aspectRatio;

private string value121;

private string value122;

private string value123;

private string vertices;

private string text;

private string value126;

private string value127;

private string shapeType;

internal VmlShapeWriter(DrawingXmlWriter2 e)
{
    this.writer = e;
}


internal void ApplyValue(int propertyId, object propertyValue)
{
    switch (propertyId)
    {
        case 119:
            this.value119 = sprㇼ.smethod_11(propertyValue, false);
            break;
        case 120:
            // Lock ids cast the value to bool, so a non-boolean value throws InvalidCastException;
            // a false flag leaves the field and count unchanged.
            if ((bool)propertyValue)
            {
                this.aspectRatio = sprㇼ.smethod_12(propertyValue);
                this.lockCount++;
            }
            break;
        case 121:
            this.value121 = sprㇼ.smethod_11(propertyValue, false);
            break;
        case 122:
            this.value122 = sprㇼ.smethod_11(propertyValue, false);
            break;
        case 123:
            this.value123 = sprㇼ.smethod_11(propertyValue, false);
            break;
        case 124:
            if ((bool)propertyValue)
            {
                this.vertices = sprㇼ.smethod_11(propertyValue, false);
                this.lockCount++;
            }
            break;
        case 125:
            if ((bool)propertyValue)
            {
                this.text = sprㇼ.smethod_11(propertyValue, false);
                this.lockCount++;
            }
            break;
        case 126:
            this.value126 = sprㇼ.smethod_11(propertyValue, false);
            break;
        case 127:
            this.value127 = sprㇼ.smethod_11(propertyValue, false);
            break;
        case 828:
            if ((bool)propertyValue)
            {
                this.shapeType = sprㇼ.smethod_11(propertyValue, false);
                this.lockCount++;
            }
            break;
        default: break;
    }
}


internal void WriteShape()
{
    // With no true lock flag nothing is written, so shapes without locks get no o:lock element.
    if (this.lockCount <= 0)
    {
        return;
    }
    this.writer.method_8("o:lock");
    this.writer.method_49("v:ext", "edit");
    this.writer.method_49("aspectratio", this.aspectRatio);
    this.writer.method_49("verticies", this.vertices);
    this.writer.method_49("text", this.text);
    this.writer.method_49("shapetype", this.shapeType);
    this.writer.method_11();
}
}
