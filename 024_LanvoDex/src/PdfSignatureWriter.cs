/*
 * Signs a PDF in two passes. While the signature dictionary is being written, OnSaving fills its
 * entries and reserves zero-filled room for the signature contents and the byte range, plus the
 * permission objects for certified signatures, recording their stream offsets in the position
 * fields. After the whole document is saved, OnDocumentSaved patches those offsets in place: it
 * writes the byte-range numbers, fills the document and page IDs, reads the bytes before and after
 * the contents gap, signs them and overwrites the placeholder. An optional time stamp fetched over
 * HTTP is then written into the same gap. The shared offsets only hold if OnSaving runs before
 * OnDocumentSaved for the same save.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Security;

internal class PdfSignatureWriter : IAutomaticFieldCollection
{
    private const string SignatureType = "Sig";
    private const string DetachedSubFilter = "adbe.pkcs7.detached";
    private const string DocMdpName = "DocMDP";
    private const string TransformParamsName = "TransformParams";
    private PdfDocumentBase document;
    private PdfSignature signature;
    private PdfCertificate certificate;
    /// <summary>
    /// Offset just after the opening text written by WriteContents, where the placeholder starts;
    /// its value is also the length of the first signed byte run, which begins at 0.
    /// </summary>
    private int contentsStart;
    /// <summary>
    /// Offset where the placeholder ends; the second signed run is everything from here to the end
    /// of the saved file.
    /// </summary>
    private int contentsEnd;
    /// <summary>
    /// Offset of the reserved space that OnDocumentSaved overwrites with the byte-range numbers.
    /// </summary>
    private int byteRangeStart;
    /// <summary>
    /// Offsets of the two 16-byte zero strings written by WritePermissions, later replaced by the
    /// computed document and page IDs.
    /// </summary>
    private int documentIdPosition;
    private int pageIdPosition;
    /// <summary>
    /// The enabled state lives on the signature dictionary itself rather than in a field of this
    /// class.
    /// </summary>
    public bool IsEnabled() => dictionary.GetTracked();
    public void SetEnabled(bool value) => dictionary.SetTracked(value);
    /// <summary>
    /// Signature dictionary that receives every entry added below; OnSaving is attached as its
    /// change callback, and it is the element exposed through IAutomaticFieldCollection.
    /// </summary>
    private PdfDictionary dictionary = new PdfDictionary();

    /// <summary>
    /// Only this constructor subscribes OnDocumentSaved, so only signers built with a certificate
    /// patch and sign the file after it is saved.
    /// </summary>
    internal PdfSignatureWriter(PdfDocumentBase document, PdfSignature signature, PdfCertificate certificate)
    {
      if (document == null)
        throw new ArgumentNullException(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 15));
      if (signature == null)
        throw new ArgumentNullException(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 15));
      if (certificate == null)
        throw new ArgumentNullException(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 15));
      this.document = document;
      this.signature = signature;
      this.certificate = certificate;
      document.DocumentSaved += new PdfDocumentBase.DocumentSavedHandler(this.OnDocumentSaved);
      this.dictionary.AddChanged(new DocumentEventHandler(this.OnSaving));
    }

    /// <summary>
    /// With no certificate, no after-save handler is attached, and OnSaving skips the signature
    /// entries and sizes the contents placeholder from a value already in the dictionary.
    /// </summary>
    internal PdfSignatureWriter(PdfDocumentBase document, PdfSignature signature)
    {
      if (document == null)
        throw new ArgumentNullException(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 11));
      if (signature == null)
        throw new ArgumentNullException(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 11));
      this.document = document;
      this.signature = signature;
      this.dictionary.AddChanged(new DocumentEventHandler(this.OnSaving));
    }

    /// <summary>
    /// Certified signatures get the reference entry first, and the other entries follow. AddName
    /// reads the certificate, so OnSaving calls this only when one is present.
    /// </summary>
    private void AddSignatureEntries()
    {
      if (this.signature.Certificated)
        this.AddReference();
      this.AddType();
      this.AddName();
      this.AddDate();
      this.AddFilter();
      this.AddSubFilter();
    }

    /// <summary>
    /// Each helper returns without touching the dictionary when its signature property is null.
    /// </summary>
    private void AddOptionalEntries()
    {
      this.AddReason();
      this.AddLocation();
      this.AddContactInfo();
    }

    private void AddLocation()
    {
      if (this.signature.LocationInfo == null)
        return;
      this.dictionary.SetOrRemove(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 7), new PdfString(this.signature.LocationInfo));
    }

    private void AddContactInfo()
    {
      if (this.signature.ContactInfo == null)
        return;
      this.dictionary.SetOrRemove(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 1), new PdfString(this.signature.ContactInfo));
    }

    private void AddType() => this.dictionary.SetName(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 3), PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 3));

    /// <summary>
    /// The name entry comes from the certificate issuer's distinguished name.
    /// </summary>
    private void AddName() => this.dictionary.SetOrRemove(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 14), new PdfString(this.certificate.IssuerName.Name));

    private void AddDate()
    {
      // Uses the signature's Date unless it equals DateTime.MinValue, which counts as unset and is
      // replaced by the current local time; both cases go through the same format string.
      string str = this.signature == null ? string.Format(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 3), DateTime.Now) : (!(this.signature.Date != DateTime.MinValue) ? string.Format(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 3), DateTime.Now) : string.Format(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 3), this.signature.Date));
      this.dictionary.SetOrRemove(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 3), new PdfString(str));
    }

    private void AddReason()
    {
      if (this.signature.Reason == null)
        return;
      this.dictionary.SetOrRemove(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 2), new PdfString(this.signature.Reason));
    }

    private void AddFilter() => this.dictionary.SetName(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 6), PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 6));

    private void AddSubFilter() => this.dictionary.SetName(PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 19), PdfNamedAction.DecodeString("\x0004\0\0\0\b\0\0", 19));

    /// <summary>
    /// Records contentsStart after the opening text, writes the zero placeholder, then records
    /// contentsEnd, so the gap between the two offsets is exactly the placeholder length.
    /// </summary>
    private void WriteContents(IPdfStream stream)
    {
      stream.WriteString(PdfNamedAction.DecodeString("\x06\0\0\0\0\0\0", 16));
      this.contentsStart = (int) stream.Position();
      if (this.certificate != null)
      {
        // Two bytes per signature byte plus two: a signature size of 4096 gives 8194, and a
        // time-stamp server adds 10000 for 18194 bytes.
        uint size = this.certificate.GetSignatureSize() * 2U + 2U;
        int reserve = 0;
        if (this.signature.TimeStampServer != null)
          reserve += 10000;
        byte[] placeholder = new byte[(long) size + reserve];
        stream.WriteBytes(placeholder);
      }
      else if (this.dictionary.HasKey(new PdfName(PdfNamedAction.DecodeString("\x06\0\0\0\0\0\0", 16))))
      {
        PdfString existing = this.dictionary.GetValue(new PdfName(PdfNamedAction.DecodeString("\x06\0\0\0\0\0\0", 16))) as PdfString;
        // Without a certificate the existing contents value is sized by the same rule: 100 cached
        // bytes reserve 202.
        uint size = (uint) (existing.GetCachedBytes().Length * 2 + 2);
        byte[] placeholder = new byte[size];
        stream.WriteBytes(placeholder);
      }
      this.contentsEnd = (int) stream.Position();
      stream.WriteString(PdfNamedAction.DecodeString("\x06\0\0\0\0\0\0", 16));
    }

    private void WriteByteRange(IPdfStream stream)
    {
      stream.WriteString(PdfNamedAction.DecodeString("\x04\0\0\0\0\0\0", 5));
      // OnDocumentSaved later writes the byte-range numbers from this offset over the 32 repeated
      // pieces, so the numbers must fit in the space reserved here.
      this.byteRangeStart = (int) stream.Position();
      for (int i = 0; i < 32; ++i)
        stream.WriteString(PdfNamedAction.DecodeString("\x04\0\0\0\0\0\0", 5));
      stream.WriteString(PdfNamedAction.DecodeString("\x04\0\0\0\0\0\0", 5));
    }

    /// <summary>
    /// Follows two lookups from the catalog, unwrapping references, and reports whether the
    /// dictionary found there is this signer's own dictionary, compared with Equals.
    /// </summary>
    private bool IsDocMdpSignature()
    {
      PdfDictionary permissions = PdfCrossTable.UnwrapReference(this.document.Catalog.GetItem(PdfNamedAction.DecodeString("\x04\0\0\0\0\0\0", 5))) as PdfDictionary;
      IStatusHolder docMdp = PdfCrossTable.UnwrapReference(permissions.GetItem(PdfNamedAction.DecodeString("\x04\0\0\0\0\0\0", 5)));
      IStatusHolder self = this.dictionary;
      return self.Equals(docMdp);
    }

    /// <summary>
    /// Writes the permission objects straight into the stream rather than through the dictionary,
    /// leaving two 16-byte zero strings whose offsets are kept for OnDocumentSaved.
    /// </summary>
    private void WritePermissions(IPdfStream stream)
    {
      if (!this.IsDocMdpSignature())
        return;
      PdfDictionary catalog = stream.Document().Catalog;
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
      PdfDictionary transformParams = new PdfDictionary();
      // The permission level is written as the integer value of the enum.
      int permissions = (int) this.signature.DocumentPermissions;
      transformParams.SetItem(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9), new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      transformParams.SetItem(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9), new NumericPrimitive(permissions));
      transformParams.SetItem(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9), new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(transformParams);
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      // The position is taken before the placeholder string is written, so the later Seek lands on
      // its first byte.
      int position = (int) stream.Position();
      this.documentIdPosition = position;
      stream.WriteObject(new PdfString(new byte[16]));
      PdfArray range = new PdfArray();
      range.Add(new NumericPrimitive(position));
      // 34 is a 16-byte string at two characters per byte plus two, the same sizing rule
      // WriteContents uses.
      range.Add(new NumericPrimitive(34));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(range);
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      PdfReference catalogReference = new PdfReference(catalog);
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
      stream.WriteObject(catalogReference);
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      PdfDictionary fieldParams = new PdfDictionary();
      fieldParams.SetItem(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9), new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      PdfArray fields = new PdfArray();
      // Only this signature's own field name goes into the array.
      fields.Add(new PdfString(this.signature.Field.Name));
      fieldParams.SetItem(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9), fields);
      fieldParams.SetItem(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9), new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      fieldParams.SetItem(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9), new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(fieldParams);
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      // Same placeholder scheme, this time for the page ID.
      position = (int) stream.Position();
      this.pageIdPosition = position;
      stream.WriteObject(new PdfString(new byte[16]));
      range = new PdfArray();
      range.Add(new NumericPrimitive(position));
      range.Add(new NumericPrimitive(34));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(range);
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteObject(new PdfName(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9)));
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
      stream.WriteObject(new PdfReference(catalog));
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
      stream.WriteString(PdfNamedAction.DecodeString("\t\0\0\0\0\0", 9));
    }

    /// <summary>
    /// Runs after the full file is written and relies on the offsets OnSaving recorded during the
    /// same save.
    /// </summary>
    private void OnDocumentSaved(object sender, PdfTrailer args)
    {
      if (sender == null)
        throw new ArgumentNullException(PdfNamedAction.DecodeString("\x041\0\0\0\0\0", 2));
      if (args == null)
        throw new ArgumentNullException(PdfNamedAction.DecodeString("\x041\0\0\0\0\0", 2));
      // The security flag is saved, turned off for the patching below, and restored at the end.
      bool enabled = this.document.Security.Enabled;
      this.document.Security.Enabled = false;
      PdfWriter writer = args.GetWriter();
      byte[] buffer1 = new byte[this.contentsStart];
      // The first run covers 0 to contentsStart, and the second runs from contentsEnd to the end
      // of the file. For a 50000-byte file with contentsStart 1200 and contentsEnd 19394, the runs
      // are 1200 and 30606 bytes long.
      int num = (int) args.GetWriter().Length() - this.contentsEnd;
      byte[] buffer2 = new byte[num];
      string s = PdfNamedAction.DecodeString("\x041\0\0\0\0\0", 2);
      string str1 = this.contentsStart.ToString() + PdfNamedAction.DecodeString("\x041\0\0\0\0\0", 2);
      string str2 = this.contentsEnd.ToString() + PdfNamedAction.DecodeString("\x041\0\0\0\0\0", 2);
      string str3 = num.ToString();
      // Writes the four byte-range pieces back to back from byteRangeStart, each starting where
      // WriteAt says the previous one ended.
      int pos = this.WriteAt(writer, s, this.byteRangeStart);
      pos = this.WriteAt(writer, str1, pos);
      pos = this.WriteAt(writer, str2, pos);
      this.WriteAt(args.GetWriter(), str3, pos);
      // The IDs are patched before the runs are read because WritePermissions wrote them after
      // contentsEnd, so they fall inside the second signed run. The byte range also lies there.
      if (this.signature != null && this.signature.Certificated && this.IsDocMdpSignature())
      {
        PdfIdCalculator calculator = new PdfIdCalculator();
        byte[] id = calculator.ComputeDocumentId(args.GetWriter().Document());
        args.GetWriter().Seek((long) this.documentIdPosition);
        args.GetWriter().Write(new PdfString(id));
        calculator = new PdfIdCalculator();
        id = calculator.ComputePageId(this.signature.Field.Page as PdfNewPage);
        args.GetWriter().Seek((long) this.pageIdPosition);
        args.GetWriter().Write(new PdfString(id));
      }
      // Both runs are read through the base stream after seeking, so everything except the
      // placeholder gap is signed.
      Stream stream = writer.BaseStream();
      writer.Seek(0L);
      stream.Read(buffer1, 0, buffer1.Length);
      writer.Seek((long) this.contentsEnd);
      stream.Read(buffer2, 0, buffer2.Length);
      byte[][] ranges = new byte[2][]
      {
        buffer1,
        buffer2
      };
      if (this.certificate != null)
      {
        // The certificate signs the two runs, and the serialized result overwrites the placeholder
        // starting at contentsStart.
        byte[] data = this.certificate.Sign(ranges);
        PdfString contents = new PdfString(data);
        args.GetWriter().Seek((long) this.contentsStart);
        args.GetWriter().Write(contents.SerializeFor(writer.Document()));
      }
      else if (this.dictionary.HasName(PdfNamedAction.DecodeString("\x041\0\0\0\0\0", 2)))
      {
        PdfString existing = this.dictionary.GetItem(PdfNamedAction.DecodeString("\x041\0\0\0\0\0", 2)) as PdfString;
        args.GetWriter().Seek((long) this.contentsStart);
        args.GetWriter().Write(existing.SerializeFor(writer.Document()));
      }
      // The time stamp covers the same two runs joined into one array, for example 1200 + 30606 =
      // 31806 bytes.
      byte[] signedContent = new byte[buffer1.Length + buffer2.Length];
      buffer1.CopyTo(signedContent, 0);
      buffer2.CopyTo(signedContent, buffer1.Length);
      byte[] timeStamp = this.RequestTimeStamp(signedContent);
      if (timeStamp != null)
      {
        string hex = PdfString.BytesToHex(timeStamp);
        PdfWriter current = args.GetWriter();
        // Starts one byte before the writer's position after the signature write. It only writes
        // when the hex text fits between contentsStart and contentsEnd; otherwise the time stamp
        // is dropped.
        long start = current.Position() - 1L;
        if (start >= (long) this.contentsStart && start + (long) hex.Length <= (long) this.contentsEnd)
        {
          current.Seek(start);
          args.GetWriter().Write(hex);
          // Pads the rest of the gap with zero hex: 100 free positions give 50 zero bytes, written
          // as 100 characters.
          int count = (this.contentsEnd - (int) args.GetWriter().Position()) / 2;
          args.GetWriter().Write(PdfString.BytesToHex(new byte[count]));
          args.GetWriter().Write(PdfNamedAction.DecodeString("\x041\0\0\0\0\0", 2));
        }
      }
      this.document.Security.Enabled = enabled;
    }

    /// <summary>
    /// Writes the UTF-8 bytes of text at position through the base stream and returns position plus
    /// the string's character count. The caller uses that as the next offset, and for ASCII text it
    /// equals the byte count.
    /// </summary>
    private int WriteAt(PdfWriter writer, string text, int position)
    {
      byte[] bytes = Encoding.UTF8.GetBytes(text);
      writer.Seek((long) position);
      Stream stream = writer.BaseStream();
      stream.Write(bytes, 0, bytes.Length);
      int num = position + text.Length;
      return num;
    }

    /// <summary>
    /// Builds a one-element array holding a reference dictionary that nests the transform
    /// parameters, including the DocumentPermissions integer, and stores the array on the signature
    /// dictionary.
    /// </summary>
    private void AddReference()
    {
      PdfDictionary transformParams = new PdfDictionary();
      PdfDictionary reference = new PdfDictionary();
      PdfArray references = new PdfArray();
      int num = (int) this.signature.DocumentPermissions;
      transformParams.SetItem(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7), new PdfName(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7)));
      transformParams.SetItem(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7), new NumericPrimitive(num));
      transformParams.SetItem(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7), new PdfName(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7)));
      reference.SetItem(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7), new PdfName(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7)));
      reference.SetItem(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7), new PdfName(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7)));
      reference.SetItem(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7), transformParams);
      references.Add(reference);
      this.dictionary.SetOrRemove(PdfNamedAction.DecodeString("\a\0\0\0\0\0", 7), references);
    }

    /// <summary>
    /// Returns null when no server is set, data is null, the response type matches neither accepted
    /// value, or the reply exceeds the contents capacity; otherwise it returns the raw response
    /// bytes.
    /// </summary>
    private byte[] RequestTimeStamp(byte[] data)
    {
      if (this.signature.TimeStampServer == null)
        return null;
      if (data == null)
        return null;
      WebRequest request = WebRequest.Create(this.signature.TimeStampServer);
      SHA1 shA1 = SHA1.Create();
      request.ContentType = PdfNamedAction.DecodeString("\x0011\0\0\0\0", 17);
      request.Method = PdfNamedAction.DecodeString("\x0011\0\0\0\0", 17);
      // SHA-1 yields 20 bytes, so the body is 18 + 20 + 3 = 41 bytes, matching ContentLength.
      byte[] hash = shA1.ComputeHash(data);
      request.ContentLength = 41L;
      Stream requestStream = request.GetRequestStream();
      this.WriteTimeStampRequest(hash, requestStream);
      requestStream.Close();
      WebResponse response = request.GetResponse();
      string contentType = response.ContentType.ToUpper();
      if (!(contentType == PdfNamedAction.DecodeString("\x0011\0\0\0\0", 17)) && !(contentType == PdfNamedAction.DecodeString("\x0011\0\0\0\0", 17)))
        return null;
      // Capacity is half the gap because each byte takes two characters: an 18194-byte gap allows
      // 9097 bytes.
      int capacity = (this.contentsEnd - this.contentsStart) / 2;
      long contentLength = response.ContentLength;
      // A declared length over capacity is rejected before reading. The loop below also checks as
      // data arrives, which covers replies whose length is unknown (-1).
      if (contentLength > (long) capacity)
      {
        response.Close();
        return null;
      }
      Stream responseStream = response.GetResponseStream();
      MemoryStream received = new MemoryStream();
      byte[] chunk = new byte[4096];
      int read;
      while ((read = responseStream.Read(chunk, 0, chunk.Length)) > 0)
      {
        if (received.Length + read > (long) capacity)
        {
          responseStream.Close();
          return null;
        }
        received.Write(chunk, 0, read);
      }
      responseStream.Close();
      return received.ToArray();
    }

    /// <summary>
    /// Writes the fixed 18-byte prefix, then the hash, then the 3-byte suffix, and returns the
    /// total count written.
    /// </summary>
    private int WriteTimeStampRequest(byte[] hash, Stream output)
    {
      byte[] buffer1 = new byte[18]
      {
        (byte) 48,
        (byte) 39,
        (byte) 2,
        (byte) 1,
        (byte) 1,
        (byte) 48,
        (byte) 31,
        (byte) 48,
        (byte) 7,
        (byte) 6,
        (byte) 5,
        (byte) 43,
        (byte) 14,
        (byte) 3,
        (byte) 2,
        (byte) 26,
        (byte) 4,
        (byte) 20
      };
      byte[] buffer2 = new byte[3]
      {
        (byte) 1,
        (byte) 1,
        byte.MaxValue
      };
      output.Write(buffer1, 0, buffer1.Length);
      output.Write(hash, 0, hash.Length);
      output.Write(buffer2, 0, buffer2.Length);
      int length = buffer1.Length + hash.Length + buffer2.Length;
      return length;
    }

    /// <summary>
    /// Runs when the signature dictionary is written. It copies the security flag into the
    /// dictionary's auto-save setting and adds the entries only when a certificate exists. It then
    /// writes the contents placeholder, the byte range and, for certified signatures, the
    /// permission objects in that order, so contentsEnd &lt; byteRangeStart &lt; the ID offsets.
    /// </summary>
    private void OnSaving(object sender, DocumentEventArgs args)
    {
      bool enabled = this.document.Security.Enabled;
      this.dictionary.SetAutoSave(enabled);
      if (this.certificate != null)
      {
        this.AddSignatureEntries();
        this.AddOptionalEntries();
      }
      // Security stays off while the placeholders and permission objects are written, then returns
      // to its earlier value.
      this.document.Security.Enabled = false;
      this.WriteContents(args.Document());
      this.WriteByteRange(args.Document());
      if (this.signature != null && this.signature.Certificated)
        this.WritePermissions(args.Document());
      this.document.Security.Enabled = enabled;
    }

    /// <summary>
    /// Exposes the signature dictionary as the collection's element.
    /// </summary>
    IStatusHolder IAutomaticFieldCollection.Element => this.dictionary;
}
