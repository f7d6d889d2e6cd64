/*
 * Exposes a document's settings as typed properties kept in a PropertyTable, where each property
 * reads and writes one integer key through GetProperty and SetProperty. The Document property is
 * the hub: assigning it stores the object and refreshes Revision, and the Properties and Info
 * views, Save, LookupName, GetStream and ObjectId all work from it. Save writes the document to a
 * stream under StoredName, and refuses to when a stored path is set.
 */
using System;
using System.IO;

internal class DocumentSaver
{
    /// <summary>
    /// Supplied by the constructor; this class keeps no values of its own, so all of its state
    /// lives in this table.
    /// </summary>
    private readonly PropertyTable _table;

    internal DocumentSaver(PropertyTable table)
    {
        _table = table;
    }

    public void Save(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException();

        // A set StoredPath blocks saving. Document must also be set here, or the call below fails
        // with a null reference.
        if (IsValidKey)
            throw new InvalidOperationException();

        Document.Save(stream, StoredName);
    }

    public void Save(string path)
    {
        // File.Create creates or overwrites the file before the checks in Save(stream) run, and
        // the using block closes it even when they throw.
        using (Stream stream = File.Create(path))
        {
            Save(stream);
        }
    }

    public string LookupName
    {
        get
        {
            // With no document there is nothing to resolve the stored name against, so no lookup
            // is made.
            if (Document == null)
                return "";

            return Document.ResolveName(StoredName);
        }
    }

    public MemoryStream GetStream(string name)
    {
        // The item found under the name must be a MemoryStream, or the cast throws; without a
        // CustomProperties2 document the result is null.
        if (Properties != null)
            return (MemoryStream)Properties.GetItems()[name];

        return null;
    }

    internal bool IsDetached
    {
        get
        {
            // Detached means a stored path is set but no document is attached; without a stored
            // path the result is false, whatever Document holds.
            if (IsValidKey)
                return Document == null;

            return false;
        }
    }

    public string StoredName
    {
        get { return (string)GetProperty(4113); }
        set
        {
            StringHelper.CheckArgument(value, "");
            SetProperty(4113, value);
        }
    }

    public bool IsValidKey
    {
        get { return StringHelper.IsSet(StoredPath); }
    }

    public string StoredPath
    {
        get { return (string)GetProperty(4114); }
        set
        {
            StringHelper.CheckArgument(value, "");
            SetProperty(4114, value);
        }
    }

    public string StoredTitle
    {
        get { return (string)GetProperty(4115); }
        set
        {
            StringHelper.CheckArgument(value, "");
            SetProperty(4115, value);
        }
    }

    public bool IsFlagged
    {
        get { return (bool)GetProperty(4116); }
        set { SetProperty(4116, value); }
    }

    public bool IsLocked
    {
        get { return (bool)GetProperty(826); }
        internal set { SetProperty(826, value); }
    }

    public bool IsHidden
    {
        get { return (bool)GetProperty(4117); }
        set { SetProperty(4117, value); }
    }

    public Guid ObjectId
    {
        get
        {
            // Tries the two views of Document in order: the item collection's id when Document is
            // a CustomProperties2, then Identifier when it is an EmbeddedImage, and otherwise
            // Guid.Empty.
            if (Properties != null)
                return Properties.GetItems().GetId();

            if (Info != null)
                return Info.Identifier;

            return Guid.Empty;
        }
    }

    internal Document3 Document
    {
        get { return (Document3)GetProperty(4112); }
        set
        {
            if (value == null)
                throw new ArgumentNullException();

            SetProperty(4112, value);
            // Revision is refreshed on each assignment so that it follows the newly attached
            // document.
            UpdateRevision();
        }
    }

    internal CustomProperties2 Properties
    {
        // A type test on Document that gives null when the document isn't a CustomProperties2,
        // which is why callers check it before use.
        get { return (object)Document as CustomProperties2; }
    }

    internal EmbeddedImage Info
    {
        get { return (object)Document as EmbeddedImage; }
    }

    private void UpdateRevision()
    {
        // Revision is overwritten only when the document has properties and its items contain the
        // checked entry; in every other case the earlier value stays.
        if (Properties == null)
            return;

        if (!Properties.GetItems().Contains(""))
            return;

        var enumerator = new PropertyEnumerator(Properties.GetItems());
        Revision = enumerator.ReadRevision();
    }

    internal int Revision
    {
        get { return (int)GetProperty(267); }
        set { SetProperty(267, value); }
    }

    internal ViewSettings ViewSettings
    {
        get { return (ViewSettings)GetProperty(4118); }
        set { SetProperty(4118, value); }
    }

    internal int PageCount
    {
        get { return (int)GetProperty(4119); }
        set { SetProperty(4119, value); }
    }

    private object GetProperty(int key)
    {
        return _table.GetValue(key);
    }

    private void SetProperty(int key, object value)
    {
        _table.SetValue(key, value);
    }
}
