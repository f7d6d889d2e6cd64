/*
 * Draws form-field widgets onto the page's graphics. RenderFieldAppearance takes an appearance
 * dictionary from the field, inline or by reference, and narrows it to one sub-dictionary. It
 * works out a rotation for the field type and hands the result to wkj inside a
 * SaveState/RestoreState pair. RenderTextValue builds a small content-stream string from the
 * field's text and its appearance string. It measures the text to place it horizontally, shifts
 * the graphics transform, and runs a nested PageContentRenderer over that string.
 * ParseDefaultAppearance supplies the tokens that give the font name and size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General;

internal partial class PageContentRenderer : IDisposable, IRenderTarget
{
    #region //Internal Methods
    /// <summary>
    /// Does nothing unless the field holds a dictionary (inline or behind a reference) that
    /// contains the kcn key. bounds is a struct copy, so the shifts below never reach the caller.
    /// </summary>
    private void RenderFieldAppearance(PdfDictionary field, RectangleF bounds, string fieldType)
    {
        // The entry may be inline or indirect, so the dictionary cast is tried first and a
        // reference is resolved through aivy only when that cast yields null.
        PdfDictionary appearance = field.GetEntry(PdfNamedAction.ke9) as PdfDictionary;
        if (appearance == null)
        {
            PdfReference reference = field.GetEntry(PdfNamedAction.ke9) as PdfReference;
            if (PdfReference.__n5feceb66ffc86f38d952786c(reference, null))
            {
                appearance = reference.aivy() as PdfDictionary;
            }
        }
        if (appearance == null || !appearance.ContainsName(PdfNamedAction.kcn))
        {
            return;
        }

        PdfDictionary normal = null;
        if (appearance.ContainsName(PdfNamedAction.kcn))
        {
            // The kcn entry may also be inline or a reference; either form ends up in normal.
            if (appearance.GetEntry(PdfNamedAction.kcn) is PdfReference)
            {
                normal = (appearance.GetEntry(PdfNamedAction.kcn) as PdfReference).aivy() as PdfDictionary;
            }
            else
            {
                normal = appearance.GetEntry(PdfNamedAction.kcn) as PdfDictionary;
            }
        }

        PdfName type = field.GetEntry(PdfNamedAction.wig) as PdfName;
        // For wig equal to ci, the selection narrows twice, first by the field's kdp string and
        // then by its kcf name. An inline entry under the kdp key leaves normal unchanged.
        if (PdfName.__n6b86b273ff34fce19d6b804e(type, null) && type.acay() == PdfNamedAction.ci)
        {
            PdfString value = field.GetEntry(PdfNamedAction.kdp) as PdfString;
            if (value != null && normal.ContainsName(value.mhs()))
            {
                PdfDictionary state;
                if (normal.GetEntry(value.mhs()) is PdfReference)
                {
                    state = (normal.GetEntry(value.mhs()) as PdfReference).aivy() as PdfDictionary;
                }
                else
                {
                    state = normal;
                }
                normal = state;
            }
            PdfName appearanceState = field.GetEntry(PdfNamedAction.kcf) as PdfName;
            if (PdfName.__n6b86b273ff34fce19d6b804e(appearanceState, null) && normal.ContainsName(appearanceState.acay()))
            {
                normal = (normal.GetEntry(appearanceState.acay()) as PdfReference).aivy() as PdfDictionary;
            }
        }

        // Copies the field's kcc entry into the selected dictionary under cyt. Nothing removes it
        // later, so the selected dictionary keeps it after the call.
        if (normal != null && field.ContainsName(PdfNamedAction.kcc))
        {
            normal.kcx(PdfNamedAction.cyt, field.GetEntry(PdfNamedAction.kcc));
        }

        // For wig equal to knl, the dyn number nudges the box. With 0 or a missing value, X=100
        // becomes 101; with 2 it becomes 98.5; any other value leaves it unchanged.
        if (field.ContainsName(PdfNamedAction.wig)
            && field.GetEntry(PdfNamedAction.wig) is PdfName
            && (field.GetEntry(PdfNamedAction.wig) as PdfName).acay() == PdfNamedAction.knl)
        {
            int alignment = 0;
            if (field.ContainsName(PdfNamedAction.dyn) && field.GetEntry(PdfNamedAction.dyn) is PdfNumber)
            {
                alignment = (field.GetEntry(PdfNamedAction.dyn) as PdfNumber).acam();
            }
            switch (alignment)
            {
                case 0:
                    bounds.X += 1f;
                    break;
                case 2:
                    bounds.X -= 1.5f;
                    break;
            }
        }

        // The optional yei entry is resolved the same way and passed to wkj alongside normal.
        PdfDictionary downAppearance = null;
        if (appearance.ContainsName(PdfNamedAction.yei))
        {
            if (appearance.GetEntry(PdfNamedAction.yei) is PdfReference)
            {
                downAppearance = (appearance.GetEntry(PdfNamedAction.yei) as PdfReference).aivy() as PdfDictionary;
            }
            else
            {
                downAppearance = appearance.GetEntry(PdfNamedAction.yei) as PdfDictionary;
            }
        }

        // SaveState is paired with RestoreState at the end, so transform or clip changes made by
        // wkj do not leak to later drawing.
        SaveState();
        // The three checks run in order and each can set rotation, so a later match overwrites an
        // earlier one.
        int rotation = 0;
        if (fieldType == PdfNamedAction.kcl && field.ContainsName(PdfNamedAction.kcc))
        {
            PdfDictionary characteristics;
            if (field.GetEntry(PdfNamedAction.kcc) is PdfReference)
            {
                characteristics = (field.GetEntry(PdfNamedAction.kcc) as PdfReference).aivy() as PdfDictionary;
            }
            else
            {
                characteristics = field.GetEntry(PdfNamedAction.kcc) as PdfDictionary;
            }
            if (characteristics.ContainsName(PdfNamedAction.ky9))
            {
                PdfNumber number = characteristics.GetEntry(PdfNamedAction.ky9) as PdfNumber;
                if (number != null)
                {
                    rotation = number.acam();
                }
            }
        }
        if (fieldType == PdfNamedAction.ybv && field.ContainsName(PdfNamedAction.hs))
        {
            PdfNumber number = field.GetEntry(PdfNamedAction.hs) as PdfNumber;
            if (number != null)
            {
                // Adds the page rotation and takes the remainder, so 270 + 180 gives 90. A
                // negative sum stays negative, because C# % keeps the sign of the dividend.
                rotation = (GetRotation() + number.acam()) % 360;
            }
        }
        if ((fieldType == PdfNamedAction.yfa || fieldType == PdfNamedAction.cvf) && field.ContainsName(PdfNamedAction.dyn))
        {
            PdfNumber number = field.GetEntry(PdfNamedAction.dyn) as PdfNumber;
            if (number != null)
            {
                rotation = number.acam();
            }
        }

        // The field type is stored under ki9 only while wkj runs and is removed right after.
        if (normal != null && !normal.ContainsName(PdfNamedAction.ki9))
        {
            normal.kcx(new PdfName(PdfNamedAction.ki9), (PdfObject)new PdfName(fieldType));
        }
        // Empty bounds skip drawing, but the state is still saved and restored.
        if (bounds != RectangleF.Empty)
        {
            wkj(normal, downAppearance, bounds, rotation, fieldType);
        }
        if (normal != null && normal.ContainsName(PdfNamedAction.ki9))
        {
            normal.RemoveName(PdfNamedAction.ki9);
        }
        RestoreState();
    }

    private void RenderTextValue(PdfDictionary field, RectangleF bounds)
    {
        // Stops early when there is no page or the document catalog lacks the checked key.
        if (this.Page == null)
        {
            return;
        }
        if (!this.Page.ybp().Document.Catalog.ContainsName(PdfNamedAction.b("", 1)))
        {
            return;
        }

        ResourceMap resources = __nef2d127de37b942baad06145();
        // text stays empty when kdp is missing or neither a string nor a reference to one.
        string text = string.Empty;
        if (field.GetEntry(PdfNamedAction.kdp) is PdfString)
        {
            text = (field.GetEntry(PdfNamedAction.kdp) as PdfString).mhs();
        }
        if (field.GetEntry(PdfNamedAction.kdp) is PdfReference)
        {
            text = ((field.GetEntry(PdfNamedAction.kdp) as PdfReference).aivy() as PdfString).mhs();
        }
        if (field.ContainsName(PdfNamedAction.kdp))
        {
            if (field.GetEntry(PdfNamedAction.kdp) is PdfString)
            {
                text = (field.GetEntry(PdfNamedAction.kdp) as PdfString).mhs();
            }
            if (field.GetEntry(PdfNamedAction.kdp) is PdfReference
                && (field.GetEntry(PdfNamedAction.kdp) as PdfReference).aivy() is PdfString)
            {
                text = ((field.GetEntry(PdfNamedAction.kdp) as PdfReference).aivy() as PdfString).mhs();
            }
        }

        FormFieldFTType fft = FormFieldFTType.None;
        string qyg = string.Empty;
        float x = 0f;
        float y = 0f;
        // The field's appearance string is split into tokens. operands[1] is parsed as the text
        // height and used for vertical centring: Height 20 with height 12 gives y = (20 - 12) / 2
        // + 1 = 5. A failed parse leaves height 0, so y becomes Height/2 + 1.
        string dak = (field.GetEntry(PdfNamedAction.b("", 1)) as PdfString).mhs();
        string[] operands = ParseDefaultAppearance(dak);
        float height = 0f;
        float.TryParse(operands[1], out height);
        y = (bounds.Height - height) / 2f + 1f;

        // Both branches build "/Tx{w} {h} re  {appearance} {x} {y}  {text} ". The ci branch also
        // prefixes the same catalog-key string, adds 1 to x and leaves fft as None. The other
        // branch uses x = 0 and sets fft to Tx.
        if (field.GetEntry(PdfNamedAction.wig) is PdfName
            && (field.GetEntry(PdfNamedAction.wig) as PdfName).acay() == PdfNamedAction.ci)
        {
            qyg = PdfNamedAction.b("", 1);
            object prefix = qyg;
            qyg = string.Concat(new object[]
            {
                prefix,
                "/Tx",
                bounds.Width,
                " ",
                bounds.Height,
                " re "
            });
            qyg = qyg + " " + dak;
            object text2 = qyg;
            qyg = string.Concat(new object[]
            {
                text2,
                " ",
                x + 1f,
                " ",
                y,
                " "
            });
            qyg = qyg + " " + text + " ";
        }
        else
        {
            fft = FormFieldFTType.Tx;
            string str = string.Concat(new object[]
            {
                "/Tx",
                bounds.Width,
                " ",
                bounds.Height,
                " re "
            });
            str = str + " " + dak;
            object text2 = str;
            str = string.Concat(new object[]
            {
                text2,
                " ",
                x,
                " ",
                y,
                " "
            });
            str = str + " " + text + " ";
            qyg = str;
        }

        // The first token, stripped of leading slashes, is the font name. It is registered in
        // resources under itself so the nested renderer can look it up.
        string fonts = operands[0].TrimStart(new char[] { '/' });
        float m = 0f;
        float.TryParse(operands[1], out m);
        if (!string.IsNullOrEmpty(fonts))
        {
            resources.akkr(fonts, (object)fonts);
        }

        float offsetX = bounds.X;
        // Alignment comes from dyn: 1 centres and 2 right-aligns, anything else stays left. With
        // width 100 and text measured at 40, centring adds 30 and right alignment adds 60. If no
        // font name or a zero size prevents measuring, the width counts as 0.
        if (field.ContainsName(PdfNamedAction.hs) || field.ContainsName(PdfNamedAction.dyn))
        {
            int alignment;
            if (field.GetEntry(PdfNamedAction.dyn) is PdfNumber)
            {
                alignment = (field.GetEntry(PdfNamedAction.dyn) as PdfNumber).acam();
            }
            else
            {
                alignment = 0;
            }
            SizeF sizeF = new SizeF(0f, 0f);
            if (!string.IsNullOrEmpty(fonts) && m > 0f)
            {
                Font font = new Font(fonts, m);
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
                sizeF = wlb().MeasureString(text, font, PointF.Empty, format);
            }
            if (alignment == 1)
            {
                offsetX += (bounds.Width - sizeF.Width) / 2f;
            }
            else if (alignment == 2)
            {
                offsetX += bounds.Width - sizeF.Width;
            }
        }

        // The saved state is restored after the nested run, so every translation here is
        // temporary.
        GraphicsState gsOrigin = wlb().Save();
        if (this.IsClipping)
        {
            wlb().TranslateTransform(-1f, 0f);
        }
        else
        {
            wlb().TranslateTransform(0f, -1f);
        }
        // A negative Elements[3] means the y axis is flipped, so the absolute Y is used instead of
        // its negation before this offset is combined with the current transform.
        if (wlb().Transform.Elements[3] < 0f)
        {
            wlb().Transform = MatrixHelper.nhw(new Matrix(1f, 0f, 0f, 1f, offsetX, Math.Abs(bounds.Y)), wlb().Transform);
        }
        else
        {
            wlb().Transform = MatrixHelper.nhw(new Matrix(1f, 0f, 0f, 1f, offsetX, -bounds.Y), wlb().Transform);
        }

        // The content string is turned into bytes with the system default encoding and parsed. The
        // nested renderer shares this renderer's graphics, page and resources.
        ContentByteSource reader = new ContentByteSource(Encoding.Default.GetBytes(qyg));
        PageContentRenderer g = new PageContentRenderer(reader.aohr(), resources, this.graphics, this.Page, false, resources);
        // Runs wkj with the field type, then Flush, then wkj with empty bounds. The graphics state
        // is restored before the nested renderer is disposed.
        g.wkj(fft);
        g.Flush();
        g.wkj(RectangleF.Empty);
        wlb().Restore(gsOrigin);
        g.Dispose();
    }

    /// <summary>
    /// Keeps the text before the first dya marker, then cuts from its last '/'. For a prefix "0 g
    /// /F1 9 " the tokens are "/F1", "9" and "". Without a '/', the whole prefix is split. The
    /// marker must be present, because IndexOf returning -1 makes Substring throw.
    /// </summary>
    private string[] ParseDefaultAppearance(string appearance)
    {
        string str = appearance.Substring(0, appearance.IndexOf(PdfNamedAction.dya));
        int num = str.LastIndexOf('/');
        if (num == -1)
        {
            num = 0;
        }
        str = str.Substring(num, str.Length - num);
        return str.Split(new char[]
        {
            ' '
        });
    }
    #endregion
}
