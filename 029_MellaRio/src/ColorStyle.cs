/*
 * Holds a default color, a title, a caption and a KeyedStore of colors. SetFillColor replaces the
 * default color and also clears the auto-color flag, so SetHasAutoColor must be called after it to
 * keep that flag set.
 */
#region Using
using System.Drawing;
using System.Web;
using System.Windows.Forms;
#endregion

internal class ColorStyle
{
    private bool hasAutoColor;
    internal Color DefaultColor = Color.Empty;
    internal string Title;
    internal string Caption;
    internal KeyedStore Colors = new KeyedStore();

    #region Methods

    internal Color GetFillColor()
    {
        return DefaultColor;
    }

    internal void SetFillColor(Color value)
    {
        DefaultColor = value;
        hasAutoColor = false;
    }

    internal bool GetHasAutoColor()
    {
        return hasAutoColor;
    }

    internal void SetHasAutoColor(bool value)
    {
        hasAutoColor = value;
    }

	#endregion
}
