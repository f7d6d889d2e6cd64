/*
 * Wraps a font file object (`fontFile`) and exposes its names, style, encodings, metrics,
 * character map and glyphs through the `sprᳮ` interface. It also adds new glyphs to that file and
 * measures how wide a string is. Glyph ids come either as an index (`sprᣤ`) or as a name (`sprἶ`),
 * and every lookup dispatches on which kind it gets. When `EnsureLoaded` finds file data and
 * produces a `sourceFont`, glyph reads go to that font as `spr᧔`; otherwise they go to the file's
 * `ᜊ()` table. The name setters also copy their values into the file's `ᜂ()` object when that
 * object exists.
 */
using System;

internal class sprᩨ : hg, sprᳮ
{
    private sprᫀ glyphTable;
    private sprᢍ characterMap;
    private sprᝫ metrics;
    private sprᴊ fontFile;
    private spr᫃ owner;
    private sprᳮ sourceFont;
    private bool isLoaded;
    private string familyName;
    private string fullName;
    private string subfamilyName;
    private LanvoDex.General.Paper.Font.Common.FontStyle style;
    private sprᴱ encoding;
    private sprᴱ alternateEncoding;
    private object loadLock = new object();
    private object encodingLock = new object();
    private object alternateEncodingLock = new object();
    public sprᩨ(sprᩨ A_0):base()
    {
    }
    /// <summary>
    /// Builds a new, empty file: it attaches ten sub-objects, each constructed around the same
    /// file, and then adds a default glyph with value 600.
    /// </summary>
    public sprᩨ():base() 
    {
        characterMap = new sprᢍ(this);
        fontFile = sprᴊ.ᜀ();
        fontFile.ᜀ(new sv(fontFile));
        // Runs right after the `sv` object is attached, since `fontFile.ᜁ()` is read only at this
        // point.
        fontFile.ᜁ().ᜀ((short)1);
        fontFile.ᜀ(new sprᜈ(fontFile));
        fontFile.ᜀ(new sprᰁ(fontFile));
        fontFile.ᜀ(new sprᨶ(fontFile));
        fontFile.ᜀ(new sprᮨ(fontFile));
        fontFile.ᜀ(new sprᬣ(fontFile));
        fontFile.ᜀ(new sprᯐ(fontFile));
        fontFile.ᜀ(new spr᭘(fontFile));
        fontFile.ᜀ(new ls(fontFile));
        fontFile.ᜀ(new sprᰫ(fontFile));
        sprᴤ defaultGlyph = new sprᴤ();
        defaultGlyph.ᜀ(600.0);
        // Goes through `ᜀ(sprᴤ)`, which reads the attached sub-objects, so every attach call above
        // must come before this one.
        ᜀ(defaultGlyph);
        fontFile.ᜐ().ᜂ((ushort)65535, 0u);
    }

    /// <summary>
    /// Wraps an existing file for `owner`. The style stays at its default until `ᜁ(string)` sets a
    /// subfamily.
    /// </summary>
    internal sprᩨ(spr᫃ A_0, sprᴊ A_1)
	{
        characterMap = new sprᢍ(this);
		fontFile = A_1;
		glyphTable = new sprᫀ(this);
		owner = A_0;
		style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
	}
    
    internal sprᧃ GetGlyphSource()
    {
        return ᜍ().ᜊ().ᜥ().ᜂ();
    }

    internal void ᜀ(sprᧃ A_0)
    {
        ᜍ().ᜊ().ᜥ().ᜀ(A_0);
    }

    public virtual sprᴊ ᜍ()
    {
        return fontFile;
    }

    public virtual void ᜀ(sprᴊ A_0)
    {
        fontFile = A_0;
    }

    /// <summary>
    /// Returns null when the file has no `ᜃ()` data. The glyph methods below use that null to
    /// choose the file's own tables.
    /// </summary>
    public virtual sprᳮ ᜌ()
    {
        EnsureLoaded();
        return sourceFont;
    }

