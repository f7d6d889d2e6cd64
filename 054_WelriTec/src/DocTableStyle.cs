/*
 * Holds a table style's own paragraph, cell, row and table formats, a list format created on first
 * use, and a dictionary of entries keyed by CellKey that each carry character, paragraph and table
 * property sets. The constructor creates the four formats and parents each one to the style
 * through apa. CopyFrom, CloneImpl and ApplyBaseStyle refill, rebuild or link those same four
 * formats. GetPropertyCollection reads entries and creates a missing one on demand. Close releases
 * every owned object and nulls its field, so the accessors return null afterwards.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Collections.Generic;

partial class DocTableStyle : Style, ITableStyleHost {
    override internal ParagraphFormat GetParagraphFormat() {
        return this.m_ParaPr;
    }

    override internal CharacterFormat GetCharacterFormat() {
        return this.m_chFormat;
    }

    public ParagraphFormat ParagraphProperties() {
        return this.m_ParaPr;
    }

    /// <summary>
    /// Created on the first call and cached in pij, so later calls return the same instance until
    /// Close nulls it.
    /// </summary>
    public ListFormat GetListFormat() {
        if (this.pij == null) {
            this.pij = new ListFormat(this.Document, this);
        }
        return this.pij;
    }

    public TableCellFormat TableCellProperties() {
        return this.pik;
    }

    public TableRowFormat TableRowProperties() {
        return this.pil;
    }

    public TableFormatSettings TableProperties() {
        return this.pim;
    }

    /// <summary>
    /// Returns null when there is no base style or when the base style is not a DocTableStyle, and
    /// ApplyBaseStyle then skips linking.
    /// </summary>
    internal DocTableStyle GetBaseStyle() {
        return this.BaseStyle as DocTableStyle;
    }

    public override WelriTec.Documents.StyleType GetStyleType() {
        return StyleType.TableStyle;
    }

    internal Dictionary<CellKey, ParagraphRangeValue> FormatEntries() {
        return this.pin;
    }

    /// <summary>
    /// Each format is parented to this style through apa as soon as it is created, before any
    /// caller can reach it.
    /// </summary>
    internal DocTableStyle(WelriTec.Interface.IDocument A_0) : base(A_0 as Document) {
        this.pin = new Dictionary<CellKey, ParagraphRangeValue>();
        this.m_ParaPr = new ParagraphFormat(this.Document as IDocument);
        this.m_ParaPr.apa(this);
        this.pik = new TableCellFormat(this.Document);
        this.pik.apa(this);
        this.pil = new TableRowFormat(this.Document);
        this.pil.apa(this);
        this.pim = new TableFormatSettings(this.Document);
        this.pim.apa(this);
    }

    /// <summary>
    /// Dictionary.Add throws when the key already has an entry; GetOrCreateFormatEntry is the path
    /// that reuses an existing entry instead.
    /// </summary>
    internal ParagraphRangeValue CreateFormatEntry(CellKey A_0) {
        ParagraphRangeValue result = new ParagraphRangeValue(A_0, this.Document);
        this.pin.Add(A_0, result);
        return result;
    }

    public override void ApplyBaseStyle(string A_0) {
        base.ApplyBaseStyle(A_0);
        // Each format gets the base style's format of the same kind: paragraph to paragraph, cell
        // to cell, row to row, table to table.
        if (this.GetBaseStyle() != null) {
            this.m_ParaPr.ApplyBase(this.GetBaseStyle().ParagraphProperties());
            this.pik.ApplyBase(this.GetBaseStyle().TableCellProperties());
            this.pil.ApplyBase(this.GetBaseStyle().TableRowProperties());
            this.pim.ApplyBase(this.GetBaseStyle().TableProperties());
        }
    }

    /// <summary>
    /// A null source leaves this style unchanged. Paragraph properties are copied directly, while
    /// the cell, row and table formats first drop the five keys listed in RemoveTableKeys, so old
    /// values under those keys do not survive the copy.
    /// </summary>
    internal void CopyFrom(DocTableStyle A_0) {
        if (A_0 != null) {
            A_0.m_ParaPr.CopyPropertiesTo(this.m_ParaPr);
            this.RemoveTableKeys(this.pik);
            A_0.pik.CopyPropertiesTo(this.pik);
            this.RemoveTableKeys(this.pil);
            A_0.pil.CopyPropertiesTo(this.pil);
            this.RemoveTableKeys(this.pim);
            A_0.pim.CopyPropertiesTo(this.pim);
        }
    }

    private void RemoveTableKeys(FormatBase A_0) {
        A_0.Remove(4340);
        A_0.Remove(4020);
        A_0.Remove(4320);
        A_0.Remove(4300);
        A_0.Remove(4310);
    }

    /// <summary>
    /// Delegates to CloneImpl, which builds separate format objects for the clone instead of
    /// sharing them.
    /// </summary>
    public override IStyle Clone() {
        return (DocTableStyle)this.CloneImpl();
    }

    /// <summary>
    /// The entry for the key is created before the type is checked, so an unknown PropertyType
    /// throws InvalidOperationException while the new empty entry stays in pin.
    /// </summary>
    internal WelriTec.Formatting.WordAttrCollection GetPropertyCollection(CellKey A_0, PropertyType A_1) {
        ParagraphRangeValue entry = this.GetOrCreateFormatEntry(A_0);
        PropertyType propertyType = A_1;
        switch (propertyType) {
            case PropertyType.Character:
                return entry.RunPr;
            case PropertyType.Paragraph:
                return entry.ParaPr;
            case PropertyType.Table:
                return entry.ivu();
        }
        throw new InvalidOperationException("Unknown prType value.");
    }

    private ParagraphRangeValue GetOrCreateFormatEntry(CellKey A_0) {
        ParagraphRangeValue entry = this.FindFormatEntry(A_0);
        if (entry == null) {
            entry = new ParagraphRangeValue(A_0, this.Document);
            this.pin.Add(A_0, entry);
        }
        return entry;
    }

    /// <summary>
    /// Returns null rather than throwing when the key is absent.
    /// </summary>
    internal ParagraphRangeValue FindFormatEntry(CellKey A_0) {
        if (this.pin.ContainsKey(A_0)) {
            return this.pin[A_0];
        }
        return null;
    }

    /// <summary>
    /// Paragraph formatting is rebuilt and reparented to the clone. Cell, row and table formats are
    /// parented to the clone. Conditional entries are copied only when they are cloneable, and the
    /// first one for each key is kept.
    /// </summary>
    override protected object CloneImpl() {
        var result = (DocTableStyle)base.CloneImpl();
        result.m_ParaPr = new ParagraphFormat(this.Document as IDocument);
        result.m_ParaPr.ImportContainer(this.ParagraphProperties());
        // Only the paragraph format gets jgc from the source in addition to ImportContainer; the
        // cell, row and table formats receive the import alone.
        result.m_ParaPr.jgc(this.ParagraphProperties());
        // Each new format is parented to the clone, not to this style.
        result.m_ParaPr.apa(result);
        result.pik = new TableCellFormat(this.Document);
        result.pik.ImportContainer(this.TableCellProperties());
        result.pik.apa(result);
        result.pil = new TableRowFormat(this.Document);
        result.pil.ImportContainer(this.TableRowProperties());
        result.pil.apa(result);
        result.pim = new TableFormatSettings(this.Document);
        result.pim.ImportContainer(this.TableProperties());
        result.pim.apa(result);
        if (this.pin != null && this.pin.Count > 0) {
            foreach (var i in this.pin) {
                var value = i.Value as ICloneable;
                if (value != null) {
                    var item = (ParagraphRangeValue)value.Clone();
                    if (!result.pin.ContainsKey(i.Key)) {
                        result.pin.Add(i.Key, item);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Each owned object is closed before its field is nulled. A second call finds every field null
    /// and only repeats base.Close.
    /// </summary>
    internal override void Close() {
        base.Close();
        if (this.m_ParaPr != null) {
            this.m_ParaPr.Close();
            this.m_ParaPr = null;
        }
        if (this.pij != null) {
            this.pij.Close();
            this.pij = null;
        }
        if (this.pik != null) {
            this.pik.Close();
            this.pik = null;
        }
        if (this.pil != null) {
            this.pil.Close();
            this.pil = null;
        }
        if (this.pim != null) {
            this.pim.Close();
            this.pim = null;
        }
        if (this.pin != null) {
            foreach (var item in this.pin) {
                if (item.Value != null) {
                    item.Value.Close();
                }
            }
            this.pin.Clear();
            this.pin = null;
        }
    }
}
