class VerticalAxisSettings : IAxisSettings
{

    private double customValue;

    private MellaRio.SpartlineVerticalAxisType axisType;

    public double GetValue()
    {
      return customValue;
    }

    public void SetValue(double value)
    {
      if (AxisType () != MellaRio.SpartlineVerticalAxisType.Custom)
        throw new System.NotSupportedException (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("ꛯ㯱", 9));
      customValue = value;
    }

    public MellaRio.SpartlineVerticalAxisType AxisType()
    {
      return axisType;
    }

    public void SetAxisType(MellaRio.SpartlineVerticalAxisType value)
    {
      axisType = value;
    }
}
partial class PivotCacheFieldEntry : INamedItem
{

  private string fieldName;

  private MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField cacheField;

  private int itemIndex;

  private PivotFieldSettings fieldSettings;

  public string FieldName()
  {
    return fieldName;
  }

  public void FieldName(string value)
  {
    fieldName = value;
  }

  public PivotFieldSettings FieldSettings()
  {
    return fieldSettings;
  }

  internal MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField CacheField()
  {
    return cacheField;
  }

  internal void CacheField(MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField value)
  {
    cacheField = value;
  }

  internal int ItemIndex()
  {
    return itemIndex;
  }

  internal void ItemIndex(int value)
  {
    itemIndex = value;
  }

  public PivotCacheFieldEntry(MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField field)
  {
    cacheField = field;
    fieldSettings = new PivotFieldSettings(cacheField);
    itemIndex = -1;
  }
}
class PivotFieldSettingsList : System.Collections.Generic.List<PivotFieldSettings>
{
  public PivotFieldSettingsList()
  {
  }

  public void AppendFieldSettings(PivotFieldSettings settings)
  {
    Add(settings);
  }
}
class PivotFieldSettings
{
  private MellaRio.AxisTypes axis;

  private bool isSelected;

  private bool isDataField;

  private bool isCollapsed;

  private int position;

  private int itemCount;

  private bool isVisible;

  private bool isFiltered;

  private bool isSorted;

  private MellaRio.Core.IXLSRange range;

  private bool isExpanded;

  private MellaRio.PivotAreaType areaType;

  private PivotItemCollection items;

  public MellaRio.AxisTypes Axis()
  {
    return axis;
  }

  public void Axis(MellaRio.AxisTypes value)
  {
    axis = value;
  }

  public bool IsSelected()
  {
    return isSelected;
  }

  public void IsSelected(bool value)
  {
    isSelected = value;
  }

  public bool IsDataField()
  {
    return isDataField;
  }

  public void IsDataField(bool value)
  {
    isDataField = value;
  }

  public bool IsCollapsed()
  {
    return isCollapsed;
  }

  public void IsCollapsed(bool value)
  {
    isCollapsed = value;
  }

  public int Position()
  {
    return position;
  }

  public void Position(int value)
  {
    position = value;
  }

  public int ItemCount()
  {
    return itemCount;
  }

  public void ItemCount(int value)
  {
    itemCount = value;
  }

  public bool IsVisible()
  {
    return isVisible;
  }

  public void IsVisible(bool value)
  {
    isVisible = value;
  }

  public bool IsFiltered()
  {
    return isFiltered;
  }

  public void IsFiltered(bool value)
  {
    isFiltered = value;
  }

  public bool IsSorted()
  {
    return isSorted;
  }

  public void IsSorted(bool value)
  {
    isSorted = value;
  }

  public MellaRio.Core.IXLSRange Range()
  {
    return range;
  }

  public void Range(MellaRio.Core.IXLSRange value)
  {
    range = value;
  }

  public bool IsExpanded()
  {
    return isExpanded;
  }

  public void IsExpanded(bool value)
  {
    isExpanded = value;
  }

  public MellaRio.PivotAreaType AreaType()
  {
    return areaType;
  }

  public void AreaType(MellaRio.PivotAreaType value)
  {
    areaType = value;
  }

  internal PivotItemCollection Items()
  {
    return items;
  }

#if MELLARIO_UNSETTLED_FIRSTITEMINDEX // called by no file; the item member jlx is named nowhere else (SubtotalOptions has Level, Position and FirstValue)
  internal int FirstItemIndex()
  {
    if (items != null)
      return items[0].jlx ();
    return -1;
  }
#endif

  public PivotFieldSettings(MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField cacheField)
  {
    items = new PivotItemCollection ();
    Axis (MellaRio.AxisTypes.None);
    AreaType (MellaRio.PivotAreaType.None);
  }
}
partial class PlotLayout
{
  private int rowIndex;

  private int columnIndex;

  private System.Drawing.Rectangle outerBounds;

