/*
 * Holds a named colour setting with a description and an item map. Setting an explicit colour
 * clears the automatic flag, while SetAutomatic leaves DefaultColor unchanged.
 */
using System.Drawing;
internal class ColorSetting2
{
    internal Color DefaultColor=Color.Empty;
    private bool automatic;
    internal string Name;
    internal string Description;
    internal ValueMap Items=new ValueMap();
    internal Color GetColor()
    {
        return DefaultColor;
    }
    internal void SetColor(Color value)
    {
        DefaultColor=value;
        automatic=false;
    }
    internal bool Automatic()
    {
        return automatic;
    }
    internal void SetAutomatic(bool value)
    {
        automatic=value;
    }
}
