/*
 * Reads an XML digital signature through the shared PartReader into a DigitalSignature and checks
 * the digests of the parts it references. Read walks the top-level elements and sends each to a
 * nested reader. Those readers fill the single signature field with references, certificates,
 * times, setup data and images. Read then re-hashes every referenced part and combines the
 * results. VerifySignature is a separate static path that checks an XML signature with the
 * framework's SignedXml.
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
using WelriTec.Fields.Shape;

internal class DigitalSignatureReader
{
    /// <summary>
    /// Replaced at the start of each Read call; every nested Read method writes into this instance
    /// rather than returning values.
    /// </summary>
    private DigitalSignature signature;

    /// <summary>
    /// Shared cursor for all Read methods. Each method consumes elements from it, so the nested
    /// readers must run in the order the elements appear. The constructor leaves it unset.
    /// </summary>
    private PartReader reader;

    /// <summary>
    /// Formats tried in turn by ParseDate; a date string must match one of them exactly.
    /// </summary>
    private static readonly string[] DateFormats = new string[]
    {
        WelriTec.BookmarkStart.b("", 10),
        WelriTec.BookmarkStart.b("", 10),
        WelriTec.BookmarkStart.b("", 10)
    };

    private DigitalSignatureReader()
    {
    }

    /// <summary>
    /// Loads the whole stream from the start and passes the signature element at position index to
    /// SignedXml. The caller's stream position is restored before returning on both normal paths.
    /// </summary>
    private static bool VerifySignature(Stream stream, int index)
    {
        SignedXml signedXml = default(SignedXml);
        int num = default(int);
        Reference reference = default(Reference);
        long position = 0L;
        XmlDocument xmlDocument = default(XmlDocument);
        XmlNodeList xmlNodeList = default(XmlNodeList);

        position = stream.Position;
        stream.Position = 0L;
        xmlDocument = new XmlDocument();
        // A null resolver stops the document from loading external resources while it is parsed.
        xmlDocument.XmlResolver = null;
        // Whitespace is kept because it is part of the signed content; dropping it would change
        // the canonical form and make CheckSignature fail.
        xmlDocument.PreserveWhitespace = true;
        xmlDocument.Load(stream);
        xmlNodeList = xmlDocument.GetElementsByTagName(WelriTec.BookmarkStart.b("", 18));
        if (xmlNodeList.Count > 0)
        {
            signedXml = new SignedXml();
            signedXml.LoadXml((XmlElement)xmlNodeList[index]);

            // num advances only when a reference is kept; after RemoveAt the next reference moves
            // into slot num. For example, with three references where only the middle one matches,
            // the first is removed, the kept one moves to slot 0 and num becomes 1, and the last
            // is then removed.
            for (num = 0; num < signedXml.SignedInfo.References.Count; )
            {
                reference = (Reference)signedXml.SignedInfo.References[num];
                if (reference.Uri.StartsWith(WelriTec.BookmarkStart.b("", 18)))
                {
                    num++;
                    continue;
                }

                signedXml.SignedInfo.References.RemoveAt(num);
            }

            stream.Position = position;
            return signedXml.CheckSignature();
        }
        stream.Position = position;
        return false;
    }

    /// <summary>
    /// Parses the signature elements first and then checks the digests. The overall result starts
    /// as validate and is ANDed with each checked block, so passing false yields false whatever the
    /// digests are.
    /// </summary>
    private DigitalSignature Read(IStreamProvider provider, bool validate)
    {
        bool flag = false;
        SHA1CryptoServiceProvider sha1CryptoServiceProvider = null;
        SignatureBlock signatureBlock = null;
        Stream stream = null;
        string text = null;
        IEnumerator enumerator = null;

        this.signature = new DigitalSignature(DigitalSignatureType.XmlDsig);
        this.signature.SignedXmlResult = validate;

        // Elements that match none of the strings below are skipped by the loop, which runs while
        // jgy returns true.
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 2)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 2))
                {
                    this.ReadReferences();
                }
                else if (text == WelriTec.BookmarkStart.b("", 2))
                {
                    this.ReadKeyInfo();
                }
                else if (text == WelriTec.BookmarkStart.b("", 2))
                {
                    this.ReadObject();
                }
            }
        }

        flag = validate;
        sha1CryptoServiceProvider = new SHA1CryptoServiceProvider();
        enumerator = this.signature.References.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                signatureBlock = (SignatureBlock)enumerator.Current;
                // Blocks for which dix returns false are not hashed. They take validate as their
                // result and leave the overall flag unchanged.
                if (!signatureBlock.dix())
                {
                    signatureBlock.dit(validate);
                }
                else
                {
                    stream = provider.__n5feceb66ffc86f38d952786c(signatureBlock);
                    IEnumerator enumerator2 = null;
                    try
                    {
                        // Each SignedReference receives the stream returned by the previous one,
                        // so the transforms are applied in the order ReadTransforms stored them.
                        enumerator2 = signatureBlock.diw().GetEnumerator();
                        while (enumerator2.MoveNext())
                        {
                            SignedReference current = (SignedReference)enumerator2.Current;
                            stream = current.adoz(stream);
                        }
                    }
                    finally
                    {
                        IDisposable disposable2 = enumerator2 as IDisposable;
                        if (disposable2 != null)
                        {
                            disposable2.Dispose();
                        }
                    }
                    // Hashing starts from position 0, because reading through the transform chain
                    // may have moved the position.
                    stream.Position = 0L;
                    string text2 = Convert.ToBase64String(sha1CryptoServiceProvider.ComputeHash(stream));
                    // The digest is compared as an ordinal base64 string. For example, two blocks
                    // where one matches and one does not leave flag false, while each block keeps
                    // its own result.
                    bool flag2 = text2 == signatureBlock.div();
                    signatureBlock.dit(flag2);
                    flag &= flag2;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        this.signature.ajti(flag);
        return this.signature;
    }

    private void ReadKeyInfo()
    {
        string text;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 17)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 17))
                {
                    this.ReadX509Data();
                }
            }
        }
    }

    private void ReadX509Data()
    {
        string text;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 14)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 14))
                {
                    this.signature.ajti(new X509Certificate2(Encoding.UTF8.GetBytes(this.reader.jhc())));
                }
            }
        }
    }

    /// <summary>
    /// Chooses how to read the object element from the value jgr returns. When that value is null,
    /// the element is read the same way as in the first branch.
    /// </summary>
    private void ReadObject()
    {
        string text;
        string key;
        if ((text = this.reader.jgr(WelriTec.BookmarkStart.b("", 19), null)) == null)
        {
            this.ReadObjectContent();
            return;
        }

        key = text;
        if (key == WelriTec.BookmarkStart.b("", 19))
        {
            this.ReadObjectContent();
        }
        else if (key == WelriTec.BookmarkStart.b("", 19))
        {
            this.ReadPropertiesObject();
        }
        else if (key == WelriTec.BookmarkStart.b("", 19))
        {
            // FromBase64String throws FormatException if the element text is not valid base64.
            this.signature.ImageBytesValid = Convert.FromBase64String(this.reader.jhc());
        }
        else if (key == WelriTec.BookmarkStart.b("", 19))
        {
            this.signature.ImageBytesInvalid = Convert.FromBase64String(this.reader.jhc());
        }
    }

    private void ReadObjectContent()
    {
        string text;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 14)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 14))
                {
                    this.ReadReferences();
                }
                else if (text == WelriTec.BookmarkStart.b("", 14))
                {
                    this.ReadSignatureProperties();
                }
            }
        }
    }

    private void ReadPropertiesObject()
    {
        string text;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 9)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 9))
                {
                    this.ReadSignatureProperties();
                }
            }
        }
    }

    /// <summary>
    /// The element name read by jgq becomes the loop's end marker. This lets the method read
    /// references under any element that calls it, both from Read and from ReadObjectContent.
    /// </summary>
    private void ReadReferences()
    {
        string text;
        string b = this.reader.jgq();
        while (this.reader.jgy(b))
        {
            text = this.reader.jgq();
            if (text != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 9))
                {
                    // References are appended in the order they appear, and Read later checks them
                    // in that same order.
                    this.signature.References.Add(this.ReadReference());
                }
            }
        }
    }

    private void ReadSignatureProperties()
    {
        string text;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 12)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 12))
                {
                    this.ReadSignatureProperty();
                }
            }
        }
    }

    private void ReadSignatureProperty()
    {
        string text;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 11)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 11))
                {
                    this.ReadSignatureTime();
                }
                else if (text == WelriTec.BookmarkStart.b("", 11))
                {
                    this.ReadSignatureInfo();
                }
                else if (text == WelriTec.BookmarkStart.b("", 11))
                {
                    // ajti is called here with a DateTime, while the certificate and
                    // validation-result calls pass other argument types.
                    this.signature.ajti(ParseDate(this.reader.jhc()));
                }
            }
        }
    }

    private void ReadSignatureTime()
    {
        string text;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 18)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 18))
                {
                    this.signature.ajti(ParseDate(this.reader.jhc()));
                }
            }
        }
    }

    /// <summary>
    /// Uses invariant culture and converts the parsed time to UTC. ParseExact throws
    /// FormatException when no entry in DateFormats matches.
    /// </summary>
    private static DateTime ParseDate(string value)
    {
        return DateTime.ParseExact(value,
        DateFormats,
        CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
    }

    private void ReadSignatureInfo()
    {
        string text;
        string text2;
        string text3;
        DigitalSignature digitalSignature = null;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 4)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 4))
                {
                    this.signature.ajtj(this.reader.jhc());
                }
                else if (text == WelriTec.BookmarkStart.b("", 4))
                {
                    text3 = this.reader.jhc();
                    digitalSignature = this.signature;
                    Guid setupId;
                    if (SupportUtils.HasText(text3))
                    {
                        // The Guid constructor throws FormatException when non-empty text is not
                        // in a Guid format. Empty text gives Guid.Empty.
                        setupId = new Guid(text3);
                    }
                    else
                    {
                        setupId = Guid.Empty;
                    }
                    digitalSignature.SetupId = setupId;
                }
                else if (text == WelriTec.BookmarkStart.b("", 4))
                {
                    this.signature.Text = this.reader.jhc();
                }
                else if (text == WelriTec.BookmarkStart.b("", 4))
                {
                    // Visible is true only when the text equals the fixed string exactly, using a
                    // case-sensitive ordinal comparison.
                    this.signature.Visible = (this.reader.jhc() == WelriTec.BookmarkStart.b("", 4));
                }
                else if (text == WelriTec.BookmarkStart.b("", 4))
                {
                    text2 = this.reader.jhc();
                    digitalSignature = this.signature;
                    byte[] imageBytes;
                    if (SupportUtils.HasText(text2))
                    {
                        // When the text is empty, ImageBytes becomes null rather than an empty
                        // array.
                        imageBytes = Convert.FromBase64String(text2);
                    }
                    else
                    {
                        imageBytes = null;
                    }
                    digitalSignature.ImageBytes = imageBytes;
                }
            }
        }
    }

    /// <summary>
    /// The URI attribute is read before the child loop starts. If no digest element appears, the
    /// digest stays an empty string, and Read's comparison then fails unless the computed value is
    /// also empty.
    /// </summary>
    private SignatureBlock ReadReference()
    {
        string uri = this.reader.jgr(WelriTec.BookmarkStart.b("", 16), null);
        string text;
        ArrayList arrayList = new ArrayList();
        string digestValue = string.Empty;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 16)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 16))
                {
                    digestValue = this.reader.jhc();
                }
                else if (text == WelriTec.BookmarkStart.b("", 16))
                {
                    this.ReadTransforms(arrayList);
                }
            }
        }
        return new SignatureBlock(uri, arrayList, digestValue);
    }

    private void ReadTransforms(ArrayList transforms)
    {
        string text;
        while (this.reader.jgy(WelriTec.BookmarkStart.b("", 2)))
        {
            if ((text = this.reader.jgq()) != null)
            {
                if (text == WelriTec.BookmarkStart.b("", 2))
                {
                    // SignedReference is given the shared reader and reads its own content from
                    // the reader's current position before this loop continues.
                    transforms.Add(new SignedReference(this.reader));
                }
            }
        }
    }
}
