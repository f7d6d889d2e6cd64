/*
 * Copy returns a new CloneableNode; the class declares no fields, so nothing is carried over from
 * the source.
 */
using LanvoDex;
using LanvoDex.Xmp;

#pragma warning disable 1591 
// ReSharper disable once CheckNamespace
internal class  CloneableNode :  ColorFilter 
{

    #region "methods"

    public override IFilter Copy()
    {
        return new CloneableNode();
    }
    #endregion

}
