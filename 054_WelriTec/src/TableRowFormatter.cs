#if WELRITEC_UNNAMED_CLASSES // TableRowFormatter: named by no file
internal class TableRowFormatter {
    private TableRowFormatter() {
    }
    internal static void ApplyRowFormat(WelriTec.Formatting.RowFormat rowFormat, DocumentContext4 context, bool keepLayout) {
        if (!keepLayout) {
            rowFormat.LayoutType = WelriTec.LayoutType.AutoFit;
            rowFormat.SetAttr(4140, (TableOptions)1536);
        }
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        reader.jhv();
        string endElement = reader.jhl();
        while (reader.jht(endElement)) {
            string name = reader.jhl();
            int index;
            if (name != null) {
                if (LookupTables.ahys == null) {
                    System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(7);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 3), 0);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 3), 1);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 3), 2);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 3), 3);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 3), 4);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 3), 5);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 3), 6);
                    LookupTables.ahys = lookup;
                }
                if (LookupTables.ahys.TryGetValue(name, out index)) {
                    switch (index) {
                    case 0: {
                        string styleName = reader.ReadValue();
                        if (!string.IsNullOrEmpty(styleName)) {
                            TableStyle3 style = context.__n5feceb66ffc86f38d952786c().Styles.ckg(styleName) as TableStyle3;
                            if (style != null) {
                                object owner = rowFormat.OwnerBase;
                                if (owner is WelriTec.Table && !context.nww) {
                                    ((WelriTec.Table)owner).bxm((TableStyleSetter)style);
                                }
                                rowFormat.SetAttr(4006, style.Name);
                            }
                        }
                        continue;
                    }
                    case 1:
                        ReadPositioning(rowFormat, reader);
                        continue;
                    case 2:
                        if (reader.ReadValue() == WelriTec.BookmarkStart.b(" f−`", 3)) {
                            rowFormat.Positioning.TableOverlap = false;
                        }
                        continue;
                    case 3:
                        reader.jht();
                        continue;
                    case 4:
                        rowFormat.Bidi = reader.ReadBool();
                        continue;
                    case 5:
                        rowFormat.SetAttr(4500, reader.ReadLong());
                        continue;
                    case 6:
                        rowFormat.SetAttr(4510, reader.ReadLong());
                        continue;
                    }
                }
            }
            ApplyRowProperty(rowFormat, context);
        }
    }
    private static void ReadPositioning(WelriTec.Formatting.RowFormat rowFormat, DocumentReader reader) {
        WelriTec.Formatting.RowFormat.TablePositioning positioning = rowFormat.Positioning;
        rowFormat.epj(true);
        float value = 0f;
        bool hasVertRelation = false;
        while (reader.jhw()) {
            string name;
            int index;
            if ((name = reader.jhl()) == null) {
                continue;
            }
            if (LookupTables.ahyt == null) {
                System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(10);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 0);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 1);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 2);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 3);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 4);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 5);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 6);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 7);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 8);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 1), 9);
                LookupTables.ahyt = lookup;
            }
            if (!LookupTables.ahyt.TryGetValue(name, out index)) {
                continue;
            }
            switch (index) {
            case 0:
                value = reader.ReadSpacingPoints();
                if (value != float.MaxValue) {
                    positioning.DistanceFromLeft = value;
                }
                break;
            case 1:
                value = reader.ReadSpacingPoints();
                if (value != float.MaxValue) {
                    positioning.DistanceFromRight = value;
                }
                break;
            case 2:
                value = reader.ReadSpacingPoints();
                if (value != float.MaxValue) {
                    positioning.DistanceFromTop = value;
                }
                break;
            case 3:
                value = reader.ReadSpacingPoints();
                if (value != float.MaxValue) {
                    positioning.DistanceFromBottom = value;
                }
                break;
            case 4:
                hasVertRelation = true;
                positioning.VertRelationTo = AttributeParser.jqz(reader.jhn());
                break;
            case 5: {
                WelriTec.Fields.Shape.RelativeHorizontalPosition horizontalPosition = AttributeParser.jra(reader.jhn());
                positioning.HorizRelationTo = AttributeParser.jqt(horizontalPosition);
                break;
            }
            case 6:
                positioning.HorizPositionAbs = AttributeParser.jrb(reader.jhn());
                break;
            case 7:
                value = reader.ReadSpacingPoints();
                if (value != float.MaxValue) {
                    positioning.HorizPositionEx = value;
                }
                break;
            case 8:
                if (!hasVertRelation) {
                    positioning.VertRelationTo = WelriTec.VerticalRelation.Margin;
                }
                positioning.VertPositionAbs = AttributeParser.jrc(reader.jhn());
                break;
            case 9:
                if (!hasVertRelation) {
                    positioning.VertRelationTo = WelriTec.VerticalRelation.Margin;
                }
                value = reader.ReadSpacingPoints();
                if (value != float.MaxValue) {
                    positioning.VertPositionEx = value;
                }
                break;
            }
        }
    }
    internal static void ApplyRowProperties(WelriTec.Formatting.RowFormat rowFormat, DocumentContext4 context) {
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jht(WelriTec.BookmarkStart.b(" f−`", 1))) {
            ApplyRowProperty(rowFormat, context);
        }
    }
    private static void ApplyRowProperty(WelriTec.Formatting.RowFormat rowFormat, DocumentContext4 context) {
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        string name;
        int index;
        if ((name = reader.jhl()) != null) {
            if (LookupTables.ahyu == null) {
                System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(10);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 0);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 1);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 2);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 3);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 4);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 5);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 6);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 7);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 8);
                lookup.Add(WelriTec.BookmarkStart.b(" f−`", 8), 9);
                LookupTables.ahyu = lookup;
            }
            if (LookupTables.ahyu.TryGetValue(name, out index)) {
                switch (index) {
                case 0:
                    reader.__n5feceb66ffc86f38d952786c(rowFormat);
                    return;
                case 1:
                    rowFormat.HorizontalAlignment = EnumTextConverter.ParseRowAlignment(reader.ReadValue());
                    return;
                case 2:
                    rowFormat.SetAttr(4290, reader.ReadLineWidth());
                    return;
                case 3:
                    rowFormat.SetAttr(4340, reader.ReadLineWidth());
                    return;
                case 4:
                    ReadBorders(rowFormat, reader);
                    return;
                case 5:
                    rowFormat.SetAttr(4330, reader.ReadShadingProperties());
                    return;
                case 6:
                    ReadLayout(rowFormat, reader);
                    return;
                case 7:
                    ReadPaddings(rowFormat, reader);
                    return;
                case 8:
                    rowFormat.SetAttr(4140, ValueConverter.mgy(MeasureConverter.din(reader.ReadValue())));
                    return;
                case 9:
                    AttributeWriter.ltv(context, rowFormat);
                    return;
                }
            }
        }
        reader.jht();
    }
    private static void ReadBorders(WelriTec.Formatting.RowFormat rowFormat, DocumentReader reader) {
        WelriTec.Documents.Borders borders = rowFormat.Borders;
        while (reader.jht(WelriTec.BookmarkStart.b(" f−`", 2))) {
            string name;
            int index;
            if ((name = reader.jhl()) != null) {
                if (LookupTables.ahyv == null) {
                    System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(6);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 2), 0);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 2), 1);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 2), 2);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 2), 3);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 2), 4);
                    lookup.Add(WelriTec.BookmarkStart.b(" f−`", 2), 5);
                    LookupTables.ahyv = lookup;
                }
                if (LookupTables.ahyv.TryGetValue(name, out index)) {
                    switch (index) {
                    case 0:
                        reader.ReadShadowBorder(borders.Top);
                        continue;
                    case 1:
                        reader.ReadShadowBorder(borders.Left);
                        continue;
                    case 2:
                        reader.ReadShadowBorder(borders.Bottom);
                        continue;
                    case 3:
                        reader.ReadShadowBorder(borders.Right);
                        continue;
                    case 4:
                        reader.ReadShadowBorder(borders.Horizontal);
                        continue;
                    case 5:
                        reader.ReadShadowBorder(borders.Vertical);
                        continue;
                    }
                }
            }
            reader.jht();
        }
    }
    private static void ReadLayout(WelriTec.Formatting.RowFormat rowFormat, DocumentReader reader) {
        while (reader.jhw()) {
            string name;
            if ((name = reader.jhl()) != null && name == WelriTec.BookmarkStart.b(" f−`", 9)) {
                rowFormat.LayoutType = reader.jhn() == WelriTec.BookmarkStart.b(" f−`", 9) ? WelriTec.LayoutType.Fixed : WelriTec.LayoutType.AutoFit;
            }
        }
    }
    private static void ReadPaddings(WelriTec.Formatting.RowFormat rowFormat, DocumentReader reader) {
        while (reader.jht(WelriTec.BookmarkStart.b(" f−`", 11))) {
            string name;
            if ((name = reader.jhl()) != null) {
                if (name == WelriTec.BookmarkStart.b("%¥", 11)) {
                    rowFormat.Paddings.Top = reader.ReadLineWidth();
                    continue;
                }
                if (name == WelriTec.BookmarkStart.b("\u4016−`", 11)) {
                    rowFormat.Paddings.Left = reader.ReadLineWidth();
                    continue;
                }
                if (name == WelriTec.BookmarkStart.b(" f−`", 11)) {
                    rowFormat.Paddings.Bottom = reader.ReadLineWidth();
                    continue;
                }
                if (name == WelriTec.BookmarkStart.b(" f−`", 11)) {
                    rowFormat.Paddings.Right = reader.ReadLineWidth();
                    continue;
                }
            }
            reader.jht();
        }
    }
}
#endif
internal class ObjectList {
    private object[] items;
    private int capacity;
    private int count;
    private int growBy;
    public ObjectList(int growBy) {
        this.growBy = growBy;
    }
    public int Count {
        get {
            return count;
        }
        set {
            count = value;
        }
    }
    public int Capacity {
        get {
            return capacity;
        }
    }
    public object this[int index] {
        get {
            if (index >= 0 && index < capacity) {
                return items[index];
            }
            return null;
        }
        set {
            items[index] = value;
        }
    }
    public object Pop() {
        count--;
        if (count > 0) {
            return items[count - 1];
        }
        return null;
    }
    public object TakeNext() {
        if (count == capacity) {
            int newCapacity = capacity + growBy;
            object[] newItems = new object[newCapacity];
            if (items != null) {
                System.Array.Copy(items, newItems, capacity);
            }
            capacity = newCapacity;
            items = newItems;
        }
        return items[count++];
    }
    public void RemoveAt(int index) {
        items[index] = null;
        System.Array.Copy(items, index + 1, items, index, count - index - 1);
        count--;
    }
}
#if WELRITEC_NAMEPATH_UNUSED // NamePath (a label/path entry over ArgumentDefinition): named by no built file; ArgumentDefinition.cs, named only here, is out
internal class NamePath {
    internal string Label;
    internal ArgumentDefinition Parent;
    internal char Separator;
    private string localName;
    public void Initialize(string label, string localName, char separator) {
        Label = label;
        this.localName = localName;
        Separator = separator;
        Parent = null;
    }
    public string FullName {
        get {
            if (localName != null) {
                return localName;
            }
            if (Parent != null) {
                return Parent.Text;
            }
            return null;
        }
    }
    public bool HasNoLocalName {
        get {
            return localName == null;
        }
    }
    public NamePath() {
    }
}
#endif
