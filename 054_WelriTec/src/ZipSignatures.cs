/*
 * Groups ZIP format constants as compile-time values; the private constructor prevents instances.
 */
using System;

[CLSCompliant(false)]
internal sealed class ZipSignatures
{
    public const int LocalFileHeaderSignature = 67324752;
    public const int SignatureLength = 4;
    public const int Utf8Flag = 4096;
    public const short ZipVersion20 = 20;
    public const short Zip64Version = 45;
    public const int MaxCompressionFlag = 2;
    public const int DataDescriptorFlag = 4;
    public const int CentralHeaderSignature = 33639248;
    public const int EndRecordSignature = 101010256;
    /// <summary>
    /// uint.MaxValue, every one of the 32 bits set.
    /// </summary>
    public const uint Zip32Mask = uint.MaxValue;
    public const int EncryptionHeaderSize = 12;
    private ZipSignatures()
    {
    }
}