  private System.Drawing.Rectangle innerBounds;

  public void RowIndex(int value)
  {
    rowIndex = value;
  }

  public int RowIndex()
  {
    return rowIndex;
  }

  public void ColumnIndex(int value)
  {
    columnIndex = value;
  }

  public int ColumnIndex()
  {
    return columnIndex;
  }

  public void OuterBounds(System.Drawing.Rectangle value)
  {
    outerBounds = value;
  }

  public System.Drawing.Rectangle OuterBounds()
  {
    return outerBounds;
  }

  public void InnerBounds(System.Drawing.Rectangle value)
  {
    innerBounds = value;
  }

  public System.Drawing.Rectangle InnerBounds()
  {
    return innerBounds;
  }
}
static class PresetColors
{
  public static System.Drawing.Color Black;

  public static System.Drawing.Color White;

  public static System.Drawing.Color Transparent;

  public static System.Drawing.Color Red;

  public static System.Drawing.Color Blue;

  public static System.Drawing.Color Gray;

  public static System.Drawing.Color Yellow;

  public static System.Drawing.Color Cyan;

  public static System.Drawing.Color Magenta;

  public static System.Drawing.Color Silver;

  public static System.Drawing.Color WindowTextColor;

  public static System.Drawing.Color WindowColor;

  public static System.Drawing.Color DefaultColor;

  public static System.Drawing.Color ColorFromArgb(int argb)
  {
    return System.Drawing.Color.FromArgb(argb);
  }

  public static System.Drawing.Color ColorFromName(string name)
  {
    return System.Drawing.Color.FromName(name);
  }

  static PresetColors()
  {
    Black = System.Drawing.Color.FromArgb(255, 0, 0, 0);
    White = System.Drawing.Color.FromArgb(255, 255, 255, 255);
    Transparent = System.Drawing.Color.FromArgb(0, 0, 0, 0);
    Red = System.Drawing.Color.FromArgb(255, 255, 0, 0);
    Blue = System.Drawing.Color.FromArgb(255, 0, 0, 255);
    Gray = System.Drawing.Color.FromArgb(255, 128, 128, 128);
    Yellow = System.Drawing.Color.FromArgb(255, 255, 255, 0);
    Cyan = System.Drawing.Color.FromArgb(255, 0, 255, 255);
    Magenta = System.Drawing.Color.FromArgb(255, 255, 0, 255);
    Silver = System.Drawing.Color.FromArgb(255, 192, 192, 192);
    WindowTextColor = System.Drawing.SystemColors.WindowText;
    WindowColor = System.Drawing.SystemColors.Window;
    DefaultColor = Black;
  }
}
class ConditionValueProxy : MellaRio.IConditionValue
{
  private MellaRio.IConditionValue inner;

  private MellaRio.Core.Interfaces.IOptimizedUpdate updater;

  MellaRio.ConditionValueType MellaRio.IConditionValue.Type
  {
    get
    {
      return inner.Type;
    }
    set
    {
      BeginChange ();
      inner.Type = value;
      EndChange ();
    }
  }

  string MellaRio.IConditionValue.Value
  {
    get
    {
      return inner.Value;
    }
    set
    {
      BeginChange ();
      inner.Value = value;
      EndChange ();
    }
  }

  bool MellaRio.IConditionValue.IsGTE
  {
    get
    {
      return inner.IsGTE;
    }
    set
    {
      BeginChange ();
      inner.IsGTE = value;
      EndChange ();
    }
  }

  public void BeginChange()
  {
    updater.BeginUpdate ();
  }

  public void EndChange()
  {
    updater.EndUpdate ();
  }

  internal MellaRio.IConditionValue Inner()
  {
    return inner;
  }

  internal void Inner(MellaRio.IConditionValue value)
  {
    inner = value;
  }

  public ConditionValueProxy(MellaRio.IConditionValue conditionValue, MellaRio.Core.Interfaces.IOptimizedUpdate optimizedUpdate)
  {
    inner = conditionValue;
    updater = optimizedUpdate;
  }
}
[System.Reflection.DefaultMember("Item")]
class CustomDocumentProperties : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<MellaRio.DocumentProperty>, MellaRio.Core.ICustomDocumentProperties
{
  internal static readonly System.Guid FormatId;

  internal const string FormatIdString = "D5CDD505-2E9C-101B-9397-08002B2CF9AE";

  private System.Collections.Generic.Dictionary<string, MellaRio.DocumentProperty> propertiesByName = new System.Collections.Generic.Dictionary<string, MellaRio.DocumentProperty> ();

  MellaRio.Core.Interface.IDocumentProperty MellaRio.Core.ICustomDocumentProperties.this[string name]
  {
    get
    {
      MellaRio.Core.Interface.IDocumentProperty property = FindProperty (name);
      if (property == null)
        return CreateProperty (name);
      return property;
    }
  }