    /// <summary>
    /// Returns the shared `SharedRegistry` context, so every instance gets the same item.
    /// </summary>
    public KeyedItem ᜋ()
    {
        return SharedRegistry.Context();
    }

    KeyedItem sprᳮ.ᜀ()
    {
        return this.ᜋ();
    }

    public virtual string ᜃ()
    {
        return fullName;
    }
    /// <summary>
    /// When the file has no `ᜂ()` object, only the field changes.
    /// </summary>
    public virtual void ᜃ(string A_0)
    {
        fullName = A_0;
        if (ᜍ().ᜂ() != null)
        {
            ᜍ().ᜂ().ᜀ(sprᬣ.NameID.FamilyName, familyName);
        }
    }
    public virtual string ᜂ()
    {
        return subfamilyName;
    }
    string sprᳮ.ᜁ()
    {
        return this.ᜂ();
    }
    /// <summary>
    /// Recomputes `style` every time the subfamily changes. For example, "SemiBold" gives Bold.
    /// </summary>
    public virtual void ᜁ(string A_0)
    {
        subfamilyName = A_0;
        style = ParseFontStyle(subfamilyName);
        if (ᜍ().ᜂ() != null)
        {
            ᜍ().ᜂ().ᜀ(sprᬣ.NameID.Subfamily, subfamilyName);
        }
    }
    public virtual LanvoDex.General.Paper.Font.Common.FontStyle ᜄ()
    {
        return style;
    }
    LanvoDex.General.Paper.Font.Common.FontStyle sprᳮ.ᜂ()
    {
        return this.ᜄ();
    }
    public virtual string ᜁ()
    {
        return familyName;
    }
    string sprᳮ.ᜄ()
    {
        return this.ᜁ();
    }
    /// <summary>
    /// A null family name is stored but not written to the file. For "My Font", Full gets "My Font"
    /// and PostScriptName gets "MyFont".
    /// </summary>
    public virtual void ᜄ(string A_0)
    {
        familyName = A_0;
        if (ᜍ().ᜂ() != null && familyName != null)
        {
            ᜍ().ᜂ().ᜀ(sprᬣ.NameID.Full, familyName);
            ᜍ().ᜂ().ᜀ(sprᬣ.NameID.PostScriptName, familyName.Replace(" ", ""));
        }
    }
    /// <summary>
    /// Double-checked lazy creation from the family name at first use. Changing the family name
    /// later does not rebuild it, and setting it to null makes the next get build a new one.
    /// </summary>
    public virtual sprᴱ ᜅ()
    {
        if (encoding == null)
        {
            lock (encodingLock)
            {
                if (encoding == null)
                {
                    encoding = new sprᴱ(ᜁ());
                }
            }
        }

        return encoding;
    }
    public virtual void ᜀ(sprᴱ A_0)
    {
        encoding = A_0;
    }
    /// <summary>
    /// Same lazy pattern as `ᜅ()`, with its own lock.
    /// </summary>
    public virtual sprᴱ ᜊ()
    {
        if (alternateEncoding == null)
        {
            lock (alternateEncodingLock)
            {
                if (alternateEncoding == null)
                {
                    alternateEncoding = new sprᴱ(ᜁ());
                }
            }
        }

        return alternateEncoding;
    }
    sprᴱ sprᳮ.ᜆ()
    {
        return this.ᜊ();
    }
    public virtual void ᜁ(sprᴱ A_0)
    {
        alternateEncoding = A_0;
    }
    public virtual ir ᜐ()
    {
        return glyphTable;
    }
    ir sprᳮ.ᜇ()
    {
        return this.ᜐ();
    }
    /// <summary>
    /// Created lazily without a lock, from whatever file `ᜍ()` returns on the first call.
    /// </summary>
    public virtual eq ᜏ()
    {
        if (metrics == null)
        {
            metrics = new sprᝫ(ᜍ());
        }  
        return metrics;
    }
    eq sprᳮ.ᜈ()
    {
        return this.ᜏ();
    }
    public virtual sprᩞ ᜆ()
    {
        return characterMap;
    }
    sprᩞ sprᳮ.ᜉ()
    {
        return this.ᜆ();
    }
    /// <summary>
    /// Index ids return their number directly. Name ids are resolved through the file's `ᜎ()`
    /// lookup. Any other id, or a missing lookup, gives 0.
    /// </summary>
    internal int ᜁ(fv A_0)
    {
        sprᣤ glyphIndex = A_0 as sprᣤ;
        if (glyphIndex != null)
        {
            return glyphIndex.ᜂ();
        }

        if (ᜍ().ᜎ() == null)
        {
            return 0;
        }

        sprἶ glyphName = A_0 as sprἶ;
        if (glyphName != null)
        {
            return ᜍ().ᜎ().ᜀ(glyphName.ᜂ());
        }

        return 0;
    }
    /// <summary>
    /// Components of a composite are added first, recursively, so they exist before the composite
    /// itself. A glyph already present returns its existing id.
    /// </summary>
    public ushort ᜀ(sprᴤ A_0)
    {
        nk composite = A_0 as nk;
        if (composite != null)
        {
            foreach (sprᤵ component in composite.ᜁ())
            {
                ᜀ(component.ᜁ());
            }
        }

        if (ᜍ().ᜊ().ᜂ(A_0))
        {
            return ᜍ().ᜊ().ᜁ(A_0);
        }

        if (ᜍ().ᜊ() == null)
        {
            return 0;
        }

        // The new id is the count before the increment at the end. For example, a count of 5
        // returns 5 and leaves the count at 6.
        ushort num = ᜍ().ᜇ().ᜁ();
        byte[] array;
        ᜍ().ᜊ().ᜀ(A_0, out array);
        // An empty offset list is first given a starting 0 so that the last-entry read below has
        // an entry.
        if (ᜍ().ᜏ().ᜀ().ᜀ() == 0u)
        {
            ᜍ().ᜏ().ᜀ().ᜁ(0u);
        }

        // Appends the last offset plus the glyph's byte length. For example, offsets [0, 120] with
        // an 80-byte glyph become [0, 120, 200].
        uint num2 = ᜍ().ᜏ().ᜀ().ᜀ((uint)(ᜍ().ᜏ().ᜀ().ᜀ() - 1));
        ᜍ().ᜏ().ᜀ().ᜀ((uint)(num2 + array.Length));
        sprᜈ header = ᜍ().ᜅ();
        header.ᜀ((ushort)(header.ᜃ() + 1));
        ᜍ().ᜈ().ᜁ().ᜀ(new sprᰁ.rf((ushort)A_0.ᜃ(), (short)A_0.ᜈ()));
        sprᨶ profile = ᜍ().ᜇ();
        profile.ᜀ((ushort)(profile.ᜁ() + 1));
        return num;
    }
    /// <summary>
    /// Unknown id types give null.
    /// </summary>
    public virtual sprᴤ ᜀ(fv A_0)
    {
        sprᣤ glyphIndex = A_0 as sprᣤ;
        if (glyphIndex != null)
        {
            return ᜀ(glyphIndex.ᜂ());
        }
        sprἶ glyphName = A_0 as sprἶ;
        if (glyphName != null)
        {
            return ᜂ(glyphName.ᜂ());
        }
        return null;
    }

