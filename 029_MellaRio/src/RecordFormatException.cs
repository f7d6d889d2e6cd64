// Class held by no folder: the error a BIFF record class throws when its data does not fit the record's layout
// (a wrong length, a count past the data, inconsistent indexes), written from its 36 throw sites: a message or
// none.
using System;

internal class RecordFormatException : ApplicationException
{
    public RecordFormatException()
    {
    }

    public RecordFormatException(string message)
        : base(message)
    {
    }
}
