internal class TextConversion
{
    private TextConversion()
    {
    }

    internal static bool IsQuoted(string text)
    {
        int key = 4;
        return text.StartsWith(WelriTec.BookmarkStart.b("", key)) && text.EndsWith(WelriTec.BookmarkStart.b("", key));
    }

    internal static string Unquote(string text)
    {
        return TextConversion.RemoveQuotes(text, true);
    }

    internal static string RemoveQuotes(string text, bool trimAll)
    {
        int key = 9;
        if (trimAll)
        {
            return text.Trim('"');
        }
        if (text.StartsWith(WelriTec.BookmarkStart.b("", key)))
        {
            text = text.Substring(1);
        }
        if (text.EndsWith(WelriTec.BookmarkStart.b("", key)))
        {
            text = text.Substring(0, text.Length - 1);
        }
        return text;
    }

    internal static string WrapInFormat(string text)
    {
        return string.Format(WelriTec.BookmarkStart.b("", 5), text);
    }

    internal static string NormalizeQuotedText(string text)
    {
        int key = 16;
        text = TextConversion.Unquote(text);
        text = text.Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        return text;
    }

    internal static string ReplaceAndWrap(string text)
    {
        int key = 10;
        text = text.Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        text = TextConversion.WrapInFormat(text);
        return text;
    }

#if TEXTCONVERSION_SPECIALSPACES_UNUSED // named by nothing (ReplaceVariantSpaces is the called one)
    internal static string ReplaceSpecialSpaces(string text)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
        stringBuilder.Replace(FieldKeys.uvb, FieldKeys.uuz);
        stringBuilder.Replace(FieldKeys.uva, FieldKeys.uuz);
        return stringBuilder.ToString();
    }
#endif

#if TEXTCONVERSION_REPLACEVARIANTSPACES_UNUSED // called only by out files (ContextProvider.cs, WelriTec.Base.cs); FieldKeys is held nowhere
    internal static string ReplaceVariantSpaces(string text)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
        stringBuilder.Replace(FieldKeys.uvb, FieldKeys.uva);
        stringBuilder.Replace(FieldKeys.uuz, FieldKeys.uva);
        return stringBuilder.ToString();
    }
