/*
 * Container built for msofbtSpgrContainer; OfficeArtDgContainer is null unless bex()'s first item
 * is an sprᦦ.
 */
using WelriTec.Core.Escher;

internal class ShapeGroupContainer : u
{
    internal sprḭ OfficeArtDgContainer
    {
        get
        {
            var ret = bex()[0] as sprᦦ;

            if (ret != null)
                return ret.ᜅ();
            else
                return null;
        }
    }

    internal ShapeGroupContainer(WelriTec.Document document)
        : base(MSOFBT.msofbtSpgrContainer, document)
    {
    }
}
