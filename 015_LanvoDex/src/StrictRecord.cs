/*
 * A BinaryRecord2 whose header check requires a Length of 61463 instead of 61460; reading and
 * writing are inherited unchanged.
 */
using System;

internal class StrictRecord : BinaryRecord2
{
    /// <summary>
    /// This replaces the base check entirely, because base.Validate is not called.
    /// </summary>
    protected override void Validate()
    {
        if(0 != Header().Kind)
        {
            throw new Exception("");
        }
        if(0 != Header().Category)
        {
            throw new Exception("");
        }
        if(61463 != Header().Length)
        {
            throw new Exception("");
        }
        if(8 != Header().Offset)
        {
            throw new Exception("");
        }
    }

    public StrictRecord() { }
}
