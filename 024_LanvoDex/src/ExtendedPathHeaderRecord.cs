/*
 * Path header that accepts record type 61463 in place of the 61460 accepted by the base
 * ValidateHeader.
 */
using System;
internal class ExtendedPathHeaderRecord : PathHeaderRecord
{
    protected override void ValidateHeader()
    {
        //check if the other fields are correct
        if (this.Header.Version != 0 || this.Header.Length != 8 ||
            this.Header.RecordType != 61463 || this.Header.Instance != 0)
        {
            throw new System.Exception("");
        }
    }

    public ExtendedPathHeaderRecord()
    {
    }
}
