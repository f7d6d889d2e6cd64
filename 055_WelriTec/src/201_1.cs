/*
 * Writes a shape's line formatting as nested output through nzz, in two ways: from a numbered
 * Escher property table reached through A.ᜀ(), or from a border object reached through A.ᜈ(). In
 * WriteLineFormat each property is optional and is emitted only when its numeric id is a key in
 * that table, so absent properties simply produce nothing. Enum values are turned into output
 * strings by small switch helpers, including the two shown here. In the shown code every nzz.ᜃ
 * call is matched by a later nzz.ᜁ call in the same branch, and that pairing must hold when steps
 * are added or reordered.
 */
using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using Escher = WelriTec.Core.DataStreamParser.Escher;

internal partial class sprᬶ : IDisposable
{
    /// <summary>
    /// Maps an arrow-length value to its output string; MediumLenArrow and any value without its
    /// own case, including unknown casts from raw property data, take the default.
    /// </summary>
    private string GetLineEndLengthValue(Escher.LineEndLength A)
    {
        switch (A)
        {
            case Escher.LineEndLength.ShortArrow:
                return ColumnCollection.b("", 9);
            case Escher.LineEndLength.LongArrow:
                return ColumnCollection.b("", 9);
            case Escher.LineEndLength.MediumLenArrow:
            default:
                return ColumnCollection.ؿ(3749, 791);
        }
    }

    /// <summary>
    /// Maps a line type to its output string; Pattern, Texture and Picture have their own cases,
    /// and every other value takes the default.
    /// </summary>
    private string GetLineTypeValue(Escher.LineType A)
    {
        switch (A)
        {
            case Escher.LineType.Pattern:
                return ColumnCollection.b("", 19);
            case Escher.LineType.Texture:
                return ColumnCollection.b("", 19);
            case Escher.LineType.Picture:
                return ColumnCollection.b("", 19);
            default:
                return ColumnCollection.ؿ(15722, 791);
        }
    }

