/*
 * Converts style data held in PdfDictionary entries into drawing objects. BuildTextRun looks up
 * names in classTable and assembles a ShapePath from the child dictionaries of each match.
 * ApplyGraphicsStyle feeds key/value pairs through ApplyAnnotationStyle into a StrokeSettings,
 * then derives the outline color and a PenSettings from it. ResolveLengthInContext turns length
 * strings with a unit suffix into floats, and ParseFloatList and ResolveLengthValue are thin entry
 * points onto it. Converted lengths are memoised in convertedLengths, and the unit table is built
 * once into CharacterMaps.ueo and then shared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class sprḊ
{
    internal ShapePath BuildTextRun(System.Drawing.SizeF A_0, PdfDictionary A_1)
    {
        ShapePath tb = null;
        // Child entries whose ᜇ value is in this list are passed through BuildKeyedEntries first,
        // but only when the flag b below is set.
        ArrayList tartArr =
            new ArrayList(
                new string[] { LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9) });

        if (A_1.ggb.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9)))
        {
            // The value can name several entries; empty pieces from repeated separators are
            // dropped before each name is cleaned and looked up.
            string[] s3 = A_1.ggb[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString().Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 9) }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < s3.Length; i++)
            {
                string s = s3[i];
                string s2 = CleanFontName(s);

                // Names that CleanFontName cannot match in classTable are skipped silently, so a
                // value with no known names leaves tb null and the method returns null.
                if (!classTable.ContainsKey(s2))
                    continue;

                PdfDictionary tdescTmp = (PdfDictionary)classTable[s2];
                bool b = false;
                if (tdescTmp.ggb.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9)))
                {
                    if (tdescTmp.ggb[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 9))
                        b = true;
                }

                RectangleF R = new RectangleF();

                if (b)
                {
                    // R stays an empty RectangleF unless the flag is set, so BuildKeyedEntries
                    // only ever receives bounds measured from A_1 against A_0.
                    R = MeasureBounds(A_1, A_0);
                }

                // A fresh ShapePath is created for every matching name, so the returned path
                // reflects only the last name in the list that classTable contains.
                tb = new ShapePath();
                foreach (System.Collections.DictionaryEntry tobj2 in tdescTmp.ggf)
                {
                    PdfDictionary A_2 = (PdfDictionary)tobj2.Value;

                    if (b && tartArr.Contains(A_2.ᜇ))
                    {
                        // A_2 is passed by ref, so the dispatch below works on whatever dictionary
                        // BuildKeyedEntries leaves in it.
                        this.BuildKeyedEntries(ref A_2, R);
                    }

                    if (A_2.ᜇ == null)
                        continue;

                    if (A_2.ᜇ == LanvoDex.Actions.PdfNamedAction.b("", 9))
                    {
                        // This branch and the BuildPathContent branch replace tb outright,
                        // discarding anything appended by earlier entries, while the other three
                        // branches append to the current tb with tb.ᜁ.
                        tb = ParsePath(A_2, A_0, true);
                        continue;
                    }
                    if (A_2.ᜇ == LanvoDex.Actions.PdfNamedAction.b("", 9))
                    {
                        tb.ᜁ(BuildAppearance(A_2, A_0, true));
                        continue;
                    }
                    if (A_2.ᜇ == LanvoDex.Actions.PdfNamedAction.b("", 9))
                    {
                        tb.ᜁ(this.BuildPathGeometry(A_2, true, A_0));
                        continue;
                    }
                    if (A_2.ᜇ == LanvoDex.Actions.PdfNamedAction.b("", 9))
                    {
                        tb = this.BuildPathContent(A_2, A_0, true);
                        continue;
                    }
                    if (A_2.ᜇ == LanvoDex.Actions.PdfNamedAction.b("", 9))
                    {
                        tb.ᜁ(this.BuildScaledPathGeometry(A_2, A_0));
                        continue;
                    }
                }
            }
        }

        // A path whose ᜋ() is zero is reported the same way as no path at all.
        if (tb != null && tb.ᜋ() != 0)
            return tb;
        return null;
    }


    internal void ApplyGraphicsStyle(ShapePath A_0, PdfDictionary A_1, System.Drawing.SizeF A_2, ContentStream A_3)
    {
        try
        {
            PenSettings tpen = null;
            StrokeSettings tprepen = new StrokeSettings();
            if (A_1.ggb.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                string data = A_1.ggb[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString();
                // Each piece is expected to be a "key:value" pair; a piece without a colon makes
                // the [1] index throw, which the outer catch swallows, so no pen is assigned at
                // all.
                string[] attr = data.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15) }, System.StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < attr.Length; i++)
                {
                    string item = attr[i];
                    string key = item.Split(new char[] { ':' })[0].Trim();
                    this.ApplyAnnotationStyle(key, item.Split(new char[] { ':' })[1].Trim(), A_0, A_1, A_2, tprepen, A_3);
                }
            }

            // Direct entries of A_1.ggb are applied after the split pairs, all accumulating into
            // the same tprepen.
            foreach (System.Collections.DictionaryEntry tele in A_1.ggb)
            {
                this.ApplyAnnotationStyle(tele.Key.ToString().Trim(), tele.Value.ToString().Trim(), A_0, A_1, A_2, tprepen, A_3);
            }

            BorderSegment tpath = null;
            int tlineJoin;
            int tdashCapIndex;

            // A zero ᜈ removes the outline; otherwise a BorderSegment outline keeps its color
            // except that the first Color2 component is scaled, e.g. ᜁ() of 200 with ᜈ of 0.5
            // gives 100, truncated by the int cast.
            if (tprepen.ᜈ == 0f)
            {
                A_0.Outline = null;
            }
            else if (A_0.Outline is BorderSegment)
            {
                tpath = (BorderSegment)A_0.Outline;
                tpath.ᜀ(new Color2((int)(tpath.ᜀ().ᜁ() * tprepen.ᜈ), tpath.ᜀ().ᜃ(), tpath.ᜀ().ᜆ(), tpath.ᜀ().ᜄ()));
            }

            if (tprepen.ᜁ)
            {
                Color2 tpen1 = tprepen.ᜀ;
                // Zero in ᜇ means the stroke color is used unscaled.
                if (tprepen.ᜇ != 0f)
                {
                    tpen1 = new Color2((int)(tprepen.ᜀ.ᜁ() * tprepen.ᜇ), tprepen.ᜀ.ᜃ(), tprepen.ᜀ.ᜆ(), tprepen.ᜀ.ᜄ());
                }

                // The width is ᜆ times the absolute value of ᜉ, so a negative ᜉ still yields a
                // positive width; 2 and -1.5 give 3.
                tpen = new PenSettings(tpen1, tprepen.ᜆ * System.Math.Abs(tprepen.ᜉ));

                // A dash array of one element or none is ignored and the pen keeps its default
                // dash setting.
                if (tprepen.ᜄ.Length > 1)
                {
                    tpen.ᜁ(tprepen.ᜄ);
                }

                // -1 acts as the "not set" marker here and for the cap and join indexes below.
                if (tprepen.ᜅ != -1f)
                    tpen.ᜁ(tprepen.ᜅ);

                tdashCapIndex = tprepen.ᜂ;
                if (tdashCapIndex != -1)
                {
                    switch (tdashCapIndex)
                    {
                        case 2:
                            tpen.ᜀ(System.Drawing.Drawing2D.DashCap.Round);
                            break;
                        case 3:
                            tpen.ᜀ(System.Drawing.Drawing2D.DashCap.Triangle);
                            break;
                        default:
                            tpen.ᜀ(System.Drawing.Drawing2D.DashCap.Flat);
                            break;
                    }

                    // The same index is cast to LineCap for both line ends, and in System.Drawing
                    // 0, 1, 2 and 3 are Flat, Square, Round and Triangle, so index 1 gives Square
                    // ends with a Flat dash cap.
                    tpen.ᜀ((LineCap)tprepen.ᜂ);
                    tpen.ᜁ((LineCap)tprepen.ᜂ);
                }

                tlineJoin = tprepen.ᜃ;
                if (tlineJoin != -1)
                {
                    // Join indexes other than 0, 1 and 2 leave the pen's join unchanged.
                    switch (tlineJoin)
                    {
                        case 0:
                            tpen.ᜀ(System.Drawing.Drawing2D.LineJoin.Miter);
                            break;
                        case 1:
                            tpen.ᜀ(System.Drawing.Drawing2D.LineJoin.Round);
                            break;
                        case 2:
                            tpen.ᜀ(System.Drawing.Drawing2D.LineJoin.Bevel);
                            break;
                    }
                }

                A_0.Owner = tpen;
            }
        }
        catch (Exception)
        {

        }
    }

    internal float[] ParseFloatList(string A_0, ShapePath A_1, System.Drawing.SizeF A_2)
    {
        string[] tarr = A_0.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10) }, System.StringSplitOptions.RemoveEmptyEntries);
        // A single token equal to the separator-free marker string yields an empty array; an input
        // made only of separators also yields an empty array, since RemoveEmptyEntries leaves no
        // tokens.
        if (tarr.Length == 1 && tarr[0] == LanvoDex.Actions.PdfNamedAction.b("", 10))
            return new float[] { };
        else
        {
            float[] dashArr = new float[tarr.Length];

            for (int i = 0; i < tarr.Length; i++)
            {
                // Each token is converted with an empty key and no dictionary, so relative units
                // use a factor of 1 and percentage scaling only applies if an empty key is
                // registered in those lists.
                dashArr[i] = (float)System.Convert.ToDecimal(ResolveLengthValue(tarr[i], "", null));
            }
            return dashArr;
        }
    }


    internal float ResolveLengthValue(string A_0, string A_1, PdfDictionary A_2)
    {
        // SizeF.Empty makes ResolveLengthInContext fall back to defaultWidth and defaultHeight.
        return this.ResolveLengthInContext(A_0, A_1, A_2, System.Drawing.SizeF.Empty);
    }

    internal float ResolveLengthInContext(string A_0, string A_1, PdfDictionary A_2, System.Drawing.SizeF A_3)
    {
        float t = 0;
        string num;
        string unit;
        float h = 0;
        System.Globalization.CultureInfo tculture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 9));

        System.Drawing.SizeF t1;
        if (!A_3.IsEmpty)
        {
            t1 = A_3;
        }
        else
        {
            t1 = new System.Drawing.SizeF(this.defaultWidth, this.defaultHeight);
        }
        try
        {
            // The cache is keyed by A_0 alone and stores h before the percentage step below, so a
            // hit returns without consulting A_1, A_2 or A_3.
            if (convertedLengths.ContainsKey(A_0))
            {
                return (float)convertedLengths[A_0];
            }

            unit = "";
            num = A_0;
            if (A_0.Length >= 3)
            {
                float tvalue;
                // A two-character suffix counts as a unit only when it does not parse as a number:
                // for "12ab" the unit is "ab" and the number "12", while for "125" the suffix "25"
                // parses and the whole string stays the number.
                if (!float.TryParse(A_0.Substring(A_0.Length - 2, 2).Trim(new char[] { '.' }), out tvalue))
                {
                    unit = A_0.Substring(A_0.Length - 2, 2);
                    num = A_0.Substring(0, A_0.Length - 2);
                }
            }
            if (A_0.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 9)))
            {
                unit = A_0.Substring(A_0.Length - 1, 1);
                num = A_0.Substring(0, A_0.Length - 1);
            }

            // The table is filled only once and is then shared by every instance through
            // CharacterMaps.ueo.
            if (CharacterMaps.ueo == null)
            {
                Dictionary<string, int> _map = new Dictionary<string, int>(10);
                _map.Add("", 0);
                _map.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 1);
                _map.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 2);
                _map.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 3);
                _map.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 4);
                _map.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 5);
                _map.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 6);
                _map.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 7);
                _map.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 8);
                _map.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 9);
                CharacterMaps.ueo = _map;
            }

            int _val;
            // A unit missing from the table falls to the default branch, which converts the whole
            // string including its suffix; that throws for letters, so the catch returns 0 and
            // nothing is cached.
            switch (CharacterMaps.ueo.TryGetValue(unit, out _val) ? _val : -1)
            {
                case 0:
                    // An empty unit, meaning a plain number, is scaled too: "100" becomes 75.
                    h = (float)System.Convert.ToDecimal(num, tculture) * 0.75f;
                    convertedLengths.Add(A_0, h);
                    break;
                case 1:
                    h = (float)System.Convert.ToDecimal(num, tculture);
                    convertedLengths.Add(A_0, h);
                    break;
                case 2:
                    {
                        float tfontSize = 1f;
                        // Without a dictionary holding that entry, the multiplier stays 1, so "2"
                        // in this unit resolves to 2.
                        if (A_1 != LanvoDex.Actions.PdfNamedAction.b("", 9) && A_2 != null && A_2.ggb.Contains(LanvoDex.Actions.PdfNamedAction.b("", 9)))
                        {
                            tfontSize = this.ResolveLengthValue(A_2.ggb[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 9), A_2);
                        }
                        h = (float)System.Convert.ToDecimal(num, tculture) * tfontSize;
                        convertedLengths.Add(A_0, h);
                        break;
                    }
                case 3:
                    h = (float)System.Convert.ToDecimal(num, tculture) / 4.30554f;
                    convertedLengths.Add(A_0, h);
                    break;
                case 4:
                    // Unlike the other branches, this result is not stored in convertedLengths, so
                    // it is recomputed on every call.
                    h = (float)System.Convert.ToDecimal(num, tculture);
                    break;
                case 5:
                    h = (float)System.Convert.ToDecimal(num, tculture) * 0.75f;
                    convertedLengths.Add(A_0, h);
                    break;
                case 6:
                    // Worked example: a number of 2 gives 144 here, 56.692 in the next branch and
                    // 5.6692 in the one after.
                    h = (float)System.Convert.ToDecimal(num, tculture) * 72f;
                    convertedLengths.Add(A_0, h);
                    break;
                case 7:
                    h = (float)System.Convert.ToDecimal(num, tculture) * 28.346f;
                    convertedLengths.Add(A_0, h);
                    break;
                case 8:
                    h = (float)System.Convert.ToDecimal(num, tculture) * 2.8346f;
                    convertedLengths.Add(A_0, h);
                    break;
                case 9:
                    h = (float)System.Convert.ToDecimal(num, tculture) * 12f;
                    convertedLengths.Add(A_0, h);
                    break;
                default:
                    h = (float)System.Convert.ToDecimal(A_0, tculture);
                    convertedLengths.Add(A_0, h);
                    break;
            }

            if (A_0.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 9)))
            {
                // A key found in more than one list is scaled once per list, e.g. h of 50 with
                // width 200 becomes 100 after the first step.
                if (pendingTags.Contains(A_1))
                {
                    h *= t1.Width / 100f;
                }
                if (heightRelativeKeys.Contains(A_1))
                {
                    h *= t1.Height / 100f;
                }
                if (diagonalRelativeKeys.Contains(A_1))
                {
                    // This divides the diagonal by √2 before taking the percentage: for 300 by 400
                    // the diagonal is 500, giving a factor of about 3.5355.
                    h *= (float)(Math.Sqrt(t1.Width * t1.Width + t1.Height * t1.Height) /
                        Math.Sqrt(2)) / 100f;
                }
            }
        }
        catch (Exception)
        {
            // Parse failures return 0 rather than propagating, and no cache entry is added for
            // them.
            return t;
        }

        return h;
    }
}
