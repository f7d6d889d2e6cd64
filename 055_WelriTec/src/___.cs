/*
 * Reads formatting settings from the shared fields nzy and odc and from passed-in format objects,
 * and passes them to the shared field nzz. Each output method checks its guard conditions first
 * and writes nothing when no relevant value is present. Otherwise it opens with nzz.ᜃ and ends
 * with a parameterless nzz.ᜁ(), and these calls must stay balanced across nested helpers. ᜑ builds
 * the defaults section and then fills in missing styles. ᜌ uses ᜋ as its guard and reports each
 * written font name to ᜀ(string,bool,bool), which adds it to the list returned by ᝎ().
 */
using System;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class sprᬶ : IDisposable
{
    private void ᜀ(sprᥧ A_0)
    {
        // If none of keys 3, 4 and 5 holds a value, the method returns before calling nzz, so no
        // empty group is opened.
        if (!A_0.HasValue(3) && !A_0.HasValue(4) && !A_0.HasValue(5))
        {
            return;
        }
        nzz.ᜃ(ColumnCollection.b("oŤĮ", 13), odc[ColumnCollection.b("oŤĮ", 13)]);
        string value = ᜀ(A_0.ᜅ());
        nzz.ᜀ(ColumnCollection.b("oŤĮ", 13), ColumnCollection.b("oŤĮ", 13), odc[ColumnCollection.b("oŤĮ", 13)], value);
        // Each color slot has a fallback: a non-empty color is converted through ᜀ(Color). An
        // empty color with key 4 present writes a fixed string instead. An empty color without the
        // key writes nothing.
        if (A_0.ᜆ() != Color.Empty)
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 13), odc[ColumnCollection.b("oŤĮ", 13)], ᜀ(A_0.ᜆ()));
        }
        else if (A_0.HasKey(4))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 13), odc[ColumnCollection.b("oŤĮ", 13)], ColumnCollection.b("oŤĮ", 13));
        }
        // The second color slot follows the same rule, paired with key 3.
        if (A_0.ᜃ() != Color.Empty)
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 13), odc[ColumnCollection.b("oŤĮ", 13)], ᜀ(A_0.ᜃ()));
        }
        else if (A_0.HasKey(3))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 13), odc[ColumnCollection.b("oŤĮ", 13)], ColumnCollection.b("oŤĮ", 13));
        }
        // Closes the group opened by nzz.ᜃ above; skipping it would leave every later call nested
        // one level too deep.
        nzz.ᜁ();
    }

    private void ᜀ(pb A_0)
    {
        // Same pattern as the overload above, with keys 108, 111 and 110 deciding whether anything
        // is written.
        if (!A_0.HasValue(108) && !A_0.HasValue(111) && !A_0.HasValue(110))
        {
            return;
        }
        nzz.ᜃ(ColumnCollection.b("oŤĮ", 1), odc[ColumnCollection.b("oŤĮ", 1)]);
        string value = ᜀ(A_0.ᜇ());
        nzz.ᜀ(ColumnCollection.b("oŤĮ", 1), ColumnCollection.b("oŤĮ", 1), odc[ColumnCollection.b("oŤĮ", 1)], value);
        // An empty first color falls back to a fixed string only when key 111 is present; the
        // second color falls back in the same way on key 108.
        if (A_0.ᜆ() != Color.Empty)
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 1), odc[ColumnCollection.b("oŤĮ", 1)], ᜀ(A_0.ᜆ()));
        }
        else if (A_0.HasKey(111))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 1), odc[ColumnCollection.b("oŤĮ", 1)], ColumnCollection.b("oŤĮ", 1));
        }
        if (A_0.ᜃ() != Color.Empty)
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 1), odc[ColumnCollection.b("oŤĮ", 1)], ᜀ(A_0.ᜃ()));
        }
        else if (A_0.HasKey(108))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 1), odc[ColumnCollection.b("oŤĮ", 1)], ColumnCollection.b("oŤĮ", 1));
        }
        nzz.ᜁ();
    }

    private void oez()
    {
        // LatentStyles takes precedence; LatentStyles2010 is used only when the first is null, and
        // nothing is written when both are null.
        if (nzy.LatentStyles != null)
        {
            nzy.LatentStyles.WriteTo(nzz.ᜂ());
        }
        else
        {
            if (nzy.LatentStyles2010 != null)
            {
                ᜄ(nzy.LatentStyles2010);
            }
        }
    }

    private void ᜑ()
    {
        float size;
        nzz.ᜃ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)]);
        nzz.ᜃ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)]);
        if (nzy.DefCharFormat != null)
        {
            ᜊ(nzy.DefCharFormat);
        }
        else
        {
            nzz.ᜃ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)]);
            // The font group is opened only if at least one of the four names is non-empty, and
            // each empty name is skipped within it.
            if (!string.IsNullOrEmpty(nzy.StandardAsciiFont) || !string.IsNullOrEmpty(nzy.StandardFarEastFont)
                || !string.IsNullOrEmpty(nzy.StandardNonFarEastFont) || !string.IsNullOrEmpty(nzy.StandardBidiFont))
            {
                nzz.ᜃ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)]);
                if (!string.IsNullOrEmpty(nzy.StandardAsciiFont))
                {
                    nzz.ᜁ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)], nzy.StandardAsciiFont);
                }
                if (!string.IsNullOrEmpty(nzy.StandardFarEastFont))
                {
                    nzz.ᜁ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)], nzy.StandardFarEastFont);
                }
                if (!string.IsNullOrEmpty(nzy.StandardNonFarEastFont))
                {
                    nzz.ᜁ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)], nzy.StandardNonFarEastFont);
                }
                if (!string.IsNullOrEmpty(nzy.StandardBidiFont))
                {
                    nzz.ᜁ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)], nzy.StandardBidiFont);
                }
                nzz.ᜁ();
            }
            // A size of zero means "unset" and is skipped. A non-zero size is written doubled: for
            // example, 11 becomes "22".
            size = ᜀ(nzy, 190);
            if (size != 0f)
            {
                nzz.ᜃ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)]);
                nzz.ᜁ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)], (size * 2f).ToString());
                nzz.ᜁ();
            }
            size = ᜀ(nzy, 350);
            if (size != 0f)
            {
                nzz.ᜃ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)]);
                nzz.ᜁ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)], (size * 2f).ToString());
                nzz.ᜁ();
            }
            nzz.ᜁ();
        }
        // Opens at 87/88 and 135 are closed by 134, 142 and 143, so every path leaves the nesting
        // balanced before oez runs.
        nzz.ᜁ();
        nzz.ᜃ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)]);
        if (nzy.bhl != null)
        {
            nzz.ᜃ(ColumnCollection.b("oŤĮ", 11), odc[ColumnCollection.b("oŤĮ", 11)]);
            ᜀ(nzy.bhl, null);
            nzz.ᜁ();
        }
        nzz.ᜁ();
        nzz.ᜁ();
        oez();
        // ᜍ runs when the style collection is empty or lacks the named style; the later checks
        // call ᜎ, ᜏ and ᜐ on the same basis.
        if (nzy.Styles.Count == 0 || nzy.Styles.FindByName(ColumnCollection.b("oŤĮ", 11)) == null)
        {
            ᜍ();
        }
        if (!ᜀ())
        {
            ᜎ();
        }
        if (nzy.Styles.FindByName(ColumnCollection.b("oŤĮ", 11)) == null
            && nzy.Styles.FindByName(ColumnCollection.b("oŤĮ", 11)) == null)
        {
            ᜏ();
        }
        if (nzy.Styles.FindByName(ColumnCollection.b("oŤĮ", 11)) == null
            && nzy.Styles.FindByName(ColumnCollection.b("oŤĮ", 11)) == null)
        {
            ᜐ();
        }
    }

    private void ᜌ(CharacterFormat A_0)
    {
        // ᜋ returns false for a null format or one with none of the nine tracked values, so
        // nothing is opened in that case.
        if (!ᜋ(A_0))
        {
            return;
        }
        nzz.ᜃ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)]);
        if (A_0.HasKey(530))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], A_0.AsciiTheme);
        }
        if (A_0.HasKey(550))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], A_0.EastAsiaTheme);
        }
        if (A_0.HasKey(540))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], A_0.HAnsiTheme);
        }
        if (A_0.HasKey(560))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], A_0.CsTheme);
        }
        if (A_0.HasKey(230))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], A_0.FontNameAscii);
            // Every written font name is also recorded through ᜀ(string,bool,bool), together with
            // the flags for values 60 and 70. The bidi name uses value 250 for both flags instead.
            ᜀ(A_0.FontNameAscii, A_0.HasValue(60), A_0.HasValue(70));
        }
        if (A_0.HasKey(235))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], A_0.FontNameFarEast);
            ᜀ(A_0.FontNameFarEast, A_0.HasValue(60), A_0.HasValue(70));
        }
        if (A_0.HasKey(240))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], A_0.FontNameNonFarEast);
            ᜀ(A_0.FontNameNonFarEast, A_0.HasValue(60), A_0.HasValue(70));
        }
        if (A_0.HasKey(270))
        {
            nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], A_0.FontNameBidi);
            ᜀ(A_0.FontNameBidi, A_0.HasValue(250), A_0.HasValue(250));
        }
        if (A_0.HasKey(400))
        {
            // Only the three listed hints write an attribute; any other FontTypeHint value writes
            // nothing here.
            switch (A_0.FontTypeHint)
            {
                case FontTypeHint.Default:
                    nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], ColumnCollection.b("oŤĮ", 6));
                    break;
                case FontTypeHint.EastAsia:
                    nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], ColumnCollection.b("oŤĮ", 6));
                    break;
                case FontTypeHint.ComplexScript:
                    nzz.ᜁ(ColumnCollection.b("oŤĮ", 6), odc[ColumnCollection.b("oŤĮ", 6)], ColumnCollection.b("oŤĮ", 6));
                    break;
            }
        }
        nzz.ᜁ();
    }

    private void ᜀ(string A_0, bool A_1, bool A_2)
    {
        // Lowercasing makes the recorded names case-insensitive, so "Arial" and "ARIAL" produce
        // the same entry. A_0 must not be null, because ToLower is called on it.
        string text = A_0.ToLower();
        // At most one suffix is appended: the branch taken depends on whether both flags, only A_1
        // or only A_2 are true. When neither flag is set, the name is stored without a suffix.
        if (A_1 && A_2)
        {
            text += ColumnCollection.b("oŤĮ", 15);
        }
        else if (A_1)
        {
            text += ColumnCollection.b("oŤĮ", 15);
        }
        else if (A_2)
        {
            text += ColumnCollection.b("oŤĮ", 15);
        }
        // The Contains check keeps each name-and-suffix combination in the list only once.
        if (!ᝎ().Contains(text))
        {
            ᝎ().Add(text);
        }
    }

    private bool ᜋ(CharacterFormat A_0)
    {
        if (A_0 == null)
        {
            return false;
        }
        // The guard tests HasValue for the same keys whose HasKey checks drive the output in ᜌ,
        // including 400 for the type hint.
        return A_0.HasValue(230)
            || A_0.HasValue(235)
            || A_0.HasValue(240)
            || A_0.HasValue(270)
            || A_0.HasValue(530)
            || A_0.HasValue(550)
            || A_0.HasValue(540)
            || A_0.HasValue(560)
            || A_0.HasValue(400);
    }
}
