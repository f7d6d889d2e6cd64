using System.IO;
using DH.Scrypt.RSA;
using Spire.License.V1_0;
using Xunit;

public class BlobHeaderTests
{
    [Fact]
    public void NewHeaderRoundTripsThroughBytes()
    {
        var stream = new MemoryStream();
        BLOBHEADER.GetNewHeader(KeyBlobType.PrivateKeyBlob).ToBytes(new BinaryWriter(stream));
        Assert.Equal(new byte[] { 7, 2, 0, 0, 0, 0xA4, 0, 0 }, stream.ToArray());

        stream.Position = 0;
        BLOBHEADER header = BLOBHEADER.FromBytes(new BinaryReader(stream));
        Assert.Equal(KeyBlobType.PrivateKeyBlob, header.bType);
        Assert.Equal(2, header.bVersion);
        Assert.Equal(AlgorithmIdentifier.CALG_RSA_KEYX, header.aiKeyAlg);
    }

    [Fact]
    public void ShortOrForeignHeadersAreRefused()
    {
        Assert.Throws<EndOfStreamException>(() => BLOBHEADER.FromBytes(new BinaryReader(new MemoryStream(new byte[] { 6, 2, 0 }))));
        Assert.Throws<EEncryptionError>(() => BLOBHEADER.FromBytes(new BinaryReader(new MemoryStream(new byte[] { 8, 2, 0, 0, 0, 0xA4, 0, 0 }))));
        Assert.Throws<EEncryptionError>(() => BLOBHEADER.FromBytes(new BinaryReader(new MemoryStream(new byte[] { 6, 3, 0, 0, 0, 0xA4, 0, 0 }))));
    }
}
