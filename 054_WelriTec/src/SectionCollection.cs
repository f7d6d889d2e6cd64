/*
 * ArrayList of Run objects whose string indexer returns the first Run whose bqf() matches the
 * name, or null.
 */
using System.Collections;

internal class RunSectionCollection : ArrayList
{
    internal Run this[string name]
    {
        get
        {
            foreach (Run run in this)
            {
                if (run.bqf() == name)
                {
                    return run;
                }
            }
            return null;
        }
    }
}
