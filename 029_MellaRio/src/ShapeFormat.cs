/// <summary>
/// Stores formatting for a shape owned by a ChartFillFormat: a fill color, a lazily built property
/// collection, a name, a column and a height kept as an integer scaled by
/// ExcelConstants.EmusPerPoint. Width lives in the property collection in thousandths and defaults
/// to 100. CopyFrom clones another instance into this one.
/// </summary>
internal class PresetShadowFormat
{
    private ChartFillFormat format;
    private MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor fillColor;
    private BindingCollection properties;
    internal string name;
    internal int column;
    internal int rowHeight;

    internal PresetShadowFormat(ChartFillFormat format)
    {
        this.format = format;
    }

    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetFillColor()
    {
        return this.fillColor;
    }

    internal void SetFillColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor value)
    {
        this.fillColor = value;
    }

    /// <summary>
    /// Unlike Properties this never creates the collection, so it returns null until Properties or
    /// CopyFrom has set one.
    /// </summary>
    internal BindingCollection GetProperties()
    {
        return this.properties;
    }

    internal BindingCollection Properties
    {
        get
        {
            if (this.properties == null)
            {
                this.properties = new BindingCollection();
            }

            return this.properties;
        }
    }

    internal int Width
    {
        get
        {
            object value = this.Properties.pnd(PropertyKey.Width);

            if (value != null)
            {
                // Stored as thousandths and divided with integer division: a stored 75500 reads
                // back as 75.
                return (int)value / 1000;
            }

            return 100;
        }
        set
        {
            this.Properties.Upsert(PropertyKey.Width, value * 1000);
        }
    }

    internal int Column
    {
        get
        {
            return this.column;
        }
        set
        {
            this.column = value;
        }
    }

    internal double Height
    {
        get
        {
            return this.rowHeight / ExcelConstants.EmusPerPoint;
        }
        set
        {
            // The int cast truncates, so fractional units below one are dropped on store.
            this.rowHeight = (int)(value * ExcelConstants.EmusPerPoint);
        }
    }

    internal void CopyFrom(PresetShadowFormat source)
    {
        // A null source color leaves this color as it was, while a null source collection clears
        // this one below.
        if (source.fillColor != null)
        {
            this.fillColor = new
            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(this.format.Owner);
            this.fillColor.bagm.fqf(source.fillColor.bagm);
        }

        this.column = source.column;
        this.rowHeight = source.rowHeight;
        this.name = source.name;
        
        if (source.properties != null)
        {
            this.properties = new BindingCollection();
            this.properties.CopyFrom(source.properties);
        }
        else
        {
            this.properties = null;
        }
    }
}
