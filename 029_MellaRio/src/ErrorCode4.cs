internal enum ErrorCode4 : int
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    /// <summary>
    /// Max sits at the top of the int range, so the underlying type cannot be narrowed below int.
    /// </summary>
    Max = int.MaxValue
}
