// Written from its caller BiffStreamWriter.WriteRecordList: a record of the .xls record list writing itself into the
// workbook stream, as every kind the list holds declares it (BiffRecordRaw and its records, RecordTableWriter,
// XlsPageSetupBase). Apart from the public IRecordStorage, which cannot name the internal
// DataProvider and IEncryptor.
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal interface IRecordStreamWriter
{
    int FillStream(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition);
}

internal partial class RecordTableWriter : IRecordStreamWriter
{
}

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsPageSetupBase : IRecordStreamWriter
    {
        // FillStream is internal (it takes the internal DataProvider/IEncryptor, as FillStreamStart); the list reaches it here.
        int IRecordStreamWriter.FillStream(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition)
        {
            return FillStream(writer, provider, encryptor, streamPosition);
        }
    }
}
