// ISizeSetter.SetSize on the ARRAY and SHRFMLA records: the size it sets is the length of the formula tokens (GetFormulaLength).
internal partial class ArrayFormulaRecord
{
    public void SetSize(int size)
    {
        _tokens_length = (ushort)size;
    }
}

internal partial class SharedFormulaRecord2
{
    public void SetSize(int size)
    {
        _tokensSize = (ushort)size;
    }
}
