internal class StubHelper
{
    private StubHelper()
    { 
    }

#if WELRITEC_STUBHELPER_UNUSED // named by nothing built; sprῩ is declared nowhere and settled by no twin (WT322 S32)
    internal static void ProcessNothing(DocumentReader reader, sprῩ context)
    {
    }
#endif
}