    /// <summary>
    /// Without a source font, the name is turned into an index through `ᜎ()` and then looked up
    /// through `ᜀ(int)`.
    /// </summary>
    public sprᴤ ᜂ(string A_0)
    {
        if (ᜌ() != null)
        {
            spr᧔ source = ᜌ() as spr᧔;
            return source.ᜂ(A_0);
        }
        if (ᜍ().ᜎ() == null)
        {
            return null;
        }
        int index = ᜍ().ᜎ().ᜀ(A_0);
        return ᜀ(index);
    }
    public sprᴤ ᜀ(int A_0)
    {
        if (ᜌ() != null)
        {
            spr᧔ source = ᜌ() as spr᧔;
            return source.ᜀ(A_0);
        }
        return ᜍ().ᜊ().ᜁ(A_0);
    }
    /// <summary>
    /// Produces one index id for each value from 0 up to the `ᜐ()` count, matching the `Int32Index`
    /// kind that `ᜎ()` reports.
    /// </summary>
    fv[] sprᳮ.ᜊ()
    {
        fv[] array = new fv[ᜐ().ᜁ()];
        int num = 0;
        for (int i = 0; i < ᜐ().ᜁ(); i++)
        {
            array[num++] = new sprᣤ(i);
        }

        return array;
    }
    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum ᜎ()
    {
        return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
    }

    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum sprᳮ.ᜋ()
    {
        return this.ᜎ();
    }
    public spr᫃ ᜑ()
    {
        return owner;
    }

