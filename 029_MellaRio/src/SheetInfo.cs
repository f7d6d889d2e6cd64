internal partial class SheetInfo
{
    internal string Name;

    internal string SheetTitle;

    internal int Index;

    internal string Id;

    internal string Path;

    internal string Value;

    internal bool IsSelected;

    internal bool IsProtected;

    internal FeatureState Options;

    /// <summary>
    /// A value of -1 marks StartIndex and EndIndex as not yet set.
    /// </summary>
    internal int StartIndex = -1;

    internal int EndIndex = -1;

    internal SheetInfo()
    {
    }

    /// <summary>
    /// Options stays null unless createOptions is true. The parameterless constructor also leaves
    /// it null.
    /// </summary>
    internal SheetInfo(bool createOptions)
    {
        if (createOptions)
        {
            Options = new FeatureState();
        }
    }
}
