/*
 * CopyFrom returns the given source reference itself, making no copy.
 */
using System.Runtime;


internal class IdentityProcessor : Canvas7
{
    public virtual Canvas7 CopyFrom(Canvas7 source)
    {
        return source;
    }
}
