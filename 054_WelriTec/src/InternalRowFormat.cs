/*
 * Wraps row formatting with typed properties over the base format's integer-keyed store, and can
 * copy a format together with its chain of base formats. Every typed property goes through
 * GetValue and SetValue, which use the inherited indexer, so each getter unboxes whatever object
 * is stored under its key.
 */
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class InternalRowFormat : RowFormat
{
    #region attributes info
    internal InternalRowFormat(IDocument doc)
                : base(doc)
    {

    }

    /// <summary>
    /// Builds a plain RowFormat and deep-copies this format's values into it. It then recurses on
    /// the base format, so each level of the base chain is copied too and the result shares no base
    /// object with the original. The recursion stops at the first format that has no base.
    /// </summary>
    internal FormatBase CloneFormat()
    {
        RowFormat format = new RowFormat(base.Document);
        format.DeepCloneFrom(this);
        if (this.BaseFormat != null)
        {
            format.ApplyBase((this.BaseFormat as InternalRowFormat).CloneFormat());
        }
        return format;
    }

    internal object GetValue(int propertyKey)
    {
        return this[propertyKey];
    }

    internal void SetValue(int propertyKey, object val)
    {
        this[propertyKey] = val;
    }

    internal override bool HasValue(int propertyKey)
    {
        if (this.HasKey(propertyKey))
        {
            return true;
        }
        return false;
    }
    #endregion

    internal bool AllowRowBreakAcrossPages
    {
        get
        {
            return (bool)this.GetValue(this.Key_IsBreakAcrossPages);
        }
        set
        {
            this.SetValue(this.Key_IsBreakAcrossPages, value);
        }
    }
    internal bool IsHeader
    {
        get
        {
            return (bool)this.GetValue(this.Key_IsHeader);
        }
        set
        {
            this.SetValue(this.Key_IsHeader, value);
        }
    }
    internal bool CantSplit
    {
        get
        {
            return (bool)this.GetValue(this.Key_CantSplit);
        }
        set
        {
            this.SetValue(this.Key_CantSplit, value);
        }
    }
    /// <summary>
    /// Unboxing requires the stored object to be a boxed float exactly; a boxed double or int
    /// stored under the height key would throw InvalidCastException.
    /// </summary>
    internal float Height
    {
        get
        {
            return (float)this.GetValue(this.Key_CellHeight);
        }
        set
        {
            this.SetValue(this.Key_CellHeight, value);
        }
    }
    internal RowAlignment RowAlignment
    {
        get
        {
            return (RowAlignment)this.GetValue(this.Key_RowAlignment);
        }
        set
        {
            this.SetValue(this.Key_RowAlignment, value);
        }
    }

}
