/*
 * Plain field holder for line formatting options; every field starts false, zero or null.
 */
using System.Windows;

class FormatOptions2
{
    public bool IsEnabled = false;
    public float LineSpacing = 0;
    public string Prefix = null;
    public string Suffix = null;
    public bool IsUnderlined=false;
    public float LeftIndent = 0;
    public float RightIndent = 0;

}
