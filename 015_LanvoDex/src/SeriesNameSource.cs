/*
 * Keeps a series name in one of three forms (plain text, a ChartText2 or a TextBody) and turns it
 * into a string. SetText and SetChartText also record in txType which of those two was set last,
 * while SetTextBody leaves txType alone. ResolveText prefers the ChartText2, joining the text of
 * its runs. Otherwise it falls back to GetTextString, which uses the plain text or, when that is
 * empty, reads and caches text from the TextBody's first entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Api;
using LanvoDex.General.Paper.Drawing.Appearance;
using LanvoDex.General.Paper.Drawing.Charting;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Vml;
using LanvoDex.Forms.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Annotations;
using LanvoDex.General.Paper.Fonts;
using LanvoDex.General.Paper.Security;
using LanvoDex.General.Paper.Security.Cryptography;
using LanvoDex.General.Paper.Graphics;
using LanvoDex.General.Paper.Graphics.Figures;
using LanvoDex.General.Paper.Io;
using LanvoDex.General.Paper.Net;
using LanvoDex.General.Paper.Pages;
using LanvoDex.General.Paper.Texts;
using LanvoDex.General.Paper.Xmp;
using LanvoDex.General.Paper.Xmp.Schemas.XmpRightsManagement;
using ns33 = System.Windows.Media;
using ns34 = System.Windows.Shapes;
using ns35 = System.Windows;
using ns36 = System.Windows.Controls;
using ns37 = System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Windows.Media;
using pdftext = LanvoDex.General.Paper.Texts;
using getcontext = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using ns38 = System.Windows.Controls;
internal class SeriesNameSource
{
    private string text;
    private ChartText2 chartText;
    private TextBody textBody;
    /// <summary>
    /// Holds the enum's default value until SetText or SetChartText runs. Each overwrites it, so it
    /// reflects the last of those two calls, not which fields are non-null.
    /// </summary>
    private DmlChartTxType txType;
    public DmlChartTxType GetTxType()
    {
        return this.txType;
    }
    public TextBody GetTextBody()
    {
        return this.textBody;
    }
    public void SetTextBody(TextBody value)
    {
        this.textBody = value;
    }
    /// <summary>
    /// Example: with text empty and a TextBody whose first adph() entry is set, that entry's
    /// GetText() result is stored in text and returned. Once the stored text passes
    /// CommonHelpers.IsNotEmpty, later calls return it unchanged, even after SetTextBody replaces
    /// the body. The first entry must be a ChartValueBase or the cast throws.
    /// </summary>
    public string GetTextString()
    {
        if ((!CommonHelpers.IsNotEmpty(this.text) && this.textBody != null) && (this.textBody.ajxf().adph()[0] != null))
        {
            this.text = ((ChartValueBase)this.textBody.ajxf().adph()[0]).GetText();
        }
        return this.text;
    }
    /// <summary>
    /// Does not clear chartText, so a ChartText2 set earlier still wins in ResolveText.
    /// </summary>
    public void SetText(string value)
    {
        this.txType = DmlChartTxType.SeriesText;
        this.text = value;
    }
    public ChartText2 GetChartText()
    {
        return this.chartText;
    }
    public void SetChartText(ChartText2 value)
    {
        this.txType = DmlChartTxType.ChartText;
        this.chartText = value;
    }
    /// <summary>
    /// A non-null ChartText2 always decides the result, even when it yields an empty string. Only
    /// when it is null do the plain text or TextBody text apply.
    /// </summary>
    internal string ResolveText()
    {
        if (this.GetChartText() != null)
        {
            StringBuilder stringBuilder = new StringBuilder();
            IEnumerator enumerator = this.GetChartText().aeya().GetEnumerator();
            {
                try
                {
                    while (enumerator.MoveNext())
                    {
                        // Each item from aeya() must be a ChangeNotifier and each observer a
                        // ParagraphProperty, or the casts throw InvalidCastException.
                        ChangeNotifier notifier = (ChangeNotifier)enumerator.Current;
                        IEnumerator enumerator2 = notifier.Observers.GetEnumerator();
                        {
                            try
                            {
                                while (enumerator2.MoveNext())
                                {
                                    ParagraphProperty property = (ParagraphProperty)enumerator2.Current;
                                    // Only TextRun4 observers add text; other paragraph properties
                                    // are skipped. Runs are joined with no separator, in
                                    // enumeration order.
                                    if (property is TextRun4)
                                    {
                                        stringBuilder.Append(((TextRun4)property).hyq());
                                    }
                                }
                            }
                            finally
                            {
                                // Disposes the enumerator when it implements IDisposable, as a
                                // foreach would.
                                IDisposable disposable;
                                if ((disposable = (enumerator2 as IDisposable)) != null)
                                {
                                    disposable.Dispose();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    IDisposable disposable;
                    if ((disposable = (enumerator as IDisposable)) != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            return stringBuilder.ToString();
        }
        return this.GetTextString();
    }
}
