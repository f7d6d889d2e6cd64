/*
 * Reads, checks and writes the eight-byte header of an RSA key blob: a type byte, a version byte,
 * a 16-bit reserved field and a 32-bit algorithm identifier. FromBytes accepts only version-2
 * public or private key blobs for CALG_RSA_KEYX. ToBytes writes the fields in the same order, and
 * GetNewHeader builds a header that passes those checks.
 */
using System.IO;
using Spire.License.V1_0;

#pragma warning disable 1591

namespace DH.Scrypt.RSA
{
    internal struct BLOBHEADER
    {
        public KeyBlobType bType;
        public byte bVersion;
        public ushort reserved;
        public AlgorithmIdentifier aiKeyAlg;

        public static BLOBHEADER FromBytes(BinaryReader reader)
        {
            // Fields are read in declaration order, and the reserved field is read but never
            // checked.
            BLOBHEADER header = new BLOBHEADER
            {
                bType = (KeyBlobType)reader.ReadByte(),
                bVersion = reader.ReadByte(),
                reserved = reader.ReadUInt16(),
                aiKeyAlg = (AlgorithmIdentifier)reader.ReadUInt32()
            };
            // Each failed check throws EEncryptionError only after all eight bytes have been read,
            // and puts the rejected value into the message.
            if ((header.bType != KeyBlobType.PublicKeyBlob) && (header.bType != KeyBlobType.PrivateKeyBlob))
            {
                throw new EEncryptionError(string.Format(Product.b("¿骂ꗸ餺찼越쫾﮺೸鏺톾岺픾鷸짺ᓼ庾Ả摾ﷺ젾珠Ꝺ䃾㗺ﳾ孺⋾폺\u0e3e謺蟾िͺ儾몺뿾䖺㏾僺ҿ庺䃾", 12), header.bType));
            }
            if (header.bVersion != 2)
            {
                throw new EEncryptionError(string.Format(Product.b("¿骂ꗸ餺찼越쫾﮺೸鏺톾岺픾鷸짺Ἴ强ᓾ冺힠읺㋾캺暾؁ㇳ↺猾ᗾ媺璐䟾空㧾亡㣾", 12), header.bVersion));
            }
            if (header.aiKeyAlg != AlgorithmIdentifier.CALG_RSA_KEYX)
            {
                throw new EEncryptionError(string.Format(Product.b("¿骂ꗸ餺찼越쫾﮺೸鏺톾岺픾鷸짺Ἴ强ᓾ冺힠읺㋾캺晾엺鏾矺񹃾叺個敠㧾亡㣾", 12), (uint)header.aiKeyAlg));
            }
            return header;
        }

        public void ToBytes(BinaryWriter writer)
        {
            writer.Write((byte)bType);
            writer.Write(bVersion);
            writer.Write(reserved);
            // The write order must match FromBytes so that a written header reads back unchanged.
            writer.Write((uint)aiKeyAlg);
        }

        public static BLOBHEADER GetNewHeader(KeyBlobType type)
        {
            BLOBHEADER header = new BLOBHEADER
            {
                bType = type,
                bVersion = 2,
                reserved = 0,
                aiKeyAlg = AlgorithmIdentifier.CALG_RSA_KEYX
            };
            return header;
        }

        public override string ToString()
        {
            return string.Format(Product.b("攐", 6), this.bType, this.bVersion, this.aiKeyAlg);
        }
    }
}
