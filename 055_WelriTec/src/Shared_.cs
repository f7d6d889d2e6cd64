/*
 * Writes character- and paragraph-format settings through the nzz field, taking names and values
 * from ColumnCollection.b and the odc lookup. Each character method starts with nzz.ᜃ and ends
 * with the same number of parameterless nzz.ᜁ calls, and all other nzz calls come between them. ᜆ
 * and ᜅ write nothing unless the format has a given key. ᜄ writes its block for every format and
 * only varies which colour entries appear.
 */
using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprᬶ : IDisposable
{
    private void ᜆ(CharacterFormat format)
    {
        // Every ColumnCollection.b call in this method passes this same local, so changing it
        // changes every name and lookup below at once.
        int key = 19;
        // A format without key 124 produces no output at all, not even the opening nzz.ᜃ calls.
        if (!format.HasKey(124))
        {
            return;
        }
        // These two nzz.ᜃ calls are matched by the two parameterless nzz.ᜁ calls after the switch,
        // so adding or removing one on either side breaks that pairing.
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        // A StylisticSetType value that matches none of the twenty-one cases adds nothing inside
        // the block, but both opening and closing pairs are still written.
        switch (format.StylisticSetType)
        {
            case StylisticSetType.Default:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet01:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet02:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet03:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet04:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet05:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet06:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet07:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet08:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet09:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet10:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet11:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet12:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet13:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet14:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet15:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet16:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet17:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet18:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet19:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
            case StylisticSetType.StylisticSet20:
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                break;
        }
        // These closing calls run after every branch of the switch, including when no case
        // matched.
        nzz.ᜁ();
        nzz.ᜁ();
    }

    private void ᜅ(CharacterFormat format)
    {
        // Each ColumnCollection.b call in this method uses this key, which differs from the other
        // methods' keys.
        int key = 7;
        // A format without key 54 returns before any nzz call, so no block is written.
        if (!format.HasKey(54))
        {
            return;
        }
        // A single nzz.ᜃ here is matched by the single nzz.ᜁ at the end, whether or not the inner
        // entry is written.
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        // The inner entry is written only when contextual alternates are disallowed. When they are
        // allowed, the block is still written but has nothing inside.
        if (!format.AllowContextualAlternates)
        {
            nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
        }
        nzz.ᜁ();
    }

    private void ᜄ(CharacterFormat format)
    {
        int key = 11;
        // Unlike ᜆ and ᜅ, this method has no key check, so this block and the texture entry are
        // written for every format.
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        // TextureStyle goes through the ᜀ overload for that type, and its result becomes the last
        // argument.
        nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ᜀ(format.TextureStyle));
        // Color equality also compares name and state, so a colour built from all-zero ARGB is not
        // equal to Color.Empty and is still written here.
        if (format.ForeColor != Color.Empty)
        {
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ᜀ(format.ForeColor));
        }
        else if (format.HasKey(6))
        {
            // When no foreground colour is set, key 6 still causes an entry with a fixed value.
            // When neither is present, no foreground entry is written.
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
        }
        if (format.TextBackgroundColor != Color.Empty)
        {
            // The background colour follows the same rule as the foreground colour, falling back
            // to key 9 when it is empty.
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ᜀ(format.TextBackgroundColor));
        }
        else if (format.HasKey(9))
        {
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
        }
        // This closing call is reached on every path, so it always matches the nzz.ᜃ call at the
        // start of the method.
        nzz.ᜁ();
    }

    private void ᜀ(ParagraphFormat format, Paragraph paragraph)
    {
        // Forwards to the three-argument overload, always with false as the third argument.
        ᜀ(format, paragraph, false);
    }
}
