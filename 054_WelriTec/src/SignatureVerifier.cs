/*
 * Reads an XML digital signature through the shared reader and builds a DigitalSignature from it.
 * ReadSignature starts a recursive descent: it and each nested Read method loop over child
 * elements, dispatch on the name from reader.jgd, and write what they find into the signature
 * field through properties, ajrt and ajru. After parsing, ReadSignature rehashes each relative
 * reference's content with SHA-1, passing it through that reference's transforms, and combines the
 * digest matches with the SignedXml result passed in. CheckSignature separately verifies one
 * element of a stream with SignedXml, keeping only the references whose URI has a given prefix.
 */
using System;
using System.IO;
using System.Xml;
using System.Security;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using System.Globalization;
using System.Security.Permissions;
using System.Security.Cryptography.Xml;
using Microsoft.Win32;
using System.Xml.Schema;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Spire.License;
using WelriTec;

#pragma warning disable 1591


internal class SignatureVerifier
{
    /// <summary>
    /// Result being built; ReadSignature replaces it with a new instance on each call, and every
    /// nested Read method writes into it.
    /// </summary>
    private WelriTec.Fields.Shape.DigitalSignature signature;

    /// <summary>
    /// Nested Read methods pull from this one reader in turn, so a caller's loop continues from
    /// where the nested call stopped.
    /// </summary>
    private ContentReaderBase reader;

    /// <summary>
    /// Accepted formats for ParseDate, filled by the static constructor.
    /// </summary>
    private static readonly string[] dateFormats;

    private SignatureVerifier()
    {
    }

    /// <summary>
    /// Loads the whole stream as an XmlDocument, takes the element at position index among those
    /// with the matching tag, and verifies it with SignedXml; returns false when no such element
    /// exists.
    /// </summary>
    private static bool CheckSignature(Stream stream, int index)
    {
        SignedXml signedXml;
        int i;
        Reference reference;
        long position;
        XmlDocument document;
        XmlNodeList signatures;
        // The caller's position is saved and then restored on the verifying path, because loading
        // from offset 0 moves the stream.
        position = stream.Position;
        stream.Position = 0L;
        document = new XmlDocument();
        // Whitespace must be kept because signed digests cover the exact content, and dropping it
        // would make verification fail.
        document.PreserveWhitespace = true;
        // With no resolver, external DTDs and entities are not fetched while loading.
        document.XmlResolver = null;
        document.Load(stream);
        signatures = document.GetElementsByTagName(BookmarkStart.b("", 2));
        if (signatures.Count > 0)
        {
            signedXml = new SignedXml();
            signedXml.LoadXml((XmlElement) signatures[index]);
            // References whose Uri lacks the prefix are removed so CheckSignature digests only the
            // rest; RemoveAt shifts later items down, hence --i. Example: with [A,B,C] and B
            // removed at i=1, i drops to 0 and ++i then checks C at 1.
            for (i = 0; i < signedXml.SignedInfo.References.Count; ++i)
            {
                reference = (Reference) signedXml.SignedInfo.References[i];
                if (!reference.Uri.StartsWith(BookmarkStart.b("", 2)))
                {
                    signedXml.SignedInfo.References.RemoveAt(i);
                    --i;
                }
            }

            stream.Position = position;
            // Without arguments, SignedXml.CheckSignature uses the key from the signature's own
            // KeyInfo.
            return signedXml.CheckSignature();
        }

        return false;
    }

    /// <summary>
    /// Parses the signature's children, then computes overall validity as signedXmlResult ANDed
    /// with the digest check of every relative reference.
    /// </summary>
    private WelriTec.Fields.Shape.DigitalSignature ReadSignature(IResourceProvider provider, bool signedXmlResult)
    {
        bool valid;
        string name;
        SHA1 sha1;
        signature = new WelriTec.Fields.Shape.DigitalSignature(WelriTec.Fields.Shape.DigitalSignatureType.XmlDsig);
        signature.SignedXmlResult = signedXmlResult;
        // Children are dispatched by name; null or unrecognised names are skipped and the loop
        // continues.
        while (reader.jgl(BookmarkStart.b("", 17)))
        {
            name = reader.jgd();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 17))
            {
                ReadReferences();
                continue;
            }

            if (name == BookmarkStart.b("", 17))
            {
                ReadKeyInfo();
                continue;
            }

