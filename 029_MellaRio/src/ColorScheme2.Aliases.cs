// Rest of ColorScheme2 (src/ColorScheme2.cs): the names the theme readers and writers give its members.
internal partial class ColorScheme2
{
    // The colour scheme name, its twelve colours and the theme font scheme (WidthCalculator: the major and minor
    // fonts and the script/language map).
    internal string ayow
    {
        get { return Name; }
        set { Name = value; }
    }

    internal ColorSetting2[] ayox
    {
        get { return Colors; }
    }

    internal ColumnWidthCalculator ayoy
    {
        get { return WidthCalculator; }
    }

    internal ColumnWidthCalculator FontNames
    {
        get { return WidthCalculator; }
    }
}
