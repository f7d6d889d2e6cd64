internal partial class PdfFileDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
   /// <summary>
   /// Plain flag kept in phm. During loading, CheckModification sets it to true when the catalog
   /// entry it inspects carries the keys it looks for. Otherwise it holds whatever callers assign.
   /// </summary>
   internal bool Modified
   {
      get
      {
         return phm;
      }
      set
      {
         phm = value;
      }
   }

   /// <summary>
   /// The getter returns phj. Each assignment instead appends the value to phk and raises phl, so
   /// the values build up in order: three assignments give phk entries 0, 1 and 2, which
   /// WritePageNumbers later reads by index.
   /// </summary>
   public override LanvoDex.PdfPageNumber PageNumber
   {
      get
      {
         return phj;
      }
      set
      {
         // The collection is created on the first assignment only, so earlier entries survive
         // later assignments.
         if (phk == null)
         {
            phk = new LanvoDex.PdfPageNumberCollection();
         }
         // phl is what PrepareSave checks to decide whether WritePageNumbers runs during a save.
         phl = true;
         phk.Add(value);
      }
   }

   /// <summary>
   /// Kept in phi and assigned by the password constructors after loading has finished. The
   /// password that loading itself uses is pgw, which LoadDocument hands to Security.doo by ref.
   /// </summary>
   internal string Password
   {
      get
      {
         return phi;
      }
      set
      {
         phi = value;
      }
   }

   /// <summary>
   /// Built once and cached in phh. If the catalog yields an attachments dictionary, a collection
   /// is wrapped around it and registered with the catalog through apdc. Otherwise
   /// CreateAttachments builds an empty one. Later reads return the cached phh without touching the
   /// catalog again.
   /// </summary>
   public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
   {
      get
      {
         PdfDictionary attachmentsDictionary = null;
         if (phh == null)
         {
            attachmentsDictionary = GetAttachmentsDictionary();
            if (attachmentsDictionary != null)
            {
               phh = new LanvoDex.Attachments.PdfAttachmentCollection(attachmentsDictionary, CrossTable);
               Catalog.apdc(phh);
            }
            else
            {
               phh = CreateAttachments();
            }
         }
         return phh;
      }
   }

   public override LanvoDex.Graphics.PdfColorSpace ColorSpace
   {
      get
      {
         // Only GrayScale, CMYK and RGB are returned as stored; any other value in phg reads back
         // as RGB.
         if (phg == LanvoDex.Graphics.PdfColorSpace.GrayScale)
         {
            return phg;
         }
         if (phg == LanvoDex.Graphics.PdfColorSpace.CMYK || phg == LanvoDex.Graphics.PdfColorSpace.RGB)
         {
            return phg;
         }
         return LanvoDex.Graphics.PdfColorSpace.RGB;
      }
      set
      {
         // The same rule applies on write: anything other than GrayScale, RGB or CMYK is stored as
         // RGB, so the getter's fallback only matters if phg is set elsewhere.
         phg = ((value == LanvoDex.Graphics.PdfColorSpace.GrayScale || value == LanvoDex.Graphics.PdfColorSpace.RGB || value == LanvoDex.Graphics.PdfColorSpace.CMYK) ? value : LanvoDex.Graphics.PdfColorSpace.RGB);
      }
   }

   /// <summary>
   /// Plain flag in phq. The Form getter consults it to decide whether a missing form dictionary
   /// should be created from scratch.
   /// </summary>
   public bool Incremental
   {
      get
      {
         return phq;
      }
      set
      {
         phq = value;
      }
   }

   public override LanvoDex.Fields.PdfForm Form
   {
      get
      {
         // Resolved once and cached in pgz. First GetPagesRoot is asked for an existing form
         // dictionary. If there is none and Incremental is set, a new widget is created, a
         // reference to it is stored in the catalog through jwa, and it is registered with apdc.
         // If pgz is still null, the pages are scanned for field annotations. Any later read
         // returns the cached value straight away.
         if (pgz == null)
         {
            PdfDictionary formDictionary = GetPagesRoot();
            if (formDictionary != null)
            {
               pgz = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
               Catalog.apdc(pgz);
            }
            else if (Incremental)
            {
               pgz = new LanvoDex.Widget.PdfFormWidget(CrossTable);
               Catalog.jwa(LanvoDex.Actions.PdfNamedAction.btd1340cd98894c15ac2d193e, (IPdfPrimitive)new PdfReferenceHolder((PdfElementWrapper)pgz));
               Catalog.apdc(pgz);
            }
            // pha limits the page scan to one run per document. Without it, every Form read on a
            // document with no form would rescan all pages and still return null.
            if (pgz == null && !pha)
            {
               pha = true;
               CollectFormFields();
            }
            // Only a widget built over an existing dictionary gets a value from that dictionary.
            // The entry must be present and be a PdfBooleanObject for its value to reach azn;
            // otherwise azn receives false.
            if (formDictionary != null && pgz != null)
            {
               if (formDictionary.jwd(LanvoDex.Actions.PdfNamedAction.b("", 2)) && formDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfBooleanObject)
               {
                  pgz.azn((formDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfBooleanObject).abky());
               }
               else
               {
                  pgz.azn(false);
               }
            }
         }
         return pgz;
      }
   }

   /// <summary>
   /// Walks the TerminalAnnotation dictionaries of every page that is a PdfPageWidget and asks a
   /// scratch widget's FieldsWidget.ayby to turn each one into a field. For each non-null result,
   /// pgz is created on demand and registered with the catalog, then it receives both the
   /// annotation dictionary and the field. Pages of other types are skipped.
   /// </summary>
   private void CollectFormFields()
   {
      LanvoDex.Widget.PdfFormWidget formWidget = new LanvoDex.Widget.PdfFormWidget(CrossTable);
      LanvoDex.Fields.PdfField field = null;
      // When the static PdfPageBase.cxz flag is set, no scan happens and pgz stays null.
      if (!LanvoDex.PdfPageBase.cxz)
      {
         for (int i = 0; i < Pages.Count; i++)
         {
            if (Pages[i] is LanvoDex.PdfPageWidget)
            {
               LanvoDex.PdfPageWidget page = Pages[i] as LanvoDex.PdfPageWidget;
               foreach (PdfDictionary annotation in page.TerminalAnnotation)
               {
                  // The scratch formWidget serves only as a converter. Nothing is kept in its own
                  // collections; results go into pgz.
                  field = formWidget.FieldsWidget.ayby(annotation);
                  if (field != null)
                  {
                     if (pgz == null)
                     {
                        pgz = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                        Catalog.apdc(pgz);
                     }
                     pgz.TerminalFields.Add(annotation);
                     pgz.FieldsWidget.ayby(field);
                  }
               }
            }
         }
      }
   }

   public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
   {
      get
      {
         // When the catalog has the outline entry and nothing is cached, the entry is resolved
         // through PdfTrailerContext.ahpk, wrapped in a collection with the cross table, and avqu
         // is called on it before it is cached in phb.
         if (Catalog.jwd(LanvoDex.Actions.PdfNamedAction.btccbd56aa1a5cbb43d34e6df3) && phb == null)
         {
            PdfDictionary outlinesDictionary = (PdfTrailerContext.ahpk(Catalog.jvs(LanvoDex.Actions.PdfNamedAction.btccbd56aa1a5cbb43d34e6df3)) as PdfDictionary);
            phb = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlinesDictionary, CrossTable);
            phb.avqu();
         }
         if (phb == null)
         {
            // CreateBookmarks assigns phb, so after this first fallback, later reads return that
            // same new collection instead of creating another.
            return CreateBookmarks();
         }
         return phb;
      }
   }

   internal PdfDocumentState State
   {
      get
      {
         // Created on first access and then reused, so every caller shares one PdfDocumentState
         // bound to this document.
         if (phr == null)
         {
            phr = new PdfDocumentState(this);
         }
         return phr;
      }
   }

   public override LanvoDex.PdfConformanceLevel ConformanceLevel
   {
      get
      {
         PdfArray array = null;
         PdfDictionary intentDictionary = null;
         PdfNameObject id = null;
         IndicText name = null;
         string key;
         string value;
         bool isConformanceLevelFound;
         System.Xml.XmlElement xmpRoot;
         // Any value other than None is treated as final, including a value assigned through the
         // setter. A None result is never cached, so each read on a document with no match repeats
         // the whole scan.
         if (pho != LanvoDex.PdfConformanceLevel.None)
         {
            return pho;
         }
         // Each entry of the catalog array may be a dictionary or a PdfReferenceHolder resolved
         // with aloc. Entries that resolve to neither are skipped, and the first match ends the
         // loop.
         array = Catalog.jvs(LanvoDex.Actions.PdfNamedAction.btc04c801dbb1214e1120c707d) as PdfArray;
         if (array != null)
         {
            for (int i = 0; i < array.apcn(); i++)
            {
               intentDictionary = array.apcm(i) as PdfDictionary;
               if (intentDictionary == null && array.apcm(i) is PdfReferenceHolder)
               {
                  intentDictionary = (array.apcm(i) as PdfReferenceHolder).aloc() as PdfDictionary;
               }
               if (intentDictionary == null)
               {
                  continue;
               }
               id = intentDictionary.jvs(LanvoDex.Actions.PdfNamedAction.bt8dcfccd38c951071b760e3c3) as PdfNameObject;
               // The first identifier test gives Pdf_A1B. The second also needs the document
               // information dictionary to hold a text entry equal to the same constant, and then
               // gives Pdf_X1A2001.
               if (id.adsm() == LanvoDex.Actions.PdfNamedAction.b("", 7))
               {
                  pho = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                  break;
               }
               if (id.adsm() == LanvoDex.Actions.PdfNamedAction.bte3fcfcd835a470e37fb88c25 &&
                   DocumentInformation.Dictionary.jwd(LanvoDex.Actions.PdfNamedAction.com4205e20c3def47c6371de19))
               {
                  name = DocumentInformation.Dictionary.jvs(LanvoDex.Actions.PdfNamedAction.com4205e20c3def47c6371de19) as IndicText;
                  if (name.mdq() == LanvoDex.Actions.PdfNamedAction.bte3fcfcd835a470e37fb88c25)
                  {
                     pho = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                     break;
                  }
               }
            }
         }
         // When the array is present, its result is returned as it stands (None or Pdf_X1A2001). A
         // Pdf_A1B found there still falls through to the XMP check. Without the array, XMP is the
         // only source.
         if (array != null && pho != LanvoDex.PdfConformanceLevel.Pdf_A1B)
         {
            return pho;
         }
         // Both names come from the same constant, so one name is used for the attribute lookups
         // and also for the child-element lookups below.
         key = LanvoDex.Actions.PdfNamedAction.bt04b083eed9df29a7661a97fb;
         value = LanvoDex.Actions.PdfNamedAction.bt04b083eed9df29a7661a97fb;
         xmpRoot = DocumentInformation.XmpMetadata.Xmpmeta;
         isConformanceLevelFound = false;
         // Scans two levels of the XMP tree: each child of the root, then each of its children.
         // The first item that passes any of the three tests ends both loops through
         // isConformanceLevelFound.
         foreach (System.Xml.XmlNode elementsNode in xmpRoot.ChildNodes)
         {
            foreach (System.Xml.XmlNode item in elementsNode.ChildNodes)
            {
               System.Xml.XmlAttribute attribute = item.Attributes[key];
               System.Xml.XmlAttribute valueAtt = item.Attributes[value];
               if (attribute != null &&
                   valueAtt != null &&
                   attribute.Value == LanvoDex.Actions.PdfNamedAction.bt04b083eed9df29a7661a97fb &&
                   valueAtt.Value == LanvoDex.Actions.PdfNamedAction.bt04b083eed9df29a7661a97fb)
               {
                  pho = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                  isConformanceLevelFound = true;
                  break;
               }
               // The child-element tests run only for items whose inner XML contains the marker
               // constant. Items without it are passed over after the attribute test.
               if (!item.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.btb037a0401ab030273638814d))
               {
                  continue;
               }
               if (item[key] != null &&
                   item[key].InnerText == LanvoDex.Actions.PdfNamedAction.bt963661de23f532a4c429b847 &&
                   item[value] != null &&
                   item[value].InnerText == LanvoDex.Actions.PdfNamedAction.btbca1aedae0f9f416992b73f3)
               {
                  pho = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                  isConformanceLevelFound = true;
                  break;
               }
               if (item[key] != null &&
                   item[key].InnerText == LanvoDex.Actions.PdfNamedAction.bt9497d399ce2d43472e8e55a6 &&
                   item[value] != null &&
                   item[value].InnerText == LanvoDex.Actions.PdfNamedAction.bt948b9c585fe26e46011da63d)
               {
                  pho = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                  isConformanceLevelFound = true;
                  break;
               }
            }
            if (isConformanceLevelFound)
            {
               break;
            }
         }
         // With no XMP match, pho is reset to None even if the array had set Pdf_A1B, so a
         // document claiming Pdf_A1B must match in both places.
         if (!isConformanceLevelFound)
         {
            pho = LanvoDex.PdfConformanceLevel.None;
         }
         return pho;
      }
      set
      {
         // Assigning None makes the next read recompute from the file. Any other value is returned
         // as it stands from then on.
         pho = value;
      }
   }

   /// <summary>
   /// OpenStream opens the file, and the chained constructor copies its bytes into memory and
   /// disposes the file stream. phc then marks pgx as owned, so ReleaseResources closes it. phn
   /// keeps the path for SaveToFile.
   /// </summary>
   public PdfFileDocument(string fileName) : this(OpenStream(fileName), true)
   {
      phc = true;
      phn = fileName;
   }

   /// <summary>
   /// Chains to the public stream-and-password constructor, which throws when the password is null.
   /// phc and phn are set only after loading succeeds.
   /// </summary>
   public PdfFileDocument(string fileName, string password) : this(OpenStream(fileName), password)
   {
      phc = true;
      Password = password;
      phn = fileName;
   }

   /// <summary>
   /// The array is wrapped in a MemoryStream, copied by TrimTrailingZeros and disposed; pgx ends up
   /// as the trimmed copy.
   /// </summary>
   public PdfFileDocument(byte[] data) : this(OpenStream(data), true)
   {
      phc = true;
   }

   /// <summary>
   /// Chains to the public stream-and-password constructor, so a null password throws before
   /// anything loads.
   /// </summary>
   public PdfFileDocument(byte[] data, string password) : this(OpenStream(data), password)
   {
      Password = password;
      phc = true;
   }

   internal PdfFileDocument(System.IO.Stream stream, bool disposeStream)
   {
      // phf is set up before validation, so a later release always has it to close, even if this
      // constructor throws.
      phf = new System.IO.MemoryStream();
      if (stream == null)
      {
         throw (new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.btb03f4f48cf26af64609b931f));
      }
      // TrimTrailingZeros returns a separate MemoryStream, which is why the caller's stream can be
      // disposed here, before loading, without affecting pgx.
      System.IO.Stream content = TrimTrailingZeros(stream);
      if (disposeStream)
      {
         stream.Dispose();
      }
      LoadDocument(content);
   }

   internal PdfFileDocument(System.IO.Stream stream, string password, bool disposeStream)
   {
      phf = new System.IO.MemoryStream();
      if (stream == null)
      {
         throw (new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.bt52ecacbae443a63e35c90985));
      }
      System.IO.Stream content = TrimTrailingZeros(stream);
      if (disposeStream)
      {
         stream.Dispose();
      }
      // pgw must be set before LoadDocument, because Security.doo reads it during loading.
      pgw = password;
      LoadDocument(content);
   }

   /// <summary>
   /// The caller's stream is never disposed here; only the internal copy becomes pgx. phc is set
   /// after LoadDocument, so it stays false if loading throws.
   /// </summary>
   public PdfFileDocument(System.IO.Stream stream)
   {
      phf = new System.IO.MemoryStream();
      if (stream == null)
      {
         throw (new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.com4396d4e487b7e580a767ffa6));
      }
      System.IO.Stream content = TrimTrailingZeros(stream);
      LoadDocument(content);
      phc = true;
   }

   /// <summary>
   /// Both arguments are required. phc is not set on this path, so ReleaseResources leaves pgx open
   /// unless a chaining constructor sets phc afterwards, as the file-name and byte-array password
   /// constructors do.
   /// </summary>
   public PdfFileDocument(System.IO.Stream stream, string password)
   {
      phf = new System.IO.MemoryStream();
      if (stream == null)
      {
         throw (new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.btefebbb4692b04c478f862b5));
      }
      if (password == null)
      {
         throw (new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.btefebbb4692b04c478f862b5));
      }
      pgw = password;
      System.IO.Stream content = TrimTrailingZeros(stream);
      LoadDocument(content);
   }

   /// <summary>
   /// Runs with disposing false, so page renderers are not touched; only pgx (when owned) and phf
   /// are closed.
   /// </summary>
   ~PdfFileDocument()
   {
      ReleaseResources(false);
   }

   /// <summary>
   /// A null name throws ArgumentNullException, and a path that does not exist throws
   /// ArgumentException. Read-only files go straight to OpenRead. Others are first opened for
   /// reading with FileShare.Read, falling back to OpenRead if that raises an IOException.
   /// </summary>
   private static System.IO.Stream OpenStream(string fileName)
   {
      if (fileName == null)
      {
         throw (new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.btf8c3fb0ccdac22a49a1ad3dc));
      }
      if (System.IO.File.Exists(fileName))
      {
         System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
         // The AND is non-zero only when the ReadOnly attribute bit is set, which is exactly when
         // isReadOnly is true.
         bool isReadOnly = !((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) == 0);
         if (isReadOnly)
         {
            return fileInfo.OpenRead();
         }
         try
         {
            return fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
         }
         catch (System.IO.IOException)
         {
            return fileInfo.OpenRead();
         }
      }
      throw (new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.bt041eb19197a073f88d09b5b8, LanvoDex.Actions.PdfNamedAction.bt041eb19197a073f88d09b5b8));
   }

   private static System.IO.Stream OpenStream(byte[] data)
   {
      if (data == null)
      {
         throw (new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.btb03f4f48cf26af64609b931f));
      }
      // MemoryStream over the caller's array. The constructor then copies the bytes in
      // TrimTrailingZeros, so later changes to data do not reach the document.
      return new System.IO.MemoryStream(data);
   }

   public void SaveToFile()
   {
      PdfWriter saveWriter = null;
      // pgx is the expandable MemoryStream made by TrimTrailingZeros, so CanWrite normally holds.
      // The exception guards any other stream placed in pgx.
      pgx.Position = 0L;
      if (!pgx.CanWrite)
      {
         throw (new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.bt548eb187d6de8b23abe57b03));
      }
      saveWriter = new PdfWriter(pgx);
      try
      {
         // Same gate as the incremental branch of Save, without the version check. The encryption
         // state must match what was found at load time (pgy), the encryptor must not report aqtq
         // when encrypted, and IncrementalUpdate must be enabled.
         if (Security.Enabled == pgy && (!pgy || !Security.Encryptor.aqtq()) && FileStructure.IncrementalUpdate && pgx.CanWrite)
         {
            // Save builds its own PdfWriter over pgx; this writer only receives afaw(0L)
            // beforehand and is disposed in the outer finally.
            saveWriter.afaw(0L);
            Save(pgx);
         }
         else
         {
            // The full rewrite goes into phf. After that, pgx is read from the start and its bytes
            // are written to phn. FileMode.Open means the file must already exist.
            Save((System.IO.Stream)phf);
            if (!string.IsNullOrEmpty(phn))
            {
               System.IO.FileStream targetFileStream = new System.IO.FileStream(phn, System.IO.FileMode.Open, System.IO.FileAccess.Write);
               try
               {
                  // The length is cast to int and read in a single call, so this copy assumes a
                  // document under 2 GB.
                  int count = (int)pgx.Length;
                  pgx.Position = 0L;
                  byte[] fileBytes = new byte[count];
                  pgx.Read(fileBytes, 0, count);
                  targetFileStream.Write(fileBytes, 0, count);
                  targetFileStream.Flush();
               }
               finally
               {
                  if (targetFileStream != null)
                  {
                     targetFileStream.Dispose();
                  }
               }
            }
         }
      }
      finally
      {
         if (saveWriter != null)
         {
            saveWriter.Dispose();
         }
      }
   }

   /// <summary>
   /// Creates pgz, stores a reference holder to it in the catalog through jwa, and registers it
   /// with apdc. When pgz already exists, it does nothing. AddFields and GetForm rely on it to
   /// guarantee a form.
   /// </summary>
   public void EnsureFormWidget()
   {
      if (pgz == null)
      {
         pgz = new LanvoDex.Widget.PdfFormWidget(CrossTable);
         Catalog.jwa(LanvoDex.Actions.PdfNamedAction.btd1340cd98894c15ac2d193e, (IPdfPrimitive)new PdfReferenceHolder((PdfElementWrapper)pgz));
         Catalog.apdc(pgz);
      }
   }

   internal override bool VerifySignature(string signatureName)
   {
      // Null and empty names are rejected before the form is touched.
      if (signatureName == null || signatureName == "")
      {
         throw (new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.btd5780423b13f7d5ab3b9d23e));
      }
      LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
      // A null form passes this check. FindSignatureWidget then returns null, so the call ends in
      // the not-found exception.
      if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
      {
         throw (new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3)));
      }
      LanvoDex.Widget.PdfSignatureFieldWidget signature = FindSignatureWidget(formWidget, signatureName);
      if (signature == null)
      {
         throw (new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.bt0b53d5e926dc669875045586, signatureName)));
      }
      PdfDictionary fieldDictionary = signature.Dictionary;
      // Any exception inside this block, including cast or range failures in ReadSignedBytes, is
      // rethrown as an ArgumentException carrying the signature name.
      try
      {
         PdfDictionary signatureDictionary;
         if (fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.btb9966e59fdbfc52c3e99ef9) is PdfReferenceHolder)
         {
            signatureDictionary = (fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.btb9966e59fdbfc52c3e99ef9) as PdfReferenceHolder).aloc() as PdfDictionary;
         }
         else
         {
            signatureDictionary = fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.btb9966e59fdbfc52c3e99ef9) as PdfDictionary;
         }
         if (signatureDictionary == null)
         {
            return false;
         }
         PdfArray reference = signatureDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfArray;
         byte[] signedData = ReadSignedBytes(reference);
         // The helper checks the concatenated signed bytes. The result is then also required to
         // cover the whole file: the last offset/length pair must end exactly at pgx.Length.
         bool isValid = PdfSignatureHelper.pdc(signatureDictionary).__nef2d127de37b942baad06145(signedData);
         if (isValid)
         {
            int size = 0;
            // For a range of [0 840 9032 1500], size is 9032 + 1500 = 10532, so the signature
            // stays valid only if pgx is 10532 bytes long; any bytes appended after signing make
            // it false. A range with fewer than two numbers leaves size at 0.
            if (reference.apcn() >= 2)
            {
               int off = (reference.apcm(reference.apcn() - 2) as PdfNumber).adsa();
               int len = (reference.apcm(reference.apcn() - 1) as PdfNumber).adsa();
               size = off + len;
            }
            if (pgx.Length != size)
            {
               isValid = false;
            }
         }
         return isValid;
      }
      catch
      {
         throw (new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.bt112e58df2b34ca4e45d03d19, signatureName)));
      }
   }

   internal bool IsSignatureInvalid(string signatureName)
   {
      // Only inverts the result; every exception from VerifySignature propagates unchanged.
      return (!this.VerifySignature(signatureName));
   }

   /// <summary>
   /// Scans FieldsWidget in order and skips fields that are not signature widgets. A widget matches
   /// first on its Signature.SignatureName, and otherwise on a text entry in its field dictionary.
   /// The first match wins, and null is returned when there is none or the form is null.
   /// </summary>
   private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureWidget(LanvoDex.Widget.PdfFormWidget formWidget, string signatureName)
   {
      LanvoDex.Widget.PdfSignatureFieldWidget signature = null;
      PdfDictionary fieldDictionary;
      if (formWidget != null)
      {
         for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
         {
            signature = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (signature == null)
            {
               continue;
            }
            fieldDictionary = signature.Dictionary;
            if (signature.Signature != null && signature.Signature.SignatureName == signatureName)
            {
               return signature;
            }
            if (fieldDictionary != null &&
                fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b("", 18)) != null &&
                (fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b("", 18)) as IndicText).mdq() == signatureName)
            {
               return signature;
            }
         }
      }
      return null;
   }

   internal bool ContainsSignature()
   {
      // A null form gives false, while a form with no fields throws. Each signature widget's array
      // is then searched for an item whose text entry equals the target constant. Failing that, a
      // catalog dictionary resolved through ahpk is checked for the same array key.
      LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
      PdfDictionary fieldsArray;
      PdfArray itemarr;
      PdfDictionary dss;
      if (formWidget == null)
      {
         return false;
      }
      if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count <= 0)
      {
         throw (new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.btd1340cd98894c15ac2d193e));
      }
      for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
      {
         LanvoDex.Widget.PdfSignatureFieldWidget signature = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
         if (signature != null)
         {
            fieldsArray = signature.Dictionary;
            if (fieldsArray.jwd(LanvoDex.Actions.PdfNamedAction.bt3a209fd5bbd11d0e5a5032a6))
            {
               itemarr = (PdfTrailerContext.ahpk(fieldsArray.jvs(LanvoDex.Actions.PdfNamedAction.bt3a209fd5bbd11d0e5a5032a6)) as PdfArray);
               // foreach casts every array element to PdfDictionary, so the array is expected to
               // hold only dictionaries.
               foreach (PdfDictionary item in itemarr)
               {
                  if (item.jwd(LanvoDex.Actions.PdfNamedAction.bt7f037a4fe72f4f74edafc268))
                  {
                     if (((PdfTrailerContext.ahpk(item.jvs(LanvoDex.Actions.PdfNamedAction.bt7f037a4fe72f4f74edafc268)) as IndicText).mdq() == LanvoDex.Actions.PdfNamedAction.bt8d91470ca607abeacbce2231))
                     {
                        return true;
                     }
                  }
               }
            }
         }
      }
      dss = (PdfTrailerContext.ahpk(Catalog.jvs(LanvoDex.Actions.PdfNamedAction.btcaa2cfba9d3a873c9c1681f4)) as PdfDictionary);
      if (dss != null && dss.jwd(LanvoDex.Actions.PdfNamedAction.bt3a209fd5bbd11d0e5a5032a6))
      {
         return true;
      }
      return false;
   }

   internal void RemoveSignatureFields()
   {
      // Uses the same walk as ContainsSignature, but removes each signature widget whose array
      // holds an item matching a different constant. It then deletes the array key with jwe from a
      // catalog dictionary resolved through ahpk.
      LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
      PdfDictionary fieldsArray;
      PdfArray itemarr;
      PdfDictionary dss;
      if (formWidget == null)
      {
         return;
      }
      if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count <= 0)
      {
         throw (new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.btd1340cd98894c15ac2d193e));
      }
      for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
      {
         LanvoDex.Widget.PdfSignatureFieldWidget signature = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
         if (signature != null)
         {
            fieldsArray = signature.Dictionary;
            if (fieldsArray.jwd(LanvoDex.Actions.PdfNamedAction.bt3a209fd5bbd11d0e5a5032a6))
            {
               itemarr = (PdfTrailerContext.ahpk(fieldsArray.jvs(LanvoDex.Actions.PdfNamedAction.bt3a209fd5bbd11d0e5a5032a6)) as PdfArray);
               foreach (PdfDictionary item in itemarr)
               {
                  if (item.jwd(LanvoDex.Actions.PdfNamedAction.bt7f037a4fe72f4f74edafc268))
                  {
                     if (((PdfTrailerContext.ahpk(item.jvs(LanvoDex.Actions.PdfNamedAction.bt7f037a4fe72f4f74edafc268)) as IndicText).mdq() == LanvoDex.Actions.PdfNamedAction.bt0a1d7413fb5958c9b01d6747))
                     {
                        formWidget.FieldsWidget.Remove(signature);
                     }
                  }
               }
            }
         }
      }
      dss = (PdfTrailerContext.ahpk(Catalog.jvs(LanvoDex.Actions.PdfNamedAction.btccbd56aa1a5cbb43d34e6df3)) as PdfDictionary);
      if (dss.jwd(LanvoDex.Actions.PdfNamedAction.bt3a209fd5bbd11d0e5a5032a6))
      {
         dss.jwe(LanvoDex.Actions.PdfNamedAction.bt3a209fd5bbd11d0e5a5032a6);
      }
   }

   internal byte[] GetSignatureContents(string signatureName)
   {
      // Returns null when no signature dictionary matches, when its entry is a PdfNullObject, or
      // when the helper throws. Otherwise it returns the bytes the helper produces for that
      // dictionary.
      PdfDictionary signatureDictionary = FindSignatureDictionary(signatureName);
      IPdfPrimitive contents;
      byte[] contRenderedBytes = null;
      if (signatureDictionary == null)
      {
         return null;
      }
      try
      {
         contents = signatureDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b6f9a25044c2b75bdb310a6c2);
         if (contents is PdfNullObject)
         {
            contRenderedBytes = null;
         }
         else
         {
            contRenderedBytes = PdfSignatureHelper.pdc(signatureDictionary).__n19581e27de7ced00ff1ce50b();
         }
      }
      catch
      {
         return null;
      }
      return contRenderedBytes;
   }

   internal byte[] GetSignatureValue(string signatureName)
   {
      // Returns the raw bytes (mdv) of the dictionary's text entry. Unlike GetSignatureContents, a
      // failure here throws an ArgumentException naming the signature rather than returning null.
      PdfDictionary signatureDictionary = FindSignatureDictionary(signatureName);
      byte[] contRenderedBytes;
      if (signatureDictionary == null)
      {
         return null;
      }
      try
      {
         contRenderedBytes = (signatureDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b6f9a25044c2b75bdb310a6c2) as IndicText).mdv();
      }
      catch
      {
         throw (new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b6e5654a5322c36e9527feb0, signatureName)));
      }
      return contRenderedBytes;
   }

   /// <summary>
   /// Finds the signature field whose field dictionary carries a name text equal to signatureName
   /// and returns its value dictionary, resolving a PdfReferenceHolder through aloc. An empty name
   /// throws, a null form gives null, and a form without fields throws.
   /// </summary>
   internal PdfDictionary FindSignatureDictionary(string signatureName)
   {
      LanvoDex.Widget.PdfFormWidget formWidget;
      if (signatureName == null || signatureName == "")
      {
         throw (new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.btd1340cd98894c15ac2d193e));
      }
      formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
      if (formWidget == null)
      {
         return null;
      }
      if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
      {
         throw (new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 17)));
      }
      for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
      {
         LanvoDex.Widget.PdfSignatureFieldWidget signature = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
         if (signature == null)
         {
            continue;
         }
         PdfDictionary fieldDictionary = signature.Dictionary;
         if (fieldDictionary == null)
         {
            continue;
         }
         if (fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b54825e757085e990d13a15a0) != null &&
             (fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b54825e757085e990d13a15a0) as IndicText).mdq() == signatureName)
         {
            if (fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b61c9c2d8413e5449e39e314) is PdfReferenceHolder)
            {
               return (fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b61c9c2d8413e5449e39e314) as PdfReferenceHolder).aloc() as PdfDictionary;
            }
            return fieldDictionary.jvs(LanvoDex.Actions.PdfNamedAction.b61c9c2d8413e5449e39e314) as PdfDictionary;
         }
      }
      return null;
   }

   /// <summary>
   /// Works in two passes. The first checks every offset/length pair against pgx.Length and totals
   /// the lengths, with checked arithmetic so an overflowing total throws OverflowException. The
   /// second copies each segment back to back. For [0 100 300 50], data gets file bytes 0–99
   /// followed by bytes 300–349, 150 in all. A trailing odd element is ignored by the halving.
   /// </summary>
   private byte[] ReadSignedBytes(PdfArray byteRange)
   {
      byte[] data = null;
      int start = 0, length = 0;
      for (int i = 0; i < byteRange.apcn() / 2; i++)
      {
         int off = (byteRange.apcm(2 * i) as PdfNumber).adsa();
         int len = (byteRange.apcm(2 * i + 1) as PdfNumber).adsa();
         // The sum is widened to long so a large pair cannot wrap past the bound: an offset of
         // 2,000,000,000 with a length of 500,000,000 is rejected instead of overflowing int.
         if (off < 0 || len < 0 || (long)off + len > pgx.Length)
         {
            throw (new System.ArgumentOutOfRangeException("byteRange"));
         }
         length = checked(length + len);
      }
      data = new byte[length];
      start = 0;
      for (int i = 0; i < byteRange.apcn() / 2; i++)
      {
         int len = (byteRange.apcm(2 * i + 1) as PdfNumber).adsa();
         // The ReadBytes return value is not checked. start advances by the requested length, so
         // each segment lands at its planned place in data.
         this.ReadBytes(data, (byteRange.apcm(2 * i) as PdfNumber).adsa(), start, len);
         start += len;
      }
      return data;
   }

   private int ReadBytes(byte[] buffer, int position, int offset, int count)
   {
      int result;
      // pgx's position is saved and restored, so callers that are part-way through reading pgx
      // keep their place. The return value is the count actually read.
      long savedPosition = pgx.Position;
      pgx.Seek(position, System.IO.SeekOrigin.Begin);
      result = pgx.Read(buffer, offset, count);
      pgx.Seek(savedPosition, System.IO.SeekOrigin.Begin);
      return result;
   }

   public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
   {
      // Replaces any cached phh with an empty collection and hands it to the catalog, calling apdm
      // and then sqm on the object apdf returns.
      phh = new LanvoDex.Attachments.PdfAttachmentCollection();
      Catalog.apdm();
      Catalog.apdf().sqm(phh);
      return phh;
   }

   public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
   {
      // Replaces phb with an empty collection and stores a reference holder to it in the catalog
      // through jwa, so it is written out with the document.
      phb = new LanvoDex.Bookmarks.PdfBookmarkCollection();
      Catalog.jwa(LanvoDex.Actions.PdfNamedAction.bt3a209fd5bbd11d0e5a5032a6, (IPdfPrimitive)new PdfReferenceHolder((PdfElementWrapper)phb));
      return phb;
   }

   public override void Save(System.IO.Stream stream)
   {
      PdfWriter saveWriter = new PdfWriter(stream);
      try
      {
         // cum runs first on both paths. The using-style outer finally disposes the writer even
         // when the incremental branch returns early.
         cum();

         // Incremental save needs the same security and IncrementalUpdate conditions as
         // SaveToFile. The version read now from the file must also equal FileStructure.Version,
         // so changing the version forces a full rewrite. The original bytes go first and php
         // records that the save is incremental before PrepareSave appends.
         if (Security.Enabled == pgy && (!pgy || !Security.Encryptor.aqtq()) &&
             FileStructure.IncrementalUpdate == true && this.GetFileVersion(false) == FileStructure.Version)
         {
            this.WriteOriginalContent(saveWriter);
            php = true;
            PrepareSave(saveWriter);
            return;
         }

         // For a full save, a fresh PdfTrailerContext built from the current one's ahpi and ahpp
         // is swapped in. The finally block puts the original back even if PrepareSave throws, so
         // the loaded document stays usable afterwards.
         PdfTrailerContext crossTable = CrossTable;
         this.ctx(new PdfTrailerContext(crossTable.ahpi(), crossTable.ahpp()));
         CrossTable.ahpk((LanvoDex.PdfDocumentBase)this);
         if (crossTable.ahpm() != null)
         {
            // Entries of the old ahpm dictionary whose lower-cased key equals the constant are
            // copied into the new table. Dictionary.Add throws if the new dictionary already holds
            // such a key.
            System.Collections.Generic.Dictionary<PdfNameObject, IPdfPrimitive> references = crossTable.ahpm().jwc();
            foreach (System.Collections.Generic.KeyValuePair<PdfNameObject, IPdfPrimitive> kpvalue in references)
            {
               if (kpvalue.Key == null)
                  continue;
               if (kpvalue.Key.adsm().ToLower() != LanvoDex.Actions.PdfNamedAction.bt24be5127892ff13e11789693)
                  continue;
               CrossTable.ahpm().jwc().Add(kpvalue.Key, kpvalue.Value);
            }
         }
         try
         {
            PrepareSave(saveWriter);
         }
         finally
         {
            this.ctx(crossTable);
         }
      }
      finally
      {
         if (saveWriter != null)
         {
            saveWriter.Dispose();
         }
      }
   }

   internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields)
   {
      // An empty list leaves the document untouched, with no form created. Otherwise each field is
      // added with its page through baa, in list order.
      if (fields.Count > 0)
      {
         if (Form == null)
         {
            EnsureFormWidget();
         }
         for (int i = 0; i < fields.Count; i++)
         {
            LanvoDex.Fields.PdfField field = fields[i];
            Form.Fields.baa(field, page);
         }
      }
   }

   internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> destinations)
   {
      // Delegates to the page collection, passing the source document and destination list through
      // unchanged.
      return Pages.Add(document, page, destinations);
   }

   public override LanvoDex.PdfDocumentInformation DocumentInformation
   {
      get
      {
         return base.DocumentInformation;
      }
   }

   internal override LanvoDex.Fields.PdfForm GetForm()
   {
      // After EnsureFormWidget, Form returns pgz directly because its getter short-circuits on a
      // non-null cache.
      LanvoDex.Widget.PdfFormWidget formWidget = Form as LanvoDex.Widget.PdfFormWidget;
      if (formWidget == null)
      {
         EnsureFormWidget();
      }
      return Form;
   }

   public override void Dispose2()
   {
      // Does the full release, including page renderers, then stops the finalizer from running a
      // second, partial release.
      ReleaseResources(true);
      System.GC.SuppressFinalize(this);
   }

   private void ReleaseResources(bool disposing)
   {
      int count;
      LanvoDex.PdfPageBase page;
      PdfPageRenderer draw;
      // phd is raised before any work, so a second call, or the finalizer after Dispose2, returns
      // at once. A release that throws part-way is not retried.
      if (phd)
      {
         return;
      }
      phd = true;
      // Page renderers are disposed only on an explicit dispose, because during finalization they
      // may already have been finalized.
      if (disposing && Pages.Count > 0)
      {
         for (count = 0; count < Pages.Count; count++)
         {
            page = Pages[count];
            draw = page.RenderPage;
            if (draw != null)
            {
               draw.Dispose();
            }
         }
      }
      // pgx is closed only when phc marks it as owned. phf is always closed. Clearing pgz, MPages
      // and phb lets the cached objects be collected.
      if (phc && pgx != null)
      {
         pgx.Close();
         pgx.Dispose();
      }
      if (phf != null)
      {
         phf.Close();
         phf = null;
      }
      pgx = null;
      pgz = null;
      MPages = null;
      phb = null;
   }

   public override void Close(bool completely)
   {
      // m_sections is cleared before the base close, and Dispose runs last.
      m_sections = null;
      base.Close(completely);
      this.Dispose();
   }

   public override object Clone()
   {
      // Shallow copy: fields are copied by reference, so the clone shares pgx, phf, phd and every
      // cached collection with the original.
      return this.MemberwiseClone();
   }

   internal void WritePageNumbers()
   {
      // Gets or creates the catalog dictionary and places a new array in it. It then resolves the
      // catalog entry through ahpr and walks that dictionary's array. For each element i, it
      // appends the running count of kids seen so far, followed by the primitive for phk[i], or
      // for a default PdfPageNumber when that slot is null.
      PdfDictionary permissionsDic = Catalog.jvs(LanvoDex.Actions.PdfNamedAction.bt795f3202b17cb5943fd189b3) as PdfDictionary;
      if (permissionsDic == null)
      {
         permissionsDic = new PdfDictionary();
         Catalog.jvr(LanvoDex.Actions.PdfNamedAction.bt795f3202b17cb5943fd189b3, (IPdfPrimitive)permissionsDic);
      }
      PdfArray newMappingArr = new PdfArray();
      permissionsDic.jvr(LanvoDex.Actions.PdfNamedAction.bt795f3202b17cb5943fd189b3, (IPdfPrimitive)newMappingArr);
      IPdfPrimitive pdfRef = Catalog.jvs(LanvoDex.Actions.PdfNamedAction.bt795f3202b17cb5943fd189b3);
      PdfDictionary dict = CrossTable.ahpr(pdfRef) as PdfDictionary;
      PdfArray countArr = dict.jvs(LanvoDex.Actions.PdfNamedAction.bt795f3202b17cb5943fd189b3) as PdfArray;
      int maFeatures = 0;
      for (int i = 0; i < countArr.apcn(); i++)
      {
         // phk is indexed in step with countArr, so it is expected to hold at least as many
         // entries as countArr has elements.
         LanvoDex.PdfPageNumber pn = phk[i];
         if (pn == null)
         {
            pn = new LanvoDex.PdfPageNumber();
         }
         newMappingArr.Add((IPdfPrimitive)new PdfNumber(maFeatures));
         PdfReferenceHolder refKid = countArr.apcm(i) as PdfReferenceHolder;
         PdfDictionary dicKid = CrossTable.ahpr((IPdfPrimitive)refKid) as PdfDictionary;
         PdfArray kidsArr = dicKid.jvs(LanvoDex.Actions.PdfNamedAction.bt795f3202b17cb5943fd189b3) as PdfArray;
         // The running total grows by each kid's array size. With kid counts of 3 and 2,
         // newMappingArr becomes [0, pn0, 3, pn1].
         maFeatures += kidsArr.apcn();
         newMappingArr.Add(((PdfElementWrapper)pn).__n6b86b273ff34fce19d6b804e());
      }
   }

   internal override bool IsEncrypted
   {
      get
      {
         return pgy;
      }
   }

   private void LoadDocument(System.IO.Stream stream)
   {
      PdfObjectStore crossRef;
      PdfTrailerContext crossTable;
      // The stream must be readable and seekable because the cross-reference and version readers
      // jump around in it.
      if (!stream.CanRead)
      {
         throw (new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.com4396d4e487b7e580a767ffa6, LanvoDex.Actions.PdfNamedAction.com4396d4e487b7e580a767ffa6));
      }
      if (!stream.CanSeek)
      {
         throw (new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.com4396d4e487b7e580a767ffa6, LanvoDex.Actions.PdfNamedAction.com4396d4e487b7e580a767ffa6));
      }
      // pgx is assigned first because the later steps read the file through it, GetFileVersion
      // among them.
      pgx = stream;
      crossRef = new PdfObjectStore();
      this.ctx(crossRef);
      m_sections = new LanvoDex.PdfSectionCollection(this);
      crossTable = new PdfTrailerContext(stream, (LanvoDex.PdfDocumentBase)this);
      // When ahph().gwp is false, the cross-reference entries are read with PdfXrefReader and
      // passed back to ahph().gwy before the table is installed.
      if (!crossTable.ahph().gwp)
      {
         PdfXrefReader xrefReader = new PdfXrefReader(stream, crossTable.ahph());
         System.Collections.Generic.Dictionary<long, PdfXrefEntry.ar> entries = xrefReader.gxx();
         crossTable.ahph().gwy(entries, crossTable);
      }
      this.ctx(crossTable);
      // The password goes in by ref, so Security.doo may change pgw. pgy records the encryption
      // state that IsEncrypted returns and that both save paths compare with Security.Enabled.
      pgy = Security.doo(ref pgw);
      // The catalog must be loaded before InitializeVersion, since GetFileVersion reads a version
      // entry from it.
      this.ctx(LoadCatalog());
      InitializeVersion();
      ReadMarkInfo();
   }

   private void ReadMarkInfo()
   {
      // The tagged flag is copied from the trailer's ahpe dictionary only when that entry is a
      // dictionary containing the key; otherwise FileStructure.TaggedPdf keeps its current value.
      PdfDictionary markInfo = CrossTable.ahpe().jvs(LanvoDex.Actions.PdfNamedAction.bt6d6c85e9976206385d7db4c1) as PdfDictionary;
      if (markInfo != null && markInfo.jwd(LanvoDex.Actions.PdfNamedAction.b6f5d9949528894fb9fdddd66))
      {
         FileStructure.TaggedPdf = (markInfo.jvs(LanvoDex.Actions.PdfNamedAction.b6f5d9949528894fb9fdddd66) as PdfBooleanObject).abky();
      }
   }

   private void InitializeVersion()
   {
      // LoadFile is raised only around the version read. GetFileVersion(true) may switch
      // IncrementalUpdate off for Version1_2 files.
      FileStructure.LoadFile = true;
      FileStructure.Version = this.GetFileVersion(true);
      FileStructure.LoadFile = false;
   }

   private LanvoDex.PdfVersion GetFileVersion(bool resetIncremental)
   {
      // Version1_5 is the result when the first token does not start with the constant, when the
      // second token is null, or when the second token matches no case.
      LanvoDex.PdfVersion fileVersion = LanvoDex.PdfVersion.Version1_5;
      string versionCatalog;
      string headerVerString;
      // A new token reader over pgx takes two tokens with afbf after afbd(0L). The catalog's
      // version name, when present, is prefixed with the same constant so the two can be compared.
      PdfTokenReader rd = new PdfTokenReader(pgx);
      rd.afbd(0L);
      headerVerString = rd.afbf();
      versionCatalog = string.Empty;
      if (Catalog != null && Catalog.jwd(LanvoDex.Actions.PdfNamedAction.bt07f3be1b0f6ebc5f37f8072c))
      {
         IPdfPrimitive versionRef = Catalog.jvs(LanvoDex.Actions.PdfNamedAction.bt07f3be1b0f6ebc5f37f8072c);
         if (versionRef is PdfReferenceHolder)
         {
            versionRef = (versionRef as PdfReferenceHolder).aloc();
         }
         versionCatalog = LanvoDex.Actions.PdfNamedAction.bt98c15f4b9485c4b914cd7762 + (versionRef as PdfNameObject).adsm();
      }
      if (headerVerString.StartsWith(LanvoDex.Actions.PdfNamedAction.bt98c15f4b9485c4b914cd7762))
      {
         headerVerString = rd.afbf();
         if (headerVerString != null)
         {
            // When the header's token sorts below the catalog's under string.Compare, the catalog
            // value is used, so the higher of the two wins.
            if (versionCatalog != string.Empty && string.Compare(headerVerString, versionCatalog) < 0)
            {
               headerVerString = versionCatalog;
            }
            switch (headerVerString)
            {
               case LanvoDex.Actions.PdfNamedAction.bt98c15f4b9485c4b914cd7762:
                  fileVersion = LanvoDex.PdfVersion.Version1_0;
                  break;
               case LanvoDex.Actions.PdfNamedAction.bt2898df76acfc776c51c4278a:
                  fileVersion = LanvoDex.PdfVersion.Version1_1;
                  break;
               case LanvoDex.Actions.PdfNamedAction.bt5084f9e77555205406b401a1:
                  fileVersion = LanvoDex.PdfVersion.Version1_2;
                  // Only a Version1_2 result during loading turns off incremental updates. Save's
                  // version comparison passes false and leaves the flag alone.
                  if (resetIncremental)
                  {
                     FileStructure.IncrementalUpdate = false;
                  }
                  break;
               case LanvoDex.Actions.PdfNamedAction.bt852420c02c83e61adc15108a:
                  fileVersion = LanvoDex.PdfVersion.Version1_3;
                  break;
               case LanvoDex.Actions.PdfNamedAction.bt76c2b5fb1930f03e1392756b:
                  fileVersion = LanvoDex.PdfVersion.Version1_4;
                  break;
               case LanvoDex.Actions.PdfNamedAction.bt46b9e630c9f9b38d0733f36d:
                  fileVersion = LanvoDex.PdfVersion.Version1_5;
                  break;
               case LanvoDex.Actions.PdfNamedAction.bte30b83b9615ad02d703270f3:
                  fileVersion = LanvoDex.PdfVersion.Version1_6;
                  break;
               case LanvoDex.Actions.PdfNamedAction.btfebeba7cdecd1018dcc2e07e:
                  fileVersion = LanvoDex.PdfVersion.Version1_7;
                  break;
            }
         }
      }
      return fileVersion;
   }

   private PdfCatalogObject LoadCatalog()
   {
      // The trailer's ahpe dictionary is wrapped in a PdfCatalogObject, and the pair is registered
      // with PdfObjects.jwt. CheckModification then runs on the wrapper before it is installed.
      PdfCatalogObject catalog = new PdfCatalogObject(this, CrossTable.ahpe());
      PdfObjects.jwt((IPdfPrimitive)CrossTable.ahpe(), (IPdfPrimitive)catalog);
      PdfDictionary eDictionary = catalog;
      if (eDictionary != null)
      {
         this.CheckModification(eDictionary);
      }
      return catalog;
   }

   /// <summary>
   /// Sets Modified when a catalog entry looked up through PdfNamedAction.b, whether a direct
   /// dictionary or a PdfReferenceHolder resolved with aloc, contains the keys it checks. The
   /// second block returns early once Modified is set or the entry is missing.
   /// </summary>
   private void CheckModification(PdfDictionary catalog)
   {
      PdfDictionary dictionary;
      if (catalog.jwd(LanvoDex.Actions.PdfNamedAction.b("", 17)))
      {
         if (catalog.jvs(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReferenceHolder)
         {
            dictionary = (catalog.jvs(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReferenceHolder).aloc() as PdfDictionary;
            if (dictionary != null && dictionary.jwd(LanvoDex.Actions.PdfNamedAction.b("", 17)))
            {
               Modified = true;
            }
         }
         else if (catalog.jvs(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfDictionary)
         {
            dictionary = catalog.jvs(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary;
            if (dictionary.jwd(LanvoDex.Actions.PdfNamedAction.b("", 17)) || dictionary.jwd(LanvoDex.Actions.PdfNamedAction.b("", 17)))
            {
               Modified = true;
            }
         }
      }
      if (Modified || !catalog.jwd(LanvoDex.Actions.PdfNamedAction.b("", 17)))
      {
         return;
      }
      if (catalog.jvs(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReferenceHolder)
      {
         PdfReferenceHolder reference = catalog.jvs(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReferenceHolder;
         dictionary = reference.aloc() as PdfDictionary;
         if (dictionary != null &&
             (dictionary.jwd(LanvoDex.Actions.PdfNamedAction.b("", 17)) || dictionary.jwd(LanvoDex.Actions.PdfNamedAction.b("", 17))))
         {
            Modified = true;
         }
      }
      else if (catalog.jvs(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfDictionary)
      {
         dictionary = catalog.jvs(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary;
         if (dictionary.jwd(LanvoDex.Actions.PdfNamedAction.b("", 17)) || dictionary.jwd(LanvoDex.Actions.PdfNamedAction.b("", 17)))
         {
            Modified = true;
         }
      }
   }

   internal PdfDictionary GetPagesRoot()
   {
      PdfDictionary formDictionary;
      PdfCatalogObject catalog;
      PdfArray itemarr;
      catalog = Catalog;
      // Returns the form dictionary, not the page tree. It resolves the catalog entry through
      // ahpk, and if that dictionary has no field array, or an empty one, while the catalog has
      // the alternate key, the alternate entry is returned instead.
      formDictionary = (PdfTrailerContext.ahpk(catalog.jvs(LanvoDex.Actions.PdfNamedAction.btf75a04f769e1d262179e8439))) as PdfDictionary;
      itemarr = new PdfArray();
      if (formDictionary != null && formDictionary.jwd(LanvoDex.Actions.PdfNamedAction.bt42253f15504b4235126c0cff))
      {
         itemarr = (formDictionary.jvs(LanvoDex.Actions.PdfNamedAction.bt42253f15504b4235126c0cff)) as PdfArray;
      }
      if (catalog.jwd(LanvoDex.Actions.PdfNamedAction.b("", 12)) && itemarr.apcn() == 0)
      {
         formDictionary = (PdfTrailerContext.ahpk(catalog.jvs(LanvoDex.Actions.PdfNamedAction.b("", 12)))) as PdfDictionary;
      }
      return formDictionary;
   }

   private PdfDictionary GetAttachmentsDictionary()
   {
      PdfCatalogObject catalog;
      PdfDictionary attachmentsDictionary;
      catalog = Catalog;
      attachmentsDictionary = (PdfTrailerContext.ahpk(catalog.jvs(LanvoDex.Actions.PdfNamedAction.btf5afcb28477b6a9a2d57801f))) as PdfDictionary;
      return attachmentsDictionary;
   }

   private void PrepareSave(PdfWriter writer)
   {
      // The order matters: the writer is bound to the document, page numbers are written if phl is
      // set, then the cross table writes through ahpn. A PdfSecurityHandler over the writer is
      // installed through ctx last.
      writer.__n4e07408562bedb8b60ce05c1((LanvoDex.PdfDocumentBase)this);
      if (phl)
      {
         WritePageNumbers();
      }
      CrossTable.ahpn(writer);
      PdfSecurityHandler saveRefTable = new PdfSecurityHandler(writer);
      this.ctx(saveRefTable);
   }

   private void WriteOriginalContent(PdfWriter writer)
   {
      // Copies the whole loaded file into the writer in one read with an int cast, and leaves pgx
      // positioned at its end.
      long fileLen = pgx.Length;
      byte[] contentBytes = new byte[fileLen];
      pgx.Position = 0;
      pgx.Read(contentBytes, 0, (int)fileLen);
      writer.afav(contentBytes);
   }

   private System.IO.Stream TrimTrailingZeros(System.IO.Stream source)
   {
      // Reads the whole source from position 0, so it needs Length and Position support. Zero
      // bytes at the end are dropped: 10 bytes whose last 3 are zero come back as 7.
      byte[] contentBytes = new byte[source.Length];
      source.Position = 0;
      source.Read(contentBytes, 0, contentBytes.Length);
      int count = contentBytes.Length - 1;
      while (contentBytes[count] == 0)
      {
         count--;
      }
      byte[] ne = new byte[count + 1];
      System.Array.Copy(contentBytes, ne, count + 1);
      contentBytes = null;
      // The returned MemoryStream is separate from the source and expandable, and after Write its
      // position is at the end.
      System.IO.MemoryStream stream = new System.IO.MemoryStream();
      stream.Write(ne, 0, ne.Length);
      ne = null;
      return stream;
   }
}
