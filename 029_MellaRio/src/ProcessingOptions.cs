/// <summary>
/// Holds four option values; Orientation starts as Drawing, Level as 1, and Scale as 0.
/// </summary>
internal class ProcessingOptions
{
    internal BindingMode Binding;
    internal double Scale;
    internal Orientation3 Orientation = Orientation3.Drawing;
    internal int Level = 1;

    public ProcessingOptions()
    {
    }
}
