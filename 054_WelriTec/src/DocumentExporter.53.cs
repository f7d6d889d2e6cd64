/*
 * Turns selected CharacterFormat settings (LigatureType, NumberFormType, NumberSpaceType,
 * StylisticSetType and the AllowContextualAlternates flag) into calls on the shared writer field,
 * and maps Emphasis and TextEffect values to strings. Each Write method takes the same path: it
 * asks format.HasKey with one fixed key, and only if that succeeds does it make a leading ᜃ call,
 * read the property, make at most one ᜀ call chosen by a switch or an if, and finish with a
 * trailing ᜁ call. Every string argument comes from BookmarkStart.b with one fixed integer per
 * method, and every namespace argument is looked up in namespaceMap with a string from the same
 * kind of call. The writer and namespaceMap must be ready before any Write method meets a present
 * key. The two Map methods use neither field and return a value for every input.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Used by all five Write methods and by nothing else here. It is only dereferenced inside a
    /// HasKey guard, so a null writer raises NullReferenceException the first time a present key is
    /// met, not when a Write method is entered.
    /// </summary>
    private MarkupWriter writer;

    /// <summary>
    /// Every listed case and the fall-through after the switch call BookmarkStart.b with ("", 0).
    /// An Emphasis value that is not named here, such as one cast from an unlisted integer, still
    /// gets a result rather than an exception.
    /// </summary>
    private string MapEmphasis(Emphasis value)
    {
        Emphasis emphasis = value;
        switch (emphasis)
        {
            case Emphasis.Dot:
                return BookmarkStart.b("", 0);

            case Emphasis.CommaAbove:
                return BookmarkStart.b("", 0);

            case Emphasis.CircleAbove:
                return BookmarkStart.b("", 0);

            case Emphasis.DotBelow:
                return BookmarkStart.b("", 0);
        }
        // Reached by any Emphasis value without its own case. There is no throwing default, so any
        // failure here can only come from BookmarkStart.b itself.
        return BookmarkStart.b("", 0);
    }

    /// <summary>
    /// Has the same shape as MapEmphasis but covers six TextEffect members, again passing 0 as the
    /// integer. It reads no field, so it can be called before writer or namespaceMap is set.
    /// </summary>
    private string MapTextEffect(TextEffect value)
    {
        TextEffect effect = value;
        switch (effect)
        {
            case TextEffect.LasVegasLights:
                return BookmarkStart.b("", 0);

            case TextEffect.BlinkingBackground:
                return BookmarkStart.b("", 0);

            case TextEffect.SparkleText:
                return BookmarkStart.b("", 0);

            case TextEffect.MarchingBlackAnts:
                return BookmarkStart.b("", 0);

            case TextEffect.MarchingRedAnts:
                return BookmarkStart.b("", 0);

            case TextEffect.Shimmer:
                return BookmarkStart.b("", 0);
        }
        // Fall-through for any TextEffect value without its own case, giving the same result as
        // the listed cases.
        return BookmarkStart.b("", 0);
    }

    /// <summary>
    /// Writes the ligature setting only when format.HasKey(0x79) is true; otherwise it makes no
    /// writer call at all. Every BookmarkStart.b call in this method passes 13, both for the string
    /// arguments and for the namespaceMap keys.
    /// </summary>
    private void WriteLigatures(CharacterFormat format)
    {
        if (format.HasKey(0x79))
        {
            // The leading ᜃ call comes before the property is read. It is matched by the single ᜁ
            // call at the end of this block, and that pairing holds on every path through the
            // switch because no case returns early.
            this.writer.ᜃ(BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)]);
            LigatureType ligaturesType = format.LigaturesType;
            // Sixteen LigatureType members each have their own case with exactly one ᜀ call. A
            // value that matches no case still gets the leading ᜃ call and the trailing ᜁ call,
            // but nothing between them.
            switch (ligaturesType)
            {
                case LigatureType.None:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.Standard:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.Contextual:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.DefaultContextual:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.Historical:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.DefaultHistorical:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.ContextualHistorical:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.DefaultContextualHistorical:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.Discretional:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.DefaultDiscretional:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.ContextualDiscretional:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.DefaultContextualDiscretional:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.HistoricalDiscretional:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.DefaultHistoricalDiscretional:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.ContextualHistoricalDiscretional:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;

                case LigatureType.All:
                    this.writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;
            }
            // Runs after whichever case matched, or after none, so the ᜃ call at the top of the
            // block always has its partner.
            this.writer.ᜁ();
        }
    }

    /// <summary>
    /// Follows the same guard, ᜃ, switch, ᜁ pattern, keyed on 0x7a, which is the key right after
    /// the one WriteLigatures checks, with 3 as the integer for every BookmarkStart.b call.
    /// </summary>
    private void WriteNumberForm(CharacterFormat format)
    {
        if (format.HasKey(0x7a))
        {
            this.writer.ᜃ(BookmarkStart.b("", 3), this.namespaceMap[BookmarkStart.b("", 3)]);
            NumberFormType numberFormType = format.NumberFormType;
            // Has three cases: Default, Lining and Old. Any other value produces only the
            // surrounding ᜃ and ᜁ pair.
            switch (numberFormType)
            {
                case NumberFormType.Default:
                    this.writer.ᜀ(BookmarkStart.b("", 3), BookmarkStart.b("", 3), this.namespaceMap[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
                    break;

                case NumberFormType.Lining:
                    this.writer.ᜀ(BookmarkStart.b("", 3), BookmarkStart.b("", 3), this.namespaceMap[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
                    break;

                case NumberFormType.Old:
                    this.writer.ᜀ(BookmarkStart.b("", 3), BookmarkStart.b("", 3), this.namespaceMap[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
                    break;
            }
            this.writer.ᜁ();
        }
    }

    /// <summary>
    /// Keyed on 0x7b, with 1 as the integer throughout. Nothing is written when the key is absent.
    /// </summary>
    private void WriteNumberSpacing(CharacterFormat format)
    {
        if (format.HasKey(0x7b))
        {
            this.writer.ᜃ(BookmarkStart.b("", 1), this.namespaceMap[BookmarkStart.b("", 1)]);
            NumberSpaceType numberSpaceType = format.NumberSpaceType;
            // Default, Proportional and Tabular each make one ᜀ call. An unlisted value leaves
            // only the ᜃ and ᜁ pair.
            switch (numberSpaceType)
            {
                case NumberSpaceType.Default:
                    this.writer.ᜀ(BookmarkStart.b("", 1), BookmarkStart.b("", 1), this.namespaceMap[BookmarkStart.b("", 1)], BookmarkStart.b("", 1));
                    break;

                case NumberSpaceType.Proportional:
                    this.writer.ᜀ(BookmarkStart.b("", 1), BookmarkStart.b("", 1), this.namespaceMap[BookmarkStart.b("", 1)], BookmarkStart.b("", 1));
                    break;

                case NumberSpaceType.Tabular:
                    this.writer.ᜀ(BookmarkStart.b("", 1), BookmarkStart.b("", 1), this.namespaceMap[BookmarkStart.b("", 1)], BookmarkStart.b("", 1));
                    break;
            }
            this.writer.ᜁ();
        }
    }

    /// <summary>
    /// Unlike the other Write methods, this one makes two ᜃ calls before the switch and two ᜁ calls
    /// after it, so any ᜀ call falls between the second ᜃ and the first ᜁ. It is keyed on 0x7c,
    /// with 12 as the integer throughout.
    /// </summary>
    private void WriteStylisticSets(CharacterFormat format)
    {
        if (format.HasKey(0x7c))
        {
            this.writer.ᜃ(BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)]);
            // The second ᜃ call must stay between the first one and the switch. The two ᜁ calls at
            // the end balance these two, so adding or removing a ᜃ here needs a matching change to
            // the ᜁ count.
            this.writer.ᜃ(BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)]);
            StylisticSetType stylisticSetType = format.StylisticSetType;
            // Has 21 cases, Default plus StylisticSet01 through StylisticSet20. An unlisted value
            // makes no ᜀ call, but both ᜃ calls and both ᜁ calls still happen.
            switch (stylisticSetType)
            {
                case StylisticSetType.Default:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet01:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet02:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet03:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet04:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet05:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet06:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet07:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet08:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet09:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet10:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet11:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet12:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet13:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet14:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet15:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet16:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet17:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet18:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet19:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;

                case StylisticSetType.StylisticSet20:
                    this.writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), this.namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                    break;
            }
            // This is the first of two trailing ᜁ calls, and their count must equal the two ᜃ
            // calls above the switch.
            this.writer.ᜁ();
            this.writer.ᜁ();
        }
    }

    /// <summary>
    /// Keyed on 0x36 rather than the 0x79 to 0x7c run the other methods use, with 2 as the integer
    /// argument. The property is a bool, so there is no switch, and the ᜃ and ᜁ calls are made
    /// whenever the key is present.
    /// </summary>
    private void WriteContextualAlternates(CharacterFormat format)
    {
        if (format.HasKey(0x36))
        {
            this.writer.ᜃ(BookmarkStart.b("", 2), this.namespaceMap[BookmarkStart.b("", 2)]);
            // Only a false AllowContextualAlternates adds the inner ᜀ call. When it is true the
            // output is just the ᜃ and ᜁ pair, so the two values differ only by whether that one
            // call appears.
            if (!format.AllowContextualAlternates)
            {
                this.writer.ᜀ(BookmarkStart.b("", 2), BookmarkStart.b("", 2), this.namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
            }
            // Made on both branches of the if, matching the ᜃ call above.
            this.writer.ᜁ();
        }
    }
}
