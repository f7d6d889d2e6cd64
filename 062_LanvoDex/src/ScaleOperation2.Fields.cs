// The field of 015 ScaleOperation2 (a partial class whose other half no folder holds): the line-spacing scale its GetScale/SetScale, GetItems and constructor use.
internal partial class ScaleOperation2
{
    private ScaledValue scale;
}
