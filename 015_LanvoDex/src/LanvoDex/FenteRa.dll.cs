/*
 * Walks a parsed page content stream operator by operator, updating text and graphics state held
 * in PdfPageBase fields and recording each shown piece of text in TextRunTable under a key built
 * from its integer baseline Y and its starting X. Each operator name is cleaned of delimiter
 * characters and looked up in a shared name-to-index table built on first use; the index picks a
 * handler, and names not in the table are skipped. Text-showing operators push the current matrix,
 * derive a font size from the matrix scale, measure the run and either store a new run or merge it
 * into the one already at that key. One operator recurses through ProcessFontResource into
 * DrawContents using the nested object's own resources, and two string helpers trim or normalize
 * text segments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Exporting;
using LanvoDex.General.Render.Font;

namespace LanvoDex
{
    public abstract partial class PdfPageBase
    {
        /// <summary>
        /// loadFonts is only forwarded to LoadFonts, and resources only to LoadFonts and
        /// ProcessFontResource; the other handlers work purely on operands and the instance's text
        /// and matrix fields.
        /// </summary>
        private void DrawContents(OperatorCollection operators, PdfPageResources resources, bool loadFonts = true)
        {
            // A null collection leaves every state field untouched.
            if (operators == null)
            {
                return;
            }
            foreach (ContentOperator contentOperator in operators)
            {
                string operatorName = contentOperator.OperatorName();
                string[] operands = contentOperator.Operands();
                // The cleaned name, not the raw one, is used for the lookup, for the comparisons
                // in the shared case 7/8 handler and as the argument to ParseText.
                char[] delimiterChars = delimiters;
                for (int index = 0; index < delimiterChars.Length; index++)
                {
                    char delimiter = delimiterChars[index];
                    if (operatorName.Contains(delimiter.ToString()))
                    {
                        operatorName = operatorName.Replace(delimiter.ToString(), "");
                    }
                }
                string trimmedName = operatorName.Trim();
                // The table is filled once and stored in SymbolTables.NameIndex46, so later calls
                // and recursive calls reuse it; Dictionary.Add throws on a repeated key, so all 28
                // keys must be distinct.
                if (SymbolTables.NameIndex46 == null)
                {
                    Dictionary<string, int> map = new Dictionary<string, int>(28);
                    map.Add(PdfNamedAction.b("", 9), 0);
                    map.Add(PdfNamedAction.b("", 9), 1);
                    map.Add(PdfNamedAction.b("", 9), 2);
                    map.Add(PdfNamedAction.b("", 9), 3);
                    map.Add(PdfNamedAction.b("", 9), 4);
                    map.Add(PdfNamedAction.b("", 9), 5);
                    map.Add(PdfNamedAction.b("", 9), 6);
                    map.Add(PdfNamedAction.b("", 9), 7);
                    map.Add(PdfNamedAction.b("", 9), 8);
                    map.Add(PdfNamedAction.b("", 9), 9);
                    map.Add(PdfNamedAction.b("", 9), 10);
                    map.Add(PdfNamedAction.b("", 9), 11);
                    map.Add(PdfNamedAction.b("", 9), 12);
                    map.Add(PdfNamedAction.b("", 9), 13);
                    map.Add(PdfNamedAction.b("", 9), 14);
                    map.Add(PdfNamedAction.b("", 9), 15);
                    map.Add(PdfNamedAction.b("", 9), 16);
                    map.Add(PdfNamedAction.b("", 9), 17);
                    map.Add(PdfNamedAction.b("", 9), 18);
                    map.Add(PdfNamedAction.b("", 9), 19);
                    map.Add(PdfNamedAction.b("", 9), 20);
                    map.Add(PdfNamedAction.b("", 9), 21);
                    map.Add(PdfNamedAction.b("", 9), 22);
                    map.Add(PdfNamedAction.b("", 9), 23);
                    map.Add(PdfNamedAction.b("", 9), 24);
                    map.Add(PdfNamedAction.b("", 9), 25);
                    map.Add(PdfNamedAction.b("", 9), 26);
                    map.Add(PdfNamedAction.b("", 9), 27);
                    SymbolTables.NameIndex46 = map;
                }
                int operatorIndex;
                // Operator names absent from the table produce no state change and no exception.
                if (!SymbolTables.NameIndex46.TryGetValue(trimmedName, out operatorIndex))
                {
                    continue;
                }
                switch (operatorIndex)
                {
                    case 0:
                        SaveGraphicsState();
                        break;
                    case 1:
                        RestoreGraphicsState();
                        break;
                    case 2:
                        ApplyTransformOperands(operands);
                        break;
                    case 3:
                        SetTextMatrixFromOperands(operands);
                        break;
                    case 4:
                        // float.Parse uses the current culture and throws FormatException on a
                        // non-numeric operand; nothing here catches it, so the whole walk stops.
                        if (operands.Length > 0)
                        {
                            charSpacing = float.Parse(operands[0]);
                        }
                        break;
                    case 5:
                        NextLine();
                        // Besides moving to the next line, a fixed string is appended to
                        // accumulatedText, which keeps a line break in the collected text.
                        accumulatedText += PdfNamedAction.b("", 9);
                        break;
                    case 6:
                        // new Matrix() is the identity, so this resets the text matrix rather than
                        // composing with it.
                        SetTextMatrix(new Matrix());
                        break;
                    case 7:
                    case 8:
                        // Both names share this handler and need at least two operands; the two
                        // independent comparisons of the cleaned name choose whether
                        // MoveToNextTextLine gets false or true.
                        if (operands.Length > 1)
                        {
                            if (operatorName.Trim() == PdfNamedAction.b("", 9))
                            {
                                MoveToNextTextLine(operands, false);
                            }
                            if (operatorName.Trim() == PdfNamedAction.b("", 9))
                            {
                                MoveToNextTextLine(operands, true);
                            }
                        }
                        break;
                    case 9:
                        // A font selection whose second operand parses to zero is ignored, so the
                        // previous font stays in effect.
                        if (operands.Length > 1 && float.Parse(operands[1]) != 0f)
                        {
                            LoadFonts(operands, loadFonts, resources);
                        }
                        break;
                    case 10:
                        // The value is kept as given and divided by 100 only when measuring, so an
                        // operand of 100 gives a width factor of 1.
                        if (operands.Length > 0)
                        {
                            horizontalScale = float.Parse(operands[0]);
                        }
                        break;
                    case 11:
                        SetWordSpacing(operands);
                        break;
                    case 22:
                        SetHorizontalScaling(operands);
                        break;
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    {
                        // The GDI+ state is saved so any drawing changes made while measuring are
                        // undone by the Restore at the end of this case.
                        GraphicsState savedState = null;
                        if (PageGraphics != null)
                        {
                            savedState = PageGraphics.Save();
                        }
                        // Without a matrix yet, the default is the identity shifted down by the
                        // canvas height; for a canvas 792 units tall the translation is (0, 792).
                        if (currentMatrix == null)
                        {
                            SizeF canvasSize = Canvas.Size;
                            currentMatrix = new Matrix(1f, 0f, 0f, 1f, 0f, canvasSize.Height);
                        }
                        // Pushing here and popping after the run is stored means ApplyMatrix below
                        // changes currentMatrix only while this run is processed.
                        matrixStack.Push(currentMatrix);
                        if (baseTransform != null)
                        {
                            ApplyMatrix(baseTransform.Elements[0], baseTransform.Elements[1], baseTransform.Elements[2], baseTransform.Elements[3], baseTransform.OffsetX, baseTransform.OffsetY);
                        }
                        // horizontalScale2 holds the run's starting X after the base transform,
                        // which later forms both csv and the table key.
                        horizontalScale2 = currentMatrix.OffsetX;
                        string text = string.Join("", operands);
                        float extraWidth = 0f;
                        float startOffset = 0f;
                        text = currentState.ParseText(operatorName, text, out extraWidth, out startOffset);
                        text = currentState.NormalizeDelimiters(text);
                        // The old baseline and old fontScale are kept in leading and
                        // previousLineHeight before the new values are taken from the matrix.
                        leading = originY;
                        originY = currentMatrix.OffsetY;
                        previousLineHeight = fontScale;
                        // The scale measure is |a*d| + |b*c| of the matrix; a uniform scale of 2
                        // gives 4 and fontScale 2, a 90 degree rotation gives 1. Zero is replaced
                        // by 1 so fontScale never collapses to zero.
                        double determinant = Math.Abs(currentMatrix.Elements[0] * currentMatrix.Elements[3]) + Math.Abs(currentMatrix.Elements[1] * currentMatrix.Elements[2]);
                        if (determinant == 0d)
                        {
                            determinant = 1d;
                        }
                        fontScale = (float)Math.Sqrt(determinant);
                        // With scaleFactor 12 and fontScale 2 the font size is 24; extraWidth and
                        // startOffset come back from ParseText in unscaled units and are
                        // multiplied by it.
                        float fontSize = Math.Abs(scaleFactor * fontScale);
                        extraWidth *= fontSize;
                        startOffset *= fontSize;
                        float width = 0f;
                        float charSpacingWidth = 0f;
                        // Character spacing applies once per gap between characters, so five
                        // characters with spacing 0.1 at size 24 add 0.4 * 24 = 9.6.
                        if (charSpacing2 != 0f)
                        {
                            charSpacingWidth = charSpacing2 * (text.Length - 1);
                            charSpacingWidth *= fontSize;
                        }
                        float wordSpacingWidth = 0f;
                        // Word spacing counts gaps by splitting on spaces, so "a b c" gives three
                        // words and two gaps.
                        if (wordSpacing != 0f && text.IndexOf(PdfNamedAction.b("", 9)) >= 0)
                        {
                            string[] words = text.Split(new char[] { ' ' });
                            wordSpacingWidth = wordSpacing * (words.Length - 1);
                            wordSpacingWidth *= fontSize;
                        }
                        width += charSpacingWidth + wordSpacingWidth + extraWidth;
                        // label is the decoded form of the text; it is replaced below by the
                        // ToUnicode decoding only for a Type0 font whose descriptor fails fgk,
                        // whose first descendant has the matching subtype and whose encoding has
                        // both maps.
                        string label = currentState.DecodeName(text, string.Empty, false);
                        if (currentState.FontViewer != null && currentState.FontViewer is Type0Font && currentState.FontViewer.Descriptor != null && !currentState.FontViewer.Descriptor.fgk())
                        {
                            Type0Font type0Font = currentState.FontViewer as Type0Font;
                            if (type0Font.DescendantFonts[0].Subtype == PdfNamedAction.b("", 9))
                            {
                                PDFFontEncoding encoding = type0Font.Encoding;
                                if (encoding != null)
                                {
                                    CMapParser cmap = encoding.CMap;
                                    PdfNameDecoder unicodeMap = encoding.ToUnicodeCMapEncoding;
                                    bool hasCMap = cmap != null;
                                    bool hasUnicodeMap = unicodeMap != null;
                                    if (hasUnicodeMap && hasCMap)
                                    {
                                        // The last five characters of the ToUnicode CMap name are
                                        // dropped before the check, and Substring throws if that
                                        // name is shorter than five characters.
                                        if (ActionNameRegistry.GetInstance().IsKnownAction(cmap.GetCMapName())
                                            || ActionNameRegistry.GetInstance().IsRestrictedAction(unicodeMap.encoding.GetCMapName().Substring(0, unicodeMap.encoding.GetCMapName().Length - 5)))
                                        {
                                            label = encoding.ToUnicodeCMapEncoding.DecodeName(text);
                                        }
                                    }
                                }
                            }
                        }
                        label = label.Replace(PdfNamedAction.b("", 9), "");
                        // Width comes from the font's own metrics when the font is symbolic or has
                        // a width table, and otherwise from a System.Drawing font measured over
                        // the decoded label.
                        if (currentState.IsSymbolic() || currentState.CharWidths != null)
                        {
                            width += (float)currentState.MeasureStringWidth(text, fontSize, horizontalScale / 100f);
                        }
                        else
                        {
                            WpfFont wpfFont = currentState.FindOrCreateFont(fontSize);
                            Font drawingFont = currentState.ToDrawingFont(wpfFont);
                            width += MeasureTextWidth(drawingFont, label);
                        }
                        // csv holds the run's right edge, its start X plus the measured width.
                        csv = horizontalScale2 + width;
                        // The baseline is truncated by cutting the string form of originY at the
                        // first '.', so 612.75 becomes 612 and -3.5 becomes -3.
                        int lineY = Convert.ToInt32(originY.ToString().Split(new char[] { '.' })[0]);
                        float runX = horizontalScale2 + startOffset;
                        // The key joins the integer baseline, the separator and the start X, so
                        // runs at the same start on one line share an entry.
                        string runKey = string.Concat(lineY, separator.ToString(), runX);
                        // A run already at this key is merged only when its label differs or the
                        // text is a single character below size 20; an identical multi-character
                        // label, or any label at size 20 or more, leaves the entry unchanged.
                        if (!TextRunTable.ContainsKey(runKey))
                        {
                            LabelInfo newRun = default(LabelInfo);
                            newRun.Text = text;
                            newRun.Label = label;
                            newRun.Weight = width;
                            TextRunTable.Add(runKey, newRun);
                        }
                        else
                        {
                            LabelInfo run = (LabelInfo)TextRunTable[runKey];
                            if (run.Label != label || (fontSize < 20f && label.Length == 1))
                            {
                                run.Label = string.Concat(run.Label, label);
                                run.Text = string.Concat(run.Text, text);
                                if (currentState.IsSymbolic() || currentState.CharWidths != null)
                                {
                                    // After a merge the width is measured again over the whole
                                    // concatenated run and replaces the stored value, so the
                                    // spacing and extra widths from above no longer appear in it.
                                    width = (float)currentState.MeasureStringWidth(run.Text, fontSize, horizontalScale / 100f);
                                }
                                else
                                {
                                    WpfFont runFont = currentState.FindOrCreateFont(fontSize);
                                    Font runDrawingFont = currentState.ToDrawingFont(runFont);
                                    width = MeasureTextWidth(runDrawingFont, run.Label);
                                    // Only the System.Drawing path of a merge scales the width by
                                    // 0.45, through a round trip via its string form; the
                                    // first-run path stores the width unscaled.
                                    double scaledWidth = width * 0.45;
                                    width = float.Parse(scaledWidth.ToString());
                                }
                                run.Weight = width;
                                TextRunTable[runKey] = run;
                            }
                        }
                        // Popping restores the matrix pushed above, so a text-showing operator
                        // leaves currentMatrix as it was before the operator.
                        currentMatrix = matrixStack.Pop();
                        if (savedState != null && PageGraphics != null)
                        {
                            PageGraphics.Restore(savedState);
                        }
                        break;
                    }
                    case 27:
                        // Handed to ProcessFontResource, which may re-enter DrawContents for the
                        // named resource.
                        ProcessFontResource(operands, resources);
                        break;
                }
            }
        }

        /// <summary>
        /// Each nesting level calls DrawContents again, so a resource that refers back to itself
        /// would recurse without end; EnsureSufficientExecutionStack throws when the stack is close
        /// to exhausted, and catching it returns quietly instead of overflowing.
        /// </summary>
        private void ProcessFontResource(string[] operands, PdfPageResources resources)
        {
            if (operands == null || operands.Length == 0)
            {
                return;
            }
            try
            {
                RuntimeHelpers.EnsureSufficientExecutionStack();
            }
            catch (InsufficientExecutionStackException)
            {
                return;
            }
            // The lookup key is the first operand with a fixed suffix appended, passed through
            // StripMarker before every lookup.
            string[] names = new string[]
            {
                operands[0] + PdfNamedAction.b("", 3)
            };
            // A name the page resources do not contain draws nothing.
            if (!resources.ContainsKey(StripMarker(names[0])))
            {
                return;
            }
            OperatorList contentOperators = (resources[StripMarker(names[0])] as ResourceNode).ParseContentOperators(resources, graphicsStates);
            PdfObjectDictionary dictionary = (resources[StripMarker(names[0])] as ResourceNode).Dictionary;
            PdfPageResources innerResources = new PdfPageResources();
            PdfObjectDictionary resourceDictionary = new PdfObjectDictionary();
            // The nested call gets only the resources found under this entry of the object's own
            // dictionary, following an indirect reference via GetOrCreateObject; without the entry
            // the nested content runs with an empty resource set, not the parent's.
            if (dictionary.ContainsName(PdfNamedAction.b("", 3)))
            {
                if (dictionary.izy(PdfNamedAction.b("", 3)) is IndirectObjectEntry)
                {
                    resourceDictionary = (dictionary.izy(PdfNamedAction.b("", 3)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                }
                else
                {
                    resourceDictionary = dictionary.izy(PdfNamedAction.b("", 3)) as PdfObjectDictionary;
                }
                // Two views of the same dictionary are merged in turn, the wrapped entries first
                // and the flattened ones second.
                innerResources = pathState.MergeResources(innerResources, pathState.WrapResourceEntries(resourceDictionary));
                innerResources = pathState.MergeResources(innerResources, pathState.FlattenResourceDictionary(resourceDictionary));
            }
            DrawContents(contentOperators, innerResources);
        }

        /// <summary>
        /// Null, empty or non-matching text comes back unchanged; otherwise only the span from the
        /// first to the last character for which IsArabicChar is true goes through
        /// PathHelper.NormalizeDelimiters, with the text on either side kept as is.
        /// </summary>
        private string NormalizeText(string text)
        {
            if (text == null || text == "" || !MatchesPattern(text))
            {
                return text;
            }
            int start = -1;
            for (int index = 0; index < text.Length; index++)
            {
                if (IsArabicChar(text[index]))
                {
                    start = index;
                    break;
                }
            }
            int end = start;
            // The backward scan stops before start, and end is one past the last match, so for
            // matches at indexes 2 and 5 of an eight-character string the span is indexes 2 to 5
            // and the suffix is indexes 6 and 7.
            for (int index = text.Length - 1; index > start; index--)
            {
                if (IsArabicChar(text[index]))
                {
                    end = index + 1;
                    break;
                }
            }
            string prefix = "";
            if (start > 0)
            {
                prefix = text.Substring(0, start);
            }
            string middle = text.Substring(start, end - start);
            string suffix = "";
            if (end < text.Length)
            {
                suffix = text.Substring(end);
            }
            return prefix + PathHelper.NormalizeDelimiters(middle) + suffix;
        }

        /// <summary>
        /// The marker string is removed when it ends the text or when the character after it equals
        /// one of the compared strings; other occurrences are left in place.
        /// </summary>
        private string StripDelimiters(string text)
        {
            int index = -1;
            do
            {
                index = text.IndexOf(PdfNamedAction.b("", 8), index + 1);
                if (text.Length <= index + 1)
                {
                    // Removing a trailing marker sets index to -1, which ends the loop, since
                    // nothing can follow it.
                    if (index >= 0)
                    {
                        text = text.Remove(index, 1);
                        index = -1;
                    }
                }
                else if (index >= 0)
                {
                    string next = text[index + 1].ToString();
                    if (next == PdfNamedAction.b("", 8) || next == PdfNamedAction.b("", 8) || next == PdfNamedAction.b("", 8))
                    {
                        // After this removal the next character shifts into index, and the search
                        // resumes one place later, so that character is not taken as the start of
                        // a new marker.
                        text = text.Remove(index, 1);
                    }
                }
            }
            while (index >= 0);
            return text;
        }
    }
}