            if (name == BookmarkStart.b("", 17))
            {
                ReadObject();
                continue;
            }
        }

        // Example: if signedXmlResult is true and there are two relative references whose second
        // digest differs, valid becomes false, while each reference still gets its own flag.
        valid = signedXmlResult;
        sha1 = new SHA1CryptoServiceProvider();
        foreach (HyperlinkInfo2 reference in signature.References)
        {
            if (reference.IsRelative())
            {
                Stream stream = provider.__n5feceb66ffc86f38d952786c(reference);
                // Transforms run in the order they were read, each taking the previous output, so
                // reordering them changes the digest.
                foreach (Transform3 transform in reference.GetItems())
                {
                    stream = transform.adnz(stream);
                }

                // Rewound so the hash covers the transformed stream from its first byte.
                stream.Position = 0L;
                string digest = Convert.ToBase64String(sha1.ComputeHash(stream));
                // Exact, case-sensitive comparison of the Base64 text against the stored digest.
                bool matches = digest == reference.GetFrame();
                reference.SetNewWindow(matches);
                valid &= matches;
            }
            else
            {
                // Non-relative references are not rehashed; they take the SignedXml result as
                // their flag.
                reference.SetNewWindow(signedXmlResult);
            }
        }

        signature.ajrt(valid);
        return signature;
    }

    /// <summary>
    /// Only one child name leads to ReadX509Data; the loop passes over all others.
    /// </summary>
    private void ReadKeyInfo()
    {
        string name;
        while (reader.jgl(BookmarkStart.b("", 17)))
        {
            name = reader.jgd();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 17))
            {
                ReadX509Data();
            }
        }
    }

    private void ReadX509Data()
    {
        string name;
        while (reader.jgl(BookmarkStart.b("", 5)))
        {
            name = reader.jgd();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 5))
            {
                // The element text's UTF-8 bytes go straight to X509Certificate2, which throws
                // CryptographicException if they do not form a certificate.
                signature.ajrt(new X509Certificate2(Encoding.UTF8.GetBytes(reader.jgp())));
            }
        }
    }

    private void ReadObject()
    {
        // Dispatches on an attribute read with default null; a missing attribute reads plain
        // object content, and an unmatched value reads nothing.
        string id = reader.jge(BookmarkStart.b("", 11), null);
        if (id == null)
        {
            ReadObjectContent();
            return;
        }

        if (id == BookmarkStart.b("", 11))
        {
            ReadObjectContent();
            return;
        }

        if (id == BookmarkStart.b("", 11))
        {
            ReadQualifyingObject();
            return;
        }

        if (id == BookmarkStart.b("", 11))
        {
            // Convert.FromBase64String throws FormatException on malformed text.
            signature.ImageBytesValid = Convert.FromBase64String(reader.jgp());
            return;
        }

        if (id == BookmarkStart.b("", 11))
        {
            signature.ImageBytesInvalid = Convert.FromBase64String(reader.jgp());
            return;
        }
    }

    /// <summary>
    /// References found here join the same list as top-level ones, so ReadSignature rehashes them
    /// too.
    /// </summary>
    private void ReadObjectContent()
    {
        string name;
        while (reader.jgl(BookmarkStart.b("", 1)))
        {
            name = reader.jgd();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 1))
            {
                ReadReferences();
                continue;
            }

            if (name == BookmarkStart.b("", 1))
            {
                ReadSignatureProperties();
                continue;
            }
        }
    }

    private void ReadQualifyingObject()
    {
        string name;
        while (reader.jgl(BookmarkStart.b("", 2)))
        {
            name = reader.jgd();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 2))
            {
                ReadSignatureProperties();
            }
        }
    }

    private void ReadReferences()
    {
        // The loop runs on the current element's own name rather than a fixed one, so the same
        // method serves both ReadSignature and ReadObjectContent.
        string parent = reader.jgd();
        string name;
        while (reader.jgl(parent))
        {
            if ((name = reader.jgd()) == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 15))
            {
                signature.References.Add(ReadReference());
            }
        }
    }

    private void ReadSignatureProperties()
    {
        string name;
        while (reader.jgl(BookmarkStart.b("", 4)))
        {
            name = reader.jgd();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 4))
            {
                ReadSignatureProperty();
            }
        }
    }

    /// <summary>
    /// The direct date branch and ReadSigningTime both pass a DateTime to ajrt.
    /// </summary>
    private void ReadSignatureProperty()
    {
        string name;
        while (reader.jgl(BookmarkStart.b("", 9)))
        {
            name = reader.jgd();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 9))
            {
                ReadSigningTime();
                continue;
            }

            if (name == BookmarkStart.b("", 9))
            {
                ReadSignatureInfo();
                continue;
            }

            if (name == BookmarkStart.b("", 9))
            {
                // ParseDate throws FormatException when the text fits none of dateFormats.
                signature.ajrt(ParseDate(reader.jgp()));
                continue;
            }
        }
    }

    private void ReadSigningTime()
    {
        string name;
        while (reader.jgl(BookmarkStart.b("", 5)))
        {
            name = reader.jgd();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 5))
            {
                signature.ajrt(ParseDate(reader.jgp()));
            }
        }
    }

    /// <summary>
    /// Accepts the value only if it matches an entry of dateFormats exactly; with
    /// AdjustToUniversal, a value carrying an offset is converted to UTC.
    /// </summary>
    private static DateTime ParseDate(string value)
    {
        return DateTime.ParseExact(value
                                   , dateFormats
                                   , CultureInfo.InvariantCulture
                                   , DateTimeStyles.AdjustToUniversal);
    }

    /// <summary>
    /// Each recognised child sets one property of signature; setupId and imageData are only
    /// temporaries used for parsing.
    /// </summary>
    private void ReadSignatureInfo()
    {
        string setupId = null;
        string imageData = null;
        string name = null;
        while (reader.jgl(BookmarkStart.b("", 1)))
        {
            if ((name = reader.jgd()) == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 1))
            {
                signature.ajru(reader.jgp());
                continue;
            }

            if (name == BookmarkStart.b("", 1))
            {
                setupId = reader.jgp();
                Guid id;
                // When StringHelper.nns is false, SetupId becomes Guid.Empty; otherwise text that
                // is not a valid GUID makes the Guid constructor throw FormatException.
                if (StringHelper.nns(setupId))
                {
                    id = new Guid(setupId);
                }
                else
                {
                    id = Guid.Empty;
                }

                signature.SetupId = id;
                continue;
            }

            if (name == BookmarkStart.b("", 1))
            {
                signature.Text = reader.jgp();
                continue;
            }

            if (name == BookmarkStart.b("", 1))
            {
                // Visible is true only on an exact match with the expected text, and any other
                // value gives false.
                signature.Visible = reader.jgp() == BookmarkStart.b("", 1);
                continue;
            }

            if (name == BookmarkStart.b("", 1))
            {
                imageData = reader.jgp();
                byte[] image = null;
                // image stays null when the text fails StringHelper.nns, so ImageBytes is cleared
                // rather than left unchanged.
                if (StringHelper.nns(imageData))
                {
                    image = Convert.FromBase64String(imageData);
                }

                signature.ImageBytes = image;
                continue;
            }
        }
    }

    private HyperlinkInfo2 ReadReference()
    {
        // The URI attribute is read before the loop consumes any children; a missing attribute
        // gives null.
        string uri = reader.jge(BookmarkStart.b("", 18), null);
        ArrayList transforms = new ArrayList();
        // The digest defaults to empty, so a reference without a digest element still builds, but
        // it can never match: the Base64 of a SHA-1 hash is never empty.
        string digest = "";
        string name;
        while (reader.jgl(BookmarkStart.b("", 18)))
        {
            if ((name = reader.jgd()) == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 18))
            {
                digest = reader.jgp();
                continue;
            }

            if (name == BookmarkStart.b("", 18))
            {
                ReadTransforms(transforms);
                continue;
            }
        }

        return new HyperlinkInfo2(uri, transforms, digest);
    }

    private void ReadTransforms(ArrayList transforms)
    {
        string name;
        while (reader.jgl(BookmarkStart.b("", 0)))
        {
            name = reader.jgd();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 0))
            {
                // Transform3 is handed the reader itself, and the order items are added here is
                // the order ReadSignature applies them.
                transforms.Add(new Transform3(reader));
            }
        }
    }

    static SignatureVerifier()
    {
        // Runs once before first use, so ParseDate always has its format list.
        dateFormats = new string[]{BookmarkStart.b("", 10), BookmarkStart.b("", 10), BookmarkStart.b("", 10)};
    }
}
