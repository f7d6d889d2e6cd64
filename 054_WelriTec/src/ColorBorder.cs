using System;
using System.ComponentModel;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;

internal class ColorBorder : WordAttrCollection, ICopyable
{
    #region Constants for KeyEntry(s)

    internal const short TextureKey = 0x1;
    internal const short ForeColorKey = 0x2;
    internal const short BackColorKey = 0x3;
    internal const short ThemeColorKey = 0x4;
    internal const short ThemeTintKey = 0x5;
    internal const short ThemeShadeKey = 0x6;
    internal const short ThemeFillKey = 0x7;
    internal const short ThemePatternKey = 0x8;
    internal const short ThemeDescriptionKey = 0x9;

    #endregion

    internal ColorBorder() : base()
    {
        Reset();
    }

    internal ColorBorder(FormatBase ownerBase, int baseEntryKey)
        : base(ownerBase, baseEntryKey)
    {
    }

    public void Reset()
    {
        TraceChange(Texture != TextureStyle.TextureNone, WelriTec.Fields.Shape.PrId.Texture, Texture);
        Texture = TextureStyle.TextureNone;
        TraceChange(!ForeColor.IsEmpty, WelriTec.Fields.Shape.PrId.ForegroundPatternColor, ForeColor);
        ForeColor = Color.Empty;
        TraceChange(!BackColor.IsEmpty, WelriTec.Fields.Shape.PrId.BackgroundPatternColor, BackColor);
        BackColor = Color.Empty;
        ThemeColor = null;
        ThemeTint = null;
        ThemeShade = null;
        ThemeFill = null;
        ThemePattern = null;
        ThemeDescription = null;
    }

    internal bool IsEqualTo(ColorBorder other)
    {
        if (ReferenceEquals(null, other))
            return false;
        if (ReferenceEquals(this, other))
            return true;
        if (Texture != other.Texture)
            return false;
        if (RawForeColor != other.RawForeColor)
            return false;
        if (RawBackColor != other.RawBackColor)
            return false;
        if (ThemeColor != other.ThemeColor)
            return false;
        if (ThemeTint != other.ThemeTint)
            return false;
        if (ThemeShade != other.ThemeShade)
            return false;
        if (ThemeFill != other.ThemeFill)
            return false;
        if (ThemePattern != other.ThemePattern)
            return false;
        return ThemeDescription == other.ThemeDescription;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        if (obj.GetType() != typeof(ColorBorder))
            return false;

        return IsEqualTo((ColorBorder)obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int result = (int)this.Texture;
            result = (result * 397) ^ this.ForeColor.GetHashCode();
            result = (result * 397) ^ this.BackColor.GetHashCode();
            result = (result * 397) ^ (null != this.ThemeColor ? this.ThemeColor.GetHashCode() : 0);
            result = (result * 397) ^ (null != this.ThemeTint ? this.ThemeTint.GetHashCode() : 0);
            result = (result * 397) ^ (null != this.ThemeShade ? this.ThemeShade.GetHashCode() : 0);
            result = (result * 397) ^ (null != this.ThemeFill ? this.ThemeFill.GetHashCode() : 0);
            result = (result * 397) ^ (null != this.ThemePattern ? this.ThemePattern.GetHashCode() : 0);
            result = (result * 397) ^ (null != this.ThemeDescription ? this.ThemeDescription.GetHashCode() : 0);
            return result;
        }
    }

    private void CheckFrozen()
    {
        bool frozen = IsFrozen;
    }

