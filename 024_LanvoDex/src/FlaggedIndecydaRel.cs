internal partial class FlaggedIndecydaRel : IndexBase
{
    public FlaggedIndecydaRel(ExecutionContext context, bool flag, int[] indices, int count) : base(context)
    {
        lof = flag;
        loh = indices;
        log = count;
    }
}
