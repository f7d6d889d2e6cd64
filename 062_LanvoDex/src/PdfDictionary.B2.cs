// The 015 copy of the PDF dictionary, PdfObjectDictionary, is this class (same fields and members in the same
// order; joined in RenamedTypes.PdfCore.cs). Its member names that PdfDictionary lacks, forwarded to the member
// in the same place of this copy.
internal partial class PdfDictionary
{
    internal int GetCount() { return Count; }
    internal bool GetIsNew() { return IsLocal; }
    internal void SetIsNew(bool value) { IsLocal = value; }
    internal bool GetIsAttached() { return IsModified; }
    internal void SetIsAttached(bool value) { IsModified = value; }
    internal bool GetIsSealed() { return IsReadOnly; }
    internal void SetIsSealed(bool value) { IsReadOnly = value; }
    internal LanvoDex.IO.PrimitiveStatus GetStatus() { return Status; }
    internal void SetStatus(LanvoDex.IO.PrimitiveStatus value) { Status = value; }
    internal bool Flag() { return Locked; }
    internal void SetIsHidden(bool value) { Locked = value; }
    internal int GetRevision() { return Priority; }
    internal void SetRevision(int value) { Priority = value; }
    internal PdfObject ResolveObjectPath(string key, string parentKey) { return GetValue(key, parentKey); }
    internal PdfString GetText(string key) { return GetDictionary(key); }
    internal int GetIntegerValue(string key) { return GetInt(key); }
    internal static void SetNameEntry(PdfDictionary dictionary, string key, string value) { SetName(dictionary, key, value); }
    internal void SetNameValue(string key, string value) { SetName(key, value); }
    internal void SetEscapedName(string key, string value, bool escape) { SetName(key, value, escape); }
    internal bool IsFlagged() { return Changed2; }
    internal void SetIsDirty(bool value) { if (value) { MarkChanged(); } }
    internal PdfName GetName(string key) { return this[key] as PdfName; }
    internal void izx(string key, PdfObject value) { this[key] = value; }
    internal PdfObject ResolveNamedObject(PdfCrossTable crossTable, string key, string parentKey) { return GetValue(crossTable, key, parentKey); }
    internal PdfObject ResolveNamedObject(PdfCrossTable crossTable, PdfName key, PdfName parentKey) { return GetValue(crossTable, key.Value, parentKey.Value); }
    // The save events under the 015 callers' names (Pdf3DAnimation, PdfFormWidget and PdfPageWidget put the handler
    // that does the pre-save work on AddChanging, PdfSection/PdfPageWidget the after-save one on AddChanged).
    internal void AddChanging(ChangeHandler handler) { BeginSave += handler; }
    internal void AddChanged(ChangeHandler handler) { EndSave += handler; }
    // 062's names for the same subscriptions (PdfAction, PdfAnnotation, PdfSignature, 062 PdfPageWidget copy;
    // PdfSectionCollection's AddChangeHandler stands where 015's section collection calls AddChanging).
    internal void AddBeginSaveHandler(ChangeHandler handler) { BeginSave += handler; }
    internal void AddEndSaveHandler(ChangeHandler handler) { EndSave += handler; }
    internal void AddChangeHandler(ChangeHandler handler) { BeginSave += handler; }
}

// 062 PdfCatalog ends its constructor with base.SetWrapper(this) where its copies call MarkClean(this) (015
// DocumentCatalog), OnPersisted(this) / SetOwner(this) (024 catalogs): the dictionary as read is unchanged.
internal partial class PdfDictionary
{
    internal void SetWrapper(object owner)
    {
        FreezeChanges(owner);
    }
}

// The annotation and sound-stream keys the loaded annotations read a dictionary by (062 PdfStyledAnnotationWidget:
// PdfDictionary.Rect/Contents/P/Flags/Color/Border/Kids; 062 PdfSoundAnnotationWidget: Name/AP/R/C/B/E): the PDF
// keys of those entries (ISO 32000 12.5.2 annotation /F flags and /C colour, 13.3 sound /R rate, /C channels,
// /B bits, /E encoding).
internal partial class PdfDictionary
{
    internal const string Rect = "Rect";
    internal const string Contents = "Contents";
    internal const string P = "P";
    internal const string Flags = "F";
    internal const string Color = "C";
    internal const string Border = "Border";
    internal const string Kids = "Kids";
    internal const string Name = "Name";
    internal const string AP = "AP";
    internal const string R = "R";
    internal const string C = "C";
    internal const string B = "B";
    internal const string E = "E";
    internal const string Sound = "Sound";
    // the sound file name in the appearance dictionary: 062 PdfSoundAnnotationWidget reads AP[FileName] where 015's copy of the
    // same method reads AP[PdfDictionary.Name]
    internal const string FileName = "Name";
}

// The 015 name of the date reader (015 PdfObjectDictionary.GetDate = GetDateTime; PdfAttachmentCollection reads
// an embedded file's /CreationDate and /ModDate with it).
internal partial class PdfDictionary
{
    internal System.DateTime GetDate(PdfString value) { return GetDateTime(value); }
    // the 024 annotation widgets' name (PdfFreeTextAnnotationWidget/PdfTextAnnotationWidget creation and modified dates)
    internal System.DateTime DateTimeDictionaryStrToDt(PdfString value) { return GetDateTime(value); }
}