  MellaRio.Core.Interface.IDocumentProperty MellaRio.Core.ICustomDocumentProperties.this[int index]
  {
    get
    {
      if (index < 0 || index > Count - 1)
        throw new System.ArgumentOutOfRangeException (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("幦", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("幦", 4));
      return InnerList[index];
    }
  }

  internal CustomDocumentProperties(IApplicationContext application, object parent) : base (application, parent)
  {
  }

  internal MellaRio.Core.Interface.IDocumentProperty FindProperty(string name)
  {
    MellaRio.DocumentProperty property;
    propertiesByName.TryGetValue (name, out property);
    return property;
  }

  public void Remove(string name)
  {
    MellaRio.DocumentProperty property;
    if (propertiesByName.TryGetValue (name, out property))
    {
      propertiesByName.Remove (name);
      Remove (property);
    }
  }

  public MellaRio.Core.Interface.IDocumentProperty CreateProperty(string name)
  {
    MellaRio.DocumentProperty property = new MellaRio.DocumentProperty (name, null);
    propertiesByName.Add (name, property);
    Add (property);
    return property;
  }

  public void Add(string name, string value)
  {
    MellaRio.Core.Interface.IDocumentProperty property = CreateProperty (name);
    property.Text = value;
  }

  void MellaRio.Core.ICustomDocumentProperties.Add(string name, bool value)
  {
    MellaRio.Core.Interface.IDocumentProperty property = CreateProperty (name);
    property.Boolean = value;
  }

  void MellaRio.Core.ICustomDocumentProperties.Add(string name, System.DateTime value)
  {
    MellaRio.Core.Interface.IDocumentProperty property = CreateProperty (name);
    property.DateTime = value;
  }

  void MellaRio.Core.ICustomDocumentProperties.Add(string name, int value)
  {
    MellaRio.Core.Interface.IDocumentProperty property = CreateProperty (name);
    property.Int32 = value;
  }

  void MellaRio.Core.ICustomDocumentProperties.Add(string name, double value)
  {
    MellaRio.Core.Interface.IDocumentProperty property = CreateProperty (name);
    property.Double = value;
  }

  public bool Contains(string name)
  {
    return propertiesByName.ContainsKey (name);
  }

  [System.CLSCompliant(false)]
  internal void WriteProperties(PropertySet propertySet)
  {
    MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties.SetProperties (propertySet, propertiesByName.Values);
  }

#if MELLARIO_NATIVE_STORAGE
  // called only by the native COM-storage branch of the .xls serializer (WorkbookExcel97Serializator, XlsWorkbook.PromptForPassword), under the same #if
  [System.CLSCompliant(false)]
  internal void WriteProperties(IStorageRoot storage)
  {
    MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties.SetProperties (storage, FormatId, propertiesByName.Values);
  }

  internal void WriteCustomPropertyList(IStorageRoot storage)
  {
    MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties.SetProperties (storage, FormatId, propertiesByName, List, true, false);
  }
#endif

  [System.CLSCompliant(false)]
  internal void ReadProperties(PropertySetStream table)
  {
    System.Collections.Generic.List<PropertySet> propertySets = table.Records;
    int index = 0;
    int count = propertySets.Count;
    while (index < count)
    {
      PropertySet propertySet = propertySets[index];
      if (propertySet.Identifier == FormatId)
        MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties.SetProperties (propertySet, propertiesByName, InnerList);
      index++;
    }
  }

  protected override void OnClearComplete()
  {
    propertiesByName.Clear ();
  }

  static CustomDocumentProperties()
  {
    FormatId = new System.Guid (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("ᛉ㩖㶹⣜㻓Ⱋⱙⷿ㗽㯿㨩礴屺␡捒㨱ㅪ❵㽵ⶸ䳸ⷽ㴷㓉㌶⭽捦⻬釩⒥⾣᧩ㄸ㜻㯢⽙㴿Ⳟ", 17));
  }
}
            
[System.CLSCompliant(false)]
class OffsetRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
  protected long offset;

  public override long StreamPos
  {
    get { return offset; }
    set { offset = value; }
  }

  public long Offset()
  {
    return offset;
  }

  public void Offset(long value)
  {
    offset = value;
  }

  protected OffsetRecord()
  {
  }

  protected OffsetRecord(System.IO.Stream stream, out int length) : base (stream, out length)
  {
  }

  protected OffsetRecord(System.IO.BinaryReader reader, out int length) : base (reader.BaseStream, out length)
  {
  }

  protected OffsetRecord(int recordCode) : base (recordCode)
  {
  }
}