    spr᫃ sprᳮ.ᜌ()
    {
        return this.ᜑ();
    }
    /// <summary>
    /// Sums each glyph's `ᜃ()` / `ᜄ()` × 1000 and then scales the sum by `A_1` / 1000. For example,
    /// two glyphs with 500/1000 give 1000, and `A_1` = 12 then yields 12. Characters with no
    /// mapping or no glyph add nothing.
    /// </summary>
    public double ᜀ(string A_0, double A_1)
    {
        double num = 0.0;
        if (ᜍ().ᜐ() == null)
        {
            return num * A_1 / 1000.0;
        }
        for (int i = 0; i < A_0.Length; i++)
        {
            fv glyph = ᜆ().ᜁ(A_0[i]);
            if (glyph != null)
            {
                sprᴤ glyphData = ᜀ(glyph);
                if (glyphData != null)
                {
                    num += (double)glyphData.ᜃ() / (double)glyphData.ᜄ() * 1000.0;
                }
            }
        }

        return num * A_1 / 1000.0;
    }
    /// <summary>
    /// Id types other than index or name are ignored.
    /// </summary>
    public virtual void ᜀ(fv A_0, sprᴿ A_1)
    {
        sprᣤ glyphIndex = A_0 as sprᣤ;
        if (glyphIndex != null)
        {
            ᜀ(glyphIndex.ᜂ(), A_1);
            return;
        }
        sprἶ glyphName = A_0 as sprἶ;
        if (glyphName != null)
        {
            ᜀ(glyphName.ᜂ(), A_1);
        }
    }
    public void ᜀ(string A_0, sprᴿ A_1)
    {
        if (ᜌ() != null)
        {
            throw new NotImplementedException("");
        }
        // Without a `ᜎ()` lookup, the call does nothing.
        if (ᜍ().ᜎ() != null)
        {
            int num = ᜍ().ᜎ().ᜀ(A_0);
            ᜀ(num, A_1);
        }
    }

    public void ᜀ(int A_0, sprᴿ A_1)
    {
        if (ᜌ() == null)
        {
            ᜍ().ᜊ().ᜀ(A_0, A_1);
            return;
        }
        throw new NotImplementedException("");
    }
    /// <summary>
    /// Sets `isLoaded` even when there is no data, so loading is attempted only once and
    /// `sourceFont` then stays null.
    /// </summary>
    private void EnsureLoaded()
    {
        if (!isLoaded)
        {
            lock (loadLock)
            {
                if (!isLoaded)
                {
                    if (ᜍ().ᜃ() != null && ᜍ().ᜃ().ᜀ() != null)
                    {
                        sourceFont = ta.ᜀ().ᜃ().ᜀ(SharedRegistry.Options(), ᜍ().ᜃ().ᜀ());
                    }
                    isLoaded = true;
                }
            }
        }
    }
    /// <summary>
    /// Matches substrings case-insensitively and combines the flags. For example, "Bold" gives
    /// Bold, while "Book" matches nothing and falls back to Regular.
    /// </summary>
    private LanvoDex.General.Paper.Font.Common.FontStyle ParseFontStyle(string A_0)
    {
        LanvoDex.General.Paper.Font.Common.FontStyle result = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        if (A_0 != null)
        {
            string text = A_0.ToLower();
            if (text.IndexOf("low") != -1)
            {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
            if (text.IndexOf("bold") != -1)
            {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }

        if (result == default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }

        return result;
    }
}
