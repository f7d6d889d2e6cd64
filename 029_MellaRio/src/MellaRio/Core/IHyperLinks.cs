// Interfaces held by no folder: the hyperlinks of a range or sheet (IXLSRange.Hyperlinks, IWorksheet.HyperLinks)
// as the HTML and XML exporters read them: how many there are, each by position, its address and kind.
// Written from those callers; the collection behind them (XlsHyperLinksCollection) is not written yet.
namespace MellaRio.Core
{
    public interface IHyperLinks
    {
        int Count { get; }
        IHyperLink this[int index] { get; }
    }

    public interface IHyperLink
    {
        string Address { get; }
        HyperLinkType Type { get; }
    }
}
