// The ASN.1 tag numbers of the signature/certificate encoder (Asn1Object, Asn1Element, Asn1Sequence, SignatureHandler,
// AlgorithmIdentifier, the OCSP/CMS structures), beside ASN1Class in LanvoDex.Security. Held by no folder; written from
// its callers: the universal tag numbers of ITU-T X.690 (8.2-8.14) and the constructed bit (0x20, which the callers
// OR onto SEQUENCE/SET and mask off with & 0xFFFFFFDF). Null is the spelling the OCSP CertStatus readers use for NULL.
namespace LanvoDex.Security
{
    internal enum ASN1Tag
    {
        INTEGER = 2,
        BIT_STRING = 3,
        OCTET_STRING = 4,
        NULL = 5,
        Null = NULL,
        OBJECT_IDENTIFIER = 6,
        SEQUENCE = 16,
        SET = 17,
        CONSTRUCTED = 32
    }
}
