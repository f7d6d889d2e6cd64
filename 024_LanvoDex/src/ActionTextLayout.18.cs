/*
 * Turns action dictionaries into drawable results and pens. ResolveNodes splits a reference list
 * from the dictionary's hoh table and looks each name up in NodesByAlias. It can scale selected
 * children to bounds from ComputeActionBounds, then gathers what BuildPath, BuildOutline,
 * ParsePath, BuildPathGroup and BuildBorderPath return into an ActionInfo. ApplyStyles feeds every
 * style pair through ApplyStyle into one shared LineStyle and builds a DestinationInfo pen from
 * it. ConvertLength turns a length string with an optional two- or one-character suffix into a
 * float, caches most results in annotationTable and scales values with the trailing ending by
 * width, height or diagonal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

internal partial class ActionTextLayout
{
    /// <summary>
    /// Returns null when the reference key is missing, when no listed name is found in
    /// NodesByAlias, or when the collected ActionInfo reports hwv() of zero.
    /// </summary>
    internal ActionInfo ResolveNodes(SizeF size, ActionDictionary dictionary)
    {
        ActionInfo result = null;
        // The five child names that get ScaleEntries applied when their node carries the flag
        // entry; they are compared against child.hom.
        ArrayList arrayList = new ArrayList(new string[5]
		{
			PdfNamedAction.b("", 1),
			PdfNamedAction.b("", 1),
			PdfNamedAction.b("", 1),
			PdfNamedAction.b("", 1),
			PdfNamedAction.b("", 1)
		});
        if (dictionary.hoh.ContainsKey(PdfNamedAction.b("", 1)))
        {
            // RemoveEmptyEntries means repeated or trailing separators produce no empty names;
            // each piece goes through CleanName before the lookup.
            string[] array = dictionary.hoh[PdfNamedAction.b("", 1)].ToString().Split(new string[1] { PdfNamedAction.b("", 1) }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i];
                string name = CleanName(text);
                if (!NodesByAlias.ContainsKey(name))
                {
                    continue;
                }
                ActionDictionary node = (ActionDictionary)NodesByAlias[name];
                bool flag = false;
                // The flag is set only when the node's hoh holds this key with exactly this string
                // value; otherwise the bounds stay default(RectangleF) and no child is scaled.
                if (node.hoh.ContainsKey(PdfNamedAction.b("", 1)) && node.hoh[PdfNamedAction.b("", 1)].ToString() == PdfNamedAction.b("", 1))
                {
                    flag = true;
                }
                RectangleF rectangleF = ((!flag) ? default(RectangleF) : ComputeActionBounds(dictionary, size));
                // A fresh ActionInfo is made for each matched node, so when several names match,
                // only the last matched node's children reach the returned value.
                result = new ActionInfo();
                foreach (DictionaryEntry item in node.hol)
                {
                    ActionDictionary child = (ActionDictionary)item.Value;
                    // child is passed by ref, so ScaleEntries may replace it, and hom is read
                    // afterwards from whatever it leaves.
                    if (flag && arrayList.Contains(child.hom))
                    {
                        ScaleEntries(ref child, rectangleF);
                    }
                    string childName = child.hom;
                    // Children without a hom name are skipped.
                    if (childName == null)
                    {
                        continue;
                    }
                    if (childName == PdfNamedAction.b("", 1))
                    {
                        result.hww(BuildPath(child, true, size));
                    }
                    else if (childName == PdfNamedAction.b("", 1))
                    {
                        result.hww(BuildOutline(child, size));
                    }
                    else if (childName == PdfNamedAction.b("", 1))
                    {
                        // This branch and the next replace result instead of appending to it, so
                        // entries added by earlier children of the same node are dropped here.
                        result = ParsePath(child, size, true);
                    }
                    else if (childName == PdfNamedAction.b("", 1))
                    {
                        result = BuildPathGroup(child, size, true);
                    }
                    else if (childName == PdfNamedAction.b("", 1))
                    {
                        result.hww(BuildBorderPath(child, size, true));
                    }
                }
            }
        }
        if (result == null || result.hwv() == 0)
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Style pairs go into one LineStyle in two passes: first the name:value pieces of the split
    /// style string, then every raw hoh entry. A hoh key that ApplyStyle also handles is therefore
    /// applied after the string form. Any exception ends the method and leaves whatever was set on
    /// info up to that point.
    /// </summary>
    internal void ApplyStyles(ActionInfo info, ActionDictionary dictionary, SizeF size, RenderContext3 context)
    {
        try
        {
            LineStyle lineStyle = new LineStyle();
            if (dictionary.hoh.ContainsKey(PdfNamedAction.b("", 11)))
            {
                string text = dictionary.hoh[PdfNamedAction.b("", 11)].ToString();
                string[] array = text.Split(new string[4]
				{
					PdfNamedAction.b("", 11),
					PdfNamedAction.b("", 11),
					PdfNamedAction.b("", 11),
					PdfNamedAction.b("", 11)
				}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < array.Length; i++)
                {
                    // Each piece needs a colon; a piece without one makes index [1] throw, which
                    // ends the whole method in the catch below. Only the text between the first
                    // and second colon is used as the value.
                    string name = array[i].Split(new char[1] { ':' })[0].Trim();
                    ApplyStyle(name, array[i].Split(new char[1] { ':' })[1].Trim(), info, dictionary, size, lineStyle, context);
                }
            }
            IDictionaryEnumerator enumerator = dictionary.hoh.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
                    ApplyStyle(dictionaryEntry.Key.ToString().Trim(), dictionaryEntry.Value.ToString().Trim(), info, dictionary, size, lineStyle, context);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // An xjr of zero clears the entry through hxf(null). Any other value scales the
            // painted element's yde component by xjr, so 200 with 0.5 gives 100.
            if (lineStyle.xjr == 0f)
            {
                info.hxf((AnnotationInfo)null);
            }
            else if (info.hxg() != null && info.hxg() is PaintedElement)
            {
                PaintedElement paintedElement = (PaintedElement)info.hxg();
                paintedElement.xxa(new ArgbColor((int)(paintedElement.xxa().yde() * lineStyle.xjr), paintedElement.xxa().ydf(), paintedElement.xxa().ydg(), paintedElement.xxa().ydh()));
            }
            // A pen is built only when xjk is set. Its width is xjp times the absolute value of
            // xjs, so 2 and -1.5 give 3.
            if (lineStyle.xjk)
            {
                ArgbColor color = lineStyle.xjj;
                // A zero xjq keeps the xjj colour as it is rather than scaling it to zero.
                if (lineStyle.xjq != 0f)
                {
                    color = new ArgbColor((int)(lineStyle.xjj.yde() * lineStyle.xjq), lineStyle.xjj.ydf(), lineStyle.xjj.ydg(), lineStyle.xjj.ydh());
                }
                DestinationInfo pen = new DestinationInfo(color, lineStyle.xjp * Math.Abs(lineStyle.xjs));
                // The array is applied only with more than one element; -1 marks xjo, xjl and xjm
                // as unset.
                if (lineStyle.xjn.Length > 1)
                {
                    pen.wgi(lineStyle.xjn);
                }
                if (lineStyle.xjo != -1f)
                {
                    pen.wgi(lineStyle.xjo);
                }
                if (lineStyle.xjl != -1)
                {
                    // 2 maps to a round dash cap, 3 to a triangle one and anything else to flat.
                    // The same integer is then cast straight to LineCap for both wgf and wgi, so 2
                    // also gives LineCap.Round.
                    switch (lineStyle.xjl)
                    {
                    case 2:
                        pen.wgf(DashCap.Round);
                        break;
                    case 3:
                        pen.wgf(DashCap.Triangle);
                        break;
                    default:
                        pen.wgf(DashCap.Flat);
                        break;
                    }
                    pen.wgf((LineCap)lineStyle.xjl);
                    pen.wgi((LineCap)lineStyle.xjl);
                }
                if (lineStyle.xjm != -1)
                {
                    // Values outside 0 to 2 leave the pen's join as it is.
                    switch (lineStyle.xjm)
                    {
                    case 0:
                        pen.wgf(LineJoin.Miter);
                        break;
                    case 1:
                        pen.wgf(LineJoin.Round);
                        break;
                    case 2:
                        pen.wgf(LineJoin.Bevel);
                        break;
                    }
                }
                info.hxf(pen);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Splits on two separators and returns an empty array when the only piece equals the marker
    /// string. Otherwise each piece goes through ParseLength with an empty kind and no dictionary,
    /// and a piece that fails to parse becomes 0 because ConvertLength catches its own errors.
    /// </summary>
    internal float[] ParseLengths(string text, ActionInfo info, SizeF size)
    {
        string[] array = text.Split(new string[2]
		{
			PdfNamedAction.b("", 18),
			PdfNamedAction.b("", 18)
		}, StringSplitOptions.RemoveEmptyEntries);
        if (array.Length == 1 && array[0] == PdfNamedAction.b("", 18))
        {
            return new float[0];
        }
        float[] array2 = new float[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            array2[i] = (float)Convert.ToDecimal(ParseLength(array[i], "", null));
        }
        return array2;
    }

    /// <summary>
    /// Passing SizeF.Empty makes any size scaling in ConvertLength fall back to defaultWidth and
    /// defaultHeight.
    /// </summary>
    internal float ParseLength(string value, string kind, ActionDictionary dictionary)
    {
        return ConvertLength(value, kind, dictionary, SizeF.Empty);
    }

    /// <summary>
    /// The full input string is looked up in annotationTable first, so a value seen before returns
    /// the stored number directly. That skips the suffix handling and size scaling below, whatever
    /// kind, dictionary or size are passed.
    /// </summary>
    internal float ConvertLength(string value, string kind, ActionDictionary dictionary, SizeF size)
    {
        float result = 0f;
        // The Convert.ToDecimal calls below parse with this culture's number format.
        CultureInfo provider = new CultureInfo(PdfNamedAction.b("", 18));
        try
        {
            if (annotationTable.ContainsKey(value))
            {
                return (float)annotationTable[value];
            }
            string key = "";
            string s = value;
            float parsed;
            // A suffix is split off when the input has at least three characters and its last two,
            // with dots trimmed, do not parse as a float. "12.5" keeps its digits because ".5"
            // trims to "5", which parses.
            if (value.Length >= 3 && !float.TryParse(value.Substring(value.Length - 2, 2).Trim('.'), out parsed))
            {
                key = value.Substring(value.Length - 2, 2);
                s = value.Substring(0, value.Length - 2);
            }
            // A match on the one-character ending overrides any two-character suffix found above.
            if (value.EndsWith(PdfNamedAction.b("", 18)))
            {
                key = value.Substring(value.Length - 1, 1);
                s = value.Substring(0, value.Length - 1);
            }
            // The suffix-to-index table is built once and kept in OperatorTable.aprm. The empty
            // key maps to 0, so a plain "12" with no suffix takes case 0 and gives 9. Unknown
            // suffixes get -1 and fall to default, which parses the whole value.
            if (OperatorTable.aprm == null)
            {
                Dictionary<string, int> dictionary2 = new Dictionary<string, int>(10)
				{
					{ "", 0 },
					{
						PdfNamedAction.b("", 18),
						1
					},
					{
						PdfNamedAction.b("", 18),
						2
					},
					{
						PdfNamedAction.b("", 18),
						3
					},
					{
						PdfNamedAction.b("", 18),
						4
					},
					{
						PdfNamedAction.b("", 18),
						5
					},
					{
						PdfNamedAction.b("", 18),
						6
					},
					{
						PdfNamedAction.b("", 18),
						7
					},
					{
						PdfNamedAction.b("", 18),
						8
					},
					{
						PdfNamedAction.b("", 18),
						9
					}
				};
                OperatorTable.aprm = dictionary2;
            }
            int unitIndex;
            if (!OperatorTable.aprm.TryGetValue(key, out unitIndex))
            {
                unitIndex = -1;
            }
            float num;
            switch (unitIndex)
            {
                case 0:
                    num = (float)Convert.ToDecimal(s, provider) * 0.75f;
                    annotationTable.Add(value, num);
                    break;
                case 1:
                    num = (float)Convert.ToDecimal(s, provider);
                    annotationTable.Add(value, num);
                    break;
                case 2:
                    {
                        float factor = 1f;
                        // The factor comes from the dictionary's own entry through ParseLength,
                        // unless kind is that same entry name, which keeps the lookup from calling
                        // itself again. Without a dictionary the factor is 1.
                        if (kind != PdfNamedAction.b("", 18) && dictionary != null && dictionary.hoh.Contains(PdfNamedAction.b("", 18)))
                        {
                            factor = ParseLength(dictionary.hoh[PdfNamedAction.b("", 18)].ToString(), PdfNamedAction.b("", 18), dictionary);
                        }
                        num = (float)Convert.ToDecimal(s, provider) * factor;
                        annotationTable.Add(value, num);
                        break;
                    }
                case 3:
                    // Divides rather than multiplies, so 43.0554 gives 10.
                    num = (float)Convert.ToDecimal(s, provider) / 4.30554f;
                    annotationTable.Add(value, num);
                    break;
                case 4:
                    // This is the only branch that does not store its result in annotationTable,
                    // so such values are parsed again on each call.
                    num = (float)Convert.ToDecimal(s, provider);
                    break;
                case 5:
                    num = (float)Convert.ToDecimal(s, provider) * 0.75f;
                    annotationTable.Add(value, num);
                    break;
                case 6:
                    num = (float)Convert.ToDecimal(s, provider) * 72f;
                    annotationTable.Add(value, num);
                    break;
                case 7:
                    num = (float)Convert.ToDecimal(s, provider) * 28.346f;
                    annotationTable.Add(value, num);
                    break;
                case 8:
                    num = (float)Convert.ToDecimal(s, provider) * 2.8346f;
                    annotationTable.Add(value, num);
                    break;
                case 9:
                    num = (float)Convert.ToDecimal(s, provider) * 12f;
                    annotationTable.Add(value, num);
                    break;
                default:
                    num = (float)Convert.ToDecimal(value, provider);
                    annotationTable.Add(value, num);
                    break;
            }
            // An empty size falls back to defaultWidth and defaultHeight.
            SizeF sizeF = (size.IsEmpty ? new SizeF(defaultWidth, defaultHeight) : size);
            if (value.EndsWith(PdfNamedAction.b("", 18)))
            {
                // Scaling runs only for values with the trailing one-character ending. A kind
                // found in several of these lists gets each factor in turn.
                if (clipItems.Contains(kind))
                {
                    num *= sizeF.Width / 100f;
                }
                if (heightPercentNames.Contains(kind))
                {
                    num *= sizeF.Height / 100f;
                }
                if (diagonalPercentNames.Contains(kind))
                {
                    // Uses sqrt(w² + h²) / sqrt(2). For 300 by 400 that is 500 / 1.414, about
                    // 353.6, so a parsed 10 becomes about 35.4.
                    num *= (float)(Math.Sqrt(sizeF.Width * sizeF.Width + sizeF.Height * sizeF.Height) / Math.Sqrt(2.0)) / 100f;
                }
            }
            result = num;
        }
        catch (Exception)
        {
            // A value that fails to parse yields 0 and is not stored in annotationTable.
            result = 0f;
        }
        return result;
    }
}
