/*
 * A component layer fixed to the PS type that also keeps an ArrayList of PostScript items, which
 * the getter returns by reference.
 */
using System.Collections;

/// <summary>
/// PostScript view layer.
/// </summary>
internal class PostScriptLayer : ComponentLayer
{

    #region variables

    internal ArrayList postScriptItems = new ArrayList();

    #endregion

    public PostScriptLayer()
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS)
    {
    }

    public ArrayList GetPostScriptItems()
    {
        return this.postScriptItems;
    }
}
