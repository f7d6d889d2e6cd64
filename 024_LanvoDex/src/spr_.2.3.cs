/*
 * Applies graphics-state parameters and parsed operator operands to the current state returned by
 * ᜮ(). eGSFun maps a parameter name to a case index through a static table built on first use;
 * each case resolves the value with bjf.ᜂ and writes it to the state from ᜮ().ᜈ(), passing soft
 * masks to applySoftMask and blend modes to setBlendMode. The other methods parse string operands
 * with float.Parse and forward matrices, color spaces and numbers to ᜮ(). switchColorSpaceName146
 * stores the field ggt, and setTextMatrix reads it later to decide how to treat a matrix whose a
 * and d are both negative.
 */
using System;
using System.Collections.Generic;
using BlendModes = LanvoDex.General.Render.ViewLayer.Entities.BlendModes;
using LineCap = LanvoDex.General.Render.ViewLayer.Entities.LineCap;
using LineJoin = LanvoDex.General.Render.ViewLayer.Entities.LineJoin;
using RenderingIntents = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents;
using IColorSpace = LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace;
using PDFColorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace;

internal partial class spr᷑ : spr᱐, IDisposable
{
    /// <summary>
    /// Null until the first eGSFun call that gets past the empty-name check; then it holds twelve
    /// names mapped to indices 0–11, and each index selects one case of the switch.
    /// </summary>
    private static Dictionary<string, int> extGStateKeys;
    /// <summary>
    /// Built on the first setBlendMode call whose mode string is not null; sixteen names mapped to
    /// indices 0–15, and each index picks one BlendModes value.
    /// </summary>
    private static Dictionary<string, int> blendModeKeys;

