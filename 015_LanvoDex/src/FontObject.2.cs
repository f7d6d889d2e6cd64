/*
 * Holds a logical font read from a metafile record and turns it into a font for drawing. One Load
 * overload parses the 16-bit WMF layout and the other the 32-bit EMF layout, which begins with an
 * object index. Both pass the face name to a shared private step that cleans the name and may
 * adjust the height and the name. CreateFont should come after loading, since it combines the
 * cleaned name, an EM height derived from the stored height and a style built from the weight and
 * flag fields. Encoding depends on the charset, so in the WMF path the charset must be read before
 * the face name.
 */
using System;

using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class FontObject : IGdiObject
{
    public const string DefaultFaceName = "Microsoft Sans Serif";
    public const float DefaultSize = 12;

    /// <summary>
    /// Set only by the Load overloads and used by the Encoding property to pick a code page.
    /// </summary>
    private int _charSet;
    private int _size;
    private string _faceName;
    /// <summary>
    /// Style cache filled by GetFontStyle; Regular means either not yet computed or no style flags
    /// set.
    /// </summary>
    private FontStyle _styles;
    private int _objectIndex;
    private int _height;
    private bool _fontItalic;
    private bool _fontStrikeout;
    private bool _fontUnderline;
    private int _fontWeight;

    internal FontObject()
    {
        _height = 0;
        _size = 0;
        _fontWeight = 0;
        _styles = FontStyle.Regular;
        _fontItalic = false;
        _fontUnderline = false;
        _fontStrikeout = false;
        // A fresh object has the default face name, charset 0 and a zero height, which GetEMHeight
        // turns into DefaultSize.
        _faceName = DefaultFaceName;
    }

    internal Encoding Encoding
    {
        get
        {
            // Recomputed on every access from the current charset; Encoding.GetEncoding throws
            // NotSupportedException when the resulting code page is not available to the runtime.
            int codePage = ByteSignatures.GetCodePage(CharSet, 1252);
            return Encoding.GetEncoding(codePage);
        }
    }

    /// <summary>
    /// The stored value is kept in tenths, so a stored 450 reads as 45.0.
    /// </summary>
    internal float Size { get { return _size / 10f; } }

    internal string FaceName
    {
        get { return _faceName; }
        set { _faceName = value; }
    }

    internal int CharSet { get { return _charSet; } }

    MfGdiObjectType IGdiObject.ObjectType
    {
        get { return MfGdiObjectType.Font; }
    }

    public int ObjectIndex
    {
        get { return _objectIndex; }
        set { _objectIndex = value; }
    }

    /// <summary>
    /// Reads a WMF font object (LOGFONT with 16-bit fields).
    /// </summary>
    internal void Load(MetafileReader objectData)
    {
        this._height = objectData.ReadInt16();/* Height */
        objectData.ReadInt16();/* Width */
        this._size = objectData.ReadInt16();/* Escapement */
        objectData.ReadInt16();/* Orientation */
        this._fontWeight = objectData.ReadInt16();/* FontWeight */
        this._fontItalic = objectData.ReadBoolean();/* FontItalic */
        this._fontUnderline = objectData.ReadBoolean();/* FontUnderline */
        this._fontStrikeout = objectData.ReadBoolean();/* FontStrikeout */
        this._charSet = objectData.ReadByte();/* CharSet */
        objectData.ReadByte();/* OutPrecision */
        objectData.ReadByte();/* ClipPrecision */
        objectData.ReadByte();/* Quality */
        objectData.ReadByte();/* PitchAndFamily */

        // The name is decoded with Encoding, which is derived from _charSet, so the charset byte
        // above must be read before this call.
        Load(objectData.readFaceName(32, Encoding));
    }

    internal void Load(BinaryRecordReader objectData)
    {
        // Unlike the WMF layout, the EMF record starts with the object index, so only this
        // overload sets ObjectIndex itself.
        this._objectIndex = objectData.ReadInt32();
        /* int height = */
        this._height = objectData.ReadInt32();
        /* int width = */
        objectData.ReadInt32();
        /* int escapement = */
        this._size = objectData.ReadInt32();
        /* int orientation = */
        objectData.ReadInt32();
        this._fontWeight = objectData.ReadInt32();
        this._fontItalic = objectData.ReadBoolean();
        this._fontUnderline = objectData.ReadBoolean();
        this._fontStrikeout = objectData.ReadBoolean();
        this._charSet = objectData.ReadByte();
        /* byte outPrecision = */
        objectData.ReadByte();
        /* byte clipPrecision = */
        objectData.ReadByte();
        /* byte quality = */
        objectData.ReadByte();
        /* byte pitchAndFamily */
        objectData.ReadByte();

        // Unlike the WMF path, no encoding is passed for the 32-character name here.
        Load(objectData.readFaceName(32));
    }

    private void Load(string faceName)
    {
        // Both loaders end here, so name cleanup and the height adjustment in OnSizeReady run once
        // per load.
        faceName = CommonHelpers.TransformCharacters(faceName);
        faceName = TextCleaner.GetReadableFontName(faceName);
        _faceName = faceName;
        OnSizeReady();
    }

    private void OnSizeReady()
    {
        if (!_faceName.StartsWith(""))
        {
            return;
        }
        // When the prefix check passes, the height shrinks to 80 percent, so 20 becomes 16, and
        // the first character of the name is dropped.
        _height = MathHelper.RoundToInt(_height * 0.8);
        _faceName = _faceName.Substring(1, _faceName.Length - 1);
    }

    internal FontMetrics2 CreateFont()
    {
        // Before any Load this requests the default face name at DefaultSize with Regular style.
        return NamedActionCache.Instance.GetFont(_faceName, GetEMHeight(), GetFontStyle(), "");
    }

    private FontStyle GetFontStyle()
    {
        // Once a non-regular style has been cached it is returned as is, so later changes to
        // weight or flags are not picked up.
        if (_styles != FontStyle.Regular)
        {
            return _styles;
        }
        // A weight of 700 or more counts as bold, so 400 stays regular while 700 or 900 become
        // bold.
        if (_fontWeight >= 700)
        {
            _styles |= FontStyle.Bold;
        }
        if (_fontItalic)
        {
            _styles |= FontStyle.Italic;
        }
        if (_fontUnderline)
        {
            _styles |= FontStyle.Underline;
        }
        if (_fontStrikeout)
        {
            _styles |= FontStyle.Strikeout;
        }
        return _styles;
    }

    private float GetEMHeight()
    {
        // A zero height falls back to DefaultSize of 12, and a negative height such as -16 is used
        // as 16.
        return _height == 0 ? DefaultSize : Math.Abs(_height);
    }
}
