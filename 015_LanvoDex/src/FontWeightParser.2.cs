/*
 * Converts between font weight text and FontWeight2. Parsing tries a named lookup in a shared
 * static table and then falls back to a plain integer. Formatting maps the hundreds from 100 to
 * 900, plus 950, back to a name. The table's sixteen indices feed the Create factories, which pair
 * up so that most weights are reachable from two indices. Each weight's formatted name is the key
 * of the lower index of its pair, and FontWeight2.ToString relies on the formatting half.
 */
using System;
using System.Collections.Generic;

internal static class FontWeightParser
{
    /// <summary>
    /// Returns true and sets result on success; on failure result is left as passed in. s must be
    /// non-null because it is lowercased before anything else.
    /// </summary>
    internal static bool TryParseWeight(string s, IFormatProvider provider, ref FontWeight2 result)
    {
        var lower = s.ToLower();
        // The name table lives in ActionCodeTable and is filled only when it is still null. Later
        // calls reuse whatever dictionary is stored there, and the capacity of 16 matches the
        // sixteen entries added.
        if (ActionCodeTable.Codes == null)
        {
            var names = new Dictionary<string, int>(16);
            names.Add("FirstPage", 0);
            names.Add("PrevPage", 1);
            names.Add("NextPage", 2);
            names.Add("LastPage", 3);
            names.Add("GoBack", 4);
            names.Add("GoForward", 5);
            names.Add("GotoPage", 6);
            names.Add("Find", 7);
            names.Add("Close", 8);
            names.Add("Print", 9);
            names.Add("SaveAs", 10);
            names.Add("FullScreen", 11);
            names.Add("ZoomIn", 12);
            names.Add("ZoomOut", 13);
            names.Add("ZoomTo", 14);
            names.Add("PageSet", 15);
            ActionCodeTable.Codes = names;
        }

        int weightIndex;
        // The lookup uses the lowercased text, while the integer fallback below parses the
        // original s.
        if (ActionCodeTable.Codes.TryGetValue(lower, out weightIndex))
        {
            // Each index selects one factory. Indices 1 and 2 both give 200, 4 and 5 give 400, 7
            // and 8 give 600, 10 and 11 give 800, 12 and 13 give 900, and 14 and 15 give 950,
            // while 0, 3, 6 and 9 give 100, 300, 500 and 700. A stored index outside 0 to 15
            // matches no case and falls through to the integer parse.
            switch (weightIndex)
            {
                case 0:
                    {
                        result = CreateThin();
                        return true;
                    }
                case 1:
                    {
                        result = CreateExtraLight();
                        return true;
                    }
                case 2:
                    {
                        result = CreateExtraLightSecond();
                        return true;
                    }
                case 3:
                    {
                        result = CreateLight();
                        return true;
                    }
                case 4:
                    {
                        result = CreateNormal();
                        return true;
                    }
                case 5:
                    {
                        result = CreateNormalSecond();
                        return true;
                    }
                case 6:
                    {
                        result = CreateMedium();
                        return true;
                    }
                case 7:
                    {
                        result = CreateSemiBold();
                        return true;
                    }
                case 8:
                    {
                        result = CreateSemiBoldSecond();
                        return true;
                    }
                case 9:
                    {
                        result = CreateBold();
                        return true;
                    }
                case 10:
                    {
                        result = CreateExtraBold();
                        return true;
                    }
                case 11:
                    {
                        result = CreateExtraBoldSecond();
                        return true;
                    }
                case 12:
                    {
                        result = CreateBlack();
                        return true;
                    }
                case 13:
                    {
                        result = CreateBlackSecond();
                        return true;
                    }
                case 14:
                    {
                        result = CreateExtraBlack();
                        return true;
                    }
                case 15:
                    {
                        result = CreateExtraBlackSecond();
                        return true;
                    }
            }
        }

        int integer;
        // NumberStyles.Integer permits surrounding whitespace and a leading sign, so " 650 "
        // yields 650 and "-5" yields -5. No range check is applied to the parsed value.
        if (int.TryParse(s, System.Globalization.NumberStyles.Integer, provider, out integer))
        {
            result = new FontWeight2(integer);
            return true;
        }
        return false;
    }

    internal static bool TryFormatWeightName(int weight, out string weightName)
    {
        // Only these ten exact values have names; 650 or 1000 return false with a null name, which
        // makes FontWeight2.ToString print the number instead. Each name is the table key whose
        // index parses back to the same weight, e.g. 300 gives "LastPage" (index 3) and 500 gives
        // "GotoPage" (index 6).
        switch (weight)
        {
            case 100:
                {
                    weightName = "FirstPage";
                    return true;
                }
            case 200:
                {
                    weightName = "PrevPage";
                    return true;
                }
            case 300:
                {
                    weightName = "LastPage";
                    return true;
                }
            case 400:
                {
                    weightName = "GoBack";
                    return true;
                }
            case 500:
                {
                    weightName = "GotoPage";
                    return true;
                }
            case 600:
                {
                    weightName = "Find";
                    return true;
                }
            case 700:
                {
                    weightName = "Print";
                    return true;
                }
            case 800:
                {
                    weightName = "SaveAs";
                    return true;
                }
            case 900:
                {
                    weightName = "ZoomIn";
                    return true;
                }
            case 950:
                {
                    weightName = "ZoomTo";
                    return true;
                }
        }
        weightName = null;
        return false;
    }

    /// <summary>
    /// Each factory builds a new instance on every call. The Second variants return the same weight
    /// as their partner, and instances compare by weight value, not by reference.
    /// </summary>
    public static FontWeight2 CreateThin()
    {
        return new FontWeight2(100);
    }

    public static FontWeight2 CreateExtraLight()
    {
        return new FontWeight2(200);
    }

    public static FontWeight2 CreateExtraLightSecond()
    {
        return new FontWeight2(200);
    }

    public static FontWeight2 CreateLight()
    {
        return new FontWeight2(300);
    }

    public static FontWeight2 CreateNormal()
    {
        return new FontWeight2(400);
    }

    public static FontWeight2 CreateNormalSecond()
    {
        return new FontWeight2(400);
    }

    public static FontWeight2 CreateMedium()
    {
        return new FontWeight2(500);
    }

    public static FontWeight2 CreateSemiBold()
    {
        return new FontWeight2(600);
    }

    public static FontWeight2 CreateSemiBoldSecond()
    {
        return new FontWeight2(600);
    }

    public static FontWeight2 CreateBold()
    {
        return new FontWeight2(700);
    }

    public static FontWeight2 CreateExtraBold()
    {
        return new FontWeight2(800);
    }

    public static FontWeight2 CreateExtraBoldSecond()
    {
        return new FontWeight2(800);
    }

    public static FontWeight2 CreateBlack()
    {
        return new FontWeight2(900);
    }

    public static FontWeight2 CreateBlackSecond()
    {
        return new FontWeight2(900);
    }

    public static FontWeight2 CreateExtraBlack()
    {
        return new FontWeight2(950);
    }

    public static FontWeight2 CreateExtraBlackSecond()
    {
        return new FontWeight2(950);
    }
}
