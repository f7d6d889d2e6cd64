using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

using WelriTec;
using WelriTec.Formatting;

internal class ShadingInfo : WordAttrCollection, ICopyable
{
    #region Attributes
    internal const short TextureKey = 1;
    internal const short ForeColorKey = 2;
    internal const short PatternColorKey = 3;
    internal const short CaptionKey = 4;
    internal const short TitleKey = 5;
    internal const short AliasKey = 6;
    internal const short CommentKey = 7;
    internal const short LabelKey = 8;
    internal const short NoteKey = 9;
    #endregion

    internal ShadingInfo()
    {
        InitializeDefaults();
    }

    internal ShadingInfo(FormatBase owner, int elementID)
        : base(owner, elementID)
    {
    }

    #region Methods
    public void InitializeDefaults()
    {
        NotifyChange(Texture() != TextureStyle.TextureNone, WelriTec.Fields.Shape.PrId.Texture, Texture());
        SetTexture(TextureStyle.TextureNone);

        NotifyChange(!ForeColor().IsEmpty, WelriTec.Fields.Shape.PrId.ForegroundPatternColor, ForeColor());
        SetForeColor(System.Drawing.Color.Empty);

        NotifyChange(!PatternColor().IsEmpty, WelriTec.Fields.Shape.PrId.BackgroundPatternColor, PatternColor());
        SetPatternColor(System.Drawing.Color.Empty);

        SetCaption(null);
        SetTitle(null);
        SetAlias(null);
        SetComment(null);
        SetLabel(null);
        SetNote(null);
    }
    #endregion

    #region Overridden Members
    internal bool IsEqualTo(ShadingInfo other)
    {
        if (System.Object.ReferenceEquals(null, other))
        {
            return false;
        }

        if (System.Object.ReferenceEquals(this, other))
        {
            return true;
        }

        return
            this.Texture() == other.Texture() &&
            this.RawForeColor() == other.RawForeColor() &&
            this.RawPatternColor() == other.RawPatternColor() &&
            this.Caption() == other.Caption() &&
            this.Title() == other.Title() &&
            this.Alias() == other.Alias() &&
            this.Comment() == other.Comment() &&
            this.Label() == other.Label() &&
            this.Note() == other.Note();
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        if (obj.GetType() != typeof(ShadingInfo))
        {
            return false;
        }

        return IsEqualTo((ShadingInfo)obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int result = (int)Texture();
            result = (result * 397) ^ (ForeColor().GetHashCode());
            result = (result * 397) ^ (PatternColor().GetHashCode());
            result = (result * 397) ^ (Caption() != null ? Caption().GetHashCode() : 0);
            result = (result * 397) ^ (Title() != null ? Title().GetHashCode() : 0);
            result = (result * 397) ^ (Alias() != null ? Alias().GetHashCode() : 0);
            result = (result * 397) ^ (Comment() != null ? Comment().GetHashCode() : 0);
            result = (result * 397) ^ (Label() != null ? Label().GetHashCode() : 0);
            result = (result * 397) ^ (Note() != null ? Note().GetHashCode() : 0);
            return result;
        }
    }
    #endregion

    private void CheckLocked()
    {
        IsLocked();
    }

