// Written from its callers: one group of ValueIndex (the pivot top/bottom-N grouping): the value the
// group stands for (tuv, a double or an ErrorValue) and the source indices that carry it (tuw), added as they come.
using System.Collections;

internal class ValueGroup
{
	internal object tuv;

	internal ArrayList tuw = new ArrayList();
}
