/*
 * Handler whose Process does nothing: it returns 0 and leaves every ref argument unchanged.
 */
using System.Collections;
using System.Text;

internal class NoOpProcessor : BaseHandler
{
    internal override int Process(BitStreamReader reader, ref int position, ref StringBuilder result, int start, int end, ref bool done, ref ArrayList items)
    {
        return 0;
    }

    public NoOpProcessor()
    {
    }
}
