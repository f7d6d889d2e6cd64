// The PDF dictionary under the member names that its callers in the other renderings of this
// library use (062, 024 and the obfuscated ones). Each member forwards to the member of this
// copy (015) that does the same work; the copies in 024 (PdfDictionary*.cs) show which is which.
internal partial class PdfDictionary
{
    // PdfObject (the primitive as 062 names it): status, indirect flag and object number.
    LanvoDex.IO.PrimitiveStatus PdfObject.GetStatus() { return Status; }
    void PdfObject.SetStatus(LanvoDex.IO.PrimitiveStatus status) { Status = status; }
    bool PdfObject.IsModified() { return Locked; }
    void PdfObject.SetModified(bool value) { Locked = value; }
    int PdfObject.GetIndex() { return Priority; }
    void PdfObject.SetIndex(int index) { Priority = index; }

    // PdfObject.Accept: the writer saves every primitive through it (062 PdfArray.Accept, ContentStream.WriteTo
    // overriding this copy's WriteTo(IPdfWriter)); the dictionary writes itself with its save events.
    public void Accept(IPdfWriter writer) { WriteTo(writer); }

    // IModifiable: the change flag is frozen by its owner.
    void IModifiable.SetValue(object value) { FreezeChanges(value); }

    // The indexer read by key.
    internal IPdfPrimitive ᜈ(string key) { return this[key]; }
    internal IPdfPrimitive ᜈ(PdfName key) { return this[key]; }
    internal IPdfPrimitive jrm(string key) { return this[key]; }
    internal IPdfPrimitive Get(string key) { return this[key]; }
    internal IPdfPrimitive Get(PdfName key) { return this[key]; }
    internal IPdfPrimitive fgo(string key) { return this[key]; }
    internal IPdfPrimitive bsm(string key) { return this[key]; }
    internal IPdfPrimitive jrd(string key) { return this[key]; }
    internal IPdfPrimitive kiu(string key) { return this[key]; }
    internal IPdfPrimitive izy(string key) { return this[key]; }
    internal IPdfPrimitive GetProperty(string key) { return this[key]; }
    internal IPdfPrimitive GetProperty(PdfName key) { return this[key]; }
    internal IPdfPrimitive GetEntry(string key) { return this[key]; }
    internal IPdfPrimitive GetEntry(PdfName key) { return this[key]; }

    // The key test.
    internal bool ᜆ(string key) { return ContainsKey(key); }
    internal bool ᜆ(PdfName key) { return ContainsKey(key); }
    internal bool jrx(string key) { return ContainsKey(key); }
    internal bool jro(string key) { return ContainsKey(key); }
    internal bool fgz(string key) { return ContainsKey(key); }
    internal bool ContainsName(string key) { return ContainsKey(key); }
    internal bool ContainsName(PdfName key) { return ContainsKey(key); }
    internal IPdfPrimitive GetValue(PdfName key) { return this[key]; }
    internal bool ContainsEntry(PdfName key) { return ContainsKey(key); }
    internal bool HasName(string key) { return ContainsKey(key); }
    internal bool HasKey(PdfName key) { return ContainsKey(key); }
    internal bool ContainsKey2(string key) { return ContainsKey(key); }
    internal bool ContainsKey3(PdfName key) { return ContainsKey(key); }
    internal bool ContainsItem(string key) { return ContainsKey(key); }

    // The entries themselves.
    internal System.Collections.Generic.Dictionary<PdfName, IPdfPrimitive> GetItems() { return GetElements; }
    internal System.Collections.Generic.Dictionary<PdfName, IPdfPrimitive> Items() { return GetElements; }
    internal System.Collections.Generic.Dictionary<PdfName, IPdfPrimitive> GetEntries() { return GetElements; }
    internal System.Collections.Generic.Dictionary<PdfName, IPdfPrimitive> jrw() { return GetElements; }
    internal System.Collections.Generic.Dictionary<PdfName, IPdfPrimitive> dmh() { return GetElements; }
    internal System.Collections.ICollection GetKeys() { return Keys; }
    internal System.Collections.ICollection GetValues() { return Values; }
    internal int ItemCount() { return Count; }

