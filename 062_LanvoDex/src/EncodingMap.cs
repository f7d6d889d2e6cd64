/// <summary>
/// Keeps a two-way mapping between integer character codes and glyph names in two hash tables,
/// which Add and Set update together so that lookups work in either direction. Entries arrive
/// either as integers or as octal text, which is parsed to an integer before it is stored. An
/// unknown name looks up as code 0, and an unknown code looks up as a fixed fallback string.
/// TranslateString passes each character through GlyphNameTable along with this map. Copies clone
/// both tables, so later edits to a copy leave the source unchanged.
/// </summary>
internal class EncodingMap {
  protected const int DefaultCode = 0;
  public const string NotDefGlyphName = ".notdef";
  /// <summary>
  /// Forward half of the mapping, with boxed int codes as keys; CodeByName holds the reverse
  /// direction.
  /// </summary>
  protected System.Collections.Hashtable NameByCode;
  protected System.Collections.Hashtable CodeByName;
  /// <summary>
  /// When this is true, Add, Set and both octal entry methods return without touching either table.
  /// CopyFrom does not check it.
  /// </summary>
  private bool readOnly;
  public EncodingMap() : this(false) {
  }
  public EncodingMap(bool reserved) {
    NameByCode = new System.Collections.Hashtable();
    CodeByName = new System.Collections.Hashtable();
  }
  /// <summary>
  /// This constructor skips the this(false) chain, so both tables come only from CopyFrom and
  /// source must not be null. The readOnly flag is not copied and stays false.
  /// </summary>
  public EncodingMap(EncodingMap source) {
    CopyFrom(source);
  }
  /// <summary>
  /// Reads the text as base 8, so "101" gives 65. A digit 8 or 9 throws FormatException.
  /// </summary>
  public static int ParseOctal(string value) {
    return System.Convert.ToInt32(value, 8);
  }
  /// <summary>
  /// Clone builds new tables that hold the same keys and values, so Add and Set on either map no
  /// longer affect the other.
  /// </summary>
  public void CopyFrom(EncodingMap source) {
    NameByCode = (System.Collections.Hashtable)source.NameByCode.Clone();
    CodeByName = (System.Collections.Hashtable)source.CodeByName.Clone();
  }
  public bool ContainsName(string name) {
    return CodeByName.ContainsKey(name);
  }
  public bool ContainsCode(int code) {
    return NameByCode.ContainsKey(code);
  }
  /// <summary>
  /// The result follows hash-table key order rather than code order, with one entry for each
  /// distinct name.
  /// </summary>
  public virtual string[] GetNames() {
    System.Collections.ArrayList names = new System.Collections.ArrayList();
    System.Collections.IEnumerator enumerator = CodeByName.Keys.GetEnumerator();
    try {
      while (enumerator.MoveNext()) {
        string name = (string)enumerator.Current;
        names.Add(name);
      }
    } finally {
      System.IDisposable disposable = enumerator as System.IDisposable;
      if (disposable != null) {
        disposable.Dispose();
      }
    }
    return (string[])names.ToArray(typeof(string));
  }
  public virtual string GetName(int code) {
    // An absent code and a code mapped to null both return the same fallback string.
    if (NameByCode.ContainsKey(code)) {
      object name = NameByCode[code];
      if (name == null) {
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 1);
      }
      return (string)name;
    } else {
      return LanvoDex.Actions.PdfNamedAction.DecryptString("", 1);
    }
  }
  /// <summary>
  /// An unknown name gives 0, the same number as DefaultCode, so callers cannot tell it apart from
  /// a name that really maps to 0.
  /// </summary>
  public virtual int GetCode(string name) {
    object code = CodeByName[name];
    if (code == null) {
      return 0;
    }
    return (int)code;
  }
  public void AddOctalEntry(string octalCode, string name) {
    if (readOnly) {
      return;
    }
    // A specific marker string is skipped. Any other text is parsed as octal, so "040" becomes 32,
    // and is then passed to Add.
    if (octalCode == LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)) {
      return;
    }
    int code = System.Convert.ToInt32(octalCode, 8);
    Add(code, name);
  }
  /// <summary>
  /// Both directions are overwritten. If the code already had another name, that old name keeps its
  /// reverse entry, so GetCode on the old name still returns this code.
  /// </summary>
  public void Add(int code, string name) {
    if (!readOnly) {
      NameByCode[code] = name;
      CodeByName[name] = code;
    }
  }
  public void SetOctalEntry(string octalCode, string name) {
    if (readOnly) {
      return;
    }
    if (octalCode == LanvoDex.Actions.PdfNamedAction.DecryptString("", 15)) {
      return;
    }
    int code = System.Convert.ToInt32(octalCode, 8);
    Set(code, name);
  }
  public void Set(int code, string name) {
    if (readOnly) {
      return;
    }
    // Removing the key and then assigning it leaves the same forward entry that Add would. The
    // previous name's entry in CodeByName also survives.
    if (NameByCode.ContainsKey(code)) {
      NameByCode.Remove(code);
    }
    NameByCode[code] = name;
    CodeByName[name] = code;
  }
  /// <summary>
  /// Builds the result one character at a time, so it has the same length as text. Empty text gives
  /// an empty string, and null text throws NullReferenceException.
  /// </summary>
  public virtual string TranslateString(string text) {
    string result = string.Empty;
    for (int index = 0; index < text.Length; index++) {
      char character = text[index];
      int code = Translate(character);
      result = result + (char)code;
    }
    return result;
  }
  /// <summary>
  /// The flag is never read. This overload differs from the other only in calling TranslateCode
  /// instead of Translate.
  /// </summary>
  public virtual string TranslateString(string text, bool flag) {
    string result = string.Empty;
    for (int index = 0; index < text.Length; index++) {
      char character = text[index];
      int code = TranslateCode(character);
      result = result + (char)code;
    }
    return result;
  }
  /// <summary>
  /// GlyphNameTable receives this map so that it can resolve the character against these entries.
  /// </summary>
  public virtual char Translate(char character) {
    return (char)GlyphNameTable.LookupChar(character, this);
  }
  public virtual char TranslateCode(char character) {
    return (char)GlyphNameTable.LookupCode(character, this);
  }
}
