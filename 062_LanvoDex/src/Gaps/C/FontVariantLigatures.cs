// CSS keyword set FontVariantLigatures, with the members its callers name (order as in FontVariantLigaturesConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontVariantLigatures
    {
        Normal,
        None,
        CommonLigatures,
        NoCommonLigatures,
        DiscretionaryLigatures,
        NoDiscretionaryLigatures,
        HistoricalLigatures,
        NoHistoricalLigatures,
        Contextual,
        NoContextual,
        Initial
    }
}
