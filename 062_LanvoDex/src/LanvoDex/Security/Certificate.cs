using System;
using LanvoDex.Graphics;
using LanvoDex.General;

namespace LanvoDex.Security
{
    /// <summary>
    /// Is used to set graphic infomation in pdf.
    /// </summary>
    public enum ConfiguerGraphicType
    {
        /// <summary>
        /// No graphic
        /// </summary>
        No = 0,

        /// <summary>
        /// Signature's Pic infomation
        /// </summary>
        Picture = 1,

        /// <summary>
        /// Signature's Text infomation
        /// </summary>
        Text = 2,

        /// <summary>
        /// Signature's Pic and Text infomation
        /// </summary>
        PictureSignInformation = 3,

        /// <summary>
        /// Signature's Check infomation
        /// </summary>
        TextSignInformation = 4
    }

    /// <summary>
    /// An enum to represent security key type in a certificate
    /// </summary>
    public enum PdfEncryptionKeySize
    {

        /// <summary>
        ///  40-bit encryption
        /// </summary>
        Key40Bit = 1,

        /// <summary>
        /// 128-bit encryption
        /// </summary>
        Key128Bit,

        /// <summary>
        ///  256-bit encryption
        /// </summary>
        Key256Bit,

        // The /V values 4 and 5 of an encryption dictionary (crypt filters; AES-256), which the security handler reads into
        // the key size before it settles the size from /Length (EncryptionHandler.LoadFromDictionary; 024's copy names them
        // Key128BitRevision4 / Key256BitRevision5).
        Version4 = 4,
        Version5 = 5
    }


    /// <summary>
    /// Represents a type of the encryption.
    /// </summary>
    public enum PdfEncryptionAlgorithm
    {

        /// <summary>
        /// RC4 Encryption.
        /// </summary>
        RC4 = 1,

        /// <summary>
        /// AES Encryption.
        /// </summary>
        AES
    }

    #region PdfCertificatePrivilege

    /// <summary>
    /// Represents privelege level for the certified document.
    /// </summary>
    public enum PdfCertificationFlags
    {

        /// <summary>
        /// No changes are allowed without invalidation of the certificate.
        /// </summary>
        ForbidChanges = 1,

        /// <summary>
        /// Allow form filling.
        /// </summary>
        AllowFormFill = 2,

        /// <summary>
        /// Allow form fill-in and comment authoring.
        /// </summary>
        AllowComments = 3
    }

    #endregion


    /// <summary>
    /// PdfSignature security handlers.
    /// </summary>
    enum SecurityHandlers
    {
        /// <summary>
        /// Standard Security Handler.
        /// </summary>
        Standard = 0
    }

    /// <summary>
    /// Separate bits, so both set gives 3. None (zero) means /SigFlags is absent.
    /// </summary>
    [Flags]
    enum SignatureFlags
    {
        /// <summary>
        /// /SigFlags value is not set.
        /// </summary>
        None = 0,

        /// <summary>
        /// Signature exists. 
        /// Must be removed if PdfSignature is removed.
        /// </summary>
        SignaturesExists = 1,

        /// <summary>
        /// Append only writing.
        /// There are distinct validation rules for these signatures.
        /// </summary>
        AppendOnly = 2
    }

    /// <summary>
    /// These are the class bits, the top two bits of an ASN.1 identifier octet. Mask the octet with
    /// 0xC0 to get the class. For example, 0xA0 &amp; 0xC0 = 0x80, CONTEXT_SPECIFIC.
    /// </summary>
    enum ASN1Class
    {
        UNIVERSAL = 0x00,
        APPLICATION = 0x40,
        CONTEXT_SPECIFIC = 0x80,
        PRIVATE = 0xC0
    }


    /// <summary>
    /// All store type.
    /// </summary>
    public enum StoreType
    {
        /// <summary>
        /// My store.
        /// </summary>
        MY,
        /// <summary>
        /// Root store.
        /// </summary>
        ROOT, 
        /// <summary>
        /// CA store.
        /// </summary>
        CA, 
        /// <summary>
        /// SPC store.
        /// </summary>
        SPC
    }
}
