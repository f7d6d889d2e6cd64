internal class PsOperandReader : PostScriptObject
{
    public PsOperandReader(spr᪻ A_0) : base(A_0)
    {
    }

    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType()
    {
        byte c = lnb.ᜀ(lnc);
        if (c == 28 || c == 29)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        if (c >= 32 && c <= 254)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        if (c == 30)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
        }
        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
    }

    public int ReadInteger()
    {
        byte b = lnb.ᜀ(lnc);
        if (b == 28)
        {
            if (lnc + 2 >= lnb.ᜂ())
            {
                return 0;
            }
            int high = lnb.ᜀ(++lnc);
            int low = lnb.ᜀ(++lnc);
            return (short)((high << 8) | low);
        }
        if (b == 29)
        {
            if (lnc + 4 >= lnb.ᜂ())
            {
                return 0;
            }
            int num2 = lnb.ᜀ(++lnc);
            int num3 = lnb.ᜀ(++lnc);
            int num4 = lnb.ᜀ(++lnc);
            int num5 = lnb.ᜀ(++lnc);
            return (num2 << 24) | (num3 << 16) | (num4 << 8) | num5;
        }
        if (b <= 246)
        {
            return b - 139;
        }
        if (b <= 250)
        {
            if (lnc + 1 >= lnb.ᜂ())
            {
                return 0;
            }
            int next = lnb.ᜀ(++lnc);
            return (b - 247) * 256 + next + 108;
        }
        if (b > 254)
        {
            return 0;
        }
        if (lnc + 1 >= lnb.ᜂ())
        {
            return 0;
        }
        int num6 = lnb.ᜀ(++lnc);
        return -((b - 251) * 256) - num6 - 108;
    }

    public double ReadReal()
    {
        byte b2 = lnb.ᜀ(++lnc);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        bool highNibble = true;
        bool done = false;
        while (true)
        {
            byte b = highNibble ? (byte)(b2 >> 4) : (byte)(b2 & 0xF);
            if (b <= 9)
            {
                stringBuilder.Append(b);
            }
            else
            {
                switch (b)
                {
                    case 10:
                        stringBuilder.Append(System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                        break;
                    case 11:
                        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("|vVO\u000ed\nl<D8(+\u0003vvrm\u000ehsx", 18));
                        break;
                    case 12:
                        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("|vVO\u000ed\nl<D8(+\u0003vvrm\u000ehsx", 18));
                        break;
                    case 14:
                        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("|vVO\u000ed\nl<D8(+\u0003vvrm\u000ehsx", 18));
                        break;
                    case 15:
                        done = true;
                        break;
                }
            }
            if (done)
            {
                break;
            }
            highNibble = !highNibble;
            if (highNibble)
            {
                b2 = lnb.ᜀ(++lnc);
            }
        }
        return double.Parse(stringBuilder.ToString(), System.Globalization.CultureInfo.InvariantCulture);
    }

    public string ReadName()
    {
        byte b = lnb.ᜀ(lnc);
        if (b > 31)
        {
            throw new ObjectFormatException(LanvoDex.Actions.PdfNamedAction.b("!'ll<Ehs'288.w#8}s whomkNous)w8.4(hlmo", 8));
        }
        switch (b)
        {
            case 6:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case 7:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case 8:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case 9:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case 10:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case 11:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case 12:
                if (lnc + 1 >= lnb.ᜂ())
                {
                    return LanvoDex.Actions.PdfNamedAction.b("k)l2?~hlhs&.s/.m|q", 8);
                }
                lnc++;
                int b2 = lnb.ᜀ(lnc);
                switch (b2)
                {
                    case 9:
                        return LanvoDex.Actions.PdfNamedAction.b("\u0016\n%2r\"t83.v4s<Ⴐ[", 8);
                    case 10:
                        return LanvoDex.Actions.PdfNamedAction.b("X$fc-jwsq0w,λAfs", 8);
                    case 11:
                        return LanvoDex.Actions.PdfNamedAction.b("[24;|hlmn$st}ޫv{", 8);
                    case 12:
                        return LanvoDex.Actions.PdfNamedAction.b("#mw$lgl--}hs}s_l2?~hlz}}>{}jrmthprv(шŦgsps", 8);
                    case 13:
                        return LanvoDex.Actions.PdfNamedAction.b("", 8);
                    case 14:
                        return LanvoDex.Actions.PdfNamedAction.b("", 8);
                    case 17:
                        return LanvoDex.Actions.PdfNamedAction.b("", 8);
                    case 18:
                        return LanvoDex.Actions.PdfNamedAction.b("", 8);
                    case 19:
                        return LanvoDex.Actions.PdfNamedAction.b("", 8);
                    default:
                        return LanvoDex.Actions.PdfNamedAction.b("\u0012\u000654\u001egs ", 8);
                }
            case 19:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case 20:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case 21:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            default:
                return LanvoDex.Actions.PdfNamedAction.b("\u0012\u000654\u001egs ", 8);
        }
    }
}
