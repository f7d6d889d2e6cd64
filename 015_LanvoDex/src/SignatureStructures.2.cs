/*
 * Holds two nested ASN.1 types of SignatureStructures. Asn1EncryptionInfo assembles a SEQUENCE
 * whose children are, in order, a version INTEGER of 1, the given parameters, key info and tag
 * containers, and the salt as an OCTET STRING. CertificateSignatureInfo fills itself from encoded
 * bytes or a string passed to ajaz, reports certificates, attributes and the detached flag, and
 * signs through ajbb. Sign returns ajbb's ResourceWrapper as is, while the SignStream variants
 * wrap the stream and name in a NamedStream and go through SignCore, which reduces the result to a
 * string with jcb(0).
 */
using System;
using System.Collections;
using System.IO;

internal partial class SignatureStructures
    {
        internal class Asn1EncryptionInfo : Asn1Object
        {
            private const String ItemPath0 = "/0";
            private const String ItemPath1 = "/1";
            private const String ItemPath2 = "/2";
            private const String ItemPath3 = "/3";
            private const String ItemPath4 = "/4";
            private const String ItemPath5 = "/5";
            private const String ItemPath6 = "/6";

            //components:

            private int version = 0;
            private Asn1Object parameters;
            private Asn1Container keyInfo;
            private Asn1Object content;
            private Asn1Container tag;
            private byte[] salt;
            private Asn1Object header;


            //properties:
            public int Version { get { return version; } }
            public Asn1Object Parameters { get { return parameters; } }
            public Asn1Container KeyInfo { get { return keyInfo; } }
            public Asn1Object Content { get { return content; } }
            public Asn1Container Tag { get { return tag; } }
            public byte[] Salt { get { return salt; } }
            public Asn1Object Header { get { return header; } }

            /// <summary>
            /// Children are appended in a fixed order, which fixes their positions in the encoded
            /// sequence.
            /// </summary>
            public Asn1EncryptionInfo(Asn1Object parameterObject, Asn1Container keyInfoContainer, Asn1Container tagContainer, byte[] saltBytes)
            {
                // 48 is 0x30, the DER tag of a constructed SEQUENCE.
                tagByte = 48;
                // The version is encoded as a one-byte INTEGER holding 1.
                AddChild(new Asn1Object(LanvoDex.Security.ASN1Tag.INTEGER, new byte[] { 1 }));
                AddChild(parameterObject);
                AddChild(keyInfoContainer);
                AddChild(tagContainer);
                AddChild(new Asn1Object(LanvoDex.Security.ASN1Tag.OCTET_STRING, saltBytes));
            }
        }
        internal partial class CertificateSignatureInfo : Asn1Object,ICertificateSigner
        {
            //string path to the struct:
            private const String SignedDataPath0 = "/1/0/0";
            private const String SignedDataPath1 = "/1/0/1";
            private const String SignedDataPath2 = "/1/0/2";
            private const String SignedDataPath3 = "/1/0/3";
            private const String SignedDataPath4 = "/1/0/4";
            private const String SignedDataPath5 = "/1/0/5";

            //components:
            private byte[] publicKey;
            /// <summary>
            /// Set by every constructor and reported through IsDetached.
            /// </summary>
            private bool detached = false;
            private int level;
            private PrivateKeyInfo privateKey;
            private Asn1Container signerInfo;
            private System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates;
            private Asn1Object signedAttributes;
            /// <summary>
            /// An untyped list, so callers must cast its elements.
            /// </summary>
            private ArrayList signatures;

            //properties
            public bool IsDetached { get { return detached; } }

            public int Level { get { return level; } }

            public PrivateKeyInfo PrivateKey { get { return privateKey; } }

            public Asn1Container SignerInfo { get { return signerInfo; } }

            public System.Security.Cryptography.X509Certificates.X509Certificate2Collection Certificates
            {
                get { return certificates; }
            }
            public Asn1Object SignedAttributes { get { return signedAttributes; } }
            public ArrayList Signatures { get { return signatures; } }

            public string Name
            {
                get { return LanvoDex.Actions.PdfNamedAction.b("", 4); }
            }

            public string Reason
            {
                get
                {
                    if (detached == false)
                    {
                        return LanvoDex.Actions.PdfNamedAction.b("", 16);
                    }
                    return LanvoDex.Actions.PdfNamedAction.b("", 16);
                }
            }

            public bool IsValid
            {
                // Always returns true; no check is made in this getter.
                get { return true; }
            }

            public System.Security.Cryptography.X509Certificates.X509Certificate Certificate
            {
                get
                {
                    // Returns the first certificate of the collection, or null when the collection
                    // is empty.
                    if (Certificates.Count > 0)
                    {
                        return Certificates[0];
                    }
                    return null;
                }
            }

            public byte[] PublicKey
            {
                get { return publicKey; }
            }

            //methods:

            private bool CompareBytes(byte[] first, byte[] second)
            {
                // Arrays of different length are unequal at once; otherwise the bytes are compared
                // pairwise and the loop stops at the first mismatch, so {1,2} and {1,3} return
                // false at index 1. A null argument throws NullReferenceException.
                if (first.Length != second.Length)
                {
                    return false;
                }
                for (int i = 0; i < first.Length; i++)
                {
                    if (first[i] != second[i])
                    {
                        return false;
                    }
                }
                return true;
            }

            public ResourceWrapper Sign(
                        byte[] data,
                        NamedStream stream)
            {
                // Both options and timestamp are passed as null, and the ResourceWrapper is
                // returned without conversion.
                return ajbb(data, stream, ((TextHolder)(null)), ((TextPair)(null)));
            }

            private string SignCore(byte[] data, NamedStream stream, TextHolder options, TextPair timestamp)
            {
                // Makes the same ajbb call as Sign, then turns its result into a string with
                // jcb(0).
                return ajbb(data, stream, options, timestamp).jcb(0);
            }

            public string SignStream(
                                        byte[] data,
                                        System.IO.Stream stream,
                                        string name)
            {
                // Passes null for both options and timestamp.
                return SignCore(data, new NamedStream(stream, name), ((TextHolder)(null)), ((TextPair)(null)));
            }

            public string SignStreamWithOptions(
                                        byte[] data,
                                        System.IO.Stream stream,
                                        string name, 
                                        TextHolder options)
            {
                // Passes null for the timestamp only.
                return SignCore(data, new NamedStream(stream, name), options, ((TextPair)(null)));
            }

            public string SignStreamWithTimestamp(
                                        byte[] data,
                                        System.IO.Stream stream,
                                        string name,
                                        TextHolder options, 
                                        TextPair timestamp)
            {
                // Passes every argument through, so this is the only variant that can supply a
                // timestamp.
                return SignCore(data, new NamedStream(stream, name), options, timestamp);
            }

            public CertificateSignatureInfo(string content, bool isDetached)
            {
                // The string is first converted with Asn1Object.StringToBytes and then parsed the
                // same way as in the byte-array constructor; parsing runs before the detached flag
                // is set.
                ajaz(Asn1Object.StringToBytes(content));
                detached = isDetached;
            }

            public CertificateSignatureInfo(byte[] data, bool isDetached)
            {
                ajaz(data);
                detached = isDetached;
            }

            public CertificateSignatureInfo(bool isDetached)
            {
                // Nothing is parsed here, so this constructor leaves the certificates, keys and
                // attributes unset.
                detached = isDetached;
            }
        }
}
