/*
 * Turns a text node into a positioned text element on a layout, using a text state parsed from the
 * node's iqx dictionary and then from the node itself. RenderFields and RenderAnnotation share the
 * instance cursor offsetX and lineHeight: each reads it as the run's start, shifts it through
 * AlignCursor, and advances offsetX by the measured width, so successive calls place runs one
 * after another. Nodes whose font key matches an entry of destinationsByName, a table of per-font
 * advance caches filled on demand, are handed to LayoutRun instead. BuildTextRun takes the font
 * from raw bytes in fontCache or from the graphics provider, and MeasureText supplies widths for
 * alignment and spacing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class ActionDictionaryReader
{
  internal void RenderFields(PdfDictionary3 node, LayoutNode layout, SizeF pageSize)
  {
    try
    {
      // The iqx state is parsed first with no base, then the node's own entries are parsed on top
      // of it, so node values override those of iqx.
      CharWidthTable textState = this.ParseTextState(node.iqx, (CharWidthTable) null, pageSize);
      textState = this.ParseTextState(node, textState, pageSize);
      // Alignment runs after the state is complete because it measures the text with the final
      // font and size, and before x and y are read below.
      this.AlignCursor(node, textState);
      if (node.iqz.ContainsKey((object) PdfNamedAction.b("", 15)) && ComponentBase2.lmx.Contains((object) textState.aakq))
      {
        // A glyph cache is built at most once per font key; later nodes with the same key reuse
        // the stored entry.
        if (!destinationsByName.ContainsKey((object) textState.aakq))
        {
          GlyphPathCache glyphCache = new GlyphPathCache();
          DefaultComponent2 component = new DefaultComponent2();
          Hashtable hashtable;
          // Only these three branches yield an advance table; for any other key the method returns
          // without laying out anything or moving the cursor.
          if (textState.aakq == PdfNamedAction.b("", 15))
            hashtable = component.ymg();
          else if (textState.aakq == PdfNamedAction.b("", 15))
            hashtable = component.ymh();
          else if (textState.aakq == PdfNamedAction.b("", 15))
            hashtable = component.ymi();
          else
            return;
          glyphCache.FontFamily = textState.aakq;
          glyphCache.FontName = component.lna.ToString();
          // Keys are stored as strings and the first entry for a given string wins, so the
          // ContainsKey check keeps Add from throwing on keys that print the same.
          foreach (DictionaryEntry dictionaryEntry in hashtable)
          {
            if (!glyphCache.Advances.ContainsKey((object) dictionaryEntry.Key.ToString()))
              glyphCache.Advances.Add((object) dictionaryEntry.Key.ToString(), (object) ((CharacterMapping) dictionaryEntry.Value).aamy);
          }
          destinationsByName.Add((object) textState.aakq, (object) glyphCache);
        }
        this.LayoutRun(node, layout, pageSize, textState.aakq, textState, offsetX, lineHeight);
        return;
      }
      // An already cached font key named in the node's split list sends the whole run to
      // LayoutRun; the first match in the table's enumeration order wins.
      foreach (DictionaryEntry dictionaryEntry in destinationsByName)
      {
        string fontKey = dictionaryEntry.Key.ToString();
        if (node.iqz.ContainsKey((object) PdfNamedAction.b("", 15)) && new ArrayList((ICollection) node.iqz[(object) PdfNamedAction.b("", 15)].ToString().Split(new string[1]{ PdfNamedAction.b("", 15) }, StringSplitOptions.RemoveEmptyEntries)).Contains((object) fontKey))
        {
          this.LayoutRun(node, layout, pageSize, fontKey, textState, offsetX, lineHeight);
          return;
        }
      }
      string text = node.irf.Trim();
      float x = offsetX;
      float y = lineHeight;
      if (node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 15)))
        textState.aakz = ParseColor(node.iqx.iqz[(object) PdfNamedAction.b("", 15)].ToString());
      // The node's own color entry is applied after the iqx one, so it takes precedence.
      if (node.iqz.ContainsKey((object) PdfNamedAction.b("", 15)))
        textState.aakz = ParseColor(node.iqz[(object) PdfNamedAction.b("", 15)].ToString());
      // When the iqx entry holds the matching value, the text is upper-cased and the size divided
      // by 1.3, e.g. 13 becomes 10.
      if (node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 15)) && node.iqx.iqz[(object) PdfNamedAction.b("", 15)].ToString().Equals(PdfNamedAction.b("", 15)))
      {
        text = text.ToUpper();
        textState.aakt = Math.Abs((float) textState.aakt / 1.3f);
      }
      if (node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 15)))
      {
        float targetLength = this.ParseLength(node.iqx.iqz[(object) PdfNamedAction.b("", 15)].ToString(), PdfNamedAction.b("", 15), node);
        float naturalLength = MeasureText(text, textState);
        // Spacing is only ever widened: a target of 120 against a natural width of 100 for a
        // 5-character text spreads the 20 extra units over 4 gaps, 5 per gap.
        if (targetLength > naturalLength)
        {
          float extra = targetLength - naturalLength;
          textState.aakw = extra / (text.Length - 1);
        }
      }
      // Fonts listed in defaultNames go through AppendGlyphEntries, so the element building and
      // cursor advance below are skipped for them.
      foreach (string name in defaultNames)
      {
        if (textState.aakq == name)
        {
          this.AppendGlyphEntries(node, layout, text, x, y, textState, pageSize);
          return;
        }
      }
      TextElement textElement = this.BuildTextRun(textState, text, x, y);
      // This matrix maps y to pageSize.Height minus y, flipping the vertical axis against the page
      // height.
      textElement.jaw(new TransformMatrix(1f, 0.0f, 0.0f, -1f, 0.0f, pageSize.Height));
      if (node.iqz.ContainsKey((object) PdfNamedAction.b("", 15)))
      {
        // The node transform is added with MatrixOrder.Append, so it applies after the flip.
        TransformMatrix transform = MatrixFactory.wuc(ParseTransform(node.iqz[(object) PdfNamedAction.b("", 15)].ToString(), pageSize));
        textElement.__nd4735e3a265e16eee03f5971().alhv(transform, MatrixOrder.Append);
      }
      layout.__n454f63ac30c8322997ef025e((ChartElement) textElement);
      // The cursor advances by the regular-style width from MeasureText, which can differ from the
      // styled width BuildTextRun measured.
      offsetX += MeasureText(text, textState);
    }
    catch (Exception ex)
    {
    }
  }

  /// <summary>
  /// Builds the element with italic and bold flags from the state and, when a spacing value is set,
  /// replaces its per-character positions with advances adjusted by that value.
  /// </summary>
  private TextElement BuildTextRun(CharWidthTable state, string text, float x, float y)
  {
    FontStyle style = FontStyle.Regular;
    if (state.aaku)
      style |= FontStyle.Italic;
    if (state.aakv)
      style |= FontStyle.Bold;
    ScaledFont scaledFont;
    // Font bytes stored under the font key take priority over the system font lookup.
    if (fontCache.ContainsKey((object) state.aakq))
    {
      StreamSource fontSource = new ByteArraySource2((byte[]) fontCache[(object) state.aakq]);
      TrueTypeFontParser fontReader = new TrueTypeFontParser();
      scaledFont = new ScaledFont(state.aakt, style, fontReader.Load(fontSource, state.aakq));
    }
    else
      scaledFont = LoadFont(state, style);
    SizeF sizeF = scaledFont.MeasureSize(text);
    TextElement textElement = new TextElement(scaledFont, ColorValue.abhk(state.aakz), ColorValue.abhk(state.aakz), new PointF(x, y), text, sizeF, 0.0f);
    // aakw is checked before aakx, so when both are non-zero only aakw is applied;
    // single-character texts keep the default positions.
    if (!state.aakw.Equals(0.0f) && text.Length > 1)
    {
      float num1 = scaledFont.MeasureSize(text).Width;
      if (state.aakw.Equals(num1))
        return textElement;
      // Each advance is reduced by num2; e.g. a width of 100, aakw of 20 and 5 characters give
      // (100 - 20) / 4 = 20, subtracted from each of the five advances.
      float num2 = (num1 - state.aakw) / (text.Length - 1);
      ReportWriter.TextLayoutBuilder builder1 = new ReportWriter.TextLayoutBuilder();
      string str = text;
      int index1 = 0;
      while (index1 < str.Length)
      {
        char ch = str[index1];
        builder1.jcm((ReportWriter.ReportItem) null, scaledFont.Font().wxd((int) ch, scaledFont.Size) - num2, 0.0f, 0.0f);
        ++index1;
      }
      textElement.jaw(builder1.jcp());
      return textElement;
    }
    if (state.aakx.Equals(0.0f) || text.Length <= 1)
      return textElement;
    ReportWriter.TextLayoutBuilder builder2 = new ReportWriter.TextLayoutBuilder();
    string chars = text;
    int index2 = 0;
    while (index2 < chars.Length)
    {
      char ch = chars[index2];
      // aakx is added to every character's advance, including the last one.
      builder2.jcm((ReportWriter.ReportItem) null, scaledFont.Font().wxd((int) ch, scaledFont.Size) + state.aakx, 0.0f, 0.0f);
      ++index2;
    }
    textElement.jaw(builder2.jcp());
    return textElement;
  }

  /// <summary>
  /// Looks up a font by the state's key and size; MeasureText treats a null result as a reason to
  /// fall back.
  /// </summary>
  private static ScaledFont LoadFont(CharWidthTable state, FontStyle style)
  {
    return ((FontFactory) GraphicsProvider.xbv()).__n5feceb66ffc86f38d952786c(state.aakq, state.aakt, style);
  }

  internal void RenderAnnotation(PdfDictionary3 node, LayoutNode layout, SizeF pageSize)
  {
    try
    {
      CharWidthTable textState = this.ParseTextState(node.iqx, (CharWidthTable) null, pageSize);
      textState = this.ParseTextState(node, textState, pageSize);
      string text = node.irf.Trim();
      // Each coordinate is first assigned and then added to, so two entries combine, e.g. 50
      // followed by 10 puts offsetX at 60.
      if (node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 4)))
        offsetX = this.ParseLength(node.iqx.iqz[(object) PdfNamedAction.b("", 4)].ToString(), PdfNamedAction.b("", 4), node);
      if (node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 4)))
        offsetX += this.ParseLength(node.iqx.iqz[(object) PdfNamedAction.b("", 4)].ToString(), PdfNamedAction.b("", 4), node);
      if (node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 4)))
        lineHeight = this.ParseLength(node.iqx.iqz[(object) PdfNamedAction.b("", 4)].ToString(), PdfNamedAction.b("", 4), node);
      if (node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 4)))
        lineHeight += this.ParseLength(node.iqx.iqz[(object) PdfNamedAction.b("", 4)].ToString(), PdfNamedAction.b("", 4), node);
      this.AlignCursor(node, textState);
      float x = offsetX;
      float y = lineHeight;
      // Unlike RenderFields, no cache entry is created here; only font keys already in
      // destinationsByName divert the run.
      foreach (DictionaryEntry dictionaryEntry in destinationsByName)
      {
        string fontKey = dictionaryEntry.Key.ToString();
        if (node.iqz.ContainsKey((object) PdfNamedAction.b("", 4)) && new ArrayList((ICollection) node.iqz[(object) PdfNamedAction.b("", 4)].ToString().Split(new string[1]{ PdfNamedAction.b("", 4) }, StringSplitOptions.RemoveEmptyEntries)).Contains((object) fontKey))
        {
          this.LayoutRun(node, layout, pageSize, fontKey, textState, offsetX, lineHeight);
          return;
        }
      }
      if (node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 4)) && node.iqx.iqz[(object) PdfNamedAction.b("", 4)].ToString().Equals(PdfNamedAction.b("", 4)))
      {
        text = text.ToUpper();
        textState.aakt = Math.Abs((float) textState.aakt / 1.3f);
      }
      // Here aakw is taken directly from the parsed length rather than derived from a target
      // width.
      if (node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 4)))
        textState.aakw = this.ParseLength(node.iqx.iqz[(object) PdfNamedAction.b("", 4)].ToString(), PdfNamedAction.b("", 4), node);
      TextElement textElement = this.BuildTextRun(textState, text, x, y);
      textElement.jaw(new TransformMatrix(1f, 0.0f, 0.0f, -1f, 0.0f, pageSize.Height));
      if (node.iqz.ContainsKey((object) PdfNamedAction.b("", 4)))
      {
        TransformMatrix transform = MatrixFactory.wuc(ParseTransform(node.iqz[(object) PdfNamedAction.b("", 4)].ToString(), pageSize));
        textElement.__nd4735e3a265e16eee03f5971().alhv(transform, MatrixOrder.Append);
      }
      layout.__n454f63ac30c8322997ef025e((ChartElement) textElement);
      // The cursor moves by the regular-style width, ready for the next run on the same line.
      offsetX += MeasureText(text, textState);
    }
    catch (Exception ex)
    {
    }
  }

  /// <summary>
  /// Moves the shared cursor left before layout: one matching value subtracts half the trimmed text
  /// width, e.g. 40 for an 80-wide text, the other the full width; without the entry the cursor
  /// stays put.
  /// </summary>
  private void AlignCursor(PdfDictionary3 node, CharWidthTable state)
  {
    if (!node.iqx.iqz.ContainsKey((object) PdfNamedAction.b("", 17)))
      return;
    if (node.iqx.iqz[(object) PdfNamedAction.b("", 17)].ToString() == PdfNamedAction.b("", 17))
    {
      float num1 = MeasureText(node.irf.Trim(), state);
      this.offsetX -= num1 / 2f;
    }
    if (node.iqx.iqz[(object) PdfNamedAction.b("", 17)].ToString() == PdfNamedAction.b("", 17))
    {
      float num2 = MeasureText(node.irf.Trim(), state);
      this.offsetX -= num2;
    }
  }

  /// <summary>
  /// Measures in regular style, falling back to a fixed font key when the lookup returns null; any
  /// exception yields 0, so alignment and the cursor advance then leave offsetX unchanged.
  /// </summary>
  private static float MeasureText(string text, CharWidthTable state)
  {
    try
    {
      ScaledFont scaledFont = LoadFont(state, FontStyle.Regular);
      if (scaledFont == null)
        scaledFont = ((FontFactory) GraphicsProvider.xbv()).__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 13), state.aakt, FontStyle.Regular);
      return scaledFont.MeasureSize(text).Width;
    }
    catch (Exception ex)
    {
      return 0.0f;
    }
  }
}
