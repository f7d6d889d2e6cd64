/*
 * Holds a layout node with name, label and description strings, plus shared default width and
 * height, both 500.
 */
using System.Security;

internal class SizeDefaults
{
    public ConfigNode layout;

    public string Name = "";

    public string Label = "";

    public string Description = "";

    public static float DefaultWidth;

    public static float DefaultHeight;

    static SizeDefaults()
    {
        SizeDefaults.DefaultWidth = 500f;
        SizeDefaults.DefaultHeight = 500f;
    }
}
