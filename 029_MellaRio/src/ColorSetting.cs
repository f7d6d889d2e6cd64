using System.Windows.Forms;

// Define a structure type named ColorSetting
internal struct ColorSetting
{
    // Declare internal fields Name and Value
    internal string Name;
    /// <summary>
    /// As a struct, this value is copied on assignment. Name can be null when the struct is
    /// default-initialised.
    /// </summary>
    internal int Value;
}
