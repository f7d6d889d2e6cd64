/*
 * Holds a shape's fill settings: a texture, foreground and background colors, and six string
 * fields. A fill can be linked to another fill, which it gets by asking linkedSource for the
 * object at linkedKey; while linked, Texture and both color values are read from that fill. The
 * setters of those three first call Unlink, which copies the linked fill's state into this object
 * and drops the link, so the new value is written to this object's own fields. Changes to the
 * link, key, texture and colors are passed to TrackChange along with the old value.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using Spire.CompoundFile.Doc;

internal class ShapeFill : IChainable
{
    /// <summary>
    /// Link target and the key handed to it. HasLinkedShape tests only linkedSource, so a key
    /// without a source has no effect.
    /// </summary>
    private IValueGetter linkedSource;

    private int linkedKey;

    private TextureStyle texture;

    private ArgbColor foregroundColor;

    private ArgbColor backgroundColor;

    /// <summary>
    /// The six strings are plain storage. They are never read through the link, but Unlink copies
    /// them from the linked fill.
    /// </summary>
    private string label;

    private string description;

    private string altText;

    private string alias;

    private string tag;

    private string reference;

    internal ShapeFill()
    {
        // A new unlinked fill starts out in the same state Reset leaves behind.
        Reset();
    }

    internal ShapeFill(IValueGetter A_0, int A_1)
    {
        // Only the link is set. Texture and the colors then come from the linked fill until a
        // setter calls Unlink.
        linkedSource = A_0;
        linkedKey = A_1;
    }

    public void Reset()
    {
        // Each tracked field is reported with its old value before it is cleared. The flag says
        // whether the value was anything other than the cleared state.
        TrackChange(!(linkedSource == null), Shape.PrId.Parent, linkedSource);
        linkedSource = null;
        TrackChange(!(texture == TextureStyle.TextureNone), Shape.PrId.Texture, texture);
        texture = TextureStyle.TextureNone;
        TrackChange(!foregroundColor.__n2c624232cdd221771294dfbb(), Shape.PrId.ForegroundPatternColor, foregroundColor);
        foregroundColor = ArgbColor.__nbe47addbcb8f60566a3d7fd5;
        TrackChange(!backgroundColor.__n2c624232cdd221771294dfbb(), Shape.PrId.BackgroundPatternColor, backgroundColor);
        backgroundColor = ArgbColor.__nbe47addbcb8f60566a3d7fd5;
        // The strings are cleared without being reported.
        label = null;
        description = null;
        altText = null;
        alias = null;
        tag = null;
        reference = null;
    }

    internal bool IsEqualTo(ShapeFill A_0)
    {
        if ((object)null == A_0)
        {
            return false;
        }
        if (this == A_0)
        {
            return true;
        }
        // Compares through the properties, so a linked fill is compared by the values it reads
        // from its target, not by its own stored fields.
        if (AltText != A_0.AltText || Tag != A_0.Tag)
        {
            return false;
        }
        if (Label != A_0.Label || Description != A_0.Description || Alias != A_0.Alias)
        {
            return false;
        }
        if (!ArgbColor.__n7902699be42c8a8e46fbbb45(ForegroundColorValue, A_0.ForegroundColorValue) || !ArgbColor.__n7902699be42c8a8e46fbbb45(BackgroundColorValue, A_0.BackgroundColorValue))
        {
            return false;
        }
        return Texture == A_0.Texture && Reference == A_0.Reference;
    }

    public override bool Equals(object A_0)
    {
        if (null == A_0)
        {
            return false;
        }
        if ((object)this == A_0)
        {
            return true;
        }
        // Needs the exact runtime type ShapeFill, so an instance of a derived type is never equal
        // to one.
        if ((object)A_0.GetType() != typeof(ShapeFill))
        {
            return false;
        }
        return IsEqualTo((ShapeFill)A_0);
    }

    public override int GetHashCode()
    {
        // Starts from the enum's integer value, then for each field multiplies by 397 and XORs in
        // that field's hash, or 0 for null. If every other field is null, every step just
        // multiplies by 397. This reads the stored fields, not the linked values.
        int num = (int)texture;
        num = num * 397 ^ ((!(foregroundColor == null)) ? foregroundColor.GetHashCode() : 0);
        num = num * 397 ^ ((!(backgroundColor == null)) ? backgroundColor.GetHashCode() : 0);
        num = num * 397 ^ ((label != null) ? label.GetHashCode() : 0);
        num = num * 397 ^ ((description != null) ? description.GetHashCode() : 0);
        num = num * 397 ^ ((altText != null) ? altText.GetHashCode() : 0);
        num = num * 397 ^ ((alias != null) ? alias.GetHashCode() : 0);
        num = num * 397 ^ ((tag != null) ? tag.GetHashCode() : 0);
        return num * 397 ^ ((reference != null) ? reference.GetHashCode() : 0);
    }

    private void Unlink()
    {
        // The copy has to happen before linkedSource is cleared, because LinkedFill needs the link
        // to find the source fill.
        if (HasLinkedShape)
        {
            CopyFrom(LinkedFill);
            TrackChange(!(linkedSource == null), Shape.PrId.Parent, linkedSource);
            linkedSource = null;
        }
    }

    private void CopyFrom(ShapeFill A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(ClipboardData.b("\u0b07\u0bc9\u0be3\u0b00\u0bc6\u0bf0\u0bf9\u0bfa\u0bf4\u0b93\u0bf6\u0bc1\u0b9a\u0be6\u0b8b\u0bcb\u0be5\u0b80\u0b85\u0b7b\u0bd7\u0bfc\u0b94\u0bfd\u0b01\u0bcb\u0bc5\u0bce\u0bd0\u0bd4\u0bfc\u0bc1\u0b81\u0b84\u0b8a\u0bd0\u0b92\u0b92\u0ba3\u0b90\u0be7\u0b92\u0bf4\u0b91\u0ba5\u0bc2\u0be0\u0bea\u0ba2\u0b95", 3));
        }
        // The link is copied without being reported, unlike the key. Unlink clears it again right
        // after this copy.
        linkedSource = A_0.linkedSource;
        TrackChange(linkedKey != A_0.linkedKey, Shape.PrId.Key, linkedKey);
        linkedKey = A_0.linkedKey;
        // The values are read through A_0's properties, so if A_0 is itself linked, its resolved
        // values are the ones copied.
        TrackChange(texture != A_0.Texture, Shape.PrId.Texture, texture);
        texture = A_0.Texture;
        TrackChange(ArgbColor.__ne7f6c011776e8db7cd330b54(foregroundColor, A_0.ForegroundColorValue), Shape.PrId.ForegroundPatternColor, foregroundColor);
        foregroundColor = A_0.ForegroundColorValue;
        TrackChange(ArgbColor.__ne7f6c011776e8db7cd330b54(backgroundColor, A_0.BackgroundColorValue), Shape.PrId.BackgroundPatternColor, backgroundColor);
        backgroundColor = A_0.BackgroundColorValue;
        label = A_0.Label;
        description = A_0.Description;
        altText = A_0.AltText;
        alias = A_0.Alias;
        tag = A_0.Tag;
        reference = A_0.Reference;
    }

    public bool IsLinked
    {
        get
        {
            return HasLinkedShape;
        }
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    IChainable IChainable.Next()
    {
        // A linked fill cannot be cloned. A copy therefore never shares a link, and a linked fill
        // has to be unlinked first.
        if (HasLinkedShape)
        {
            throw new System.InvalidOperationException(ClipboardData.b("\u0b94\u0ba6\u0bc8\u0b8f\u0bef\u0bf9\u0bf0\u0bf3\u0bc1\u0be5\u0bf7\u0bea\u0bcd\u0bce\u0bdc\u0b8c\u0bcf\u0bed\u0bf5\u0bfb\u0b88\u0b9b\u0bae\u0be5\u0bfd\u0bf7\u0bc2\u0be6\u0ba4\u0bfc\u0b9b\u0be9\u0b86\u0be1\u0bea\u0bd6\u0bea\u0b9e\u0ba9\u0bfa\u0b89\u0be0\u0b82\u0baa\u0b88\u0b87\u0b80\u0bd9\u0bfd\u0bd3<\u2c88\u2cef\u2c81\u2c9c\u2c97\u2cee\u2cee\u2cae\u202f\u2cc5\u2ccc\u2c81\u2cef\u2c8e\u2cc5\u2c9f\u2cd9\u2cd0\u2c9d\u2ccf\u2ca0\u2c97\u202f\u2cd0\u2ca0\u2cc2\u2cdc\u2c86\u2ca8\u2c8b\u202f\u2cc9\u2c94\u2ccf\u2cb8\u2cc2\u2cc1\u202f\u2ccd\u2c9e\u2c92\u2c88\u2ccd\u2cbc\u2c81\u2c99\u2cc0\u2cd0\u2c82", 15));
        }
        // MemberwiseClone makes a shallow copy of every field.
        return (ShapeFill)MemberwiseClone();
    }

    internal bool HasLinkedShape
    {
        get
        {
            return !(linkedSource == null);
        }
    }

    public System.Drawing.Color BackgroundColor
    {
        get
        {
            // The public Color view converts to and from the internal ArgbColor. The setter goes
            // through BackgroundColorValue, so unlinking and tracking still happen.
            return BackgroundColorValue.__n4a44dc15364204a80fe80e90();
        }
        set
        {
            BackgroundColorValue = ArgbColor.__ne7f6c011776e8db7cd330b54(value);
        }
    }

    internal ArgbColor BackgroundColorValue
    {
        get
        {
            if (HasLinkedShape)
            {
                return LinkedFill.BackgroundColorValue;
            }
            return backgroundColor;
        }
        set
        {
            // Unlink runs before the comparison, so the old value that gets reported is the one
            // just copied from the linked fill.
            Unlink();
            TrackChange(ArgbColor.__ne7f6c011776e8db7cd330b54(backgroundColor, value), Shape.PrId.BackgroundPatternColor, backgroundColor);
            backgroundColor = value;
        }
    }

    public System.Drawing.Color ForegroundColor
    {
        get
        {
            return ForegroundColorValue.__n4a44dc15364204a80fe80e90();
        }
        set
        {
            ForegroundColorValue = ArgbColor.__ne7f6c011776e8db7cd330b54(value);
        }
    }

    internal ArgbColor ForegroundColorValue
    {
        get
        {
            if (HasLinkedShape)
            {
                return LinkedFill.ForegroundColorValue;
            }
            return foregroundColor;
        }
        set
        {
            // Works the same way as the background setter: unlink, report the change and old
            // value, then store.
            Unlink();
            TrackChange(ArgbColor.__ne7f6c011776e8db7cd330b54(foregroundColor, value), Shape.PrId.ForegroundPatternColor, foregroundColor);
            foregroundColor = value;
        }
    }

    public TextureStyle Texture
    {
        get
        {
            if (HasLinkedShape)
            {
                return LinkedFill.Texture;
            }
            return texture;
        }
        set
        {
            Unlink();
            // The flag is true only when the new texture differs from the stored one, and that
            // comparison is made after any copy done by Unlink.
            TrackChange(!(texture == value), Shape.PrId.Texture, texture);
            texture = value;
        }
    }

    internal string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    internal string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    internal string AltText
    {
        get
        {
            return altText;
        }
        set
        {
            altText = value;
        }
    }

    internal string Alias
    {
        get
        {
            return alias;
        }
        set
        {
            alias = value;
        }
    }

    internal string Tag
    {
        get
        {
            return tag;
        }
        set
        {
            tag = value;
        }
    }

    internal string Reference
    {
        get
        {
            return reference;
        }
        set
        {
            reference = value;
        }
    }

    internal bool HasVisibleFill
    {
        get
        {
            // A texture counts as a visible fill unless it is the enum's default (zero) value or
            // TextureNil. In those two cases, the result depends on the background color's check,
            // the same check Reset uses to decide whether to report that color.
            if (Texture != default(TextureStyle) && Texture != TextureStyle.TextureNil)
            {
                return true;
            }
            return !BackgroundColorValue.__n2c624232cdd221771294dfbb();
        }
    }

    internal ShapeFill Duplicate()
    {
        // Same rule as IChainable.Next: only an unlinked fill can be duplicated.
        if (HasLinkedShape)
        {
            throw new System.InvalidOperationException(ClipboardData.b("\u0bfe\u0b98\u0bd8\u0b9b\u0be2\u0bf8\u0bd7\u0bcd\u0bce\u0bdc\u0b8c\u0bcf\u0bed\u0bf5\u0bfb\u0b88\u0b9b\u0bae\u0be5\u0bc8\u0bfe\u0bf8\u0bfa\u0bcb\u0bf2\u0bf9\u0bfa\u0bcb\u0bea\u0bf7\u0bfc\u0bdc\u0bd0\u0bf6\u0bcd\u0bc7\u0bda\u0bd9\u0b81\u0b9b\u0ba6\u0bf8\u0bfc\u0ba4\u0bc1\u0bef\u0bfa\u0ba4\u0bfe\u0bfc\u0bf9<㩈㪯㨼㨁㨜㪩㪩㪊 㪠㪧㨼㪩㨿㪠㨚㪦㪤㨂㪢㪖㪅㪋 㪤㪂㪣㫇㪱㨻㫃㪉㪡㪝㪤㪡㪣㪏㪈㪑㪟㪤㪞㨓㪖㪑㪚㪞㨜㪇㫃㪟㪘㪁㪂", 19));
        }
        return (ShapeFill)MemberwiseClone();
    }

    private ShapeFill LinkedFill
    {
        get
        {
            // Called only after HasLinkedShape has been checked. The cast throws
            // InvalidCastException if the source returns something that is not a ShapeFill for
            // linkedKey.
            return (ShapeFill)linkedSource.__n5feceb66ffc86f38d952786c(linkedKey);
        }
    }

    /// <summary>
    /// Callers pass a flag saying whether the value changed, the Shape.PrId of the property, and
    /// the value from before the change.
    /// </summary>
    internal static void TrackChange(params object[] A_0)
    {
    }
}
