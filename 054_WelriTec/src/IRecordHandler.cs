using System.IO;

internal interface IRecordHandler
{
#if WELRITEC_IRECORDHANDLER_UNUSED // implemented and called by nothing built; sprオ is declared nowhere (its twin spr㑪 in CharacterSprmHandler names sprオ too) (WT322 S32)
    /// <summary>
    /// The bool result follows the Try pattern. The caller supplies both the record length and the
    /// reader.
    /// </summary>
    bool TryReadRecord(sprオ owner, RecordLevel level, int length, BinaryReader reader);
#endif
}
