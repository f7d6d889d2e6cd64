/*
 * Builds a detached PKCS#7 signature dictionary for a PDF and completes it after the file has been
 * written. When the dictionary is serialized, OnDictionaryChanging adds the entries and reserves
 * space for what is filled in later. It reserves a zero-filled region for the signature and a run
 * of zero digits for the byte range. For certified signatures it also writes a reference block
 * with hash placeholders, and it records every offset in fields. When the document raises
 * DocumentSaved, OnDocumentSaved writes the byte range numbers and hashes at those offsets, signs
 * the bytes outside the reserved region through the certificate and writes the result in place. It
 * then optionally adds a time stamp from the signature's server, relying on offsets recorded
 * during the same output's dictionary write.
 */
using LanvoDex;
using LanvoDex.Security;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

internal class PdfSignatureHandler : IProvider2
{
    private const string SignatureType = "Sig";
    private const string SubFilterName = "adbe.pkcs7.detached";
    private const string DocMdpName = "DocMDP";
    private const string TransformParamsName = "TransformParams";
    private PdfDocumentBase document;
    private PdfSignature signature;
    private PdfCertificate certificate;
    /// <summary>
    /// These offsets are recorded while the dictionary is written and consumed by OnDocumentSaved.
    /// contentsStart and contentsEnd bound the reserved signature region, and byteRangeStart marks
    /// the zero digits that receive the byte range numbers. The two hash positions mark
    /// placeholders that exist only for certified signatures.
    /// </summary>
    private int contentsStart;
    private int contentsEnd;
    private int byteRangeStart;
    private int documentHashPosition;
    private int pageHashPosition;
    /// <summary>
    /// The signature dictionary exposed through IProvider2.Content; its changing callback drives
    /// the whole write-out.
    /// </summary>
    private PdfObjectDictionary dictionary = new PdfObjectDictionary();

    /// <summary>
    /// Only this constructor subscribes to DocumentSaved, so only a handler built with a
    /// certificate patches the output after saving.
    /// </summary>
    internal PdfSignatureHandler(PdfDocumentBase document, PdfSignature signature, PdfCertificate certificate)
    {
        if (document == null)
        {
            throw new ArgumentNullException("doc");
        }
        if (signature == null)
        {
            throw new ArgumentNullException("signature");
        }
        if (certificate == null)
        {
            throw new ArgumentNullException("certificate");
        }
        this.document = document;
        this.signature = signature;
        this.certificate = certificate;
        document.DocumentSaved += new PdfDocumentBase.ac(this.OnDocumentSaved);
        this.dictionary.AddChanging(new ChangeHandler(this.OnDictionaryChanging));
    }

    /// <summary>
    /// Without a certificate no entries are added and nothing is patched after saving; the reserved
    /// region is sized from an existing Contents entry, if there is one.
    /// </summary>
    internal PdfSignatureHandler(PdfDocumentBase document, PdfSignature signature)
    {
        if (document == null)
        {
            throw new ArgumentNullException("doc");
        }
        if (signature == null)
        {
            throw new ArgumentNullException("signature");
        }
        this.document = document;
        this.signature = signature;
        this.dictionary.AddChanging(new ChangeHandler(this.OnDictionaryChanging));
    }

    /// <summary>
    /// Suspension maps directly onto the dictionary's IsNew flag.
    /// </summary>
    public bool GetSuspended()
    {
        return this.dictionary.GetIsNew();
    }

    public void SetSuspended(bool value)
    {
        this.dictionary.SetIsNew(value);
    }

    /// <summary>
    /// Adds the entries every signed dictionary gets; DocMDP information is added first, and only
    /// for certified signatures whose flags match.
    /// </summary>
    private void AddSignatureEntries()
    {
        if (this.signature.Certificated)
        {
            if (this.MatchesSignatureFlags())
            {
                this.AddDocMdpInformation();
            }
        }
        this.AddType();
        this.AddName();
        this.AddDate();
        this.AddFilter();
        this.AddSubFilter();
    }

