/*
 * Reads ruby properties from the shared context. Each getter calls the inherited ᜀ with its
 * property type and a default from that parser's ᜁ(), and then unwraps the stored value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class RubyProperties : PropertyGroupBase
{
    internal RubyProperties(PropertyContext context) : base(context)
    {
    }

    public RubyAlign Align
    {
        get
        {
            return this.ᜀ<RubyAlignParser>(PropertyType.RubyAlign, RubyAlignParser.ᜁ()).ᜆ().ᜁ();
        }
    }

    public RubyOverhang Overhang
    {
        get
        {
            return this.ᜀ<RubyOverhangParser>(PropertyType.RubyOverhang, RubyOverhangParser.ᜁ()).ᜆ().ᜁ();
        }
    }

    public RubyPosition Position
    {
        get
        {
            return this.ᜀ<sprᰨ>(PropertyType.RubyPosition, sprᰨ.ᜁ()).ᜆ().ᜁ();
        }
    }

    /// <summary>
    /// Unlike the other getters, Span returns the ᜆ() result itself without a further ᜁ() call.
    /// </summary>
    public AttributeSelector Span
    {
        get
        {
            return this.ᜀ<RubySpanParser>(PropertyType.RubySpan, RubySpanParser.ᜁ()).ᜆ();
        }
    }
}
