/// <summary>
/// Collects twelve string constants, each holding its own name, except Ocg, On and Off, which hold
/// the upper-case forms "OCG", "ON" and "OFF".
/// </summary>
internal class OcgNames
{
    public const string View = "View";

    public const string Design = "Design";

    public const string XObject = "XObject";

    public const string Form = "Form";

    public const string AnyOn = "AnyOn";

    public const string AllOn = "AllOn";

    public const string AnyOff = "AnyOff";

    public const string AllOff = "AllOff";

    public const string Ocg = "OCG";

    public const string DefaultViewConfig = "DefaultViewConfig";

    public const string On = "ON";

    public const string Off = "OFF";
}