    /// <summary>
    /// Each optional entry is written only when its signature property is non-null, so an empty
    /// string still produces an entry.
    /// </summary>
    private void AddOptionalEntries()
    {
        this.AddReason();
        this.AddLocation();
        this.AddContactInfo();
    }

    private void AddLocation()
    {
        if (this.signature.LocationInfo != null)
        {
            this.dictionary.PutEntry("Location", new PdfString(this.signature.LocationInfo));
        }
    }

    private void AddContactInfo()
    {
        if (this.signature.ContactInfo != null)
        {
            this.dictionary.PutEntry("ContactInfo", new PdfString(this.signature.ContactInfo));
        }
    }

    private void AddType()
    {
        this.dictionary.SetNameValue("Type", "Sig");
    }

    /// <summary>
    /// Uses the certificate's issuer name, so it needs a non-null certificate; OnDictionaryChanging
    /// calls it only in that case.
    /// </summary>
    private void AddName()
    {
        this.dictionary.PutEntry("Name", new PdfString(this.certificate.IssuerName.Name));
    }

    /// <summary>
    /// Falls back to the current local time when no date was set (DateTime.MinValue). The text
    /// after "D:" comes from DateTime's default formatting under the current culture.
    /// </summary>
    private void AddDate()
    {
        string str;
        if ((this.signature == null) || (this.signature.Date == DateTime.MinValue))
        {
            str = string.Format("D:{0}", DateTime.Now);
        }
        else
        {
            str = string.Format("D:{0}", this.signature.Date);
        }
        this.dictionary.PutEntry("M", new PdfString(str));
    }

    private void AddReason()
    {
        if (this.signature.Reason != null)
        {
            this.dictionary.PutEntry("Reason", new PdfString(this.signature.Reason));
        }
    }

    private void AddFilter()
    {
        this.dictionary.SetNameValue("Filter", "Adobe.PPKLite");
    }

    private void AddSubFilter()
    {
        this.dictionary.SetNameValue("SubFilter", "adbe.pkcs7.detached");
    }

    /// <summary>
    /// Reserves the region that later holds the signature. Its length is twice the value returned
    /// by dhy plus two, and 10000 more when a time stamp server is set. For example, dhy returning
    /// 4000 gives 8002 bytes, or 18002 with a server. Everything between contentsStart and
    /// contentsEnd is left out of the signed bytes.
    /// </summary>
    private void WriteContents(IStreamSource writer)
    {
        writer.__n4e07408562bedb8b60ce05c1("ByteRange");
        // This value is later used as the byte offset where the reserved region starts, and also
        // as the length of the head read in OnDocumentSaved.
        this.contentsStart = (int) writer.__n4e07408562bedb8b60ce05c1();
        if (this.certificate != null)
        {
            long length = (this.certificate.dhy() * 2) + 2;
            int padding = (this.signature.TimeStampServer != null) ? 10000 : 0;
            byte[] buffer = new byte[length + padding];
            writer.__n4e07408562bedb8b60ce05c1(buffer);
        }
        else if (this.dictionary.ContainsKey2(new PdfName("Contents")))
        {
            PdfString contents = this.dictionary.izx(new PdfName("Contents")) as PdfString;
            int length = (contents.GetRawBytes().Length * 2) + 2;
            byte[] buffer = new byte[length];
            writer.__n4e07408562bedb8b60ce05c1(buffer);
        }
        // End of the reserved region; the tail read after saving starts here.
        this.contentsEnd = (int) writer.__n4e07408562bedb8b60ce05c1();
        writer.__n4e07408562bedb8b60ce05c1("]");
    }

    /// <summary>
    /// Writes 32 "00" pairs, 64 zero characters, that OnDocumentSaved overwrites with the byte
    /// range numbers. Four numbers of up to ten digits with separating spaces fit within them.
    /// </summary>
    private void WriteByteRangePlaceholder(IStreamSource writer)
    {
        writer.__n4e07408562bedb8b60ce05c1("/Contents<");
        this.byteRangeStart = (int) writer.__n4e07408562bedb8b60ce05c1();
        for (int num = 0; num < 0x20; num++)
        {
            writer.__n4e07408562bedb8b60ce05c1("00");
        }
        writer.__n4e07408562bedb8b60ce05c1(">");
    }

