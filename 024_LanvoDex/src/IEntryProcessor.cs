/*
 * Defines one operation taking a source, a target and a caller-supplied results list.
 */
using System.Collections;

internal interface IEntryProcessor
{
    void Process(xo source, bpl target, ArrayList results);
}
