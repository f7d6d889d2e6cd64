// CSS keyword set FontVariantCaps, with the members its callers name (order as in FontVariantCapsConverter.3.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontVariantCaps
    {
        Normal,
        SmallCaps,
        AllSmallCaps,
        PetiteCaps,
        AllPetiteCaps,
        TitlingCaps,
        Unicase,
        Initial
    }
}