    /// <summary>
    /// The outer ᜃ at the start is matched by the final ᜁ, so every optional block below sits
    /// inside it and each block keeps its own ᜃ/ᜁ pairs balanced.
    /// </summary>
    private void WriteLineFormat(sprᩌ A)
    {
        nzz.ᜃ(ColumnCollection.ؿ(1763, 791), odc[ColumnCollection.ؿ(1763, 791)]);

        // The attribute is written only when both checks on the same nested object pass.
        if (A.ᜀ().ᜋ().ᜂ().ᜌ() && A.ᜀ().ᜋ().ᜂ().ᜉ())
        {
            nzz.ᜂ(ColumnCollection.ؿ(8174, 791), ColumnCollection.ؿ(8174, 791));
        }

        if (A.ᜀ().ᜋ().ᜄ().ContainsKey(471))
        {
            nzz.ᜂ(ColumnCollection.ؿ(29253, 791), ᜀ((Escher.LineCap)A.ᜀ().ᜁ(471)));
        }

        if (A.ᜀ().ᜋ().ᜄ().ContainsKey(461))
        {
            nzz.ᜂ(ColumnCollection.ؿ(26168, 791), ᜂ((TextBoxLineStyle)A.ᜀ().ᜁ(461)));
        }

        if (A.ᜀ().ᜋ().ᜄ().ContainsKey(459))
        {
            uint width = A.ᜀ().ᜁ(459);
            nzz.ᜂ(ColumnCollection.b("", 13), width.ToString());
        }

        // A colour at id 448 takes priority. Only when it is absent are A.ᜆ() entries handed to ᜀ.
        // With neither, a ᜃ/ᜁ pair is written with nothing between.
        if (A.ᜀ().ᜋ().ᜄ().ContainsKey(448))
        {
            nzz.ᜃ(ColumnCollection.ؿ(18003, 791), odc[ColumnCollection.ؿ(18003, 791)]);
            nzz.ᜃ(ColumnCollection.ؿ(25740, 791), odc[ColumnCollection.ؿ(25740, 791)]);
            Color color = sprẦ.ᜀ(A.ᜀ().ᜁ(448));
            nzz.ᜂ(ColumnCollection.ؿ(8206, 791), ᜀ(color));
            if (A.ᜀ().ᜋ().ᜄ().ContainsKey(449))
            {
                uint alpha = A.ᜀ().ᜋ().ᜀ(449);
                // The raw value is scaled with 65536 as one whole, rounded to a whole percent,
                // then multiplied by 1000, e.g. 32768 → 3276800 / 65536 = 50 → 50000, and 65536 →
                // 100000.
                alpha = (uint)Math.Round(alpha * 100u / 65536d);
                alpha *= 1000u;
                nzz.ᜃ(ColumnCollection.ؿ(8, 791), odc[ColumnCollection.ؿ(8, 791)]);
                nzz.ᜂ(ColumnCollection.ؿ(830, 791), alpha.ToString());
                nzz.ᜁ();
            }
            // These two ᜁ calls balance the two ᜃ calls made before the colour was written.
            nzz.ᜁ();
            nzz.ᜁ();
        }
        else if (A.ᜆ().ᜂ().Count > 0)
        {
            ᜀ(A.ᜆ());
        }
        else
        {
            nzz.ᜃ(ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)]);
            nzz.ᜁ();
        }

        if (A.ᜀ().ᜋ().ᜄ().ContainsKey(462))
        {
            nzz.ᜃ(ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)]);
            nzz.ᜂ(ColumnCollection.b("", 13), ᜁ((WelriTec.LineDashing)A.ᜀ().ᜁ(462)));
            nzz.ᜁ();
        }

        if (A.ᜀ().ᜋ().ᜄ().ContainsKey(470))
        {
            Escher.LineJoin lineJoin = (Escher.LineJoin)A.ᜀ().ᜁ(470);
            nzz.ᜃ(ᜀ(lineJoin), odc[ColumnCollection.ؿ(23286, 791)]);
            // A limit is written only for Miter joins that also carry id 460; other joins get only
            // the ᜃ/ᜁ pair.
            if (lineJoin == Escher.LineJoin.Miter && A.ᜀ().ᜋ().ᜄ().ContainsKey(460))
            {
                uint miterLimit = A.ᜀ().ᜁ(460);
                // Unlike the alpha step, the cast truncates instead of rounding, e.g. 524288 /
                // 65536 = 8 → 8 × 100000 = 800000.
                miterLimit = (uint)(miterLimit / 65536d * 100d * 1000d);
                nzz.ᜂ(ColumnCollection.ؿ(20057, 791), miterLimit.ToString());
            }
            nzz.ᜁ();
        }

        // The group is written if any one of its three ids is present. Each attribute inside is
        // then added independently, so a group can hold only some of them.
        if (A.ᜀ().ᜋ().ᜄ().ContainsKey(464) || A.ᜀ().ᜋ().ᜄ().ContainsKey(467) || A.ᜀ().ᜋ().ᜄ().ContainsKey(466))
        {
            nzz.ᜃ(ColumnCollection.ؿ(9343, 791), odc[ColumnCollection.ؿ(9343, 791)]);
            if (A.ᜀ().ᜋ().ᜄ().ContainsKey(464))
            {
                string headType = ᜀ((Escher.LineEnd)A.ᜀ().ᜁ(464));
                // A null mapping leaves the type attribute out, and the group is still written and
                // closed.
                if (headType != null)
                {
                    nzz.ᜂ(ColumnCollection.b("", 13), headType);
                }
            }
            if (A.ᜀ().ᜋ().ᜄ().ContainsKey(466))
            {
                Escher.LineEndWidth headWidth = (Escher.LineEndWidth)A.ᜀ().ᜁ(466);
                nzz.ᜂ(ColumnCollection.ؿ(8972, 791), ᜀ(headWidth));
            }
            if (A.ᜀ().ᜋ().ᜄ().ContainsKey(467))
            {
                Escher.LineEndLength headLength = (Escher.LineEndLength)A.ᜀ().ᜁ(467);
                nzz.ᜂ(ColumnCollection.b("", 13), GetLineEndLengthValue(headLength));
            }
            nzz.ᜁ();
        }

        if (A.ᜀ().ᜋ().ᜄ().ContainsKey(465) || A.ᜀ().ᜋ().ᜄ().ContainsKey(469) || A.ᜀ().ᜋ().ᜄ().ContainsKey(468))
        {
            nzz.ᜃ(ColumnCollection.ؿ(15460, 791), odc[ColumnCollection.ؿ(15460, 791)]);
            if (A.ᜀ().ᜋ().ᜄ().ContainsKey(465))
            {
                string tailType = ᜀ((Escher.LineEnd)A.ᜀ().ᜁ(465));
                if (tailType != null)
                {
                    nzz.ᜂ(ColumnCollection.ؿ(14585, 791), tailType);
                }
            }
            if (A.ᜀ().ᜋ().ᜄ().ContainsKey(468))
            {
                Escher.LineEndWidth tailWidth = (Escher.LineEndWidth)A.ᜀ().ᜁ(468);
                nzz.ᜂ(ColumnCollection.b("", 13), ᜀ(tailWidth));
            }
            if (A.ᜀ().ᜋ().ᜄ().ContainsKey(469))
            {
                Escher.LineEndLength tailLength = (Escher.LineEndLength)A.ᜀ().ᜁ(469);
                nzz.ᜂ(ColumnCollection.b("", 13), GetLineEndLengthValue(tailLength));
            }
            nzz.ᜁ();
        }

        nzz.ᜁ();
    }

    /// <summary>
    /// Unlike WriteLineFormat, this derives width, colour and dashing from the border object
    /// returned by A.ᜈ().ᜃ(), not from individual table ids.
    /// </summary>
    private void WriteBorderLineFormat(sprᩌ A)
    {
        ed border = A.ᜈ().ᜃ();
        TextBoxLineStyle lineStyle = TextBoxLineStyle.Simple;
        // lineStyle starts as Simple and is passed by ref, so A.ᜀ can replace it while also
        // returning the dashing used at the end.
        WelriTec.LineDashing lineDashing = A.ᜀ((BorderStyle)border.ᜃ(), ref lineStyle);
        nzz.ᜃ(ColumnCollection.ؿ(4483, 791), odc[ColumnCollection.ؿ(4483, 791)]);

        if (lineStyle != TextBoxLineStyle.Simple)
        {
            nzz.ᜂ(ColumnCollection.ؿ(8174, 791), ᜂ(lineStyle));
        }

        // The border value is divided by 8 and scaled by 12700, then rounded, e.g. 4 → 0.5 × 12700
        // = 6350. A result of 0 leaves the attribute out.
        uint width = (uint)Math.Round(border.ᜉ() / 8d * 12700d);
        if (width > 0u)
        {
            nzz.ᜂ(ColumnCollection.ؿ(31097, 791), width.ToString());
        }

        if (A.ᜆ().ᜂ().Count > 0)
        {
            ᜀ(A.ᜆ());
        }
        else
        {
            Color color = A.ᜈ().ᜃ().ᜄ();
            // The border's own colour is replaced when the second property table has id 924.
            if (A.ᜀ().ᜑ().dhw().ContainsKey(924))
            {
                color = sprẦ.ᜀ(A.ᜀ().ᜑ().ᜀ(924));
            }

            // An empty colour writes a bare ᜃ/ᜁ pair instead of the nested colour pair.
            if (!color.IsEmpty)
            {
                nzz.ᜃ(ColumnCollection.ؿ(25281, 791), odc[ColumnCollection.ؿ(25281, 791)]);
                nzz.ᜃ(ColumnCollection.ؿ(15484, 791), odc[ColumnCollection.ؿ(15484, 791)]);
                nzz.ᜂ(ColumnCollection.ؿ(16510, 791), ᜀ(color));
                nzz.ᜁ();
                nzz.ᜁ();
            }
            else
            {
                nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
                nzz.ᜁ();
            }
        }

        // Dashing is written only when the same border value passed to A.ᜀ above is nonzero.
        if (border.ᜃ() != 0)
        {
            nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
            nzz.ᜂ(ColumnCollection.ؿ(29253, 791), ᜁ(lineDashing));
            nzz.ᜁ();
        }

        nzz.ᜁ();
    }
}