    // The indexer written by key.
    internal void ᜀ(string key, IPdfPrimitive value) { this[key] = value; }
    internal void ᜀ(PdfName key, IPdfPrimitive value) { this[key] = value; }
    internal void fgn(string key, IPdfPrimitive value) { this[key] = value; }
    internal void fgw(string key, IPdfPrimitive value) { SetProperty(key, value); }
    internal void jrl(PdfName key, IPdfPrimitive value) { this[key] = value; }
    internal void jru(string key, IPdfPrimitive value) { this[key] = value; }
    internal void PutEntry(string key, IPdfPrimitive value) { this[key] = value; }
    internal void Add(string key, IPdfPrimitive value) { this[key] = value; }
    internal void Set(string key, IPdfPrimitive value) { this[key] = value; }
    internal void Set(PdfName key, IPdfPrimitive value) { this[key] = value; }

    // Set, or remove when the value is null.
    internal void SetOrRemove(string key, IPdfPrimitive value) { SetProperty(key, value); }
    internal void SetValue(string key, IPdfPrimitive value) { SetProperty(key, value); }
    internal void SetEntry(string key, IPdfPrimitive value) { SetProperty(key, value); }
    internal void Update(string key, IPdfPrimitive value) { SetProperty(key, value); }

    // Typed setters.
    internal void SetInteger(string key, int value) { SetNumber(key, value); }
    internal void SetInt(string key, int value) { SetNumber(key, value); }
    internal void acyw(string key, int value) { SetNumber(key, value); }
    internal void SetProperty(string key, int value) { SetNumber(key, value); }
    internal void SetProperty(string key, float value) { SetNumber(key, value); }
    internal void SetProperty(string key, string value) { SetName(key, value); }
    internal void SetFloat(string key, float value) { SetNumber(key, value); }
    internal void SetReal(string key, float value) { SetNumber(key, value); }
    internal void izq(string key, float value) { SetNumber(key, value); }
    internal void izq(string key, string value) { SetName(key, value); }
    internal void acyx(string key, string value) { SetName(key, value); }
    internal void SetText(string key, string value) { SetString(key, value); }
    internal void SetDate(string key, System.DateTime value) { SetDateTime(key, value); }
    internal PdfString GetString(string key) { return GetDictionary(key); }

    // Removal.
    internal void Remove(string key) { RemoveByName(key); }
    internal void RemoveName(string key) { RemoveByName(key); }
    internal void RemoveItem(string key) { RemoveByName(key); }
    internal void RemoveKey(PdfName key) { Remove(key); }
    internal void RemoveKey(string key) { RemoveByName(key); }

    // Flags: whether the strings of the dictionary are encrypted on save, local, read-only, changed.
    internal void SetAutoSave(bool value) { IsModified = value; }
    internal void SetEncrypted(bool value) { IsModified = value; }
    internal void ᜃ(bool value) { IsModified = value; }
    internal void fgu(bool value) { IsModified = value; }
    internal void SetTracked(bool value) { IsLocal = value; }
    // 062 SignatureHandler's names for the same flags (its 024 copy PdfSignatureWriter: GetTracked/SetTracked, SetAutoSave).
    internal bool GetEncrypt() { return IsLocal; }
    internal void SetEncrypt(bool value) { IsLocal = value; }
    internal void SetSecurityState(bool value) { IsModified = value; }
    internal bool GetFrozen() { return IsReadOnly; }
    internal void MarkModified() { MarkChanged(); }
    internal void Modify() { MarkChanged(); }
    internal void SetChanged() { MarkChanged(); }
    internal void SetChanged(bool value) { Changed2 = value; }
    internal void NotifyChanged() { OnChanged(); }
}
