/*
 * Loads a PDF from a path, byte array or stream into an in-memory copy with trailing zero bytes
 * removed, builds the cross-reference table (rebuilding it by parsing objects when the table did
 * not load), checks the password against any encryption dictionary, and wraps the catalog and
 * document information. Form, bookmarks, attachments, document information and conformance level
 * are built lazily from the catalog on first access, and some of them create and register empty
 * structures when the catalog lacks them. Signature helpers find signature field widgets by name
 * and read byte ranges out of the held stream. Save either appends to a copy of the original bytes
 * or rewrites through a temporary cross-reference table, and Dispose releases page renderers and
 * the held stream.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Xmp;
using LanvoDex.Security;
using LanvoDex.Bookmarks;
using LanvoDex.Graphics;
using LanvoDex.Attachments;
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
/// <summary>
/// Used by CheckEncryption, which turns a null value into an empty string before testing it.
/// </summary>
string password;
/// <summary>
/// The trimmed in-memory copy set by Load; CreateTable, CopyOriginal, ParseVersion and SaveToFile
/// all read or write this stream, not the caller's source.
/// </summary>
Stream documentStream;
/// <summary>
/// Set once by Load from CheckEncryption; Save compares it with Security.Enabled to detect that
/// encryption was switched on or off.
/// </summary>
bool isEncrypted;
PdfFormWidget MForm;
PdfBookmarkCollection MBookmarks;
/// <summary>
/// ReleaseResources closes documentStream only when this is true; the stream-and-password
/// constructor leaves it false.
/// </summary>
bool closeStream;
/// <summary>
/// Makes ReleaseResources run once, whether it is reached from Dispose, Close or the finalizer.
/// </summary>
bool disposed;
PdfDocumentInformation documentInformation;
/// <summary>
/// SaveToFile saves into this buffer before writing back into documentStream.
/// </summary>
MemoryStream saveBuffer = new MemoryStream();
/// <summary>
/// Backing value for ColorSpace; both accessors map anything other than grayscale, RGB or CMYK to
/// RGB.
/// </summary>
PdfColorSpace MThis;
PdfAttachmentCollection attachments;
string title;
PdfPageNumber MPageNumbers;
PdfPageNumberCollection MPageNumberCollection;
/// <summary>
/// Set by the PageNumber setter; WriteDocument calls RebuildPageNumbers only when it is true.
/// </summary>
bool MPodPageNumbers;
bool isModified;
string filePath;
PdfConformanceLevel conformanceLevel;
bool linearized;
internal bool IsModified
{
get { return this.isModified; }
set { this.isModified = value; }
}
public override PdfPageNumber PageNumber
{
get { return this.MPageNumbers; }
// Setting does not change what the getter returns; each value is appended to the collection, so
// assigning twice leaves two entries, one per top-level kid index used by RebuildPageNumbers.
set
{
if (this.MPageNumberCollection == null)
this.MPageNumberCollection = new PdfPageNumberCollection();
this.MPodPageNumbers = true;
this.MPageNumberCollection.Add(value);
}
}
internal string Title
{
get { return this.title; }
set { this.title = value; }
}
public override PdfAttachmentCollection Attachments
{
get
{
// Built once; a catalog without an embedded-files dictionary gets a new empty collection
// registered through CreateAttachments, otherwise the existing dictionary is wrapped and the
// catalog marked modified.
if (attachments == null)
{
PdfDictionary embeddedFiles = GetEmbeddedFiles();
if (embeddedFiles == null)
{
CreateAttachments();
}
else
{
attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
Catalog.Modify(attachments);
}
}
return attachments;
}
}
public override PdfColorSpace ColorSpace
{
get
{
// Any stored value outside the three supported spaces reads back as RGB.
if (this.MThis == PdfColorSpace.GrayScale || this.MThis == PdfColorSpace.RGB || this.MThis == PdfColorSpace.CMYK)
return this.MThis;
return PdfColorSpace.RGB;
}
set
{
if (value != PdfColorSpace.RGB && value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
this.MThis = PdfColorSpace.RGB;
else
this.MThis = value;
}
}
public bool Linearized
{
get { return this.linearized; }
set { this.linearized = value; }
}
public override PdfForm Form
{
get
{
// Wraps the existing AcroForm once; with no AcroForm a new empty form is linked into the catalog
// only for linearized documents, otherwise null is returned and callers must handle it.
if (MForm == null)
{
PdfDictionary acroForm = GetAcroForm();
if (acroForm != null)
{
MForm = new PdfFormWidget(acroForm, CrossTable);
Catalog.Modify(MForm);
// Pages that are widgets are reindexed so their annotations line up with the newly wrapped form
// fields.
if (!PdfPageBase.IgnoreWidgets)
{
PdfFileDocument document = MForm.CrossTable.GetDocument() as PdfFileDocument;
for (int i = 0; i < document.Pages.Count; i++)
{
if (document.Pages[i] is PdfPageWidget)
(document.Pages[i] as PdfPageWidget).ReindexPage();
}
}
}
else if (Linearized)
{
MForm = new PdfFormWidget(this.CrossTable);
this.Catalog.SetItem("AcroForm", new PdfReferenceObject((IPdfWrapper)this.MForm));
Catalog.Modify(this.MForm);
}
}
return this.MForm;
}
}
public override PdfBookmarkCollection Bookmarks
{
get
{
if (MBookmarks == null)
{
// An Outlines entry is parsed into a collection; with no entry, CreateBookmarks builds an empty
// one and links it into the catalog.
if (this.Catalog.ContainsKey("Outlines"))
{
PdfDictionary outLines = PdfCrossReference.Dereference(this.Catalog.GetItem("Outlines")) as PdfDictionary;
this.MBookmarks = new PdfBookmarkCollection(outLines, this.CrossTable);
this.MBookmarks.Parse();
}
if (MBookmarks == null)
{
this.MBookmarks = this.CreateBookmarks();
}
}
return MBookmarks;
}
}
public override PdfConformanceLevel ConformanceLevel
{
set
{
conformanceLevel = value;
}
get
{
// An explicit or previously detected level is returned as is; None triggers a fresh scan on every
// read because None is not cached as a result.
if (conformanceLevel != PdfConformanceLevel.None)
return conformanceLevel;
PdfArrayValue outputIntents = Catalog.GetItem("OutputIntents") as PdfArrayValue;
if (outputIntents != null)
{
// The first OutputIntents dictionary whose S name passes the first test yields A1B; the second
// test also requires a Type entry in the information dictionary whose value matches before
// choosing X1A2001.
for (int i = 0; i < outputIntents.GetCount(); i++)
{
PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
if (intent == null)
continue;
PdfNameValue subobject = intent.GetItem("S") as PdfNameValue;
if (subobject.GetValue() == "")
{
this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
break;
}
if (subobject.GetValue() == "" && DocumentInformation.Dictionary.ContainsKey("Type"))
{
PdfStringValue subtype = DocumentInformation.Dictionary.GetItem("Type") as PdfStringValue;
if (subtype.GetValue() == "")
{
this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
break;
}
}
}
}
// When OutputIntents exist and the scan did not pick A1B, the result of that scan (X1A2001 or the
// unchanged level) is returned without looking at XMP.
if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
return conformanceLevel;
string nameYuanData = "Metadata";
string subtypeKeyName = "Subtype";
XmlElement metaDocument = DocumentInformation.XmpMetadata.Xmpmeta;
bool flag = false;
// Walks grandchildren of the XMP root, matching either attribute values or child element texts for
// the Metadata and Subtype names; the first match sets A1B and both loops stop.
foreach (XmlNode item in metaDocument.ChildNodes)
{
foreach (XmlNode ResItem in item.ChildNodes)
{
XmlAttribute nameAttribute = ResItem.Attributes[nameYuanData];
XmlAttribute valueAttribute = ResItem.Attributes[subtypeKeyName];
if (nameAttribute != null && valueAttribute != null && nameAttribute.Value == "" && valueAttribute.Value == "")
{
this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
flag = true;
break;
}
if (ResItem.InnerXml.Contains("") && ResItem[nameYuanData].InnerText == "" && ResItem[subtypeKeyName].InnerText == "")
{
this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
flag = true;
break;
}
}
if (flag)
break;
}
// No XMP match resets the level to None, so a document without OutputIntents and without matching
// XMP reports None.
if (!flag)
this.conformanceLevel = PdfConformanceLevel.None;
return this.conformanceLevel;
}
}
/// <summary>
/// The file stream is copied by the private constructor and then disposed, so the file is not held
/// open; closeStream applies to the in-memory copy.
/// </summary>
public PdfFileDocument(string filename) : this(OpenFile(filename), true)
{
closeStream = true;
filePath = filename;
}
public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
{
closeStream = true;
Title = password;
filePath = filename;
}
public PdfFileDocument(byte[] data) : this(CreateStream(data), true)
{
closeStream = true;
}
public PdfFileDocument(byte[] data, string password) : this(CreateStream(data), password)
{
Title = password;
closeStream = true;
}
/// <summary>
/// Copies the source into a trimmed memory stream before loading; the source is disposed here only
/// for streams this class opened itself.
/// </summary>
private PdfFileDocument(Stream stream, bool disposeSource)
{
if (stream == null)
throw new ArgumentNullException("");
Stream trimmed = TrimTrailingZeros(stream);
if (disposeSource)
stream.Dispose();
Load(trimmed);
}
/// <summary>
/// The caller's stream is copied and left open; closeStream is set only after Load succeeds.
/// </summary>
public PdfFileDocument(Stream stream)
{
if (stream == null)
throw new ArgumentNullException("");
Stream trimmed = TrimTrailingZeros(stream);
Load(trimmed);
closeStream = true;
}
/// <summary>
/// Both arguments are required; the password is stored before Load because CheckEncryption reads it
/// during loading.
/// </summary>
public PdfFileDocument(Stream stream, string password)
{
if (stream == null)
throw new ArgumentNullException("");
if (password == null)
throw new ArgumentNullException("");
this.password = password;
Stream trimmed = TrimTrailingZeros(stream);
Load(trimmed);
}
/// <summary>
/// Runs cleanup without the disposing step, so page renderers, which are other managed objects, are
/// not touched from the finalizer.
/// </summary>
~PdfFileDocument()
{
ReleaseResources(false);
}
/// <summary>
/// A missing file raises ArgumentException; a read-only file is opened for reading, and otherwise
/// read-write access is tried first, falling back to read-only when that open raises an
/// IOException.
/// </summary>
private static Stream OpenFile(string path)
{
if (path == null)
throw new ArgumentNullException("");
if (!File.Exists(path))
throw new ArgumentException("", "");
FileInfo file = new FileInfo(path);
bool readOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;
if (readOnly)
return file.OpenRead();
try
{
return file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
}
catch (IOException)
{
return file.OpenRead();
}
}
private static Stream CreateStream(byte[] data)
{
if (data == null)
throw new ArgumentNullException("");
return new MemoryStream(data);
}
/// <summary>
/// With incremental update, the writer seeks to the end of the held stream and appends the new
/// section; otherwise the whole document is saved again from offset zero, and the resulting bytes
/// are then copied into the file at filePath when one was given.
/// </summary>
public void SaveToFile()
{
Save(saveBuffer);
if (!documentStream.CanWrite)
throw new PdfException("");
using (PdfWriter writer = new PdfWriter(documentStream))
{
if (FileStructure.IncrementalUpdate)
{
writer.Seek(writer.GetLength());
WriteDocument(writer);
}
else
{
writer.Seek(0L);
Save(documentStream);
}
if (!string.IsNullOrEmpty(filePath))
{
using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
{
int length = (int)documentStream.Length;
documentStream.Position = 0L;
byte[] buffer = new byte[length];
documentStream.Read(buffer, 0, length);
file.Write(buffer, 0, length);
file.Flush();
}
}
}
}
public void CreateForm()
{
if (MForm == null)
{
MForm = new PdfFormWidget(CrossTable);
Catalog.SetItem("AcroForm", new PdfReferenceObject((IPdfWrapper)MForm));
Catalog.Modify(MForm);
}
}
/// <summary>
/// Finds the named signature widget, takes the byte-range array from its value dictionary, and has
/// the verifier check the bytes those ranges cover; any failure inside the try becomes an
/// ArgumentException naming the signature.
/// </summary>
internal override bool VerifySignature(string name)
{
if (name == null || name == "")
throw new ArgumentException("Parameter empty or null");

PdfFormWidget form = (PdfFormWidget)Form;
if (form != null)
{
if (form.FieldsWidget == null)
throw new ApplicationException("Document doesn't contain any signature field");
else if (form.FieldsWidget.Count == 0)
throw new ApplicationException("Document doesn't contain any signature field");
}

PdfSignatureFieldWidget signWidget = GetSignFieldWidget(form, name);
if (signWidget == null)
    throw new ApplicationException(String.Format("Signature with name {0} was not found", name));

PdfDictionary dic = signWidget.Dictionary;
try
{
    PdfDictionary FieldValue;
    if (dic.GetItem("V") is PdfReferenceObject)
        FieldValue = (dic.GetItem("V") as PdfReferenceObject).GetObject() as PdfDictionary;
    else
        FieldValue = dic.GetItem("V") as PdfDictionary;
    if (FieldValue == null)
        return false;

    PdfArrayValue range = FieldValue.GetItem("Contents") as PdfArrayValue;
    if (range == null)
        range = FieldValue.GetItem("") as PdfArrayValue;
    byte[] buffer = CreateTable(range);

    // When the widget after the named one has a different title, the byte range comes from that
    // widget's dictionary instead of the named one.
    PdfSignatureFieldWidget nextWidget = GetNextSignFieldWidget(form, name);
    PdfDictionary nextDic = nextWidget == null ? null : nextWidget.Dictionary;
    if (nextDic != null && nextDic.GetItem("T") != null && (nextDic.GetItem("T") as PdfStringValue).GetValue() != name)
    {
        range = nextDic.GetItem("") as PdfArrayValue;
        if (range == null)
            range = nextDic.GetItem("") as PdfArrayValue;
        return PdfSignatureVerifier.Create(FieldValue).Verify(CreateTable(range));
    }
    return PdfSignatureVerifier.Create(FieldValue).Verify(buffer);
}
catch (Exception)
{
    throw new ArgumentException(string.Format("Document was not signed with {0} name.",name));
}
}
/// <summary>
/// Returns the first signature widget in field order whose signature name or T title equals the
/// name, or null when none does.
/// </summary>
private PdfSignatureFieldWidget GetSignFieldWidget(PdfFormWidget coll,string name)
{
PdfSignatureFieldWidget focus = null;
for (int i = 0; i < coll.FieldsWidget.Count; i++)
{
    focus = coll.FieldsWidget[i] as PdfSignatureFieldWidget;
    if (focus == null)
        continue;
    PdfDictionary dic = focus.Dictionary;
    if (focus.Signature != null && focus.Signature.SignatureName == name)
        return focus;
    if (dic != null && dic.GetItem("T") != null)
    {
        if ((dic.GetItem("T") as PdfStringValue).GetValue() == name)
            return focus;
    }
}
return null;
}
/// <summary>
/// Returns the widget after the first match, or the match itself when it is the last field; the
/// next entry is cast with as, so a non-signature neighbour gives null, and with no match the
/// result is the last field's cast, null when that field is not a signature widget.
/// </summary>
private PdfSignatureFieldWidget GetNextSignFieldWidget(PdfFormWidget coll, string name)
{
PdfSignatureFieldWidget focus = null;
for (int i = 0; i < coll.FieldsWidget.Count; i++)
{
    focus = coll.FieldsWidget[i] as PdfSignatureFieldWidget;
    if (focus == null)
        continue;
    PdfDictionary dic = focus.Dictionary;
    bool found = dic != null && dic.GetItem("T") != null && (dic.GetItem("T") as PdfStringValue).GetValue() == name;
    if (!found)
        found = focus.Signature != null && focus.Signature.SignatureName == name;
    if (!found)
        continue;
    if (i != coll.FieldsWidget.Count - 1)
        return coll.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
    return focus;
}
return focus;
}
/// <summary>
/// Reports true when a kid dictionary of any signature widget carries a Contents string equal to
/// the literal compared here, or when the AcroForm dictionary has an Objects entry.
/// </summary>
internal bool HasSignatures()
{
PdfFormWidget coll = (PdfFormWidget)Form;

if (coll != null)
{
if (coll.FieldsWidget == null)
    throw new ApplicationException("Document doesn't contain any signature fieldwidget");
else if (coll.FieldsWidget.Count == 0)
    throw new ApplicationException("Document doesn't contain any signature fieldwidget");
}

for (int i = 0; i < coll.FieldsWidget.Count; i++)
{
    PdfSignatureFieldWidget signWidget = coll.FieldsWidget[i] as PdfSignatureFieldWidget;
    if (signWidget == null)
        continue;
    PdfDictionary field = signWidget.Dictionary;
    if (!field.ContainsKey("Kids"))
        continue;
    PdfArrayValue array = PdfCrossReference.Dereference(field.GetItem("Kids")) as PdfArrayValue;
    foreach (PdfDictionary d in array)
    {
        if (d.ContainsKey("Contents") && (PdfCrossReference.Dereference(d.GetItem("Contents")) as PdfStringValue).GetValue() == "")
            return true;
    }
}
PdfDictionary catalog = PdfCrossReference.Dereference(Catalog.GetItem("AcroForm")) as PdfDictionary;
if (catalog == null)
    return false;
return catalog.ContainsKey("Objects");
}
/// <summary>
/// Removes signature widgets whose kids carry the matching Contents string, then drops the Objects
/// entry from the AcroForm dictionary.
/// </summary>
internal void RemoveSignatureFields()
{
PdfFormWidget coll = (PdfFormWidget)Form;

if (coll != null)
{
if (coll.FieldsWidget == null)
    throw new ApplicationException("Document doesn't contain any signature fieldwidget");
else if (coll.FieldsWidget.Count == 0)
    throw new ApplicationException("Document doesn't contain any signature fieldwidget");
}

for (int i = 0; i < coll.FieldsWidget.Count; i++)
{
    PdfSignatureFieldWidget signWidget = coll.FieldsWidget[i] as PdfSignatureFieldWidget;
    if (signWidget == null)
        continue;
    PdfDictionary field = signWidget.Dictionary;
    if (!field.ContainsKey("Kids"))
        continue;
    PdfArrayValue array = PdfCrossReference.Dereference(field.GetItem("Kids")) as PdfArrayValue;
    foreach (PdfDictionary d in array)
    {
        if (d.ContainsKey("Contents") && (PdfCrossReference.Dereference(d.GetItem("Contents")) as PdfStringValue).GetValue() == "")
            coll.FieldsWidget.Remove(signWidget);
    }
}
PdfDictionary catalog = PdfCrossReference.Dereference(Catalog.GetItem("AcroForm")) as PdfDictionary;
if (catalog.ContainsKey("Objects"))
    catalog.Remove("Objects");
}

/// <summary>
/// Get the signed data of the named signature from the document
/// </summary>
internal byte[] ExtractSignedData(string name)
{
// Matching uses the T title first and then the signature name; errors for one match are swallowed
// and the search moves on, so the result is null when nothing matches or every match fails.
if (name == null || name == "")
throw new ArgumentException("Parameter empty or null");

PdfFormWidget form = (PdfFormWidget)Form;
if (form != null)
{
if (form.FieldsWidget == null)
    throw new ApplicationException("Document doesn't contain any signature field");
else if (form.FieldsWidget.Count == 0)
    throw new ApplicationException("Document doesn't contain any signature field");
}
for (int i = 0; i < form.FieldsWidget.Count; i++)
{
    PdfSignatureFieldWidget pdfSign = form.FieldsWidget[i] as PdfSignatureFieldWidget;
    if (pdfSign == null)
        continue;
    PdfDictionary dic = pdfSign.Dictionary;
    bool found = dic != null && dic.GetItem("T") != null && (dic.GetItem("T") as PdfStringValue).GetValue() == name;
    if (!found)
        found = pdfSign.Signature != null && pdfSign.Signature.SignatureName == name;
    if (!found)
        continue;
    try
    {
        PdfDictionary FieldValue;
        if (dic.GetItem("V") is PdfReferenceObject)
            FieldValue = (dic.GetItem("V") as PdfReferenceObject).GetObject() as PdfDictionary;
        else
            FieldValue = dic.GetItem("V") as PdfDictionary;
        IPdfPrimitive contents = FieldValue.GetItem("");
        if (contents is PdfNullValue)
            return null;
        return PdfSignatureVerifier.Create(FieldValue).GetSignedData();
    }
    catch
    {
    }
}
return null;
}
internal byte[] ExtractSignatureValue(string name)
{
// Unlike ExtractSignedData, only the T title is matched here; the raw bytes of the Content string
// are returned, and any failure reading them becomes an ArgumentException.
if (name == null || name == "")
throw new ArgumentException("Parameter empty or null");

PdfFormWidget form = (PdfFormWidget)Form;
if (form != null)
{
if (form.FieldsWidget == null)
    throw new ApplicationException("Document doesn't contain any signature field");
else if (form.FieldsWidget.Count == 0)
    throw new ApplicationException("Document doesn't contain any signature field");
}
for (int i = 0; i < form.FieldsWidget.Count; i++)
{
    PdfSignatureFieldWidget pdfSign = form.FieldsWidget[i] as PdfSignatureFieldWidget;
    if (pdfSign == null)
        continue;
    PdfDictionary dic = pdfSign.Dictionary;
    if (dic == null || dic.GetItem("T") == null)
        continue;
    if ((dic.GetItem("T") as PdfStringValue).GetValue() != name)
        continue;
    try
    {
        PdfDictionary FieldValue;
        if (dic.GetItem("V") is PdfReferenceObject)
            FieldValue = (dic.GetItem("V") as PdfReferenceObject).GetObject() as PdfDictionary;
        else
            FieldValue = dic.GetItem("V") as PdfDictionary;
        return (FieldValue.GetItem("Content") as PdfStringValue).GetBytes();
    }
    catch
    {
        throw new ArgumentException(string.Format("Document was not signed with {0} name",name));
    }
}
return null;
}
/// <summary>
/// Treats the array as offset and length pairs; an odd trailing element is ignored by the integer
/// division, and every pair plus their total must fit inside the held stream before any byte is
/// copied.
/// </summary>
private byte[] CreateTable(PdfArrayValue a)
{
byte[] buffer;
int position = 0;
long total = 0;
long streamLength = documentStream.Length;

for (int i = 0; i < (a.GetCount() / 2); i++)
{
int start = (a.GetElement(2 * i) as PdfNumberValue).GetInt();
int length = (a.GetElement(2 * i + 1) as PdfNumberValue).GetInt();
if (start < 0 || length < 0 || (long)start + length > streamLength)
throw new PdfException("Invalid byte range");
total += length;
}
if (total > streamLength)
throw new PdfException("Invalid byte range");

buffer = new byte[total];
position = 0;

// For [0, 100, 200, 50] the buffer holds 150 bytes: bytes 0 to 99 at offset 0, then position
// becomes 100 and bytes 200 to 249 follow.
for (int j = 0; j < a.GetCount() / 2; j++)
{
ReadCache(buffer, (a.GetElement(2 * j) as PdfNumberValue).GetInt(), position, (a.GetElement(2 * j + 1) as PdfNumberValue).GetInt());
position = (a.GetElement(2 * j + 1) as PdfNumberValue).GetInt();
}
return buffer;
}
/// <summary>
/// Saves and restores the stream position so other readers of documentStream are unaffected; the
/// returned count can be less than length at the end of the stream.
/// </summary>
private int ReadCache(byte[] buffer, int position, int offset, int length)
{
long index = documentStream.Position;
documentStream.Seek(position, System.IO.SeekOrigin.Begin);
int count = documentStream.Read(buffer, offset, length);
documentStream.Seek(index, System.IO.SeekOrigin.Begin);
return count;
}
public PdfAttachmentCollection CreateAttachments()
{
attachments = new PdfAttachmentCollection();
// The Names dictionary is created first so the embedded-files entry has somewhere to live.
Catalog.CreateNames();
Catalog.GetNames().SetEmbeddedFiles(attachments);
return attachments;
}
public PdfBookmarkCollection CreateBookmarks()
{
MBookmarks = new PdfBookmarkCollection();
// The catalog stores a reference to the collection, so later changes to it are written with the
// document.
Catalog.SetItem("Outlines", new PdfReferenceObject((IPdfWrapper)MBookmarks));
return MBookmarks;
}
public override void Save(Stream stream)
{
using (PdfWriter writer = new PdfWriter(stream))
{
PrepareSave();
// A full rewrite is needed when encryption was toggled, the encryptor changed, incremental update
// is off, or the header version differs from FileStructure.Version; otherwise the original bytes
// are copied and the changes appended.
bool rewrite = Security.Enabled != isEncrypted
|| (isEncrypted && Security.Encryptor.IsChanged())
|| !FileStructure.IncrementalUpdate
|| ParseVersion(false) != FileStructure.Version;
if (!rewrite)
{
CopyOriginal(writer);
WriteDocument(writer);
return;
}
PdfCrossReference crossTable = CrossTable;
// Writes through a fresh cross-reference table over the same stream and encrypt dictionary; the
// finally block restores the original table even when writing throws.
base.SetCrossTable(new PdfCrossReference(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
CrossTable.SetDocument(this);
try
{
WriteDocument(writer);
}
finally
{
base.SetCrossTable(crossTable);
}
}
}
internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
{
// A form is created only when there is at least one field to add.
if (fields.Count > 0 && Form == null)
CreateForm();
for (int i = 0, count = fields.Count; i < count; i++)
{
PdfField field = fields[i];
Form.Fields.Add(field, page);
}
}
internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayValue> resources)
{
return Pages.ImportPage(document, page, resources);
}
public override PdfDocumentInformation DocumentInformation
{
get
{
// Built once from the trailer's information entry, falling back to the base implementation when
// that entry does not resolve to a dictionary.
if (documentInformation == null)
{
PdfDictionary trailer = CrossTable.GetTrailer();
PdfDictionary info = PdfCrossReference.Dereference(trailer.GetItem("")) as PdfDictionary;
if (info == null)
documentInformation = base.DocumentInformation;
else
documentInformation = new PdfDocumentInformation(info, Catalog);
}
return documentInformation;
}
}
internal override PdfForm GetForm()
{
PdfFormWidget form = Form as PdfFormWidget;
if (form == null)
CreateForm();
return Form;
}
public override void Dispose()
{
ReleaseResources(true);
// Finalization is suppressed only after resources are released.
GC.SuppressFinalize(this);
}
void IDisposable.Dispose()
{
Dispose();
}
private void ReleaseResources(bool disposing)
{
if (disposed)
return;
// The flag is set before any release work, so a second call does nothing even if this one throws.
disposed = true;
if (disposing && Pages.Count > 0)
{
for (int i = 0; i < Pages.Count; i++)
{
PdfPageBase page = Pages[i];
PdfPageRenderer renderer = page.RenderPage;
if (renderer != null)
renderer.Dispose();
}
}
if (closeStream && documentStream != null)
{
documentStream.Close();
documentStream.Dispose();
}
documentStream = null;
MForm = null;
MPages = null;
MBookmarks = null;
}
public override void Close(bool completely)
{
m_sections = null;
base.Close(completely);
Dispose();
}
/// <summary>
/// MemberwiseClone copies references, so the clone shares the stream, cross-reference table and
/// catalog with this instance.
/// </summary>
public override object Clone()
{
return MemberwiseClone();
}
/// <summary>
/// Fills an array with pairs of starting page index and label for each top-level kid of the page
/// tree; kids holding 3 and 2 pages give [0, label0, 3, label1].
/// </summary>
internal void RebuildPageNumbers()
{
PdfDictionary labels = Catalog.GetItem("") as PdfDictionary;
if (labels == null)
{
labels = new PdfDictionary();
Catalog.SetValue("", labels);
}
PdfArrayValue nums = new PdfArrayValue();
labels.SetValue("", nums);
IPdfPrimitive pagesObject = Catalog.GetItem("");
PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
PdfArrayValue kids = pages.GetItem("") as PdfArrayValue;
int pageIndex = 0;
for (int i = 0; i < kids.GetCount(); i++)
{
PdfPageNumber pageNumber = MPageNumberCollection[i];
// A null entry in the collection is replaced by a default page number.
if (pageNumber == null)
pageNumber = new PdfPageNumber();
nums.Add(new PdfNumberValue(pageIndex));
PdfReferenceObject reference = kids.GetElement(i) as PdfReferenceObject;
PdfDictionary node = CrossTable.GetObject(reference) as PdfDictionary;
PdfArrayValue nodeKids = node.GetItem("") as PdfArrayValue;
pageIndex += nodeKids.GetCount();
nums.Add(((IPdfWrapper)pageNumber).GetElement());
}
}
internal override bool IsEncrypted
{
get { return isEncrypted; }
}
private void Load(Stream stream)
{
// The stream must support reading and seeking because offsets in the cross-reference table are
// read by seeking.
if (!stream.CanRead || !stream.CanSeek)
throw new ArgumentException("", "");
documentStream = stream;
PdfDocumentStream objects = new PdfDocumentStream();
base.SetObjects(objects);
m_sections = new PdfSectionCollection(this);
PdfCrossReference crossTable = new PdfCrossReference(stream, this);
// When the cross-reference table could not be loaded, objects are parsed directly from the stream
// and the table is rebuilt from them.
if (!crossTable.GetXRefTable().Loaded)
{
PdfObjectParser parser = new PdfObjectParser(stream, crossTable.GetXRefTable());
Dictionary<long, PdfXRefTable.XRefEntry> entries = parser.ParseObjects();
crossTable.GetXRefTable().Rebuild(entries, crossTable);
}
base.SetCrossTable(crossTable);
// CheckEncryption installs the encryptor on the cross-reference table before the catalog and
// document information are read.
isEncrypted = CheckEncryption();
base.SetCatalog(LoadCatalog());
SyncDocumentInformation();
ReadVersion();
ReadMarkInfo();
}
/// <summary>
/// Copies a boolean entry of the mark-info dictionary into FileStructure.TaggedPdf when present.
/// </summary>
private void ReadMarkInfo()
{
PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetItem("") as PdfDictionary;
if (markInfo != null && markInfo.ContainsKey(""))
{
PdfBooleanValue marked = markInfo.GetItem("") as PdfBooleanValue;
FileStructure.TaggedPdf = marked.GetValue();
}
}
private void ReadVersion()
{
FileStructure.Version = ParseVersion(true);
}
/// <summary>
/// Reads the first two header tokens from offset zero; a missing header or an unrecognised token
/// leaves version 1.5, and only the initial read may switch incremental update off.
/// </summary>
private PdfVersion ParseVersion(bool resetIncremental)
{
PdfVersion version = PdfVersion.Version1_5;
PdfStreamReader reader = new PdfStreamReader(documentStream);
reader.Seek(0L);
string token = reader.ReadToken();
if (!token.StartsWith(""))
return version;
token = reader.ReadToken();
if (token == null)
return version;
if (token == "")
version = PdfVersion.Version1_0;
else if (token == "")
version = PdfVersion.Version1_1;
else if (token == "")
{
version = PdfVersion.Version1_2;
if (resetIncremental)
FileStructure.IncrementalUpdate = false;
}
else if (token == "")
version = PdfVersion.Version1_3;
else if (token == "")
version = PdfVersion.Version1_4;
else if (token == "")
version = PdfVersion.Version1_5;
else if (token == "")
version = PdfVersion.Version1_6;
else if (token == "")
version = PdfVersion.Version1_7;
return version;
}
/// <summary>
/// The raw catalog dictionary is replaced by its wrapper in the object collection, so writes go
/// through the wrapper.
/// </summary>
private PdfCatalog LoadCatalog()
{
PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
PdfObjects.ReplaceObject(CrossTable.GetDocumentCatalog(), catalog);
CheckModified(catalog);
return catalog;
}
/// <summary>
/// Each of two catalog entries may be a reference or a direct dictionary; either one holding one of
/// the two keys marks the document modified, and the second check is skipped once the flag is set.
/// </summary>
private void CheckModified(PdfDictionary catalog)
{
if (catalog.ContainsKey(""))
{
PdfDictionary first;
if (catalog.GetItem("") is PdfReferenceObject)
first = (catalog.GetItem("") as PdfReferenceObject).GetObject() as PdfDictionary;
else
first = catalog.GetItem("") as PdfDictionary;
if (first != null && (first.ContainsKey("") || first.ContainsKey("")))
IsModified = true;
}
if (IsModified)
return;
if (catalog.ContainsKey(""))
{
PdfDictionary second;
if (catalog.GetItem("") is PdfReferenceObject)
second = (catalog.GetItem("") as PdfReferenceObject).GetObject() as PdfDictionary;
else
second = catalog.GetItem("") as PdfDictionary;
if (second != null && (second.ContainsKey("") || second.ContainsKey("")))
IsModified = true;
}
}
/// <summary>
/// A direct trailer value is wrapped in a reference before dereferencing so both forms resolve the
/// same way.
/// </summary>
private void SyncDocumentInformation()
{
PdfDictionary info = null;
IPdfPrimitive infoObject = CrossTable.GetTrailer().GetItem("");
if (infoObject != null)
{
if (infoObject is PdfReferenceObject)
info = PdfCrossReference.Dereference(infoObject) as PdfDictionary;
else
info = PdfCrossReference.Dereference(new PdfReferenceObject(infoObject)) as PdfDictionary;
}
// Only for encrypted documents with XMP metadata, each information entry that already exists is
// overwritten by its XMP value when that value is non-empty and differs.
if (info != null && isEncrypted && Catalog.GetMetadata() != null)
{
XmpMetadata metadata = Catalog.GetMetadata();
if (info.ContainsKey("") && metadata.PDFSchema != null)
{
string producer = metadata.PDFSchema.GetProducer();
if (producer != string.Empty && producer != (info.GetItem("") as PdfStringValue).GetValue())
info.SetValue("", new PdfStringValue(producer));
}
if (info.ContainsKey("") && metadata.DublinCoreSchema.GetCreator().GetItems() != null)
{
string creator = metadata.DublinCoreSchema.GetCreator().GetItems()[0];
if (creator != string.Empty && creator != (info.GetItem("") as PdfStringValue).GetValue())
info.SetValue("", new PdfStringValue(creator));
}
if (info.ContainsKey("") && metadata.DublinCoreSchema != null)
{
string text = metadata.DublinCoreSchema.GetTitle().GetDefaultText();
if (text != string.Empty && text != (info.GetItem("") as PdfStringValue).GetValue())
info.SetValue("", new PdfStringValue(text));
}
if (info.ContainsKey("") && metadata.BasicSchema != null)
{
string creatorTool = metadata.BasicSchema.GetCreatorTool();
if (creatorTool != string.Empty && creatorTool != (info.GetItem("") as PdfStringValue).GetValue())
info.SetValue("", new PdfStringValue(creatorTool));
}
if (info.ContainsKey("") && metadata.BasicSchema != null)
{
DateTime createDate = metadata.BasicSchema.GetCreateDate();
if (createDate.ToString() != string.Empty && createDate.ToString() != (info.GetItem("") as PdfStringValue).GetValue())
info.SetValue("", new PdfStringValue(createDate.ToString("")));
}
if (info.ContainsKey("") && metadata.BasicSchema != null)
{
DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
if (modifyDate.ToString() != string.Empty && modifyDate.ToString() != (info.GetItem("") as PdfStringValue).GetValue())
info.SetValue("", new PdfStringValue(modifyDate.ToString("")));
}
}
if (info != null)
{
// The wrapper replaces the raw dictionary in the object collection so edits made through
// DocumentInformation are the ones saved.
documentInformation = new PdfDocumentInformation(info, Catalog);
PdfObjects.ReplaceObject(info, ((IPdfWrapper)documentInformation).GetElement());
}
}
/// <summary>
/// No encrypt dictionary means not encrypted; otherwise the trailer ID is required and its first
/// element is used to test the password.
/// </summary>
private bool CheckEncryption()
{
bool encrypted = false;
PdfDictionary trailer = CrossTable.GetTrailer();
PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
if (encryptDictionary == null)
return encrypted;
if (password == null)
password = string.Empty;
IPdfPrimitive id = trailer.GetItem("");
if (id == null)
throw new PdfDocumentException("");
PdfArrayValue idArray = id as PdfArrayValue;
PdfStringValue firstId = idArray.GetElement(0) as PdfStringValue;
encrypted = true;
PdfEncryptor encryptor = new PdfEncryptor();
if (encryptDictionary.ContainsKey(""))
encryptor.SetEncryptMetadata((encryptDictionary.GetItem("") as PdfBooleanValue).GetValue());
encryptor.ReadFromDictionary(encryptDictionary);
// A wrong password closes the document completely before throwing.
if (!encryptor.CheckPassword(password, firstId))
{
Close(true);
throw new PdfDocumentException("");
}
// The encrypt dictionary is marked as not encrypted itself, and the encryptor is handed to both
// the security object and the cross-reference table.
encryptDictionary.SetEncrypted(false);
PdfSecurity security = new PdfSecurity();
security.Encryptor = encryptor;
base.SetSecurity(security);
CrossTable.SetEncryptor(encryptor);
return encrypted;
}
/// <summary>
/// A missing AcroForm or one without fields falls back to a second catalog entry; a missing
/// AcroForm leaves the empty fields array, so the fallback applies there too.
/// </summary>
private PdfDictionary GetAcroForm()
{
PdfCatalog catalog = Catalog;
PdfDictionary acroForm = PdfCrossReference.Dereference(catalog.GetItem("AcroForm")) as PdfDictionary;
PdfArrayValue fields = new PdfArrayValue();
if (acroForm != null && acroForm.ContainsKey("Fields"))
fields = acroForm.GetItem("Fields") as PdfArrayValue;
if (catalog.ContainsKey("") && fields.GetCount() == 0)
acroForm = PdfCrossReference.Dereference(catalog.GetItem("")) as PdfDictionary;
return acroForm;
}
private PdfDictionary GetEmbeddedFiles()
{
PdfCatalog catalog = Catalog;
return PdfCrossReference.Dereference(catalog.GetItem("")) as PdfDictionary;
}
/// <summary>
/// Page labels are rebuilt only when PageNumber was set; the file writer is stored after the
/// cross-reference table has written the document.
/// </summary>
private void WriteDocument(PdfWriter writer)
{
writer.SetDocument(this);
if (MPodPageNumbers)
RebuildPageNumbers();
CrossTable.Save(writer);
PdfFileWriter fileWriter = new PdfFileWriter(writer);
base.SetFileWriter(fileWriter);
}
/// <summary>
/// Copies the whole held stream from offset zero, which the incremental Save path then extends.
/// </summary>
private void CopyOriginal(PdfWriter writer)
{
long length = documentStream.Length;
byte[] buffer = new byte[length];
documentStream.Position = 0L;
documentStream.Read(buffer, 0, (int)length);
writer.Write(buffer);
}
/// <summary>
/// Reads the whole stream from offset zero and drops trailing zero bytes; a 10-byte input ending in
/// two zeros yields an 8-byte copy, whose position is left at its end.
/// </summary>
private Stream TrimTrailingZeros(Stream stream)
{
byte[] buffer = new byte[stream.Length];
stream.Position = 0L;
stream.Read(buffer, 0, buffer.Length);
int end = buffer.Length - 1;
while (buffer[end] == 0)
end--;
byte[] data = new byte[end + 1];
Array.Copy(buffer, data, end + 1);
MemoryStream result = new MemoryStream();
result.Write(data, 0, data.Length);
return result;
}
}
