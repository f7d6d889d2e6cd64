/*
 * Models a formatted text shape bound to a CellProperties cell and its sheet. The constructor sets
 * binding and animator state and applies a rotation of 90 unless SegmentCollection2.IsMarginKind
 * accepts the sheet layout. It then takes Enabled from the sheet's filter and builds bold content.
 * The alignment setters silently ignore values outside fixed lists, but rotation throws outside
 * its range. Text and EncodedFormula both go through CellFactory.amnr, content is created lazily
 * by BuildContent, and SetSelected2 attaches or clears a ColumnBounds tag on that content.
 */
using System;
internal class ShapeFormat2 : LayerState
{
    private CellProperties cell;
    /// <summary>
    /// Both defaults are (Alignment7)1, a value that both setters accept.
    /// </summary>
    private Alignment7 horizontalAlignment = (Alignment7)1;
    private Alignment7 verticalAlignment = (Alignment7)1;
    private int rotation;
    private string text;
    internal byte[] encodedData;
    private BorderStyle6 border;
    internal ShapeFormat2(CellProperties cell) : base(cell.Sheet())
    {
        this.cell = cell;
        base.GetBindingTracker().aojl(false);
        base.GetAnimator().muq((LockState)1);
        // The value 90 lies inside the range Rotation2 accepts, so this call cannot throw.
        if (!SegmentCollection2.IsMarginKind(cell.Sheet().Layout()))
        {
            this.Rotation2(90);
        }
        if (cell.Sheet().Filter() != null)
        {
            base.Enabled = cell.Sheet().Filter().IsEnabled();
        }
        // Calling BuildContent here creates the content during construction, after Enabled has
        // been taken from the filter, and marks it bold.
        this.BuildContent().IsBold(true);
        base.SetLinkTarget((ConstructMode)7);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Alignment7 HorizontalAlignment()
    {
        return this.horizontalAlignment;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void HorizontalAlignment(Alignment7 value)
    {
        // Values 1, 3, 6, 7 and 8 are stored. Every other value, including 2, 4 and 5, is ignored
        // without error and the previous alignment stays.
        switch (value)
        {
            case (Alignment7)1:
            case (Alignment7)3:
            case (Alignment7)6:
            case (Alignment7)7:
            case (Alignment7)8:
                this.horizontalAlignment = value;
                return;
            case (Alignment7)2:
            case (Alignment7)4:
            case (Alignment7)5:
                return;
            default:
                return;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Alignment7 VerticalAlignment()
    {
        return this.verticalAlignment;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void VerticalAlignment(Alignment7 value)
    {
        // Accepted vertical values are 0, 1, 3, 6 and 9; anything else leaves the field unchanged
        // without an error.
        switch (value)
        {
            case (Alignment7)0:
            case (Alignment7)1:
            case (Alignment7)3:
            case (Alignment7)6:
                this.verticalAlignment = value;
                return;
            case (Alignment7)2:
            case (Alignment7)4:
            case (Alignment7)5:
                return;
            default:
                if (value != (Alignment7)9)
                {
                    return;
                }
                this.verticalAlignment = value;
                return;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Rotation()
    {
        return this.rotation;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Rotation2(int value)
    {
        // Accepts -90 to 90 inclusive plus the single value 255. For example, 91 or -91 throws
        // ArgumentException, while 255 is stored.
        if ((value >= -90 && value <= 90) || value == 255)
        {
            this.rotation = value;
            return;
        }
        throw new ArgumentException(StringStorage.spr);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Rotation2()
    {
        return this.rotation;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Rotation(int value)
    {
        // Forwards to Rotation2, so both setter names apply the same range check.
        this.Rotation2(value);
    }
    internal string RawText()
    {
        // Returns the stored field directly, bypassing the checks in Text, so it can be null.
        return this.text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Text()
    {
        // Text is empty whenever IsCommentHidden() is false, even if text was set; only when it is
        // true does the stored or parent-based value apply.
        if (!this.cell.IsCommentHidden())
        {
            return "";
        }
        if (this.text != null)
        {
            return this.text;
        }
        // With no stored text, parent kinds 1, 2, 5, 8 and 9 get RecordTableEnumerator.b("", 2),
        // kind 0 gets an empty string, and any other kind returns the stored text, which is null
        // here.
        switch (this.cell.Parent())
        {
            case (ParentRecord)0:
                return "";
            case (ParentRecord)1:
            case (ParentRecord)2:
            case (ParentRecord)5:
            case (ParentRecord)8:
            case (ParentRecord)9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        }
        return this.text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Text(string value)
    {
        this.text = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string EncodedFormula()
    {
        if (this.encodedData == null)
        {
            // Without encoded bytes no properties are built; otherwise the string is rebuilt from
            // the bytes on every read.
            return null;
        }
        Worksheet2 worksheet = this.GetContext();
        IRecordProperties properties = CellFactory.amnr(worksheet.Workbook(), worksheet.Document());
        properties.__n5feceb66ffc86f38d952786c(this.encodedData);
        properties.__n5feceb66ffc86f38d952786c((ValueKind4)2);
        return properties.Title();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void EncodedFormula(string value)
    {
        Worksheet2 worksheet = this.GetContext();
        IRecordProperties properties = CellFactory.amnr(worksheet.Workbook(), worksheet.Document(), value);
        this.encodedData = properties.Data();
        // Unlike SetEncodedFormula, this setter also replaces text with the display text of the
        // parsed value.
        this.text = properties.GetDisplayText();
    }
    internal void SetEncodedFormula(string value)
    {
        Worksheet2 worksheet = this.GetContext();
        IRecordProperties properties = CellFactory.amnr(worksheet.Workbook(), worksheet.Document(), value);
        // Only the encoded bytes change here; text keeps its previous value.
        this.encodedData = properties.Data();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override FontFormat BuildContent()
    {
        // Content is built once; later calls return the same instance without copying the filter
        // content or setting the tag again.
        if (base.Content != null)
        {
            return base.Content;
        }
        base.Content = new FontFormat(this.GetContext().Workbook(), null, true);
        if (this.cell.Sheet().Filter() != null)
        {
            // The filter's content is copied and its flags reset before the enabled check, so a
            // disabled shape still carries the filter's formatting.
            base.Content.CopyFrom(this.cell.Sheet().Filter().BuildContent());
            base.Content.ResetFlags();
        }
        if (!base.IsEnabled())
        {
            return base.Content;
        }
        // The tag built here uses size 10, while SetSelected2 builds its tag from the content's
        // current FontSizePoints.
        base.Content.Tag(new ColumnBounds(this.GetContext(), 10, true));
        return base.Content;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsSelected2()
    {
        return base.Enabled;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetSelected2(bool value)
    {
        // Setting the current value again does nothing, so the tag is not rebuilt.
        if (base.Enabled == value)
        {
            return;
        }
        if (value)
        {
            // When enabling before any content exists, no tag is created and only Enabled changes.
            if (base.Content != null)
            {
                ColumnBounds bounds = new ColumnBounds(this.GetContext(), base.Content.FontSizePoints(), true);
                base.Content.Tag(bounds);
            }
        }
        else
        {
            // Disabling goes through BuildContent, so missing content is created first and its tag
            // is then cleared.
            this.BuildContent().Tag(null);
        }
        base.Enabled = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BorderStyle6 Border()
    {
        return this.border;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Border(BorderStyle6 value)
    {
        this.border = value;
    }
    internal void CopyFrom(ShapeFormat2 source)
    {
        // Base state is copied first, then this shape's fields. The cell and encodedData are not
        // copied, so the target keeps its own cell and formula bytes.
        base.CopyFrom(source);
        this.rotation = source.rotation;
        this.horizontalAlignment = source.horizontalAlignment;
        this.verticalAlignment = source.verticalAlignment;
        this.border = source.border;
        this.text = source.text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEnabled2()
    {
        // Returns false only when aojk() is false and mur() equals (LockState)1; every other
        // combination gives true.
        if (!base.GetBindingTracker().aojk())
        {
            if (base.GetAnimator().mur() == (LockState)1)
            {
                return false;
            }
        }
        return true;
    }
}
