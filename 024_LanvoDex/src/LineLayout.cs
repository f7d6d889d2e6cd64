/*
 * Fills a font description from an ActionEntry and exposes it as value and node arrays. Load
 * copies the alternate name, panose bytes and charset, maps the source family and pitch onto local
 * enumerations, and builds border values from the signature. It then truncates the name and, when
 * options and a matching font table are supplied, reads an embedded font blob and has options
 * describe it. GetValues and GetNodes only read the fields Load set, so Load must run first or
 * they return defaults and nulls.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

internal class LineLayout : PropertyBase
{
    #region Enumerations
    /// <summary>
    /// NullValue is the starting value and stays in place when Load never runs or the source family
    /// matches none of its cases.
    /// </summary>
    internal enum WfontFamilyType
    {
        [System.ComponentModel.Description("Decorative")]
        Decorative,
        [System.ComponentModel.Description("Modern")]
        Modern,
        [System.ComponentModel.Description("Roman")]
        Roman,
        [System.ComponentModel.Description("Script")]
        Script,
        [System.ComponentModel.Description("Swiss")]
        Swiss,
        [System.ComponentModel.Description("Auto")]
        Auto,
        [System.ComponentModel.Description("null value")]
        NullValue
    }

    internal enum WpitchEltType
    {
        [System.ComponentModel.Description("fixed")]
        Fixed,
        [System.ComponentModel.Description("variable")]
        Variable,
        [System.ComponentModel.Description("default")]
        Default,
        [System.ComponentModel.Description("null value")]
        NullValue
    }

    #endregion

    private string _altName;
    private byte[] _panose;
    private ByteValueAttribute _charset;
    private ToggleProperty _wtrueTypeElt;
    private TableBorders _fontTable;
    private string _name;
    private StyleDefinition _fontSig;
    WfontFamilyType _wfontFamilyEltTypeValue = WfontFamilyType.NullValue;
    WpitchEltType _wpitchEltTypeValue = WpitchEltType.NullValue;

    #region Properties
    public string FontName
    {
        get { return this._name; }
        set { this._name = value; }
    }
    public string AltName
    {
        get { return this._altName; }
        set { this._altName = value; }
    }
    #endregion
    internal void Load(ActionEntry doc, LayoutOptions options, FontRecord font_table)
    {
        // AltName is set only for a non-empty alternate name; otherwise it keeps its earlier
        // value, which may be null.
        if (doc.GetAltName() != null && doc.GetAltName().Length > 0)
            this.AltName = doc.GetAltName();
        this._panose = doc.GetPanose().ToBytes();
        this._charset = new ByteValueAttribute(doc.GetCharset());
        // A family with no case here leaves the field unchanged, which means NullValue on a fresh
        // object.
        switch (doc.GetStyle().GetFamily())
        {
            case TextStyle.FontFamily.Unspecified:
                this._wfontFamilyEltTypeValue = WfontFamilyType.Auto;
                break;
            case TextStyle.FontFamily.Roman:
                this._wfontFamilyEltTypeValue = WfontFamilyType.Roman;
                break;
            case TextStyle.FontFamily.Swiss:
                this._wfontFamilyEltTypeValue = WfontFamilyType.Swiss;
                break;
            case TextStyle.FontFamily.Modern:
                this._wfontFamilyEltTypeValue = WfontFamilyType.Modern;
                break;
            case TextStyle.FontFamily.Script:
                this._wfontFamilyEltTypeValue = WfontFamilyType.Script;
                break;
            case TextStyle.FontFamily.Decorative:
                this._wfontFamilyEltTypeValue = WfontFamilyType.Decorative;
                break;
        }
        // The toggle holds the opposite of IsBold(), so a bold style stores false.
        this._wtrueTypeElt = new ToggleProperty(!doc.GetStyle().IsBold());
        // Pitch kinds with no case here leave the field at NullValue, just as families do.
        switch (doc.GetStyle().Alignment())
        {
            case TextStyle.PitchKind.Default:
                this._wpitchEltTypeValue = WpitchEltType.Default;
                break;
            case TextStyle.PitchKind.Fixed:
                this._wpitchEltTypeValue = WpitchEltType.Fixed;
                break;
            case TextStyle.PitchKind.Variable:
                this._wpitchEltTypeValue = WpitchEltType.Variable;
                break;
        }
        // All six borders get the same value: the first four bytes of the signature read as a uint
        // in machine byte order. A signature shorter than four bytes makes BitConverter throw.
        this._fontTable = new TableBorders();
        this._fontTable.Top = new LevelInfo(BitConverter.ToUInt32(doc.GetSignature(), 0));
        this._fontTable.Left = new LevelInfo(BitConverter.ToUInt32(doc.GetSignature(), 0));
        this._fontTable.Bottom = new LevelInfo(BitConverter.ToUInt32(doc.GetSignature(), 0));
        this._fontTable.Right = new LevelInfo(BitConverter.ToUInt32(doc.GetSignature(), 0));
        this._fontTable.InsideH = new LevelInfo(BitConverter.ToUInt32(doc.GetSignature(), 0));
        this._fontTable.InsideV = new LevelInfo(BitConverter.ToUInt32(doc.GetSignature(), 0));
        this.FontName = doc.GetFontName();
        // Names longer than 31 characters keep only their first 31, so a 40-character name loses
        // its last 9.
        if (this.FontName.Length > 31)
            this.FontName = this.FontName.Substring(0, 31);
        // The blob is described only when there are options and a font table with index 0xFFFFFFFF
        // and binary data; otherwise _fontSig stays null.
        if (options != null && font_table != null && font_table.GetTableIndex() == 0xFFFFFFFF && font_table.FontsBinary != null)
        {
            this._fontSig = new StyleDefinition();
            // The two header uints sit at offset 0, so the stream is rewound whatever was read
            // from it before.
            font_table.FontsBinary.Position = 0;
            BinaryReader fontsBinaryReader = new BinaryReader(font_table.FontsBinary);
            uint value = fontsBinaryReader.ReadUInt32();
            uint ftLim = fontsBinaryReader.ReadUInt32();
            // The blob is the ftLim bytes that end at offset value: value = 100 and ftLim = 40
            // read bytes 60 to 99. The checks keep that range inside the stream and make the int
            // cast below valid.
            if (ftLim > value || value > fontsBinaryReader.BaseStream.Length || ftLim > int.MaxValue)
                throw new InvalidDataException("Embedded font data lies outside the font table.");
            fontsBinaryReader.BaseStream.Position = value - ftLim;
            byte[] blob_regular = fontsBinaryReader.ReadBytes((int)ftLim);
            string description;
            string title;
            options.DescribeFont(this.FontName, blob_regular, out description, out title);
            this._fontSig.Description(description);
            this._fontSig.Title(title);
        }
    }

    /// <summary>
    /// Builds the values in a fixed order: alternate name, panose hex, charset, family, TrueType
    /// toggle, pitch, borders, signature. That gives 8 items, or 7 when _panose is null.
    /// </summary>
    public NamedActionItem[] GetValues()
    {
        StringBuilder sb;
        byte[] panoseArray;
        int i;

        ArrayList arrayList = new ArrayList();
        arrayList.Add(new NamedActionItem(string.Empty, this._altName));
        if (this._panose != null)
        {
            sb = new StringBuilder();
            panoseArray = this._panose;
            // Each byte becomes two lowercase hex digits, so {0x02, 0x0B} becomes "020b".
            for (i = 0; i < panoseArray.Length; i++)
            {
                byte _byte = panoseArray[i];
                sb.Append(string.Format("{0:x2}", _byte));
            }
            arrayList.Add(new NamedActionItem(string.Empty, sb.ToString()));
        }
        arrayList.Add(new NamedActionItem(string.Empty, this._charset));
        arrayList.Add(new NamedActionItem(string.Empty, this._wfontFamilyEltTypeValue));
        arrayList.Add(new NamedActionItem(string.Empty, this._wtrueTypeElt));
        arrayList.Add(new NamedActionItem(string.Empty, this._wpitchEltTypeValue));
        arrayList.Add(new NamedActionItem(string.Empty, this._fontTable));
        arrayList.Add(new NamedActionItem(string.Empty, this._fontSig));
        return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
    }

    public ChildNode[] GetNodes()
    {
        // The single node carries the font name, already cut to 31 characters if Load truncated
        // it.
        return new ChildNode[] { new ChildNode(string.Empty, this._name) };
    }
}
