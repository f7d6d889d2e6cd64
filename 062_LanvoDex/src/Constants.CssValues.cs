// CSS value strings read by the readable keyword converters 015 ClearTypeConverter (clear) and FitConverter (fit).
// No folder holds them; each value is the CSS keyword its name stands for.
internal partial class Constants
{
    public const string ErrorValueInvalid = "Invalid value.";

    public const string ValueNone = "none";
    public const string ValueLeft = "left";
    public const string ValueRight = "right";
    public const string ValueBoth = "both";

    public const string ValueFill = "fill";
    public const string ValueHidden = "hidden";
    public const string ValueMeet = "meet";
    public const string ValueSlice = "slice";
}