    /// <summary>
    /// nm is the parameter name and _var its value. A null, empty or unknown name returns without
    /// touching the state, and so does a value of the wrong type in most cases.
    /// </summary>
    private void eGSFun(string nm, ij _var)
    {
        string s;
        awc state;
        cbf array;
        azx number;
        aao font;
        ix color;
        byte value;
        azy name;
        string intentName;
        RenderingIntents intent;
        ij obj;
        int index;
        double alpha = 0d;
        // isNumber and alpha are taken from the raw _var, not from the value bjf.ᜂ resolves. Cases
        // 7 and 8 change color alpha only when the value was passed directly as an azx.
        bool isNumber = _var is azx;
        if (isNumber)
        {
            alpha = (_var as azx).ᜂ();
        }
        s = nm;
        state = ᜮ().ᜈ();
        if (string.IsNullOrEmpty(s))
        {
            return;
        }
        if (extGStateKeys == null)
        {
            Dictionary<string, int> keys = new Dictionary<string, int>(12);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 0);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 1);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 2);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 3);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 4);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 5);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 6);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 7);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 8);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 9);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 10);
            keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 11);
            extGStateKeys = keys;
        }
        // Names missing from the table are ignored rather than reported.
        if (!extGStateKeys.TryGetValue(s, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                array = bjf.ᜂ(_var) as cbf;
                if (array == null)
                {
                    return;
                }
                // A new float array sized to the element count replaces the old one, and each
                // element is read as a number into the same index.
                state.ᜀ(new float[array.ᜊ()]);
                for (int i = 0; i < array.ᜊ(); ++i)
                {
                    state.__n6235e2d6b703075f237d6e78()[i] = (array.ᜂ(i) as azx).ᜂ();
                }
                return;
            case 1:
                number = bjf.ᜂ(_var) as azx;
                if (number == null)
                {
                    return;
                }
                state.ᜆ(number.ᜂ());
                return;
            case 2:
                array = bjf.ᜂ(_var) as cbf;
                // Element 0 builds an aao with gig.ᜅ(), and element 1 is read as a number. Both go
                // to the object from ᜮ().ᜋ().ᜨ(): the aao first, then the number widened to
                // double.
                font = new aao(gig.ᜅ(), array.ᜂ(0));
                number = array.ᜂ(1) as azx;
                ᜮ().ᜋ().ᜨ().ᜀ((object)font);
                ᜮ().ᜋ().ᜨ().ᜂ((double)number.ᜂ());
                return;
            case 3:
                number = bjf.ᜂ(_var) as azx;
                if (number == null)
                {
                    return;
                }
                // The integer form of the number, number.ᜀ(), is cast straight to the LineCap
                // enum; case 4 does the same for LineJoin.
                state.ᜀ((LineCap)number.ᜀ());
                return;
            case 4:
                number = bjf.ᜂ(_var) as azx;
                if (number == null)
                {
                    return;
                }
                state.ᜀ((LineJoin)number.ᜀ());
                return;
            case 5:
                number = bjf.ᜂ(_var) as azx;
                if (number == null)
                {
                    return;
                }
                state.ᜁ(number.ᜂ());
                return;
            case 6:
                number = bjf.ᜂ(_var) as azx;
                if (number == null)
                {
                    return;
                }
                state.ᜀ(number.ᜂ());
                return;
            case 7:
                number = bjf.ᜂ(_var) as azx;
                if (number == null)
                {
                    return;
                }
                state.ᜂ(number.ᜂ());
                // After the number is stored, the current color is rebuilt with a new alpha byte,
                // but only when it is an ix and the raw value was numeric. alpha is taken as a 0–1
                // fraction: 0.5 × 255 = 127.5, truncated to 127.
                color = state.__n956e6de7a9f35b6174829277() as ix;
                if (!isNumber || color == null)
                {
                    return;
                }
                value = (byte)(alpha * 255d);
                // When gho is set, the byte is scaled by ghs/255. With ghs = 200, 127 × 200 / 255
                // ≈ 99.6, which becomes 99. ght keeps this final byte.
                if (gho)
                {
                    value = (byte)(value * ghs / 255);
                }
                ght = value;
                // The ix components ᜂ, ᜄ and ᜃ are passed to FromArgb as red, green and blue, so
                // only alpha changes.
                state.ᜀ((iw)new ix(System.Drawing.Color.FromArgb((int)value, (int)color.ᜂ(), (int)color.ᜄ(), (int)color.ᜃ())));
                return;
            case 8:
                number = bjf.ᜂ(_var) as azx;
                if (number == null)
                {
                    return;
                }
                state.ᜃ(number.ᜂ());
                // Same steps as case 7, but this case reads the other color through
                // __n7e6de8310002e8a3b1672ab1 and stores the result with state.ᜁ.
                color = state.__n7e6de8310002e8a3b1672ab1() as ix;
                if (!isNumber || color == null)
                {
                    return;
                }
                value = (byte)(alpha * 255d);
                if (gho)
                {
                    value = (byte)(value * ghs / 255);
                }
                ght = value;
                state.ᜁ((iw)new ix(System.Drawing.Color.FromArgb((int)value, (int)color.ᜂ(), (int)color.ᜄ(), (int)color.ᜃ())));
                return;
            case 9:
                name = bjf.ᜂ(_var) as azy;
                if (!azy.ᜀ(name, (azy)null))
                {
                    return;
                }
                // AbsoluteColorimetric is kept when the name's string is null or matches none of
                // the four compared names.
                intent = RenderingIntents.AbsoluteColorimetric;
                if ((intentName = name.ᜅ()) != null)
                {
                    if (intentName == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        intent = RenderingIntents.AbsoluteColorimetric;
                    }
                    else if (intentName == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        intent = RenderingIntents.Perceptual;
                    }
                    else if (intentName == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        intent = RenderingIntents.RelativeColorimetric;
                    }
                    else if (intentName == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        intent = RenderingIntents.Saturation;
                    }
                }
                state.ᜀ(intent);
                return;
            case 10:
                obj = bjf.ᜂ(_var);
                // A null value, a name or any value that is not an sprᶠ clears through ᜮ().ᜋ()
                // instead of applying a mask.
                if (obj == null || obj is azy || !(obj is sprᶠ))
                {
                    ᜮ().ᜋ().__n19d038114b8b41930381dd60();
                    return;
                }
                applySoftMask(ᜮ(), obj);
                return;
            case 11:
                obj = bjf.ᜂ(_var);
                setBlendMode(state, obj);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Reads one entry from the mask dictionary and turns it into a stream, either through ᜅ() when
    /// it is an sprᮈ or directly when it is an sprᭇ. Each missing step returns silently, leaving
    /// the state as it was.
    /// </summary>
    private void applySoftMask(sprᨻ graphicsState, ij maskObject)
    {
        sprᶠ mask = maskObject as sprᶠ;
        if (!mask.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2)))
        {
            return;
        }
        ij group = mask.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2));
        sprᭇ stream = null;
        if (group is sprᮈ)
        {
            stream = (group as sprᝑ).ᜅ() as sprᭇ;
        }
        else
        {
            stream = group as sprᭇ;
        }
        if (stream == null)
        {
            return;
        }
        // The all object is built from the stream before the stream is checked for its entry. The
        // object is set up with ᜧ().ᜅ() and git() before the final ᜀ(ghk, this) call, which
        // receives this renderer.
        all softMask = new all(stream, string.Empty);
        bool hasGroup = stream.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2));
        if (!hasGroup)
        {
            return;
        }
        softMask.ᜀ(ᜧ().ᜅ());
        softMask.ᜂ(git());
        softMask.ᜀ(ghk, this);
    }

    /// <summary>
    /// Takes a name, or an array whose first element is a name; any other type keeps the default
    /// string. A null p leaves the state unchanged, and any other p always writes a mode, Normal
    /// when the name is unknown.
    /// </summary>
    private static void setBlendMode(awc state, ij p)
    {
        string mode;
        BlendModes target;
        int index;
        if (p == null)
        {
            return;
        }
        mode = LanvoDex.Actions.PdfNamedAction.b("", 2);
        if (p is azy)
        {
            mode = (p as azy).ᜅ();
        }
        else if (p is cbf)
        {
            mode = ((p as cbf).ᜂ(0) as azy).ᜅ();
        }
        target = BlendModes.Normal;
        if (mode != null)
        {
            if (blendModeKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(16);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 0);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 1);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 2);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 3);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 4);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 5);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 6);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 7);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 8);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 9);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 10);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 11);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 12);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 13);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 14);
                keys.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 15);
                blendModeKeys = keys;
            }
            if (blendModeKeys.TryGetValue(mode, out index))
            {
                switch (index)
                {
                    case 0:
                        target = BlendModes.Normal;
                        break;
                    case 1:
                        target = BlendModes.Multiply;
                        break;
                    case 2:
                        target = BlendModes.Screen;
                        break;
                    case 3:
                        target = BlendModes.Overlay;
                        break;
                    case 4:
                        target = BlendModes.Darken;
                        break;
                    case 5:
                        target = BlendModes.Lighten;
                        break;
                    case 6:
                        target = BlendModes.ColorDodge;
                        break;
                    case 7:
                        target = BlendModes.ColorBurn;
                        break;
                    case 8:
                        target = BlendModes.HardLight;
                        break;
                    case 9:
                        target = BlendModes.SoftLight;
                        break;
                    case 10:
                        target = BlendModes.Difference;
                        break;
                    case 11:
                        target = BlendModes.Exclusion;
                        break;
                    case 12:
                        target = BlendModes.Hue;
                        break;
                    case 13:
                        target = BlendModes.Saturation;
                        break;
                    case 14:
                        target = BlendModes.Color;
                        break;
                    case 15:
                        target = BlendModes.Luminosity;
                        break;
                    default:
                        target = BlendModes.Normal;
                        break;
                }
            }
        }
        state.ᜀ(target);
    }

    /// <summary>
    /// Resolves the operand names to a color space with ᜋ and stores it with ᜮ().ᜁ.
    /// switchColorSpaceName goes through the other setter, ᜮ().ᜀ.
    /// </summary>
    internal void setColorSpaceByName(string[] arg0)
    {
        IColorSpace @as = ᜋ(arg0);
        ᜮ().ᜁ(@as);
    }

    internal void setColorSpaceByName(IColorSpace Src)
    {
        ᜮ().ᜁ(Src);
    }

    private void switchColorSpaceName(string[] arg0)
    {
        IColorSpace @as = ᜋ(arg0);
        ᜮ().ᜀ(@as);
    }

    private void switchColorSpaceName_4(PDFColorSpace cs)
    {
        ᜮ().ᜀ((IColorSpace)cs);
    }

    /// <summary>
    /// Each numbered variant without parameters forwards to a single parameterless call on ᜮ() and
    /// adds no logic.
    /// </summary>
    private void switchColorSpaceName74()
    {
        ᜮ().syb();
    }

    private void switchColorSpaceName98()
    {
        ᜮ().ᜊ();
    }

    private void switchColorSpaceName101()
    {
        ᜮ().syd();
    }

    private void switchColorSpaceName110()
    {
        ᜮ().ᜆ();
    }

    /// <summary>
    /// With seven operands the first is dropped and the next six are used; for
    /// ["x","1","0","0","1","10","20"] the matrix is (1,0,0,1,10,20). Fewer than six operands
    /// throws, and float.Parse uses the current culture.
    /// </summary>
    private void switchColorSpaceName45(string[] arg0)
    {
        if (arg0.Length == 7)
        {
            arg0 = new string[] { arg0[1], arg0[2], arg0[3], arg0[4], arg0[5], arg0[6] };
        }
        float a = float.Parse(arg0[0]);
        float b = float.Parse(arg0[1]);
        float c = float.Parse(arg0[2]);
        float d = float.Parse(arg0[3]);
        float e = float.Parse(arg0[4]);
        float f = float.Parse(arg0[5]);
        ᜮ().ᜀ(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));
    }

    /// <summary>
    /// ggu is reset to identity on each call. When ggt is negative and both a and d are negative,
    /// ggu keeps the original 2×2 part with no translation, and a and d are negated before the
    /// matrix is applied. For ggt = -12 and operands -1 0 0 -1 5 6, ggu becomes (-1,0,0,-1,0,0) and
    /// (1,0,0,1,5,6) is applied.
    /// </summary>
    private void setTextMatrix(string[] arg0)
    {
        try
        {
            ggu = new System.Drawing.Drawing2D.Matrix();
            float a = float.Parse(arg0[0]);
            float b = float.Parse(arg0[1]);
            float c = float.Parse(arg0[2]);
            float d = float.Parse(arg0[3]);
            if (ggt < 0f && a < 0f && d < 0f)
            {
                ggu = new System.Drawing.Drawing2D.Matrix(a, b, c, d, 0f, 0f);
                a = -a;
                d = -d;
            }
            float e = float.Parse(arg0[4]);
            float f = float.Parse(arg0[5]);
            applyTextMatrix(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Passes the six matrix Elements to ᜮ().ᜃ, then clears gie, resets ᜀ to PointF.Empty and sets
    /// ggp, so the text state starts fresh from the new matrix.
    /// </summary>
    private void applyTextMatrix(System.Drawing.Drawing2D.Matrix matrix)
    {
        ᜮ().ᜃ(matrix.Elements);
        gie = null;
        ᜀ(System.Drawing.PointF.Empty);
        ggp = true;
    }

    private void switchColorSpaceName117(string[] arg0)
    {
        // Only the first operand is read; any extra operands are ignored.
        float f = float.Parse(arg0[0]);
        ᜮ().ᜁ(f);
    }

    private void switchColorSpaceName146(string[] arg0)
    {
        // The last operand is the number and the one before it the name, so leading operands are
        // skipped. A zero number becomes 0.001, which keeps ggt nonzero and positive, so the
        // negative test in setTextMatrix does not fire.
        ggt = float.Parse(arg0[arg0.Length - 1]);
        if (ggt == 0f)
        {
            ggt = 0.001f;
        }
        // Every "/" is removed, so "/F1" becomes "F1" before the lookup through ᜀ(ggr).
        ggr = arg0[arg0.Length - 2].Replace("/", "");
        ᜮ().ᜀ(ᜀ(ggr), ggt);
    }
}
