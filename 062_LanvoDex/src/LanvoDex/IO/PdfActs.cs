// Written from its caller 015 ActionCodeTable (held by no folder): the number-keyed message strings of the named-action
// table's lookups (GetByTypeId, GetTypeId). Their text is the code's hidden strings, which are not decoded: both are "".
namespace LanvoDex.IO
{
    internal static class PdfActs
    {
        internal const string S_0 = "";
        internal const string S_1 = "";
    }
}
