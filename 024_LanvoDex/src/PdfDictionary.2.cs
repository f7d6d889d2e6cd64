/*
 * Keeps a PDF dictionary as a map from PdfName keys to PdfObject values, with typed setters that
 * change an existing value object in place when its type matches and otherwise store a new object.
 * Changes made through the indexers, Remove, Clear and the setters mark the dictionary dirty, and
 * GetFlag also reports dirty when any value that is an IFlagHolder reports dirty. Write calls
 * WriteTo, which writes fixed tokens around WriteEntries, raises ObjectChanged before the entries
 * and ObjectSaving after them, and turns document security off while the entries of a non-direct
 * dictionary are written. Navigate looks up a key and then follows a parent key upward until it
 * finds a value or runs out of dictionaries.
 */
using LanvoDex.Actions;
using LanvoDex.IO;
using LanvoDex.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal class PdfDictionary : PdfObject, IFlagHolder
{
  private const string DictionaryStart = "<<";
  private const string DictionaryEnd = ">>";
  /// <summary>
  /// GetDictionary returns this map itself, so edits made through that reference do not call
  /// MarkDirty.
  /// </summary>
  private Dictionary<PdfName, PdfObject> items;
  /// <summary>
  /// Both constructors set this to true; when it is false, WriteTo turns document security off
  /// while the entries are written.
  /// </summary>
  private bool isDirect;
  private bool isHidden;
  /// <summary>
  /// Set by MarkDirty and cached by GetFlag; cleared only by SetFlag with a document or dictionary
  /// owner, or by the IsDirty setter.
  /// </summary>
  private bool isDirty;
  private PrimitiveStatus status;
  private bool isEncrypted;
  private int generation;

  public PdfObject this[PdfName key]
  {
    get
    {
      if (key == (PdfName) null)
        throw new ArgumentNullException(PdfNamedAction.b("", 0));
      // A missing key yields null instead of throwing.
      return this.items.ContainsKey(key) ? this.items[key] : (PdfObject) null;
    }
    set
    {
      if (key == (PdfName) null)
        throw new ArgumentNullException(PdfNamedAction.b("", 1));
      // A null value is stored as a PrimitiveOptions instance, so the key stays present; use
      // Remove or SetValue to drop a key.
      if (value == null)
        value = (PdfObject) new PrimitiveOptions();
      this.items[key] = value;
      this.MarkDirty();
    }
  }

  public PdfObject this[string key]
  {
    get
    {
      // An empty key is rejected the same way as null.
      if (key == null || key == string.Empty)
        throw new ArgumentNullException(PdfNamedAction.b("", 16));
      return this[new PdfName(key)];
    }
    set
    {
      if (key == null || key == string.Empty)
        throw new ArgumentNullException(PdfNamedAction.b("", 8));
      PdfName name = this.CreateName(key);
      this[name] = value;
      this.MarkDirty();
    }
  }

  public int Count => this.items.Count;

  public ICollection Values => (ICollection) this.items.Values;

  internal bool IsLoaded
  {
    get => this.isLoaded;
    set => this.isLoaded = value;
  }

  internal bool IsDirect
  {
    get => this.isDirect;
    // Any assignment marks the dictionary dirty, even one that leaves the value unchanged.
    set
    {
      this.isDirect = value;
      this.MarkDirty();
    }
  }

  internal bool IsHidden
  {
    get => this.isHidden;
    set => this.isHidden = value;
  }

  internal ICollection Keys => (ICollection) this.items.Keys;

  internal Dictionary<PdfName, PdfObject> GetDictionary() => this.items;

  public PrimitiveStatus Status
  {
    get => this.status;
    set => this.status = value;
  }

  public bool IsEncrypted
  {
    get => this.isEncrypted;
    set => this.isEncrypted = value;
  }

  public int Generation
  {
    get => this.generation;
    set => this.generation = value;
  }

  /// <summary>
  /// Raised by WriteTo before the entries are written, and by RaiseChanged with null arguments.
  /// </summary>
  internal event DictionaryChangedHandler ObjectChanged;

  /// <summary>
  /// Raised by WriteTo after the closing tokens, and only when events are enabled.
  /// </summary>
  internal event DictionaryChangedHandler ObjectSaving;

  private bool isLoaded = true;

  internal PdfDictionary()
  {
    this.items = new Dictionary<PdfName, PdfObject>();
    this.isDirect = true;
  }

  /// <summary>
  /// Entries are copied, but the value objects are not cloned, so both dictionaries share them.
  /// SetFlag(this) leaves the copy clean, and isDirect is forced to true whatever the source had.
  /// </summary>
  internal PdfDictionary(PdfDictionary dictionary)
  {
    if (dictionary == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 13));
    this.items = new Dictionary<PdfName, PdfObject>();
    foreach (KeyValuePair<PdfName, PdfObject> entry in dictionary.items)
      this.items[entry.Key] = entry.Value;
    this.Status = dictionary.Status;
    this.SetFlag((object) this);
    this.isDirect = true;
  }

  public bool ContainsKey2(string key) => this.ContainsKey3(new PdfName(key));

  public bool ContainsKey3(PdfName key) => this.items.ContainsKey(key);

  /// <summary>
  /// Marks the dictionary dirty even when the key was absent.
  /// </summary>
  public void Remove(PdfName key)
  {
    if (key == (PdfName) null)
      throw new ArgumentNullException(PdfNamedAction.b("", 10));
    this.items.Remove(key);
    this.MarkDirty();
  }

  public void Remove(string key)
  {
    // Only null is rejected here; an empty string is passed on to the PdfName constructor.
    if (key == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 4));
    this.Remove(new PdfName(key));
  }

  public void Clear()
  {
    this.items.Clear();
    this.MarkDirty();
  }

  /// <summary>
  /// Example: if the key is absent here, the value under parentKey is resolved and, if it is a
  /// dictionary, the key is looked up there, and so on up the chain. The walk returns null once a
  /// level's parentKey does not resolve to a dictionary.
  /// </summary>
  public PdfObject Navigate(ObjectResolver resolver, string key, string parentKey)
  {
    PdfDictionary dictionary = this;
    PdfObject result = ObjectResolver.Resolve(dictionary[key]);
    while (result == null)
    {
      dictionary = ObjectResolver.Resolve(dictionary[parentKey]) as PdfDictionary;
      if (dictionary == null)
        break;
      result = ObjectResolver.Resolve(dictionary[key]);
    }
    return result;
  }

  public PdfObject Navigate(string key, string parentKey)
  {
    PdfDictionary dictionary = this;
    PdfObject result = ObjectResolver.Resolve(dictionary[key]);
    while (result == null)
    {
      dictionary = ObjectResolver.Resolve(dictionary[parentKey]) as PdfDictionary;
      if (dictionary == null)
        break;
      result = ObjectResolver.Resolve(dictionary[key]);
    }
    return result;
  }

  /// <summary>
  /// Returns null when the key is missing or its resolved value is not a PdfString.
  /// </summary>
  internal PdfString GetPdfString(string key) => ObjectResolver.Resolve(this[key]) as PdfString;

  internal int GetInt(string key)
  {
    PdfNumber number = ObjectResolver.Resolve(this[key]) as PdfNumber;
    // A missing or non-numeric entry gives 0, which cannot be told apart from a stored 0.
    return number != null ? number.IntValue : 0;
  }

  internal virtual void WriteEntries(IDocumentStream writer)
  {
    writer.Write(PdfNamedAction.b("", 11));
    // Keys and values are copied from the same unchanged map, so entries at the same index form a
    // pair.
    List<PdfName> keys = new List<PdfName>((IEnumerable<PdfName>) this.items.Keys);
    List<PdfObject> values = new List<PdfObject>((IEnumerable<PdfObject>) this.items.Values);
    int count = keys.Count;
    for (int index = 0; index < count; ++index)
    {
      KeyValuePair<PdfName, PdfObject> entry = new KeyValuePair<PdfName, PdfObject>(keys[index], values[index]);
      PdfName key = entry.Key;
      // For this one key, the value is taken as a child dictionary, either directly or through an
      // IndirectReference. Each of the child's entries that points indirectly to a dictionary is
      // checked for a name, and entries whose name comes out blank are removed before the child is
      // written.
      if (key.Value == PdfNamedAction.b("", 11))
      {
        PdfDictionary child = entry.Value as PdfDictionary;
        if (child == null && entry.Value is IndirectReference)
          child = (entry.Value as IndirectReference).GetInnerObject() as PdfDictionary;
        if (child != null)
        {
          // Removals are collected first because removing entries from the child while enumerating
          // its map would throw InvalidOperationException.
          List<string> emptyEntries = new List<string>();
          foreach (KeyValuePair<PdfName, PdfObject> item in child.GetDictionary())
          {
            if (!(item.Value is IndirectReference) || !((item.Value as IndirectReference).GetInnerObject() is PdfDictionary))
              continue;
            string name = string.Empty;
            PdfDictionary itemDictionary = (item.Value as IndirectReference).GetInnerObject() as PdfDictionary;
            if (itemDictionary.ContainsKey2(PdfNamedAction.b("", 11)))
            {
              // The name may be stored directly or behind an indirect reference that resolves to a
              // PdfName.
              if (itemDictionary[PdfNamedAction.b("", 11)] is PdfName)
                name = (itemDictionary[PdfNamedAction.b("", 11)] as PdfName).Value;
              else if (itemDictionary[PdfNamedAction.b("", 11)] is IndirectReference)
                name = ((itemDictionary[PdfNamedAction.b("", 11)] as IndirectReference).GetInnerObject() as PdfName).Value;
            }
            else if (itemDictionary.ContainsKey2(PdfNamedAction.b("", 11)))
              name = (itemDictionary[PdfNamedAction.b("", 11)] as PdfName).Value;
            else if (itemDictionary.Count > 0)
              name = PdfNamedAction.b("", 11);
            // A name made only of whitespace counts as blank, the same as one that was never
            // found.
            if (name.Trim().Length == 0)
              emptyEntries.Add(item.Key.Value);
          }
          for (int entryIndex = 0; entryIndex < emptyEntries.Count; ++entryIndex)
            child.Remove(emptyEntries[entryIndex]);
        }
      }
      // Each entry is written as its key, a token, the value's own Save output, and another token.
      key.Write(writer);
      writer.Write(PdfNamedAction.b("", 11));
      PdfObject value = entry.Value;
      value.Save(writer);
      writer.Write(PdfNamedAction.b("", 11));
    }
  }

  protected internal PdfName CreateName(string key)
  {
    return key == null ? throw new ArgumentNullException(PdfNamedAction.b("", 19)) : new PdfName(key);
  }

  protected virtual void OnObjectChanged(ISignatureContext args)
  {
    // The null check skips the call when there are no subscribers.
    if (this.ObjectChanged == null)
      return;
    this.ObjectChanged.Invoke(this, args);
  }

  protected virtual void OnObjectSaving(ISignatureContext args)
  {
    if (this.ObjectSaving == null)
      return;
    this.ObjectSaving.Invoke(this, args);
  }

  internal void RaiseChanged()
  {
    if (this.ObjectChanged == null)
      return;
    // Handlers must accept null arguments, because this path passes no context.
    this.ObjectChanged.Invoke(this, (ISignatureContext) null);
  }

  public virtual void Write(IDocumentStream writer)
  {
    if (writer == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 4));
    // The public path always raises both events.
    this.WriteTo(writer, true);
  }

  internal void WriteTo(IDocumentStream writer, bool raiseEvents)
  {
    writer.Write(PdfNamedAction.b("", 9));
    if (raiseEvents)
    {
      ISignatureContext changedArgs = new ISignatureContext(writer);
      this.OnObjectChanged(changedArgs);
    }
    // An empty dictionary writes no entries and never reads the document's security settings.
    if (this.Count > 0)
    {
      PdfSecurity security = writer.Document.Security;
      // The previous Enabled value is saved so it can be restored after the entries of a
      // non-direct dictionary are written.
      bool enabled = security.Enabled;
      if (!this.isDirect)
        security.Enabled = false;
      this.WriteEntries(writer);
      if (!this.isDirect)
        security.Enabled = enabled;
    }
    writer.Write(PdfNamedAction.b("", 9));
    writer.Write(PdfNamedAction.b("", 9));
    // With raiseEvents false, neither ObjectChanged nor ObjectSaving is raised.
    if (!raiseEvents)
      return;
    ISignatureContext savingArgs = new ISignatureContext(writer);
    this.OnObjectSaving(savingArgs);
  }

  internal void SetValue(string key, PdfObject value)
  {
    // A null value removes the key straight from the map, so unlike Remove this does not mark the
    // dictionary dirty.
    if (value != null)
      this[key] = value;
    else
      this.items.Remove(new PdfName(key));
  }

  internal void SetValue(string key, IBrushProvider value)
  {
    if (value == null)
      this.items.Remove(new PdfName(key));
    else
      this.SetValue(key, value.GetBrush());
  }

  internal static void SetValue(PdfDictionary dictionary, string key, IBrushProvider value)
  {
    // Here removal goes through Remove, which marks the dictionary dirty.
    if (value == null)
      dictionary.Remove(new PdfName(key));
    else
      PdfDictionary.SetValue(dictionary, key, value.GetBrush());
  }

  internal static void SetValue(PdfDictionary dictionary, string key, PdfObject value)
  {
    if (value == null)
      dictionary.Remove(new PdfName(key));
    else
      dictionary[key] = value;
  }

  internal void SetBoolean(string key, bool value)
  {
    // Changing the existing object in place means every other holder of that object sees the new
    // value. A value of another type is replaced by a new PdfBooleanObject.
    PdfBooleanObject boolean = this[key] as PdfBooleanObject;
    if (boolean != null)
    {
      boolean.Value = value;
      this.MarkDirty();
    }
    else
      this[key] = (PdfObject) new PdfBooleanObject(value);
  }

  internal void SetInteger(string key, int value)
  {
    // Example: if the key holds a PdfNumber 5, SetInteger(key, 7) changes that same object to 7;
    // if it holds a PdfString, a new PdfNumber(7) replaces it.
    PdfNumber number = this[key] as PdfNumber;
    if (number != null)
    {
      number.IntValue = value;
      this.MarkDirty();
    }
    else
      this[key] = (PdfObject) new PdfNumber(value);
  }

  internal void SetReal(string key, float value)
  {
    // Same in-place rule as SetInteger, but through FloatValue.
    PdfNumber number = this[key] as PdfNumber;
    if (number != null)
    {
      number.FloatValue = value;
      this.MarkDirty();
    }
    else
      this[key] = (PdfObject) new PdfNumber(value);
  }

  internal void SetArray(string key, params PdfObject[] values)
  {
    // An existing array is reused and cleared, not replaced, so references to it stay valid. An
    // empty values list leaves an empty array.
    PdfArray array = this[key] as PdfArray;
    if (array == null)
    {
      array = new PdfArray();
      this[key] = (PdfObject) array;
    }
    else
    {
      array.Clear();
      this.MarkDirty();
    }
    foreach (PdfObject value in values)
      array.Add(value);
  }

  internal void SetDate(string key, DateTime value)
  {
    // The date text comes from PdfString.FromDate on both paths.
    PdfString text = this[key] as PdfString;
    if (text != null)
    {
      text.Value = PdfString.FromDate(value);
      this.MarkDirty();
    }
    else
      this[key] = (PdfObject) new PdfString(PdfString.FromDate(value));
  }

  /// <summary>
  /// Any exception, such as Substring failing on a value shorter than the slice, yields
  /// DateTime.MinValue. If both exact parses fail, the result is also MinValue, without any
  /// exception.
  /// </summary>
  internal DateTime ToDateTime(PdfString value)
  {
    if (value == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 15));
    DateTime result;
    try
    {
      string format = PdfNamedAction.b("", 15);
      string prefix = PdfNamedAction.b("", 15);
      bool hasPrefix = value.Value.Contains(prefix);
      // Only the length of this padded string is used, so the slice is exactly as long as the
      // format.
      string text = string.Empty.PadRight(format.Length);
      if (hasPrefix)
        text = value.Value.Substring(prefix.Length, text.Length);
      else
        text = value.Value.Substring(0, text.Length);
      // A token found after the first character switches to the general DateTime.Parse path.
      if (text.IndexOf(PdfNamedAction.b("", 15)) > 0)
      {
        result = DateTime.Parse(text);
      }
      else
      {
        DateTime parsed;
        if (!DateTime.TryParseExact(text, format, (IFormatProvider) DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowLeadingWhite, out parsed))
        {
          // The fallback parse uses a named culture with a second format when the invariant exact
          // parse fails.
          CultureInfo culture = new CultureInfo(PdfNamedAction.b("", 15));
          DateTime.TryParseExact(text, PdfNamedAction.b("", 15), (IFormatProvider) culture, DateTimeStyles.None, out parsed);
        }
        result = parsed;
      }
      // A trailing token marks the result as UTC; otherwise its Kind stays Unspecified.
      if (value.Value.EndsWith(PdfNamedAction.b("", 15)))
        result = DateTime.SpecifyKind(result, DateTimeKind.Utc);
    }
    catch
    {
      result = new DateTime();
    }
    return result;
  }

  internal void SetString(string key, string value)
  {
    PdfString text = this[key] as PdfString;
    if (text != null)
    {
      text.Value = value;
      this.MarkDirty();
    }
    else
      this[key] = (PdfObject) new PdfString(value);
  }

  internal static void SetName(PdfDictionary dictionary, string key, string value)
  {
    // Same in-place update rule as the instance SetName, applied to the given dictionary.
    PdfName name = dictionary[key] as PdfName;
    if (name != (PdfName) null)
    {
      name.Value = value;
      dictionary.MarkDirty();
    }
    else
      dictionary[key] = (PdfObject) new PdfName(value);
  }

  internal void SetName(string key, string value)
  {
    PdfName name = this[key] as PdfName;
    if (name != (PdfName) null)
    {
      name.Value = value;
      this.MarkDirty();
    }
    else
      this[key] = (PdfObject) new PdfName(value);
  }

  internal void SetNameEscaped(string key, string value, bool escape)
  {
    PdfName name = this[key] as PdfName;
    // A null value throws NullReferenceException here, before the dictionary is changed.
    string escaped = value.Replace(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2)).Replace(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2)).Replace(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
    if (name != (PdfName) null)
    {
      name.Value = escaped;
      this.MarkDirty();
    }
    else
      this[key] = (PdfObject) new PdfName(escaped);
  }

  public bool GetFlag()
  {
    // Once the dictionary is dirty it stays dirty, and a dirty result from the children is cached
    // here. Child dictionaries are checked through their own GetFlag, so the check recurses.
    if (!this.isDirty)
      this.isDirty = this.HasChangedValues();
    return this.isDirty;
  }

  /// <summary>
  /// Write-only, so the cached flag can be set or cleared directly without going through SetFlag.
  /// </summary>
  public bool IsDirty
  {
    set => this.isDirty = value;
  }

  private bool HasChangedValues()
  {
    foreach (PdfObject value in this.Values)
    {
      IFlagHolder holder = value as IFlagHolder;
      // Stops at the first dirty value; values that are not IFlagHolder are ignored.
      if (holder != null && holder.GetFlag())
        return true;
    }
    return false;
  }

  public void SetFlag(object owner)
  {
    // Owners of any other type leave the flag as it is. Children are not cleared, so a later
    // GetFlag can become dirty again because of a dirty child.
    if (owner is PdfDocument || owner is PdfDictionary)
      this.isDirty = false;
  }

  internal void MarkDirty() => this.isDirty = true;
}