    /// <summary>
    /// Requires the catalog to hold an AcroForm dictionary; otherwise acroForm is null and the izy
    /// call throws. AcroForm and SigFlags are both resolved through ResolveObject before SigFlags
    /// is compared with this dictionary.
    /// </summary>
    private bool MatchesSignatureFlags()
    {
        PdfObjectDictionary acroForm = PdfFileWriter.ResolveObject(this.document.Catalog.izy("AcroForm")) as PdfObjectDictionary;
        IEnabledState flags = PdfFileWriter.ResolveObject(acroForm.izy("SigFlags"));
        return this.dictionary.Equals(flags);
    }

    /// <summary>
    /// Writes a reference block built by hand, only when the flags match. The "10000000" names are
    /// written as literal text. The two zero-filled 16-byte strings are placeholders whose offsets
    /// are kept for OnDocumentSaved to overwrite.
    /// </summary>
    private void WriteReference(IStreamSource writer)
    {
        if (this.MatchesSignatureFlags())
        {
            PdfObjectDictionary catalog = writer.__nef2d127de37b942baad06145().Catalog;
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("<</Type/Sig"));
            writer.__n4e07408562bedb8b60ce05c1("/Filter/Adobe.PPKLite");
            writer.__n4e07408562bedb8b60ce05c1("/SubFilter/adbe.pkcs7.detached");
            writer.__n4e07408562bedb8b60ce05c1("/Contents<");
            PdfObjectDictionary reference = new PdfObjectDictionary();
            int flags = (int) this.signature.DocumentPermissions;
            reference.izx("P", new PdfName("DocMDP"));
            reference.izx("V", new PdfNumber(flags));
            reference.izx("Type", new PdfName("SigRef"));
            writer.__n4e07408562bedb8b60ce05c1(reference);
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("/ByteRange["));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("10000000"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("10000000"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("10000000"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("10000000"));
            // Offset of the document-hash placeholder. The hash written here later is written in
            // place, so it must serialize to no more bytes than this 16-byte string.
            int position = (int) writer.__n4e07408562bedb8b60ce05c1();
            this.documentHashPosition = position;
            writer.__n4e07408562bedb8b60ce05c1(new PdfString(new byte[0x10]));
            PdfArray2 range = new PdfArray2();
            range.Add(new PdfNumber(position));
            range.Add(new PdfNumber(0x22));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName(")/Transform<</Type/TransformParams"));
            writer.__n4e07408562bedb8b60ce05c1(range);
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("/Reference["));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("<</Type/SigRef"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("/TransformMethod/DocMDP"));
            // The catalog taken from the writer is written as an indirect reference under /Data.
            IndirectObjectEntry catalogEntry = new IndirectObjectEntry(catalog);
            writer.__n4e07408562bedb8b60ce05c1("/Data");
            writer.__n4e07408562bedb8b60ce05c1(catalogEntry);
            writer.__n4e07408562bedb8b60ce05c1(">>");
            writer.__n4e07408562bedb8b60ce05c1("]");
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("/Document"));
            // The second dictionary lists the signature field's name next to fixed Pages and V
            // values.
            reference = new PdfObjectDictionary();
            reference.izx("Type", new PdfName("Catalog"));
            PdfArray2 names = new PdfArray2();
            names.Add(new PdfString(this.signature.Field.Name));
            reference.izx("Name", names);
            reference.izx("Pages", new PdfName("1"));
            reference.izx("V", new PdfName("0"));
            writer.__n4e07408562bedb8b60ce05c1(reference);
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("/TransformParams"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("<</P"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("10000000"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("/V"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("10000000"));
            // The page hash uses the same scheme; it is filled from the field's page in
            // OnDocumentSaved.
            position = (int) writer.__n4e07408562bedb8b60ce05c1();
            this.pageHashPosition = position;
            writer.__n4e07408562bedb8b60ce05c1(new PdfString(new byte[0x10]));
            range = new PdfArray2();
            range.Add(new PdfNumber(position));
            range.Add(new PdfNumber(0x22));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName(")/Transform<</Type/TransformParams"));
            writer.__n4e07408562bedb8b60ce05c1(range);
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("/Type/TransformParams"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName(">>"));
            writer.__n4e07408562bedb8b60ce05c1(new PdfName("/Data"));
            writer.__n4e07408562bedb8b60ce05c1("/Object");
            writer.__n4e07408562bedb8b60ce05c1(new IndirectObjectEntry(catalog));
            writer.__n4e07408562bedb8b60ce05c1(">>");
            writer.__n4e07408562bedb8b60ce05c1("]");
            writer.__n4e07408562bedb8b60ce05c1(">>");
        }
    }

    // 导出已签名的pdf
    private void OnDocumentSaved(object sender, ElementEventArgs args)
    {
        if (sender == null)
        {
            throw new ArgumentNullException("sender");
        }
        if (args == null)
        {
            throw new ArgumentNullException("args");
        }
        // Security is disabled while the output is patched and restored at the end, mirroring
        // OnDictionaryChanging.
        bool enabled = this.document.Security.Enabled;
        this.document.Security.Enabled = false;
        PdfStreamWriter writer = args.Element;
        // The head is bytes 0 to contentsStart and the tail runs from contentsEnd to the end of
        // the output; only these two parts are signed.
        byte[] head = new byte[this.contentsStart];
        int tailLength = ((int) args.Element.GetLength()) - this.contentsEnd;
        byte[] tail = new byte[tailLength];
        // For example, contentsStart 1200, contentsEnd 9400 and a 10000-byte output give "0 1200
        // 9400 600", written over the zero run at byteRangeStart. Each WriteAt returns the offset
        // just past its text, so the next number follows directly.
        string start = "0 ";
        string headLength = this.contentsStart.ToString() + " ";
        string tailStart = this.contentsEnd.ToString() + " ";
        string tailSize = tailLength.ToString();
        int position = this.WriteAt(writer, start, this.byteRangeStart);
        position = this.WriteAt(writer, headLength, position);
        position = this.WriteAt(writer, tailStart, position);
        this.WriteAt(args.Element, tailSize, position);
        // For certified signatures, the document and page hashes replace the placeholders from
        // WriteReference. This and the byte range patch happen before head and tail are read, so
        // the signed bytes include them.
        if ((this.signature != null) && this.signature.Certificated && this.MatchesSignatureFlags())
        {
            DocumentHasher hasher = new DocumentHasher();
            byte[] hash = hasher.ComputeDocumentHash(args.Element.__nef2d127de37b942baad06145());
            args.Element.SetPosition((long) this.documentHashPosition);
            args.Element.WriteObject(new PdfString(hash));
            hasher = new DocumentHasher();
            hash = hasher.ComputePageHash(this.signature.Field.Page as PdfNewPage);
            args.Element.SetPosition((long) this.pageHashPosition);
            args.Element.WriteObject(new PdfString(hash));
        }
        // Reads head and tail from the base stream at positions set through the writer.
        Stream stream = writer.GetBaseStream();
        writer.SetPosition(0L);
        stream.Read(head, 0, head.Length);
        writer.SetPosition((long) this.contentsEnd);
        stream.Read(tail, 0, tail.Length);
        byte[][] buffers = new byte[][] { head, tail };
        // dhx on the certificate produces the signature bytes from the two buffers. They pass
        // through EncryptForDocument and are written at contentsStart, inside the reserved region.
        if (this.certificate != null)
        {
            byte[] bytes = this.certificate.dhx(buffers);
            PdfString contents = new PdfString(bytes);
            args.Element.SetPosition((long) this.contentsStart);
            args.Element.WriteBytes(contents.EncryptForDocument(writer.__nef2d127de37b942baad06145()));
        }
        else if (this.dictionary.ContainsName("Contents"))
        {
            PdfString contents = this.dictionary.izy("Contents") as PdfString;
            args.Element.SetPosition((long) this.contentsStart);
            args.Element.WriteBytes(contents.EncryptForDocument(writer.__nef2d127de37b942baad06145()));
        }
        // The time stamp is requested over the same head and tail bytes that were signed.
        byte[] signedData = new byte[head.Length + tail.Length];
        head.CopyTo(signedData, 0);
        tail.CopyTo(signedData, head.Length);
        byte[] timeStamp = this.RequestTimeStamp(signedData);
        if (timeStamp != null)
        {
            string hex = PdfString.BytesToHex(timeStamp);
            PdfStreamWriter output = args.Element;
            // Writing starts one byte before the writer's current position. An
            // InvalidDataException is thrown if the hex text would run past contentsEnd.
            long hexStart = output.__n4e07408562bedb8b60ce05c1() - 1L;
            if (hexStart + hex.Length > this.contentsEnd)
            {
                throw new InvalidDataException("The time stamp reply does not fit into the space reserved for the signature.");
            }
            output.SetPosition(hexStart);
            args.Element.WriteText(hex);
            // Fills the rest of the region with zero bytes written as hex. For example, position
            // 9000 and contentsEnd 9400 give 200 zero bytes, which is 400 characters, reaching
            // 9400 before the closing '>'.
            int padding = (this.contentsEnd - ((int) args.Element.__n4e07408562bedb8b60ce05c1())) / 2;
            args.Element.WriteText(PdfString.BytesToHex(new byte[padding]));
            args.Element.WriteText(">");
        }
        this.document.Security.Enabled = enabled;
    }

    /// <summary>
    /// Writes UTF-8 text straight to the base stream at the given offset and returns the position
    /// plus the character count. For the ASCII digits and spaces used here, that equals the byte
    /// count.
    /// </summary>
    private int WriteAt(PdfStreamWriter writer, string text, int position)
    {
        byte[] buffer = Encoding.UTF8.GetBytes(text);
        writer.SetPosition((long) position);
        Stream stream = writer.GetBaseStream();
        stream.Write(buffer, 0, buffer.Length);
        int num = position + text.Length;
        return num;
    }

    /// <summary>
    /// Builds a one-element array of nested dictionaries from the signature's DocumentPermissions
    /// and stores it under the key exactly as written.
    /// </summary>
    private void AddDocMdpInformation()
    {
        PdfObjectDictionary fieldMdp = new PdfObjectDictionary();
        PdfObjectDictionary reference = new PdfObjectDictionary();
        PdfArray2 references = new PdfArray2();
        int flags = (int) this.signature.DocumentPermissions;
        fieldMdp.izx("DocMDPSignedField", new PdfName("SignedField"));
        fieldMdp.izx("FieldMDP", new PdfNumber(flags));
        fieldMdp.izx("Action", new PdfName("include"));
        reference.izx("V", new PdfName("1.2"));
        reference.izx("P", new PdfName("3"));
        reference.izx("Signing Certificate", fieldMdp);
        references.Add(reference);
        this.dictionary.PutEntry("ADBE_Infomation", references);
    }

    /// <summary>
    /// Returns null when no server is configured, when data is null, or when the reply's content
    /// type is neither of the two accepted values. The request body is built from the SHA-1 hash of
    /// data, and its declared 41 bytes (0x29) match what WriteTimeStampRequest writes for a 20-byte
    /// hash.
    /// </summary>
    private byte[] RequestTimeStamp(byte[] data)
    {
        WebRequest request;
        byte[] buffer2;
        WebResponse response;
        Stream stream;
        if ((this.signature.TimeStampServer != null) && (data != null))
        {
            string str;
            byte[] inArray;
            request = WebRequest.Create(this.signature.TimeStampServer);
            SHA1 algorithm = SHA1.Create();
            request.ContentType = "application/timestamp-query";
            request.Method = "Post";
            inArray = algorithm.ComputeHash(data);
            request.ContentLength = 0x29L;
            stream = request.GetRequestStream();
            this.WriteTimeStampRequest(inArray, stream);
            stream.Close();
            response = request.GetResponse();
            str = response.ContentType;
            if (string.Equals("application/timestamp-reply", str, StringComparison.OrdinalIgnoreCase)
                || string.Equals("application/timestamp-request", str, StringComparison.OrdinalIgnoreCase))
            {
                stream = response.GetResponseStream();
                // The reply must fit in half the reserved region because it is written as hex, two
                // characters per byte. A region of 18002 bytes therefore allows 9001 bytes.
                long limit = (this.contentsEnd - this.contentsStart) / 2;
                long declaredLength = response.ContentLength;
                if (declaredLength > limit)
                {
                    stream.Close();
                    throw new InvalidDataException("The time stamp reply is larger than the space reserved for the signature.");
                }
                MemoryStream reply = new MemoryStream();
                byte[] chunk = new byte[4096];
                // A negative ContentLength means the length is unknown, so reading continues until
                // the stream ends; otherwise each read is capped at the bytes still expected. The
                // size limit is checked again on every chunk, which also covers replies that send
                // more than they declared.
                while ((declaredLength < 0) || (reply.Length < declaredLength))
                {
                    int count = chunk.Length;
                    if ((declaredLength >= 0) && (declaredLength - reply.Length < count))
                    {
                        count = (int) (declaredLength - reply.Length);
                    }
                    int read = stream.Read(chunk, 0, count);
                    if (read <= 0)
                    {
                        break;
                    }
                    if (reply.Length + read > limit)
                    {
                        stream.Close();
                        throw new InvalidDataException("The time stamp reply is larger than the space reserved for the signature.");
                    }
                    reply.Write(chunk, 0, read);
                }
                stream.Close();
                buffer2 = reply.ToArray();
                return buffer2;
            }
        }
        return null;
    }

    /// <summary>
    /// Writes a fixed prefix, the hash and a fixed suffix, and returns the total byte count: 18 +
    /// 20 + 3 = 41 for a 20-byte SHA-1 hash.
    /// </summary>
    private int WriteTimeStampRequest(byte[] hash, Stream stream)
    {
        byte[] buffer = new byte[] { 
            0x30, 0x27, 2, 1, 1, 0x30, 0x1f, 0x30, 7, 6, 5, 0x2b, 14, 3, 2, 0x1a, 
            4, 20
         };
        byte[] buffer2 = new byte[] { 1, 1, 0xff };
        stream.Write(buffer, 0, buffer.Length);
        stream.Write(hash, 0, hash.Length);
        stream.Write(buffer2, 0, buffer2.Length);
        int num = (buffer.Length + hash.Length) + buffer2.Length;
        return num;
    }

    /// <summary>
    /// Runs when the dictionary is written. Entries are added only when a certificate is present.
    /// The placeholders are then written in this order with security disabled, and the prior
    /// security state is passed to SetIsAttached and restored afterwards.
    /// </summary>
    private void OnDictionaryChanging(object sender, PayloadEventArgs args)
    {
        bool enabled = this.document.Security.Enabled;
        this.dictionary.SetIsAttached(enabled);
        if (this.certificate != null)
        {
            this.AddSignatureEntries();
            this.AddOptionalEntries();
        }
        this.document.Security.Enabled = false;
        this.WriteContents(args.Payload);
        this.WriteByteRangePlaceholder(args.Payload);
        if ((this.signature != null) && this.signature.Certificated)
        {
            this.WriteReference(args.Payload);
        }
        this.document.Security.Enabled = enabled;
    }

    /// <summary>
    /// Gives callers of IProvider2 the signature dictionary itself.
    /// </summary>
    IEnabledState IProvider2.Content
    {
        get
        {
            return this.dictionary;
        }
    }
}
