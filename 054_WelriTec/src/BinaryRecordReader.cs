/*
 * Delegate with the same parameters as IRecordParser.Parse: a BinaryReader, a length and an
 * offset.
 */
#nullable disable
using System.IO;

internal delegate void BinaryRecordReader(
    BinaryReader reader,
    int length,
    int offset);
