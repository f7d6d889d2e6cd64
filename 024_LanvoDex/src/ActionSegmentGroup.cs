/*
 * Serializes a fixed group made of a 16-bit tag with value 24 followed by six FormatRecord parts.
 * The parts are header, body, footer, extra, padding and trailer. None of them is optional, and
 * Read and Write visit them in the same order.
 */
using System;
using System.IO;

internal class ActionSegmentGroup : RecordBase
{
    #region 属性

    internal FormatRecord Header
    {
        get { return this.header; }
        set { this.header = value; }
    }

    internal FormatRecord Body
    {
        get { return this.body; }
        set { this.body = value; }
    }

    internal FormatRecord Footer
    {
        get { return this.footer; }
        set { this.footer = value; }
    }

    internal FormatRecord Extra
    {
        get { return this.extra; }
        set { this.extra = value; }
    }

    internal FormatRecord Padding
    {
        get { return this.padding; }
        set { this.padding = value; }
    }

    internal FormatRecord Trailer
    {
        get { return this.trailer; }
        set { this.trailer = value; }
    }
    #endregion

    #region 函数
    protected override void Read(System.IO.BinaryReader reader)
    {
        // A tag other than 24 aborts the read before any part is touched. The exception has an
        // empty message.
        if (BinaryHelper.ReadInt16(reader) != 24)
        {
            throw new System.Exception("");
        }
        // Each part is read into the instance the constructor created, so these calls assume no
        // property was set to null.
        this.Header.ReadFrom(reader);
        this.Body.ReadFrom(reader);
        this.Footer.ReadFrom(reader);
        this.Extra.ReadFrom(reader);
        this.Padding.ReadFrom(reader);
        this.Trailer.ReadFrom(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        BinaryHelper.WriteInt16(writer, (short)24);
        this.Header.WriteTo(writer);
        this.Body.WriteTo(writer);
        this.Footer.WriteTo(writer);
        this.Extra.WriteTo(writer);
        this.Padding.WriteTo(writer);
        this.Trailer.WriteTo(writer);
    }
    #endregion

    /// <summary>
    /// All six parts are allocated up front so that Read can fill them in place. Write can then
    /// emit them without null checks, unless a caller assigns null to a property.
    /// </summary>
    public ActionSegmentGroup()
    {
        this.header = new FormatRecord();
        this.body = new FormatRecord();
        this.footer = new FormatRecord();
        this.extra = new FormatRecord();
        this.padding = new FormatRecord();
        this.trailer = new FormatRecord();
    }
    #region 字段

    private FormatRecord header;

    private FormatRecord body;

    private FormatRecord footer;

    private FormatRecord extra;

    private FormatRecord padding;

    private FormatRecord trailer;

    #endregion 字段
}
