/*
 * Defines a handler whose processing step only flags completion and returns zero, plus a holder
 * that keeps two objects and hands each back unchanged.
 */
using System.Collections;
using System.Text;

internal class ParseHandler : BaseHandler
{
    public ParseHandler()
    {
    }

    internal override int Process(BitStreamReader reader, ref int position, ref StringBuilder result, int start, int end, ref bool done, ref ArrayList items)
    {
        // Nothing is read from the reader, and position, result and items stay as passed in.
        done = true;
        return 0;
    }
}

internal class ObjectPair
{
    private object first;
    private object second;

    internal ObjectPair(object first, object second)
    {
        this.second = second;
        this.first = first;
    }

    internal object GetFirst()
    {
        return first;
    }

    internal object GetSecond()
    {
        return second;
    }
}
