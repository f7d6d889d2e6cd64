/*
 * Reads XML signature data from a stream through a PropertyReader and adds one DigitalSignature
 * per signature found to the supplied DigitalSignatures collection. Process creates a fresh
 * parser, and Load either handles a single signature at the root or walks child elements, giving
 * each match the next signature index. For each signature, CheckSignature reloads the whole stream
 * into an XmlDocument, verifies it with SignedXml and puts the stream position back.
 * ComposeSignature then walks the same element through the nested Read methods, which fill
 * currentSignature, and finally hashes a stream from the IPartResolver for each collected
 * reference and combines those results with the SignedXml result.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Fields.Shape;

/// <summary>
/// This class parses signature code.
/// </summary>
internal class DigitalSignatureParser
{
    /// <summary>
    /// The signature being filled by the Read methods. ComposeSignature replaces it at the start of
    /// each signature, so the Read methods only make sense while ComposeSignature is running.
    /// </summary>
    private DigitalSignature currentSignature;
    /// <summary>
    /// Created once in Load over the input stream and shared by every Read method, so each method
    /// continues from wherever the previous one left the reader.
    /// </summary>
    private PropertyReader reader;

    /// <summary>
    /// Passed together to DateTime.ParseExact, so a date string must match one of these patterns
    /// exactly or ParseLegacyDate throws FormatException.
    /// </summary>
    private static readonly string[] legacyDateFormats = { "ddd MMM d H:m:s yyyy UTCz", "ddd z", "dd-mm-yyyy" };

    /// <summary>
    /// Private so that instances come only from Process, and each call gets its own reader and
    /// signature state.
    /// </summary>
    private DigitalSignatureParser()
    {
    }

    /// <summary>
    /// Extracts digital signatures information from OPC package. 
    /// </summary>
    /// <param name="inputStream">Input stream.</param>
    /// <param name="opcContext">OPC context.</param>
    internal static void Process(Stream inputStream, IPartResolver opcContext, DigitalSignatures digitalSignatures)
    {
        // A new parser per call keeps the reader and currentSignature of one package from leaking
        // into the next.
        DigitalSignatureParser loader = new DigitalSignatureParser();
        loader.Load(inputStream, opcContext, digitalSignatures);
    }

    ///<summary>
    /// Extracts digital signatures information from OPC package. 
    ///</summary>
    /// <param name="inputStream">Input stream.</param>
    /// <param name="opcContext">OPC context.</param>
    private void Load(Stream inputStream, IPartResolver opcContext, DigitalSignatures digitalSignatures)
    {
        string elementName;
        int signaturesCount = 0;

        // A null stream adds nothing to digitalSignatures.
        if (inputStream == null)
        {
            return;
        }

        reader = new PropertyReader(inputStream);
        // When the first value from the reader matches, the input holds a single signature, which
        // is verified with index 0, and the loop below is skipped.
        if (reader.ᜭ() == BookmarkStart.b("", 13))
        {
            // Extracting digital signatures
            bool signatureState = CheckSignature(inputStream, 0);
            digitalSignatures.ᜀ(ComposeSignature(opcContext, signatureState));
            return;
        }

        // Otherwise child elements are scanned, and the post-increment gives the first match index
        // 0, the second index 1 and so on. The Nth match is therefore verified against the Nth
        // node that CheckSignature finds.
        while (reader.ᜃ(BookmarkStart.b("", 13)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 13))
            {
                bool result = CheckSignature(inputStream, signaturesCount++);
                digitalSignatures.ᜀ(ComposeSignature(opcContext, result));
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Method checks xml digital signature.
    /// </summary>
    private static bool CheckSignature(Stream input, int signatureIndex)
    {
        // XmlDocument.Load reads the stream from position 0, so the position is saved here and
        // restored before returning, letting the shared reader continue where it was.
        long currentPosition = input.Position;
        input.Position = 0;
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external resources referenced by the XML are not fetched while
        // loading.
        xmlDoc.XmlResolver = null;
        // SignedXml computes digests over the document as written, so whitespace must be kept for
        // the signed content to match.
        xmlDoc.PreserveWhitespace = true;
        xmlDoc.Load(input);

        //Getting signature.
        XmlNodeList nodeList = xmlDoc.GetElementsByTagName(BookmarkStart.b("", 5));

        // With no matching elements the result is false, and Load still passes that result to
        // ComposeSignature.
        if (nodeList.Count <= 0)
        {
            return false;
        }

        //Verifying signature.
        SignedXml signedXml = new SignedXml();
        signedXml.LoadXml((XmlElement)nodeList[signatureIndex]);
        int i = 0;
        // The index only advances when a reference is kept, because RemoveAt shifts later items
        // down. For example, with [keep, drop, keep]: i=0 is kept and i becomes 1; index 1 is
        // removed, giving [keep, keep] with i still 1; that one is kept, i becomes 2 and the loop
        // ends.
        while (i < signedXml.SignedInfo.References.Count)
        {
            Reference reference = (Reference)signedXml.SignedInfo.References[i];
            if (reference.Uri.StartsWith(BookmarkStart.b("", 5)))
            {
                i++;
            }
            else
            {
                signedXml.SignedInfo.References.RemoveAt(i);
            }
        }

        input.Position = currentPosition;
        // With no key argument, SignedXml.CheckSignature uses the key information inside the
        // signature element itself.
        return signedXml.CheckSignature();
    }

    /// <summary>
    /// Composes digital signature from OPC structure.
    /// </summary>
    private DigitalSignature ComposeSignature(IPartResolver opcContext, bool signedXmlResult)
    {
        string elementName;

        currentSignature = new DigitalSignature(DigitalSignatureType.XmlDsig);
        currentSignature.SignedXmlResult = signedXmlResult;

        // Same dispatch pattern as the other Read methods: while the reader's loop call for this
        // tag succeeds, a null name or an unmatched name goes to SkipElement, and a match calls
        // the corresponding Read method.
        while (reader.ᜃ(BookmarkStart.b("", 2)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 2))
            {
                ReadReferences();
            }
            else if (elementName == BookmarkStart.b("", 2))
            {
                ReadKeyInfo();
            }
            else if (elementName == BookmarkStart.b("", 2))
            {
                ReadObject();
            }
            else
            {
                SkipElement();
            }
        }

        // Starts from the SignedXml result, and the &= below turns it false as soon as any hashed
        // reference fails. With no references, it stays equal to signedXmlResult.
        bool valid = signedXmlResult;
        // One instance serves every reference, since ComputeHash starts fresh on each call.
        SHA1 sha1 = new SHA1CryptoServiceProvider();

        foreach (PartUri reference in currentSignature.References)
        {
            // A reference for which this check is false takes the SignedXml result as its own and
            // is neither hashed nor counted in valid.
            if (!reference.ᜂ())
            {
                reference.ᜀ(signedXmlResult);
                continue;
            }

            Stream stream = opcContext.ᜀ(reference);
            // Transforms run in the order they were read, and each one's output stream becomes the
            // next one's input.
            foreach (ReferenceTransform transform in reference.ᜅ())
            {
                stream = transform.ᜁ(stream);
            }

            // The position is rewound so the whole transformed stream is hashed, which requires
            // the final stream to be seekable.
            stream.Position = 0;
            string digest = Convert.ToBase64String(sha1.ComputeHash(stream));
            // An exact, case-sensitive comparison of the Base64 SHA-1 digest against the digest
            // text stored for the reference.
            bool isValid = digest == reference.ᜃ();
            reference.ᜀ(isValid);
            valid &= isValid;
        }

        currentSignature.ᜂ(valid);

        return currentSignature;
    }

    private void ReadKeyInfo()
    {
        string signatureElement;

        while (reader.ᜃ(BookmarkStart.b("", 12)))
        {
            if ((signatureElement = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (signatureElement == BookmarkStart.b("", 12))
            {
                ReadX509Data();
            }
            else
            {
                SkipElement();
            }
        }
    }

    private void ReadX509Data()
    {
        string elementName;

        while (reader.ᜃ(BookmarkStart.b("", 8)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 8))
            {
                // The certificate is built from the UTF-8 bytes of the element text, and the
                // X509Certificate2 constructor throws CryptographicException when those bytes are
                // not a readable certificate.
                currentSignature.ᜀ(new X509Certificate2(Encoding.UTF8.GetBytes(reader.ᜢ())));
            }
            else
            {
                SkipElement();
            }
        }
    }

    private void ReadObject()
    {
        string objectId = reader.ᜀ(BookmarkStart.b("", 13), null);

        // When the reader returns null for the object id, the element is read as a package object,
        // the same as the first known id.
        if (objectId == null)
        {
            ReadPackageObject();
        }
        else if (objectId == BookmarkStart.b("", 13))
        {
            ReadPackageObject();
        }
        else if (objectId == BookmarkStart.b("", 13))
        {
            ReadOfficeObject();
        }
        else if (objectId == BookmarkStart.b("", 13))
        {
            // FromBase64String throws FormatException on text that is not valid Base64.
            currentSignature.ImageBytesValid = Convert.FromBase64String(reader.ᜢ());
        }
        else if (objectId == BookmarkStart.b("", 13))
        {
            currentSignature.ImageBytesInvalid = Convert.FromBase64String(reader.ᜢ());
        }
    }

    private void ReadPackageObject()
    {
        string elementName;

        while (reader.ᜃ(BookmarkStart.b("", 5)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 5))
            {
                ReadReferences();
            }
            else if (elementName == BookmarkStart.b("", 5))
            {
                ReadSignatureProperties();
            }
            else
            {
                SkipElement();
            }
        }
    }

    private void ReadOfficeObject()
    {
        string classId;

        while (reader.ᜃ(BookmarkStart.b("", 1)))
        {
            if ((classId = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (classId == BookmarkStart.b("", 1))
            {
                ReadSignatureProperties();
            }
            else
            {
                SkipElement();
            }
        }
    }

    private void ReadReferences()
    {
        string elementName;
        // The parent name is captured before the loop so that the loop ends on whichever element
        // the method was entered from. This lets both ComposeSignature and ReadPackageObject use
        // it.
        string parentName = reader.ᜭ();

        while (reader.ᜃ(parentName))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 18))
            {
                // References are appended in document order, which is the order ComposeSignature
                // later hashes them in.
                currentSignature.References.Add(ReadReference());
            }
            else
            {
                SkipElement();
            }
        }
    }

    private void ReadSignatureProperties()
    {
        string elementName;

        while (reader.ᜃ(BookmarkStart.b("", 6)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 6))
            {
                ReadSignatureProperty();
            }
            else
            {
                SkipElement();
            }
        }
    }

    private void ReadSignatureProperty()
    {
        string elementName;

        while (reader.ᜃ(BookmarkStart.b("", 17)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 17))
            {
                ReadSignatureTime();
            }
            else if (elementName == BookmarkStart.b("", 17))
            {
                ReadSignatureInfo();
            }
            else if (elementName == BookmarkStart.b("", 17))
            {
                // ParseExact throws when the text matches none of legacyDateFormats, and that
                // exception propagates out of the whole parse.
                currentSignature.ᜀ(ParseLegacyDate(reader.ᜢ()));
            }
            else
            {
                SkipElement();
            }
        }
    }

    private void ReadSignatureTime()
    {
        string elementName;

        while (reader.ᜃ(BookmarkStart.b("", 5)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 5))
            {
                currentSignature.ᜀ(ParseLegacyDate(reader.ᜢ()));
            }
            else
            {
                SkipElement();
            }
        }
    }

    private static DateTime ParseLegacyDate(string legacyDate)
    {
        // AdjustToUniversal converts the parsed value to UTC when the text carries an offset.
        return DateTime.ParseExact(legacyDate, legacyDateFormats, CultureInfo.InvariantCulture,
                                   DateTimeStyles.AdjustToUniversal);
    }

    private void ReadSignatureInfo()
    {
        string elementName, imageData, setupId;
        while (reader.ᜃ(BookmarkStart.b("", 5)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 5))
            {
                currentSignature.ᜀ(reader.ᜢ());
            }
            else if (elementName == BookmarkStart.b("", 5))
            {
                setupId = reader.ᜢ();
                // When HasText rejects the value, SetupId becomes Guid.Empty; otherwise the Guid
                // constructor throws FormatException on text that is not in a GUID format.
                currentSignature.SetupId = (Utilities2.HasText(setupId)) ? new Guid(setupId) : Guid.Empty;
            }
            else if (elementName == BookmarkStart.b("", 5))
            {
                currentSignature.Text = reader.ᜢ();
            }
            else if (elementName == BookmarkStart.b("", 5))
            {
                // Visible is true only when the element text equals the compared value exactly.
                currentSignature.Visible = reader.ᜢ() == BookmarkStart.b("", 5);
            }
            else if (elementName == BookmarkStart.b("", 5))
            {
                imageData = reader.ᜢ();
                // An element without text leaves ImageBytes null rather than an empty array.
                currentSignature.ImageBytes = (Utilities2.HasText(imageData)) ? Convert.FromBase64String(imageData) : null;
            }
            else
            {
                SkipElement();
            }
        }
    }

    private PartUri ReadReference()
    {
        string elementName;
        // The uri is read before the child loop and is null when the reader supplies no value.
        string uri = reader.ᜀ(BookmarkStart.b("", 17), null);
        ArrayList transforms = new ArrayList();
        string digestValue = "";

        while (reader.ᜃ(BookmarkStart.b("", 17)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 17))
            {
                digestValue = reader.ᜢ();
            }
            else if (elementName == BookmarkStart.b("", 17))
            {
                ReadTransforms(transforms);
            }
            else
            {
                SkipElement();
            }
        }

        // The uri, transforms and digest collected above are handed to PartUri. Any value not
        // assigned in the loop keeps its initial value.
        return new PartUri(uri, transforms, digestValue);
    }

    private void ReadTransforms(ArrayList children)
    {
        string elementName;

        while (reader.ᜃ(BookmarkStart.b("", 10)))
        {
            if ((elementName = reader.ᜭ()) == null)
            {
                SkipElement();
            }
            else if (elementName == BookmarkStart.b("", 10))
            {
                // Each transform is constructed from the shared reader and appended in document
                // order, which is the order ComposeSignature applies them in.
                children.Add(new ReferenceTransform(reader));
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Every null-name and unmatched branch in this class goes through here, so the handling of
    /// unwanted elements is changed in one place.
    /// </summary>
    private void SkipElement()
    {
        reader.ᜂ();
    }
}
