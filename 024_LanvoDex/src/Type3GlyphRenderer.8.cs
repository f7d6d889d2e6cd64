/*
 * Draws form field appearances by building a small content stream as text, parsing it with
 * ContentStreamParser and running it through a nested Type3GlyphRenderer that shares this
 * renderer's graphics, Page and a fresh ResourceSet. WriteFieldAppearance handles a single-line
 * value with vertical centring and optional alignment. WrapTextLines draws a bordered, filled box
 * and breaks words into lines by measured width. ParseDefaultAppearance supplies the font name and
 * size tokens that the other methods read. Each drawing method saves the graphics state before the
 * nested render and restores it afterwards, so transforms applied for the field do not leak into
 * later drawing.
 */
using LanvoDex.Actions;
using LanvoDex.General;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
  private void WriteFieldAppearance(PdfDictionary field, RectangleF bounds)
  {
    int key = 19;
    // The method draws nothing without a page or when the catalog check with kjm fails.
    if (Page == null)
    {
      return;
    }
    if (!Page.zvm().Document.Catalog.kjm(PdfNamedAction.b("", key)))
    {
      return;
    }
    ResourceSet resources = BuildResources();
    string text = string.Empty;
    // The value may be stored inline or behind a PdfReference, so both forms are resolved to a
    // string through mqn.
    if (field.kjc(PdfNamedAction.b("", key)) is PdfString)
    {
      text = (field.kjc(PdfNamedAction.b("", key)) as PdfString).mqn();
    }
    if (field.kjc(PdfNamedAction.b("", key)) is PdfReference)
    {
      text = ((field.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() as PdfString).mqn();
    }
    if (field.kjm(PdfNamedAction.b("", key)))
    {
      if (field.kjc(PdfNamedAction.b("", key)) is PdfString)
      {
        text = (field.kjc(PdfNamedAction.b("", key)) as PdfString).mqn();
      }
      if (field.kjc(PdfNamedAction.b("", key)) is PdfReference
        && (field.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() is PdfString)
      {
        text = ((field.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() as PdfString).mqn();
      }
    }

    FormFieldFTType fieldType = FormFieldFTType.None;
    string content = string.Empty;
    float textX = 0f;
    float textY = 0f;
    string defaultAppearance = (field.kjc(PdfNamedAction.b("", key)) as PdfString).mqn();
    // fontInfo[0] is the font name token, which may carry a leading slash, and fontInfo[1] is the
    // size token. If the size does not parse, TryParse leaves 0.
    string[] fontInfo = ParseDefaultAppearance(defaultAppearance);
    float fontHeight = 0f;
    float.TryParse(fontInfo[1], out fontHeight);
    // Centres the baseline vertically. For example, a height of 20 and a font size of 12 give (20
    // - 12) / 2 + 1 = 5.
    textY = (bounds.Height - fontHeight) / 2f + 1f;

    // In the PdfName2 branch the content gets an extra leading piece and the text starts one unit
    // further right. Otherwise fieldType is set to Tx, which is later passed to the nested
    // renderer.
    if (field.kjc(PdfNamedAction.b("", key)) is PdfName2
      && (field.kjc(PdfNamedAction.b("", key)) as PdfName2).aeem() == PdfNamedAction.b("", key))
    {
      content = PdfNamedAction.b("", key);
      content = string.Concat(new object[] { content, PdfNamedAction.b("", key), bounds.Width, PdfNamedAction.b("", key), bounds.Height, PdfNamedAction.b("", key) });
      content = content + PdfNamedAction.b("", key) + defaultAppearance;
      content = string.Concat(new object[] { content, PdfNamedAction.b("", key), textX + 1f, PdfNamedAction.b("", key), textY, PdfNamedAction.b("", key) });
      content = content + PdfNamedAction.b("", key) + text + PdfNamedAction.b("", key);
    }
    else
    {
      fieldType = FormFieldFTType.Tx;
      content = string.Concat(new object[] { PdfNamedAction.b("", key), bounds.Width, PdfNamedAction.b("", key), bounds.Height, PdfNamedAction.b("", key) });
      content = content + PdfNamedAction.b("", key) + defaultAppearance;
      content = string.Concat(new object[] { content, PdfNamedAction.b("", key), textX, PdfNamedAction.b("", key), textY, PdfNamedAction.b("", key) });
      content = content + PdfNamedAction.b("", key) + text + PdfNamedAction.b("", key);
    }

    string fontName = fontInfo[0].TrimStart(new char[] { '/' });
    float fontSize = 0f;
    float.TryParse(fontInfo[1], out fontSize);
    if (!string.IsNullOrEmpty(fontName))
    {
      // Registers the font under its own name so the nested stream can refer to it by the name
      // taken from the appearance string.
      resources.anxw(fontName, (object)fontName);
    }

    float offsetX = bounds.X;
    if (field.kjm(PdfNamedAction.b("", key)) || field.kjm(PdfNamedAction.b("", key)))
    {
      int alignment;
      // An alignment of 1 centres the text and 2 right-aligns it. Any other value, or a missing
      // number, keeps the left edge at bounds.X.
      if (field.kjc(PdfNamedAction.b("", key)) is PdfNumber)
      {
        alignment = (field.kjc(PdfNamedAction.b("", key)) as PdfNumber).aeea();
      }
      else
      {
        alignment = 0;
      }
      SizeF textSize = new SizeF(0f, 0f);
      // The text is measured only when the font name and size are usable. Otherwise textSize stays
      // zero, so centring shifts the text by half the field width.
      if (!string.IsNullOrEmpty(fontName) && fontSize > 0f)
      {
        Font font = new Font(fontName, fontSize);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
        textSize = xvu().MeasureString(text, font, PointF.Empty, format);
      }
      if (alignment == 1)
      {
        // For example, a width of 100 and a text width of 40 add 30 when centred and 60 when
        // right-aligned.
        offsetX += (bounds.Width - textSize.Width) / 2f;
      }
      else if (alignment == 2)
      {
        offsetX += bounds.Width - textSize.Width;
      }
    }

    GraphicsState state = xvu().Save();
    if (NeedsHorizontalOffset)
    {
      xvu().TranslateTransform(-1f, 0f);
    }
    else
    {
      xvu().TranslateTransform(0f, -1f);
    }
    // Elements[3] is M22. A negative value means the y axis is flipped, so the absolute value of
    // bounds.Y is used instead of its negation.
    if (xvu().Transform.Elements[3] < 0f)
    {
      xvu().Transform = BitmapHelper.nqs(new Matrix(1f, 0f, 0f, 1f, offsetX, Math.Abs(bounds.Y)), xvu().Transform);
    }
    else
    {
      xvu().Transform = BitmapHelper.nqs(new Matrix(1f, 0f, 0f, 1f, offsetX, -bounds.Y), xvu().Transform);
    }

    // Encoding.Default turns the built string into bytes for the parser, so the text is encoded
    // with the system code page.
    ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(content));
    Type3GlyphRenderer renderer = new Type3GlyphRenderer(parser.ParseContent(), resources, graphics, Page, false, resources);
    // xvb is given the field type before EndRender and reset with RectangleF.Empty afterwards. The
    // saved state is restored only after the nested render finishes, so it draws under the field's
    // translation.
    renderer.xvb(fieldType);
    renderer.EndRender();
    renderer.xvb(RectangleF.Empty);
    xvu().Restore(state);
    renderer.Dispose();
  }

  private void WrapTextLines(PdfDictionary field, RectangleF bounds)
  {
    int key = 2;
    string content = string.Empty;
    string style = (field.kjc(PdfNamedAction.b("", key)) as PdfString).mqn();
    Dictionary<string, string> styleEntries = new Dictionary<string, string>();
    // Each ';' entry is split at ':' into a key and a value. A repeated key makes Dictionary.Add
    // throw ArgumentException.
    foreach (string entry in style.Split(new char[] { ';' }))
    {
      styleEntries.Add(entry.Split(new char[] { ':' })[0], entry.Split(new char[] { ':' })[1]);
    }

    string prefix = (field.kjc(PdfNamedAction.b("", key)) as PdfString).mqn().ToUpper();
    string text = (field.kjc(PdfNamedAction.b("", key)) as PdfString).mqn();
    PdfNumber number = field.kjc(PdfNamedAction.b("", key)) as PdfNumber;
    float borderWidth = 1f;
    // The border width defaults to 1 and is replaced by element 2 of the array when that entry is
    // present.
    if (field.kjm(PdfNamedAction.b("", key)) && field.kjc(PdfNamedAction.b("", key)) is PdfArray)
    {
      PdfArray border = field.kjc(PdfNamedAction.b("", key)) as PdfArray;
      borderWidth = (border.apov(2) as PdfNumber).aeeb();
    }

    // Both inner dictionaries hold the same number, and the container holding them is registered
    // in the resources for the generated stream.
    PdfDictionary first = new PdfDictionary();
    PdfDictionary second = new PdfDictionary();
    PdfDictionary container = new PdfDictionary();
    first.SetValue(PdfNamedAction.b("", key), number);
    second.SetValue(PdfNamedAction.b("", key), number);
    container.SetValue(PdfNamedAction.b("", key), first);
    container.SetValue(PdfNamedAction.b("", key), second);

    string colorHex = styleEntries[PdfNamedAction.b("", key)].ToString();
    string rgb = string.Empty;
    if (colorHex[0] == '#')
    {
      colorHex = colorHex.Substring(1);
      // Consumes two hex digits per step. For example, "#FF8000" yields 255, 128 and 0, each
      // followed by a separator. An odd number of digits after the '#' leaves rgb empty.
      while (colorHex.Length > 0 && colorHex.Length % 2 == 0)
      {
        rgb = rgb + Convert.ToInt32(colorHex.Substring(0, 2), 16) + PdfNamedAction.b("", key);
        colorHex = colorHex.Substring(2);
      }
    }

    ResourceSet resources = BuildResources();
    resources.anxw(PdfNamedAction.b("", key), (object)container);
    int fontEnd = styleEntries[PdfNamedAction.b("", key)].ToString().IndexOf(PdfNamedAction.b("", key));
    string fontSpec = styleEntries[PdfNamedAction.b("", key)].ToString().Substring(0, fontEnd);
    // The font spec is split on spaces, with token 1 as the name and token 2 as the size, so the
    // spec must begin with one token before the name.
    string fontName = fontSpec.Split(new char[] { ' ' })[1];
    float fontSize = 0f;
    float.TryParse(fontSpec.Split(new char[] { ' ' })[2], out fontSize);
    if (!string.IsNullOrEmpty(fontName))
    {
      resources.anxw(fontName, (object)fontName);
    }

    string backgroundColor = string.Empty;
    PdfArray colorArray;
    if (field.kjc(PdfNamedAction.b("", key)) is PdfReference)
    {
      colorArray = (field.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() as PdfArray;
    }
    else if (field.kjc(PdfNamedAction.b("", key)) is PdfArray)
    {
      colorArray = field.kjc(PdfNamedAction.b("", key)) as PdfArray;
    }
    else
    {
      colorArray = new PdfArray();
    }
    // Uses the first three numbers of the colour array. An empty or non-array entry falls back to
    // a fixed string.
    if (colorArray.GetCount() != 0)
    {
      backgroundColor = string.Concat(new object[]
      {
        (colorArray.apov(0) as PdfNumber).aeeb(), PdfNamedAction.b("", key),
        (colorArray.apov(1) as PdfNumber).aeeb(), PdfNamedAction.b("", key),
        (colorArray.apov(2) as PdfNumber).aeeb()
      });
    }
    else
    {
      backgroundColor = PdfNamedAction.b("", key);
    }

    content = string.Concat(new object[] { PdfNamedAction.b("", key), prefix, PdfNamedAction.b("", key), borderWidth, PdfNamedAction.b("", key) });
    content = string.Concat(new object[] { content, bounds.X, PdfNamedAction.b("", key), bounds.Y, PdfNamedAction.b("", key), bounds.Width, PdfNamedAction.b("", key), bounds.Height, PdfNamedAction.b("", key) });
    content = content + PdfNamedAction.b("", key) + backgroundColor + PdfNamedAction.b("", key);
    // The stroke rectangle is inset by half the border width. For example, X = 10, width 100 and
    // border 2 give an inner X of 11 and a width of 98.
    content = string.Concat(new object[] { content, bounds.X + borderWidth / 2f, PdfNamedAction.b("", key), bounds.Y + borderWidth / 2f, PdfNamedAction.b("", key), bounds.Width - borderWidth, PdfNamedAction.b("", key), bounds.Height - borderWidth, PdfNamedAction.b("", key) });
    // Text starts 2 units inside the left edge, with its first baseline one font size below the
    // top of the box.
    content = string.Concat(new object[] { content, PdfNamedAction.b("", key), rgb, PdfNamedAction.b("", key), bounds.X + 2f, PdfNamedAction.b("", key), bounds.Y + bounds.Height - fontSize, PdfNamedAction.b("", key) });
    content = string.Concat(new object[] { content, fontName, PdfNamedAction.b("", key), fontSize, PdfNamedAction.b("", key) });

    string[] words = text.Split(new char[] { ' ' });
    string measuredText = string.Empty;
    string lineText = string.Empty;
    SizeF size = new SizeF(0f, 0f);
    Font font = new Font(fontName, fontSize);
    foreach (string word in words)
    {
      measuredText = measuredText + word + PdfNamedAction.b("", key);
      StringFormat format = new StringFormat(StringFormat.GenericTypographic);
      format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
      size = xvu().MeasureString(measuredText, font, PointF.Empty, format);
      // When adding the current word overflows the width, the words collected before it are
      // emitted as one line with -size.Height as the line advance. Measuring then restarts from
      // that word.
      if (size.Width > bounds.Width)
      {
        content = string.Concat(new object[] { content, PdfNamedAction.b("", key), lineText, PdfNamedAction.b("", key), -size.Height, PdfNamedAction.b("", key) });
        lineText = string.Empty;
        measuredText = word;
      }
      lineText = lineText + word + PdfNamedAction.b("", key);
    }
    // The words still held in measuredText are emitted as the last line, with their final
    // character trimmed.
    content = content + PdfNamedAction.b("", key) + measuredText.Substring(0, measuredText.Length - 1) + PdfNamedAction.b("", key);

    GraphicsState state = xvu().Save();
    ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(content));
    Type3GlyphRenderer renderer = new Type3GlyphRenderer(parser.ParseContent(), resources, graphics, Page, false, resources);
    renderer.EndRender();
    renderer.xvb(RectangleF.Empty);
    xvu().Restore(state);
    renderer.Dispose();
  }

  private string[] ParseDefaultAppearance(string appearance)
  {
    int key = 11;
    // The text before the first occurrence of the marker is used. If the marker is missing,
    // IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
    string fontPart = appearance.Substring(0, appearance.IndexOf(PdfNamedAction.b("", key)));
    int nameStart = fontPart.LastIndexOf('/');
    if (nameStart == -1)
    {
      nameStart = 0;
    }
    // Keeps the text from the last '/' onward, so a portion such as "/Helv 12" splits into the
    // tokens "/Helv" and "12".
    fontPart = fontPart.Substring(nameStart, fontPart.Length - nameStart);
    return fontPart.Split(new char[] { ' ' });
  }
}
