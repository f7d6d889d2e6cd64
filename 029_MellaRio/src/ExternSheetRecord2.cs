// Class held by no folder: the BIFF PROT4REVPASS record (0x1BC, TBIFFRecord.PasswordRev4: the password hash of the
// revision protection, two bytes laid out as the PASSWORD record) under the name the code gives it: RecordFactory
// registers it for record 444 and XlsWorkbook.PasswordRev4 makes and casts it.
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute(TBIFFRecord.PasswordRev4)]
[CLSCompliant(false)]
internal class ExternSheetRecord2 : PasswordRecord
{
    public ExternSheetRecord2() : base()
    {
    }

    public ExternSheetRecord2(Stream stream, out int offset) : base(stream, out offset)
    {
    }

    public ExternSheetRecord2(int lenContent) : base(lenContent)
    {
    }
}