#endif

    internal static string ToTitleCase(string text)
    {
        int key = 7;
        if (text == null)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
        for (int i = 0; i < stringBuilder.Length; i++)
        {
            if (!char.IsWhiteSpace(stringBuilder[i]))
            {
                stringBuilder[i] = char.ToUpper(stringBuilder[i]);
                break;
            }
        }
        return stringBuilder.ToString();
    }

    internal static string ToWordCase(string text)
    {
        int key = 13;
        if (text == null)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        }
        bool inWord = false;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
        for (int i = 0; i < stringBuilder.Length; i++)
        {
            if (char.IsWhiteSpace(stringBuilder[i]))
            {
                inWord = false;
            }
            else if (inWord)
            {
                stringBuilder[i] = char.ToLower(stringBuilder[i]);
            }
            else
            {
                stringBuilder[i] = char.ToUpper(stringBuilder[i]);
                inWord = true;
            }
        }
        return stringBuilder.ToString();
    }

    internal static double GetTextureFraction(WelriTec.TextureStyle style)
    {
        int key = 15;
        switch (style)
        {
            case WelriTec.TextureStyle.TextureNone:
                return 0.0;
            case WelriTec.TextureStyle.TextureSolid:
                return 1.0;
            case WelriTec.TextureStyle.Texture5Percent:
                return 0.05;
            case WelriTec.TextureStyle.Texture10Percent:
                return 0.10000000149011612;
            case WelriTec.TextureStyle.Texture20Percent:
                return 0.2;
            case WelriTec.TextureStyle.Texture25Percent:
            case WelriTec.TextureStyle.TextureHorizontal:
            case WelriTec.TextureStyle.TextureVertical:
            case WelriTec.TextureStyle.TextureDiagonalDown:
            case WelriTec.TextureStyle.TextureDiagonalUp:
                return 0.25;
            case WelriTec.TextureStyle.Texture30Percent:
            case WelriTec.TextureStyle.TextureDiagonalCross:
                return 0.3;
            case WelriTec.TextureStyle.Texture40Percent:
                return 0.4;
            case WelriTec.TextureStyle.Texture50Percent:
            case WelriTec.TextureStyle.TextureDarkHorizontal:
            case WelriTec.TextureStyle.TextureDarkVertical:
            case WelriTec.TextureStyle.TextureDarkDiagonalDown:
            case WelriTec.TextureStyle.TextureDarkDiagonalUp:
            case WelriTec.TextureStyle.TextureDarkCross:
                return 0.5;
            case WelriTec.TextureStyle.Texture60Percent:
                return 0.6;
            case WelriTec.TextureStyle.Texture70Percent:
            case WelriTec.TextureStyle.TextureDarkDiagonalCross:
                return 0.7;
            case WelriTec.TextureStyle.Texture75Percent:
                return 0.75;
            case WelriTec.TextureStyle.Texture80Percent:
                return 0.8;
            case WelriTec.TextureStyle.Texture90Percent:
                return 0.9;
            case WelriTec.TextureStyle.Texture35Percent:
            case WelriTec.TextureStyle.TextureCross:
                return 0.35;
            case WelriTec.TextureStyle.Texture2Pt5Percent:
                return 0.025;
            case WelriTec.TextureStyle.Texture7Pt5Percent:
                return 0.075;
            case WelriTec.TextureStyle.Texture12Pt5Percent:
                return 0.125;
            case WelriTec.TextureStyle.Texture15Percent:
                return 0.15;
            case WelriTec.TextureStyle.Texture17Pt5Percent:
                return 0.175;
            case WelriTec.TextureStyle.Texture22Pt5Percent:
                return 0.225;
            case WelriTec.TextureStyle.Texture27Pt5Percent:
                return 0.275;
            case WelriTec.TextureStyle.Texture32Pt5Percent:
                return 0.325;
            case WelriTec.TextureStyle.Texture37Pt5Percent:
                return 0.375;
            case WelriTec.TextureStyle.Texture42Pt5Percent:
                return 0.425;
            case WelriTec.TextureStyle.Texture45Percent:
                return 0.45;
            case WelriTec.TextureStyle.Texture47Pt5Percent:
                return 0.475;
            case WelriTec.TextureStyle.Texture52Pt5Percent:
                return 0.525;
            case WelriTec.TextureStyle.Texture55Percent:
                return 0.55;
            case WelriTec.TextureStyle.Texture57Pt5Percent:
                return 0.575;
            case WelriTec.TextureStyle.Texture62Pt5Percent:
                return 0.625;
            case WelriTec.TextureStyle.Texture65Percent:
                return 0.65;
            case WelriTec.TextureStyle.Texture67Pt5Percent:
                return 0.675;
            case WelriTec.TextureStyle.Texture72Pt5Percent:
                return 0.725;
            case WelriTec.TextureStyle.Texture77Pt5Percent:
                return 0.775;
            case WelriTec.TextureStyle.Texture82Pt5Percent:
                return 0.825;
            case WelriTec.TextureStyle.Texture85Percent:
                return 0.85;
            case WelriTec.TextureStyle.Texture87Pt5Percent:
                return 0.875;
            case WelriTec.TextureStyle.Texture92Pt5Percent:
                return 0.925;
            case WelriTec.TextureStyle.Texture95Percent:
                return 0.95;
            case WelriTec.TextureStyle.Texture97Pt5Percent:
                return 0.975;
            default:
                if (style == WelriTec.TextureStyle.TextureNil)
                {
                    return 0.0;
                }
                throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", key));
        }
    }

    internal static WelriTec.TextureStyle NormalizeTexture(WelriTec.TextureStyle style)
    {
        switch (style)
        {
            case WelriTec.TextureStyle.TextureNone:
            case WelriTec.TextureStyle.TextureSolid:
            case WelriTec.TextureStyle.Texture5Percent:
            case WelriTec.TextureStyle.Texture10Percent:
            case WelriTec.TextureStyle.Texture20Percent:
            case WelriTec.TextureStyle.Texture25Percent:
            case WelriTec.TextureStyle.Texture30Percent:
            case WelriTec.TextureStyle.Texture40Percent:
            case WelriTec.TextureStyle.Texture50Percent:
            case WelriTec.TextureStyle.Texture60Percent:
            case WelriTec.TextureStyle.Texture70Percent:
            case WelriTec.TextureStyle.Texture75Percent:
            case WelriTec.TextureStyle.Texture80Percent:
            case WelriTec.TextureStyle.Texture90Percent:
            case WelriTec.TextureStyle.TextureDarkHorizontal:
            case WelriTec.TextureStyle.TextureDarkVertical:
            case WelriTec.TextureStyle.TextureDarkDiagonalDown:
            case WelriTec.TextureStyle.TextureDarkDiagonalUp:
            case WelriTec.TextureStyle.TextureDarkCross:
            case WelriTec.TextureStyle.TextureDarkDiagonalCross:
            case WelriTec.TextureStyle.TextureHorizontal:
            case WelriTec.TextureStyle.TextureVertical:
            case WelriTec.TextureStyle.TextureDiagonalDown:
            case WelriTec.TextureStyle.TextureDiagonalUp:
            case WelriTec.TextureStyle.TextureCross:
            case WelriTec.TextureStyle.TextureDiagonalCross:
            case WelriTec.TextureStyle.Texture2Pt5Percent:
            case WelriTec.TextureStyle.Texture7Pt5Percent:
            case WelriTec.TextureStyle.Texture12Pt5Percent:
            case WelriTec.TextureStyle.Texture15Percent:
            case WelriTec.TextureStyle.Texture17Pt5Percent:
            case WelriTec.TextureStyle.Texture22Pt5Percent:
            case WelriTec.TextureStyle.Texture27Pt5Percent:
            case WelriTec.TextureStyle.Texture32Pt5Percent:
            case WelriTec.TextureStyle.Texture35Percent:
            case WelriTec.TextureStyle.Texture37Pt5Percent:
            case WelriTec.TextureStyle.Texture42Pt5Percent:
            case WelriTec.TextureStyle.Texture45Percent:
            case WelriTec.TextureStyle.Texture47Pt5Percent:
            case WelriTec.TextureStyle.Texture52Pt5Percent:
            case WelriTec.TextureStyle.Texture55Percent:
            case WelriTec.TextureStyle.Texture57Pt5Percent:
            case WelriTec.TextureStyle.Texture62Pt5Percent:
            case WelriTec.TextureStyle.Texture65Percent:
            case WelriTec.TextureStyle.Texture67Pt5Percent:
            case WelriTec.TextureStyle.Texture72Pt5Percent:
            case WelriTec.TextureStyle.Texture77Pt5Percent:
            case WelriTec.TextureStyle.Texture82Pt5Percent:
            case WelriTec.TextureStyle.Texture85Percent:
            case WelriTec.TextureStyle.Texture87Pt5Percent:
            case WelriTec.TextureStyle.Texture92Pt5Percent:
            case WelriTec.TextureStyle.Texture95Percent:
            case WelriTec.TextureStyle.Texture97Pt5Percent:
            case WelriTec.TextureStyle.TextureNil:
                return style;
            default:
                return WelriTec.TextureStyle.TextureNone;
        }
    }

    internal static bool IsPatternTexture(WelriTec.TextureStyle style)
    {
        switch (style)
        {
            case WelriTec.TextureStyle.TextureDarkHorizontal:
            case WelriTec.TextureStyle.TextureDarkVertical:
            case WelriTec.TextureStyle.TextureDarkDiagonalDown:
            case WelriTec.TextureStyle.TextureDarkDiagonalUp:
            case WelriTec.TextureStyle.TextureDarkCross:
            case WelriTec.TextureStyle.TextureDarkDiagonalCross:
            case WelriTec.TextureStyle.TextureHorizontal:
            case WelriTec.TextureStyle.TextureVertical:
            case WelriTec.TextureStyle.TextureDiagonalUp:
            case WelriTec.TextureStyle.TextureDiagonalDown:
            case WelriTec.TextureStyle.TextureCross:
            case WelriTec.TextureStyle.TextureDiagonalCross:
                return true;
            default:
                return false;
        }
    }

    internal static WelriTec.TextureStyle ToTextureStyle(double fraction)
    {
        int step = (int)(40.0 * fraction);
        switch (step)
        {
            case 0:
                return WelriTec.TextureStyle.TextureNone;
            case 1:
                return WelriTec.TextureStyle.Texture2Pt5Percent;
            case 2:
                return WelriTec.TextureStyle.Texture5Percent;
            case 3:
                return WelriTec.TextureStyle.Texture7Pt5Percent;
            case 4:
                return WelriTec.TextureStyle.Texture10Percent;
            case 5:
                return WelriTec.TextureStyle.Texture12Pt5Percent;
            case 6:
                return WelriTec.TextureStyle.Texture15Percent;
            case 7:
                return WelriTec.TextureStyle.Texture17Pt5Percent;
            case 8:
                return WelriTec.TextureStyle.Texture20Percent;
            case 9:
                return WelriTec.TextureStyle.Texture22Pt5Percent;
            case 10:
                return WelriTec.TextureStyle.Texture25Percent;
            case 11:
                return WelriTec.TextureStyle.Texture27Pt5Percent;
            case 12:
                return WelriTec.TextureStyle.Texture30Percent;
            case 13:
                return WelriTec.TextureStyle.Texture32Pt5Percent;
            case 14:
                return WelriTec.TextureStyle.Texture35Percent;
            case 15:
                return WelriTec.TextureStyle.Texture37Pt5Percent;
            case 16:
                return WelriTec.TextureStyle.Texture40Percent;
            case 17:
                return WelriTec.TextureStyle.Texture42Pt5Percent;
            case 18:
                return WelriTec.TextureStyle.Texture45Percent;
            case 19:
                return WelriTec.TextureStyle.Texture47Pt5Percent;
            case 20:
                return WelriTec.TextureStyle.Texture50Percent;
            case 21:
                return WelriTec.TextureStyle.Texture52Pt5Percent;
            case 22:
                return WelriTec.TextureStyle.Texture55Percent;
            case 23:
                return WelriTec.TextureStyle.Texture57Pt5Percent;
            case 24:
                return WelriTec.TextureStyle.Texture60Percent;
            case 25:
                return WelriTec.TextureStyle.Texture62Pt5Percent;
            case 26:
                return WelriTec.TextureStyle.Texture65Percent;
            case 27:
                return WelriTec.TextureStyle.Texture67Pt5Percent;
            case 28:
                return WelriTec.TextureStyle.Texture70Percent;
            case 29:
                return WelriTec.TextureStyle.Texture72Pt5Percent;
            case 30:
                return WelriTec.TextureStyle.Texture75Percent;
            case 31:
                return WelriTec.TextureStyle.Texture77Pt5Percent;
            case 32:
                return WelriTec.TextureStyle.Texture80Percent;
            case 33:
                return WelriTec.TextureStyle.Texture82Pt5Percent;
            case 34:
                return WelriTec.TextureStyle.Texture85Percent;
            case 35:
                return WelriTec.TextureStyle.Texture87Pt5Percent;
            case 36:
                return WelriTec.TextureStyle.Texture90Percent;
            case 37:
                return WelriTec.TextureStyle.Texture92Pt5Percent;
            case 38:
                return WelriTec.TextureStyle.Texture95Percent;
            case 39:
                return WelriTec.TextureStyle.Texture97Pt5Percent;
            default:
                return WelriTec.TextureStyle.TextureSolid;
        }
    }
}
