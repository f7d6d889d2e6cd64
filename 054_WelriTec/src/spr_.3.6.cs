internal class sprᴫ
{
    private sprᴫ()
    {
    }
#if WELRITEC_SPR_3_6_IGNORE_UNUSED // named by nothing built; sprᢩ and sprῑ are declared nowhere and settled by no twin (WT322 S32)
    internal static void Ignore(sprᢩ A_0, sprῑ A_1)
    {
    }
#endif
}
