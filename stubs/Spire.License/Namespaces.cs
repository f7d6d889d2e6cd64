// Stand-in for the maker's licence component; it always answers unlicensed.
// The callers import these names (`using pl = Spire.License.EXTREMELIC;`, `using Spire.License.Content;`,
// `using Spire.License.Interface;`) and call nothing in them; each holds one empty type so the name exists.
namespace Spire.License
{
    public static class EXTREMELIC
    {
    }
}

namespace Spire.License.Content
{
    public static class ContentNamespace
    {
    }
}

namespace Spire.License.Interface
{
    public static class InterfaceNamespace
    {
    }
}
