// The fields 015 RectangleShape's members read and write (visibility, corner radius, colour) that no built half declares.
internal partial class RectangleShape
{
    private bool isVisible;

    private float radius;

    private ArgbColor anchor;
}
