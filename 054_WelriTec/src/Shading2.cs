/*
 * Holds a fill's texture, colors and a set of text fields, either standalone or as a view of an
 * item in a ShadingCollection, addressed by owner and index. While the instance is owned, reads of
 * TextureStyle and both colors go to the shared item through GetShared. The first write to any of
 * them calls Detach, which copies the shared values in and drops the owner, so later edits change
 * only this instance. The text fields are always local. Equality compares all values, and cloning
 * is allowed only for instances without an owner.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using WelriTec;

internal class Shading2 : FormatBase2
{
    /// <summary>
    /// Non-null marks this instance as a view of the owner's item at _index; HasOwner, IsShared and
    /// every color and texture accessor branch on it.
    /// </summary>
    private ShadingCollection _owner;
    private int _index;
    /// <summary>
    /// Local values, read only once _owner is null; the owning constructor leaves them at their
    /// field defaults.
    /// </summary>
    private TextureStyle _textureStyle;
    private Color _foregroundColor;
    private Color _backgroundColor;
    private string _caption;
    private string _description;
    private string _name;
    private string _alias;
    private string _label;
    private string _tag;

    internal Shading2()
    {
        // Builds a standalone instance with no owner, no texture, empty colors and null text.
        Reset();
    }

    /// <summary>
    /// Fields stay at their defaults, and values come from the owner's item until a setter
    /// detaches.
    /// </summary>
    internal Shading2(ShadingCollection owner, int index)
    {
        _owner = owner;
        _index = index;
    }

    /// <summary>
    /// Drops any owner without copying its values, so a shared instance falls back to its local
    /// fields; _index is left unchanged.
    /// </summary>
    public void Reset()
    {
        _owner = null;
        _textureStyle = TextureStyle.TextureNone;
        _foregroundColor = Color.Empty;
        _backgroundColor = Color.Empty;
        _caption = null;
        _description = null;
        _name = null;
        _alias = null;
        _label = null;
        _tag = null;
    }

    internal bool IsEqualTo(Shading2 other)
    {
        if (ReferenceEquals(null, other))
            return false;
        if (ReferenceEquals(this, other))
            return true;

        // Compares through the accessors, so a shared instance is judged by its owner item's
        // texture and colors, not by its own fields.
        if (TextureStyle != other.TextureStyle)
            return false;
        if (ForegroundColor2 != other.ForegroundColor2)
            return false;
        if (BackgroundColor2 != other.BackgroundColor2)
            return false;
        if (Caption != other.Caption)
            return false;
        if (Description != other.Description)
            return false;
        if (Name != other.Name)
            return false;
        if (Alias != other.Alias)
            return false;
        if (Label != other.Label)
            return false;

        return Tag == other.Tag;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        // An exact type match is required, so an instance of a derived type is never equal here.
        if (obj.GetType() != typeof(Shading2))
            return false;

        return IsEqualTo((Shading2)obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Each step multiplies the running hash by 397 and XORs in the next field, wrapping on
            // overflow under unchecked; a null string adds 0.
            int hash = (int)_textureStyle;
            hash = hash * 397 ^ _foregroundColor.GetHashCode();
            hash = hash * 397 ^ _backgroundColor.GetHashCode();
            hash = hash * 397 ^ (_caption != null ? _caption.GetHashCode() : 0);
            hash = hash * 397 ^ (_description != null ? _description.GetHashCode() : 0);
            hash = hash * 397 ^ (_name != null ? _name.GetHashCode() : 0);
            hash = hash * 397 ^ (_alias != null ? _alias.GetHashCode() : 0);
            hash = hash * 397 ^ (_label != null ? _label.GetHashCode() : 0);
            hash = hash * 397 ^ (_tag != null ? _tag.GetHashCode() : 0);
            return hash;
        }
    }

    private void Detach()
    {
        // Only owned instances need copying; a standalone one already holds its own values.
        if (!HasOwner)
            return;

        // GetShared needs _owner, so the copy has to come first. CopyFrom also copies the owner
        // and index, so _owner must be cleared afterwards to finish detaching.
        CopyFrom(GetShared());
        _owner = null;
    }

    private void CopyFrom(Shading2 source)
    {
        if (source == null)
            throw new ArgumentNullException();

        _owner = source._owner;
        _index = source._index;
        _textureStyle = source.TextureStyle;
        _foregroundColor = source.ForegroundColor2;
        _backgroundColor = source.BackgroundColor2;
        _caption = source.Caption;
        _description = source.Description;
        _name = source.Name;
        _alias = source.Alias;
        _label = source.Label;
        _tag = source.Tag;
    }

    public bool IsShared
    {
        get { return HasOwner; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    FormatBase2 FormatBase2.Clone()
    {
        // Only standalone instances may be cloned. MemberwiseClone is a shallow copy, and the
        // fields here are colors, an enum, an int and strings.
        if (HasOwner)
            throw new InvalidOperationException();

        return (Shading2)MemberwiseClone();
    }

    internal bool HasOwner
    {
        get { return _owner != null; }
    }

    public Color BackgroundColor
    {
        get { return BackgroundColor2; }
        set { BackgroundColor2 = value; }
    }

    internal Color BackgroundColor2
    {
        get
        {
            if (!HasOwner)
                return _backgroundColor;

            return GetShared().BackgroundColor2;
        }
        set
        {
            // Detach must run before the assignment, or the copy from the shared item would
            // overwrite the new value.
            Detach();
            _backgroundColor = value;
        }
    }

    public Color ForegroundColor
    {
        get { return ForegroundColor2; }
        set { ForegroundColor2 = value; }
    }

    internal Color ForegroundColor2
    {
        get
        {
            if (!HasOwner)
                return _foregroundColor;

            return GetShared().ForegroundColor2;
        }
        set
        {
            Detach();
            _foregroundColor = value;
        }
    }

    public TextureStyle TextureStyle
    {
        get
        {
            if (!HasOwner)
                return _textureStyle;

            return GetShared().TextureStyle;
        }
        set
        {
            Detach();
            _textureStyle = value;
        }
    }

    /// <summary>
    /// The text fields never consult the owner, and setting them doesn't detach, so they stay local
    /// even on a shared instance.
    /// </summary>
    internal string Caption
    {
        get { return _caption; }
        set { _caption = value; }
    }

    internal string Description
    {
        get { return _description; }
        set { _description = value; }
    }

    internal string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    internal string Alias
    {
        get { return _alias; }
        set { _alias = value; }
    }

    internal string Label
    {
        get { return _label; }
        set { _label = value; }
    }

    internal string Tag
    {
        get { return _tag; }
        set { _tag = value; }
    }

    internal bool HasFill
    {
        get
        {
            // Example: TextureNone with an empty background gives false; any texture other than
            // TextureNone or TextureNil, or a set background color, gives true. The foreground
            // color is ignored.
            if (TextureStyle != TextureStyle.TextureNone && TextureStyle != TextureStyle.TextureNil)
                return true;

            return !BackgroundColor2.IsEmpty;
        }
    }

    internal Shading2 Duplicate()
    {
        // Same rule and shallow copy as the FormatBase2.Clone implementation.
        if (HasOwner)
            throw new InvalidOperationException();

        return (Shading2)MemberwiseClone();
    }

    private Shading2 GetShared()
    {
        // Fetches the collection item at _index on every call; callers check HasOwner first
        // because _owner is null when the instance is standalone.
        return (Shading2)_owner.GetItem(_index);
    }
}
