/*
 * Holds a break type and a clear type for a wbr element, both starting at NullValue until a setter
 * changes them. __n5feceb66ffc86f38d952786c reports the two values as ActionItems, and GetChildren
 * reports none.
 */
using System.Collections;
using System.Linq;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using System.ComponentModel;

internal class WbrElement : ActionBase2
{
    /// <summary>
    /// The Description attributes give each value a text name; NullValue stands for no value set.
    /// </summary>
    internal enum WbrType
    {
        [Description("page")]
        Page = 0,
        [Description("column")]
        Column = 1,
        [Description("text-wrapping")]
        TextWrapping = 2,
        [Description("null value")]
        NullValue = 3
    }
    internal enum WbrClearType
    {
        [Description("none")]
        None = 0,
        [Description("left")]
        Left = 1,
        [Description("right")]
        Right = 2,
        [Description("all")]
        All = 3,
        [Description("null value")]
        NullValue = 4
    }

    WbrType breakType = WbrType.NullValue;
    public WbrType BreakType()
    {
        return breakType;
    }
    public void SetBreakType(WbrType value)
    {
        breakType = value;
    }
    WbrClearType clearType = WbrClearType.NullValue;
    public WbrClearType ClearType()
    {
        return clearType;
    }
    public void SetClearType(WbrClearType value)
    {
        clearType = value;
    }
    #region ActionBase2 Members


    /// <summary>
    /// Returns exactly two items, breakType first and clearType second, each holding the current
    /// enum value.
    /// </summary>
    public ActionItem[] __n5feceb66ffc86f38d952786c()
    {
        ArrayList result = new ArrayList();
        {
            result.Add(new ActionItem(PdfNamedAction.b("āŗ\x0012Ή", 9), breakType));
            result.Add(new ActionItem(PdfNamedAction.b("āŗ\x0012Ή", 9), clearType));
        }
        return (ActionItem[])result.ToArray(typeof(ActionItem));
    }

    public ActionEntry[] GetChildren()
    {
        // Always returns an empty array, never null.
        return new ActionEntry[0];
    }

    #endregion
}
