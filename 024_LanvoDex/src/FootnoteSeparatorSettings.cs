/*
 * Holds a footnote separator kind and a CellMargin value and reports them as two ActionEntry items
 * through GetSeparatorItems, while returning an empty ActionInfo list for heading properties.
 */
using System.Collections;
using System.ComponentModel;

internal class FootnoteSeparatorSettings : PropertyBase2
{
    // 
    // Fields
    // 
    private WftnValue _wftnVal = WftnValue.NullValue;
    private CellMargin _xWallpaper;

    // 
    // Enums.WftnValue
    // 
    internal enum WftnValue
    {
        [Description("normal")] Normal = 0,
        [Description("separator")] Separator = 1,
        [Description("continuation-separator")] Continuation_separator = 2,
        [Description("continuation-notice")] Continuation_notice = 3,
        [Description("null value")] NullValue = 4
    }
    // 
    // Methods
    // 
    public ActionInfo[] GetHeadingPropsSprmList()
    {
        return new ActionInfo[0];
    }

    public ActionEntry[] GetSeparatorItems()
    {
        var list = new ArrayList();
        // The separator kind always comes first and the margin value second.
        list.Add(new ActionEntry("", _wftnVal));
        list.Add(new ActionEntry("", _xWallpaper));
        return ((ActionEntry[])list.ToArray(typeof(ActionEntry)));
    }
}
