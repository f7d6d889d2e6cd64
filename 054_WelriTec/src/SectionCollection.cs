using System.Collections;

internal class RunSectionCollection : ArrayList
{
#if WELRITEC_RUNSECTIONCOLLECTION_INDEXER_UNUSED // named by nothing built; Run is declared nowhere and settled by no twin (WT322 S32)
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
#endif
}
