using System;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Container record
/// </summary>
internal partial class ContainerRecord : RecordBase
{
    public ContainerRecord()
    {
        header = new HeaderSection();
        footer = new FooterSection();
    }
    /// <summary>
    /// Gets the header.
    /// </summary>
    /// <returns></returns>
    public HeaderSection GetHeader()
    {
        return header;
    }
    /// <summary>
    /// Sets the header.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetHeader(HeaderSection value)
    {
        header = value;
    }
    /// <summary>
    /// Gets the body.
    /// </summary>
    /// <returns></returns>
    public BodySection GetBody()
    {
        return body;
    }
    /// <summary>
    /// Sets the body.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetBody(BodySection value)
    {
        body = value;
    }
    /// <summary>
    /// Gets the footer.
    /// </summary>
    /// <returns></returns>
    public FooterSection GetFooter()
    {
        return footer;
    }
    /// <summary>
    /// Sets the footer.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetFooter(FooterSection value)
    {
        footer = value;
    }
    /// <summary>
    /// Gets the table.
    /// </summary>
    /// <returns></returns>
    public TableSection GetTable()
    {
        return table;
    }
    /// <summary>
    /// Sets the table.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetTable(TableSection value)
    {
        table = value;
    }
    /// <summary>
    /// Gets the info.
    /// </summary>
    /// <returns></returns>
    public InfoSection GetInfo()
    {
        return info;
    }
    /// <summary>
    /// Sets the info.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetInfo(InfoSection value)
    {
        info = value;
    }
    /// <summary>
    /// Gets the style.
    /// </summary>
    /// <returns></returns>
    public StyleSection GetStyle()
    {
        return style;
    }
    /// <summary>
    /// Sets the style.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetStyle(StyleSection value)
    {
        style = value;
    }
    /// <summary>
    /// Gets the font.
    /// </summary>
    /// <returns></returns>
    public FontSection GetFont()
    {
        return font;
    }
    /// <summary>
    /// Sets the font.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetFont(FontSection value)
    {
        font = value;
    }
    /// <summary>
    /// Gets the border.
    /// </summary>
    /// <returns></returns>
    public BorderSection GetBorder()
    {
        return border;
    }
    /// <summary>
    /// Sets the border.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetBorder(BorderSection value)
    {
        border = value;
    }
    /// <summary>
    /// Gets the fill.
    /// </summary>
    /// <returns></returns>
    public FillSection GetFill()
    {
        return fill;
    }
    /// <summary>
    /// Sets the fill.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetFill(FillSection value)
    {
        fill = value;
    }
    /// <summary>
    /// Gets the link.
    /// </summary>
    /// <returns></returns>
    public LinkSection GetLink()
    {
        return link;
    }
    /// <summary>
    /// Sets the link.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetLink(LinkSection value)
    {
        link = value;
    }
    /// <summary>
    /// Gets the action.
    /// </summary>
    /// <returns></returns>
    public ActionSection GetAction()
    {
        return action;
    }
    /// <summary>
    /// Sets the action.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetAction(ActionSection value)
    {
        action = value;
    }
    /// <summary>
    /// Gets the pattern.
    /// </summary>
    /// <returns></returns>
    public StyleSection GetPattern()
    {
        return pattern;
    }
    /// <summary>
    /// Sets the pattern.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetPattern(StyleSection value)
    {
        pattern = value;
    }
    /// <summary>
    /// Gets the shadow.
    /// </summary>
    /// <returns></returns>
    public FontSection GetShadow()
    {
        return shadow;
    }
    /// <summary>
    /// Sets the shadow.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetShadow(FontSection value)
    {
        shadow = value;
    }
    /// <summary>
    /// Creates the default record filter.
    /// </summary>
    /// <returns></returns>
    public static RecordFilter CreateDefaultFilter()
    {
        RecordFilter filter = new RecordFilter();
        filter.SetVersion(15);
        filter.SetInstance((short)0);
        filter.SetRecordType(0xf004);
        return filter;
    }
    /// <summary>
    /// Reads the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void ReadFields(BinaryReader reader)
    {
        if (!RecordFilter.Matches(CreateDefaultFilter(), reader))
        {
            throw new Exception(PdfNamedAction.DecryptString("", 6));
        }
        GetHeader().Read(reader);
        if (RecordFilter.Matches(BodySection.CreateFilter(), reader))
        {
            this.SetBody(new BodySection());
            GetBody().Read(reader);
        }
        GetFooter().Read(reader);
        if (GetFooter().HasTable() && !GetFooter().IsTableEmpty())
        {
            this.SetTable(new TableSection());
            GetTable().Read(reader);
        }
        if (RecordFilter.Matches(InfoSection.CreateFilter(), reader))
        {
            this.SetInfo(new InfoSection());
            GetInfo().Read(reader);
        }
        if (RecordFilter.Matches(StyleSection.CreateFilter(), reader))
        {
            this.SetStyle(new StyleSection());
            GetStyle().Read(reader);
        }
        if (RecordFilter.Matches(FontSection.CreateFilter(), reader))
        {
            SetFont(new FontSection());
            GetFont().Read(reader);
        }
        if (RecordFilter.Matches(BorderSection.CreateFilter(), reader))
        {
            this.SetBorder(new BorderSection());
            GetBorder().Read(reader);
        }
        if (RecordFilter.Matches(FillSection.CreateFilter(), reader))
        {
            this.SetFill(new FillSection());
            GetFill().Read(reader);
        }
        if (RecordFilter.Matches(LinkSection.CreateFilter(), reader))
        {
            this.SetLink(new LinkSection());
            GetLink().Read(reader);
        }
        if (RecordFilter.Matches(ActionSection.CreateFilter(), reader))
        {
            this.SetAction(new ActionSection());
            GetAction().Read(reader);
        }
        if (RecordFilter.Matches(StyleSection.CreateFilter(), reader))
        {
            SetPattern(new StyleSection());
            GetPattern().Read(reader);
        }
        if (RecordFilter.Matches(FontSection.CreateFilter(), reader))
        {
            this.SetShadow(new FontSection());
            GetShadow().Read(reader);
        }
    }
    /// <summary>
    /// Writes the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void WriteFields(BinaryWriter writer)
    {
        this.SetHeader(CreateDefaultFilter().ToHeader());
        long start = writer.BaseStream.Position;
        GetHeader().Write(writer);
        if (GetBody() != null)
        {
            GetBody().Write(writer);
        }
        GetFooter().Write(writer);
        if (GetTable() != null)
        {
            GetTable().Write(writer);
        }
        if (GetInfo() != null)
        {
            GetInfo().Write(writer);
        }
        if (GetStyle() != null)
        {
            GetStyle().Write(writer);
        }
        if (GetFont() != null)
        {
            GetFont().Write(writer);
        }
        if (GetBorder() != null)
        {
            GetBorder().Write(writer);
        }
        if (GetFill() != null)
        {
            GetFill().Write(writer);
        }
        if (GetLink() != null)
        {
            GetLink().Write(writer);
        }
        if (GetAction() != null)
        {
            GetAction().Write(writer);
        }
        if (GetPattern() != null)
        {
            GetPattern().Write(writer);
        }
        if (GetShadow() != null)
        {
            GetShadow().Write(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        GetHeader().SetLength(end - start - 8L);
        GetHeader().Write(writer);
        writer.BaseStream.Position = end;
    }
}