    #region ICopyable Members
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFrozen()
    {
        return IsLocked();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    ICopyable ICopyable.Clone()
    {
        if (IsLocked())
        {
            throw new InvalidOperationException(BookmarkStart.b("䤐尒捔渖刘줚ᦜ⪞⠠堢瀤귦昨", 19));
        }

        return (ShadingInfo)this.MemberwiseClone();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLocked()
    {
        return true;
    }
    #endregion

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Color PatternColor()
    {
        return RawPatternColor();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPatternColor(System.Drawing.Color value)
    {
        ApplyPatternColor(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Color RawPatternColor()
    {
        return (System.Drawing.Color)this[PatternColorKey];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ApplyPatternColor(System.Drawing.Color value)
    {
        CheckLocked();
        NotifyChange((System.Drawing.Color)this[PatternColorKey] != value, WelriTec.Fields.Shape.PrId.BackgroundPatternColor, (System.Drawing.Color)this[PatternColorKey]);
        this[PatternColorKey] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Color ForeColor()
    {
        return RawForeColor();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetForeColor(System.Drawing.Color value)
    {
        ApplyForeColor(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Color RawForeColor()
    {
        return (System.Drawing.Color)this[ForeColorKey];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ApplyForeColor(System.Drawing.Color value)
    {
        CheckLocked();
        NotifyChange((System.Drawing.Color)this[ForeColorKey] != value, WelriTec.Fields.Shape.PrId.ForegroundPatternColor, (System.Drawing.Color)this[ForeColorKey]);
        this[ForeColorKey] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextureStyle Texture()
    {
        return (TextureStyle)this[TextureKey];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTexture(TextureStyle value)
    {
        CheckLocked();
        NotifyChange(!((TextureStyle)this[TextureKey] == value), WelriTec.Fields.Shape.PrId.Texture, (TextureStyle)this[TextureKey]);
        this[TextureKey] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Caption()
    {
        return (string)this[CaptionKey];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCaption(string value)
    {
        this[CaptionKey] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Title()
    {
        return (string)this[TitleKey];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTitle(string value)
    {
        this[TitleKey] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Alias()
    {
        return (string)this[AliasKey];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAlias(string value)
    {
        this[AliasKey] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Comment()
    {
        return (string)this[CommentKey];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetComment(string value)
    {
        this[CommentKey] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Label()
    {
        return (string)this[LabelKey];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLabel(string value)
    {
        this[LabelKey] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Note()
    {
        return (string)this[NoteKey];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetNote(string value)
    {
        this[NoteKey] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasPatternColor()
    {
        if (Texture() != TextureStyle.TextureNone && Texture() != TextureStyle.TextureNil)
        {
            return true;
        }

        return !RawPatternColor().IsEmpty;
    }

#if WELRITEC_SHADINGINFO_DUPLICATE_UNUSED // called by nothing built; its copy call jco is settled by no twin (ColorBorder.Duplicate calls an undeclared Copy)
    internal ShadingInfo Duplicate()
    {
        ShadingInfo clone = new ShadingInfo();
        clone.jco(this);
        return clone;
    }
#endif

    protected override object GetDefValue(int A_0)
    {
        switch (A_0)
        {
            case TextureKey: return TextureStyle.TextureNone;
            case ForeColorKey: return Color.Empty;
            case PatternColorKey: return Color.Empty;
            case CaptionKey: return string.Empty;
            case TitleKey: return string.Empty;
            case AliasKey: return string.Empty;
            case CommentKey: return string.Empty;
            case LabelKey: return string.Empty;
            case NoteKey: return string.Empty;
        }

        throw new ArgumentOutOfRangeException("A_0");
    }

    internal override void CopyPropertiesTo(FormatBase destination)
    {
        ShadingInfo destObj = destination as ShadingInfo;

        if (HasKey(PatternColorKey))
        {
            destObj.SetPatternColor(PatternColor());
        }

        if (HasKey(ForeColorKey))
        {
            destObj.SetForeColor(ForeColor());
        }

        if (HasKey(TextureKey))
        {
            destObj.SetTexture(Texture());
        }

        if (HasKey(CaptionKey))
        {
            destObj.SetCaption(Caption());
        }

        if (HasKey(CommentKey))
        {
            destObj.SetComment(Comment());
        }

        if (HasKey(LabelKey))
        {
            destObj.SetLabel(Label());
        }

        if (HasKey(NoteKey))
        {
            destObj.SetNote(Note());
        }

        if (HasKey(TitleKey))
        {
            destObj.SetTitle(Title());
        }

        if (HasKey(AliasKey))
        {
            destObj.SetAlias(Alias());
        }
    }

#if WELRITEC_SHADINGINFO_APPLYPROPERTY_UNUSED // nothing built calls ApplyProperty(); its per-key call dbf is settled by no twin (ColorBorder RemoveValue, spr_.7 ApplyProperty(key))
    internal override void ApplyProperty()
    {
        if (m_propsUpdateFlags != null)
        {
            // Clear all modify flags
            m_propsUpdateFlags.Clear();
        }

        Type type = typeof(ShadingInfo);
        FieldInfo[] infoArray = type.GetFields(BindingFlags.NonPublic | BindingFlags.Static);
        for (int index = 0; index < infoArray.Length; ++index)
        {
            FieldInfo info = infoArray[index];
            int value = Convert.ToInt32(info.GetValue(info.FieldType));
            if (PropertiesHash.ContainsKey(value))
            {
                dbf(value);
            }
        }
    }
#endif

    internal static void NotifyChange(params object[] A_0)
    {
    }
}
