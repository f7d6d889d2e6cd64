/*
 * Declares one operation, Process, that subclasses apply to an ArrayList.
 */
using System.Collections;

internal abstract class ListProcessor
{
    internal abstract void Process(ArrayList items);
}
