using System.Drawing;
using System.Drawing.Drawing2D;

// Define the interface type named IColorPalette2
[System.Reflection.DefaultMember("Item")]
internal interface IColorPalette2
{
    // Property getter for an item
    [System.Runtime.CompilerServices.SpecialName]
    IColorStyle Item(int index);

    // Other method
    void Add(Color color, float width);
}