    public bool Frozen
    {
        get { return IsFrozen; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    ICopyable ICopyable.Clone()
    {
        if (IsFrozen)
            throw new InvalidOperationException("Only Created Format Attribute can be cloned");
        return (ColorBorder)MemberwiseClone();
    }

    #region public properties

    internal bool IsFrozen
    {
        get { return true; }
    }

    public Color BackColor
    {
        get
        {
            return RawBackColor;
        }

        set
        {
            RawBackColor = value;
        }
    }

    internal Color RawBackColor
    {
        get { return (Color)this[BackColorKey]; }
        set
        {
            CheckFrozen();
            TraceChange((Color)this[BackColorKey] != value, WelriTec.Fields.Shape.PrId.BackgroundPatternColor, (Color)this[BackColorKey]);
            this[BackColorKey] = value;
        }
    }

    public Color ForeColor
    {
        get
        {
            return RawForeColor;
        }
        set
        {
            RawForeColor = value;
        }
    }

    internal Color RawForeColor
    {
        get { return (Color)this[ForeColorKey]; }
        set
        {
            CheckFrozen();
            TraceChange((Color)this[ForeColorKey] != value, WelriTec.Fields.Shape.PrId.ForegroundPatternColor, (Color)this[ForeColorKey]);
            this[ForeColorKey] = value;
        }
    }

    public TextureStyle Texture
    {
        get { return (TextureStyle)this[TextureKey]; }
        set
        {
            CheckFrozen();
            TraceChange((TextureStyle)this[TextureKey] != value, WelriTec.Fields.Shape.PrId.Texture, (TextureStyle)this[TextureKey]);
            this[TextureKey] = value;
        }
    }

    internal string ThemeColor
    {
        get { return (string)this[ThemeColorKey]; }
        set { this[ThemeColorKey] = value; }
    }

    internal string ThemeTint
    {
        get { return (string)this[ThemeTintKey]; }
        set { this[ThemeTintKey] = value; }
    }

    internal string ThemeShade
    {
        get { return (string)this[ThemeShadeKey]; }
        set { this[ThemeShadeKey] = value; }
    }

    internal string ThemeFill
    {
        get { return (string)this[ThemeFillKey]; }
        set { this[ThemeFillKey] = value; }
    }

    internal string ThemePattern
    {
        get { return (string)this[ThemePatternKey]; }
        set { this[ThemePatternKey] = value; }
    }

    internal string ThemeDescription
    {
        get { return (string)this[ThemeDescriptionKey]; }
        set { this[ThemeDescriptionKey] = value; }
    }

    internal bool HasVisibleFill
    {
        get
        {
            return (Texture != TextureStyle.TextureNone && Texture != TextureStyle.TextureNil) || !RawBackColor.IsEmpty;
        }
    }
    #endregion

#if WELRITEC_COLORBORDER_DUPLICATE_UNUSED // called by nothing built; its copy call Copy is declared nowhere and settled by no twin (ShadingInfo.Duplicate calls jco)
    internal ColorBorder Duplicate()
    {
        ColorBorder _copy = new ColorBorder();
        _copy.Copy(this);
        return _copy;
    }
#endif

    protected override object GetDefValue(int index)
    {
        switch (index)
        {
            case TextureKey: return TextureStyle.TextureNone;
            case ForeColorKey: return Color.Empty;
            case BackColorKey: return Color.Empty;
            case ThemeColorKey:
            case ThemeTintKey:
            case ThemeShadeKey:
            case ThemeFillKey:
            case ThemePatternKey:
            case ThemeDescriptionKey: return string.Empty;
        }
        throw new NotImplementedException();
    }

    internal override void CopyPropertiesTo(FormatBase vto)
    {
        ColorBorder shading = vto as ColorBorder;

        if (this.HasKey(BackColorKey))
            shading.BackColor = this.BackColor;
        if (this.HasKey(ForeColorKey))
            shading.RawForeColor = this.RawForeColor;
        if (this.HasKey(TextureKey))
            shading.Texture = this.Texture;
        if (this.HasKey(ThemeColorKey))
            shading.ThemeColor = this.ThemeColor;
        if (this.HasKey(ThemeFillKey))
            shading.ThemeFill = this.ThemeFill;
        if (this.HasKey(ThemePatternKey))
            shading.ThemePattern = this.ThemePattern;
        if (this.HasKey(ThemeDescriptionKey))
            shading.ThemeDescription = this.ThemeDescription;
        if (this.HasKey(ThemeTintKey))
            shading.ThemeTint = this.ThemeTint;
        if (this.HasKey(ThemeShadeKey))
            shading.ThemeShade = this.ThemeShade;
    }

#if WELRITEC_COLORBORDER_APPLYPROPERTY_UNUSED // nothing built calls ApplyProperty(); its per-key call RemoveValue is declared nowhere and settled by no twin (ShadingInfo dbf, spr_.7 ApplyProperty(key))
    internal override void ApplyProperty()
    {
        if (m_propsUpdateFlags != null)
            m_propsUpdateFlags.Clear();
        System.Reflection.FieldInfo[] fields = typeof(ColorBorder).GetFields(
            System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        for (int i = 0; i < fields.Length; i++)
        {
            System.Reflection.FieldInfo fi = fields[i];
            int key = (short)fi.GetValue(fi.FieldType);
            if (!PropertiesHash.ContainsKey(key))
                continue;
            RemoveValue(key);
        }
    }
#endif

    internal static void TraceChange(params object[] args)
    {
    }
}
