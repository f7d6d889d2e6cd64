// Number-keyed hidden strings of the part (held by no folder): not decoded; every key gives "" (rule in BUILD.md).
namespace iyuE8CamdUK4AEtnkj
{
    internal class StringLookup
    {
        public static string Get(int key)
        {
            return "";
        }
    }
}
