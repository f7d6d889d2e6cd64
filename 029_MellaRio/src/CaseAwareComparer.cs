/*
 * Orders SequenceUpdater items by the strings their fgx() returns, ignoring case unless matchCase
 * was true.
 */
using System;
using System.Collections.Generic;

internal class CaseAwareComparer : IComparer<SequenceUpdater>
{
    private bool _matchCase;
    internal CaseAwareComparer(bool matchCase)
    {
        _matchCase = matchCase;
    }
    int System.Collections.Generic.IComparer<SequenceUpdater>.Compare(SequenceUpdater x, SequenceUpdater y)
    {
        // String.Compare with a bool argument compares using the current culture, and passing
        // !_matchCase means a false flag gives a case-insensitive comparison.
        return String.Compare(x.fgx(), y.fgx(),
                    !_matchCase
                );
    }
}
