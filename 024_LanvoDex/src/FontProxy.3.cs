internal partial class FontProxy : FontBase, spr᷃, ISubscriber, IFontReady, sprᶏ
{
    /// <summary>
    /// FamilyName, StyleName, FontStyle, FullName, Parent and Metadata all read through FontCore,
    /// so they reflect whichever font SetParent most recently installed.
    /// </summary>
    public override string FamilyName
    {
        get
        {
            return FontCore.FamilyName;
        }
    }

    public override string StyleName
    {
        get
        {
            return FontCore.StyleName;
        }
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle FontStyle
    {
        get
        {
            return FontCore.FontStyle;
        }
    }

    public override string FullName
    {
        get
        {
            return FontCore.FullName;
        }
    }

    public override IFontCollection Parent
    {
        get
        {
            return FontCore.Parent;
        }
    }

    public override spr᷅ Metadata
    {
        get
        {
            return FontCore.Metadata;
        }
    }

    public IOwnerRef Owner
    {
        get
        {
            return mvz;
        }
    }

    /// <summary>
    /// The explicit spr᷃ member returns the same mvz reference that Owner exposes.
    /// </summary>
    IOwnerRef spr᷃.ᜀ()
    {
        return this.Owner;
    }

    internal sprỳ Cache
    {
        get
        {
            return mwa;
        }
    }

    /// <summary>
    /// ResolveFont is called on every read of Resolved; nothing here keeps its result.
    /// </summary>
    public virtual IResolvedObject Resolved
    {
        get
        {
            return ResolveFont();
        }
    }

    IResolvedObject spr᷃.ᜁ()
    {
        return this.Resolved;
    }

    /// <summary>
    /// The base lookup runs only when Owner.ᜂ accepts the key; any other key gives null without
    /// searching.
    /// </summary>
    public override sprṳ FindChild(IKey key)
    {
        if (Owner.ᜂ(key))
        {
            return base.FindChild(key);
        }

        return null;
    }

    /// <summary>
    /// Replaces the font that the forwarding properties read and sets mwc to true.
    /// </summary>
    protected void SetParent(FontBase font)
    {
        FontCore = font;
        mwc = true;
    }

    /// <summary>
    /// Reset, Apply and ApplyAndRelease all call mwa.ᜁ() first and mwa.ᜂ() in finally, so that
    /// closing call still runs when the work in between throws.
    /// </summary>
    public void Reset(object context)
    {
        try
        {
            mwa.ᜁ();
            mwa.ᜃ();
        }
        finally
        {
            mwa.ᜂ();
        }
    }

    public void Apply(object context, sprḠ line)
    {
        try
        {
            mwa.ᜁ();
            mwa.ᜁ(GetLabel(line.ᜀ));
        }
        finally
        {
            mwa.ᜂ();
        }
    }

    public void ApplyAndRelease(object context, sprḠ line)
    {
        try
        {
            mwa.ᜁ();
            mwa.ᜂ(GetLabel(line.ᜀ));
        }
        finally
        {
            mwa.ᜂ();
        }
    }

    /// <summary>
    /// Subscriber notifications go to ApplyAndRelease, which hands the label to mwa.ᜂ, not to
    /// Apply's mwa.ᜁ.
    /// </summary>
    void ISubscriber.ᜀ(object context, sprḠ line)
    {
        this.ApplyAndRelease(context, line);
    }

    /// <summary>
    /// A key that passes the xa check is looked up in Metadata by its char code, and the entry's
    /// label comes back if it is a sprᰨ, else null; any other key is cast to sprᰨ, and sprᰨ.gyz's
    /// label stands in when that check fails.
    /// </summary>
    internal string GetLabel(IKey key)
    {
        xa charKey = key as xa;
        if (xa.ᜀ(charKey, null))
        {
            sprᰨ named = Metadata.ᜁ((char)charKey.ᜂ()) as sprᰨ;
            if (IKey.ᜀ(named, null))
            {
                return named.ᜂ();
            }

            return null;
        }

        sprᰨ direct = key as sprᰨ;
        if (!IKey.ᜀ(direct, null))
        {
            return sprᰨ.gyz.ᜂ();
        }

        return direct.ᜂ();
    }
}
