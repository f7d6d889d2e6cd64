// Code list held by no folder: the sub-record types (ft) inside an OBJ record, under the names the OBJ readers
// use. The values are those of the BIFF8 file format (0x01..0x03 are reserved there).
namespace MellaRio.Core.Parser.Biff_Records.ObjRecords
{
    public enum TObjSubRecordType : short
    {
        ftEnd = 0x00,
        Reserved0 = 0x01,
        Reserved1 = 0x02,
        Reserved2 = 0x03,
        ftMacro = 0x04,
        ftButton = 0x05,
        ftGmo = 0x06,
        ftCf = 0x07,
        ftPioGrbit = 0x08,
        ftPictFmla = 0x09,
        ftCbls = 0x0A,
        ftRbo = 0x0B,
        ftSbs = 0x0C,
        ftNts = 0x0D,
        ftSbsFormula = 0x0E,
        ftGboData = 0x0F,
        ftEdoData = 0x10,
        ftRboData = 0x11,
        ftCblsData = 0x12,
        ftLbsData = 0x13,
        ftCblsFmla = 0x14,
        ftCmo = 0x15
    }
}
