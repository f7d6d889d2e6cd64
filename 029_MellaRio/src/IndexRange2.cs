/*
 * Holds a label plus a first and last index, each -1 until assigned.
 */
using System.Web;

class IndexRange2
{
    internal string label = null;
    internal int firstIndex = -1;
    internal int lastIndex = -1;
}
