/*
 * Reads an HTML element's inline style declarations and applies them to the formatting context
 * that the importer is building. ApplyStyleAttributes joins the text from ElementStates.fup with
 * the node's attribute value and enters a new context through EnterContext. It then walks each
 * semicolon-separated declaration, and a static table turns the lowercased property name into a
 * case index. Each case writes into the CellStyleBuilder, its BorderSet, the current shape, the
 * style sheet or importer flags. The return value tells the caller whether a context was entered,
 * and a ref flag reports a page-break request.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
   /// <summary>
   /// Returns false without touching any state when the combined style text is empty, so a caller
   /// must only leave a context when this returns true. Otherwise it returns true even if no
   /// declaration matched a known property. pageBreakRequested is only ever set to true here, never
   /// cleared.
   /// </summary>
   private bool ApplyStyleAttributes(XmlNode node, ref bool pageBreakRequested)
   {
     int top = 14;
     // The ElementStates text comes first and the attribute text is appended after it. A later
     // declaration that reaches the same setter overwrites the earlier one, so attribute
     // declarations win over the prefixed ones.
     string style = string.Concat(ElementStates.fup(node), this.GetAttributeValue(node, BookmarkStart.b("", top)));
     string elementName = node.Name != null ? node.Name.ToLower() : string.Empty;
     if (style.Length == 0)
     {
       // Returning here means EnterContext is never called for an element with no style text.
       return false;
     }
     // The context returned by EnterContext receives every write below. It gets a fresh BorderSet
     // on each call, so border values never carry over from an earlier element through this field.
     CellStyleBuilder format = EnterContext();
     format.sma = new BorderSet(null);
     format.sny();
     format.smw();
     // Empty segments such as those from a trailing or doubled semicolon are dropped before the
     // loop.
     string[] declarations = style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
     char[] separators = new char[] { ' ' };
     // The pattern is compiled once per call and is used below to strip matching text out of every
     // value.
     Regex regex = new Regex(BookmarkStart.b("", top), RegexOptions.IgnoreCase);
     for (int i = 0; i < declarations.Length; i++)
     {
       // Only pair[0] is used as the property name. The value is taken from the original
       // declaration instead, so colons after the first one stay in the value.
       string[] pair = declarations[i].Split(':');
       string property = pair[0].ToLower().Trim();
       if (string.IsNullOrEmpty(property))
       {
         continue;
       }
       // Removes the property text, then lowercases and trims spaces and colons. For example,
       // "Color : Red " gives the property "color" and the value "red".
       string value = declarations[i].Remove(0, pair[0].Length).ToLower().Trim(' ', ':');
       value = regex.Replace(value, string.Empty).Trim(separators);
       if (value == BookmarkStart.b("", top))
       {
         continue;
       }
       // The table is built lazily, on the first declaration that reaches this point, and is then
       // kept in a static field for all later calls. Its 65 entries map names to the case indexes
       // 0 through 64.
       if (LookupTables.ahxg == null)
       {
         LookupTables.ahxg = new Dictionary<string, int>(65)
         {
           { BookmarkStart.b("", top), 0 },
           { BookmarkStart.b("", top), 1 },
           { BookmarkStart.b("", top), 2 },
           { BookmarkStart.b("", top), 3 },
           { BookmarkStart.b("", top), 4 },
           { BookmarkStart.b("", top), 5 },
           { BookmarkStart.b("", top), 6 },
           { BookmarkStart.b("", top), 7 },
           { BookmarkStart.b("", top), 8 },
           { BookmarkStart.b("", top), 9 },
           { BookmarkStart.b("", top), 10 },
           { BookmarkStart.b("", top), 11 },
           { BookmarkStart.b("", top), 12 },
           { BookmarkStart.b("", top), 13 },
           { BookmarkStart.b("", top), 14 },
           { BookmarkStart.b("", top), 15 },
           { BookmarkStart.b("", top), 16 },
           { BookmarkStart.b("", top), 17 },
           { BookmarkStart.b("", top), 18 },
           { BookmarkStart.b("", top), 19 },
           { BookmarkStart.b("", top), 20 },
           { BookmarkStart.b("", top), 21 },
           { BookmarkStart.b("", top), 22 },
           { BookmarkStart.b("", top), 23 },
           { BookmarkStart.b("", top), 24 },
           { BookmarkStart.b("", top), 25 },
           { BookmarkStart.b("", top), 26 },
           { BookmarkStart.b("", top), 27 },
           { BookmarkStart.b("", top), 28 },
           { BookmarkStart.b("", top), 29 },
           { BookmarkStart.b("", top), 30 },
           { BookmarkStart.b("", top), 31 },
           { BookmarkStart.b("", top), 32 },
           { BookmarkStart.b("", top), 33 },
           { BookmarkStart.b("", top), 34 },
           { BookmarkStart.b("", top), 35 },
           { BookmarkStart.b("", top), 36 },
           { BookmarkStart.b("", top), 37 },
           { BookmarkStart.b("", top), 38 },
           { BookmarkStart.b("", top), 39 },
           { BookmarkStart.b("", top), 40 },
           { BookmarkStart.b("", top), 41 },
           { BookmarkStart.b("", top), 42 },
           { BookmarkStart.b("", top), 43 },
           { BookmarkStart.b("", top), 44 },
           { BookmarkStart.b("", top), 45 },
           { BookmarkStart.b("", top), 46 },
           { BookmarkStart.b("", top), 47 },
           { BookmarkStart.b("", top), 48 },
           { BookmarkStart.b("", top), 49 },
           { BookmarkStart.b("", top), 50 },
           { BookmarkStart.b("", top), 51 },
           { BookmarkStart.b("", top), 52 },
           { BookmarkStart.b("", top), 53 },
           { BookmarkStart.b("", top), 54 },
           { BookmarkStart.b("", top), 55 },
           { BookmarkStart.b("", top), 56 },
           { BookmarkStart.b("", top), 57 },
           { BookmarkStart.b("", top), 58 },
           { BookmarkStart.b("", top), 59 },
           { BookmarkStart.b("", top), 60 },
           { BookmarkStart.b("", top), 61 },
           { BookmarkStart.b("", top), 62 },
           { BookmarkStart.b("", top), 63 },
           { BookmarkStart.b("", top), 64 }
         };
       }
       int index;
       // A property missing from the table is skipped silently. This is also the rule for any name
       // the table does not list.
       if (!LookupTables.ahxg.TryGetValue(property, out index))
       {
         continue;
       }
       string[] parts;
       string name;
       switch (index)
       {
         case 0:
           // Only the text before the first comma is kept, with one substring removed, before it
           // is passed on.
           format.smw(value.Split(',')[0].Replace(BookmarkStart.b("", top), string.Empty));
           break;
         case 1:
           break;
         case 2:
           format.smn(value);
           break;
         case 3:
           format.smm(value);
           break;
         case 4:
           format.smr(value);
           break;
         case 5:
           format.smj(value);
           break;
         case 6:
           format.smz(value);
           break;
         case 7:
           // The third test runs after the first, so if both match, smc(false) is the one that
           // takes effect.
           if (value == BookmarkStart.b("", top) || value == BookmarkStart.b("", top))
           {
             format.smc(true);
           }
           if (value == BookmarkStart.b("", top))
           {
             format.smm(true);
           }
           if (value == BookmarkStart.b("", top))
           {
             format.smc(false);
           }
           break;
         case 8:
           if (value == BookmarkStart.b("", top))
           {
             // One value copies the setting from the resolved enclosing state. Two other values
             // turn it off, and any other value turns it on.
             format.smp(ResolveState().sne());
           }
           else if (value == BookmarkStart.b("", top) || value == BookmarkStart.b("", top))
           {
             format.smp(false);
           }
           else
           {
             format.smp(true);
           }
           break;
         case 9:
           // The size from ParseRoundedSize is doubled when snj() is nonzero. For example, a
           // parsed 6 is stored as 12. The special value stores 10 in both branches, without
           // doubling.
           if ((int) format.snj() == 0)
           {
             if (value == BookmarkStart.b("", top))
             {
               format.sme(10f);
             }
             else
             {
               format.sme(this.ParseRoundedSize(value, format.smz()));
             }
           }
           else
           {
             if (value == BookmarkStart.b("", top))
             {
               format.sme(10f);
             }
             else
             {
               format.sme(this.ParseRoundedSize(value, format.smz()) * 2f);
             }
           }
           break;
         case 10:
           // The cast to short drops the fraction, so a converted length of 12.7 is stored as 12.
           // Convert.ToSingle parses with the current culture and throws on text it cannot read,
           // and nothing in this method catches that.
           format.smm((short) Convert.ToSingle(ConvertLength(value)));
           break;
         case 11:
           // When a shape is current and the value has the tested suffix, the suffix is removed
           // and the truncated number goes to the shape's HorizontalRule. Otherwise the converted
           // length goes to the format.
           if (CurrentShape != null && value.EndsWith(BookmarkStart.b("", top)))
           {
             CurrentShape.HorizontalRule.pkw((double) (short) Convert.ToSingle(value.Replace(BookmarkStart.b("", top), string.Empty)));
           }
           else
           {
             format.smc((short) Convert.ToSingle(ConvertLength(value)));
           }
           break;
         case 12:
           format.smw((short) Convert.ToSingle(ConvertLength(value)));
           break;
         case 13:
           if (CurrentShape != null)
           {
             // A shape's height keeps the full float. Only the format path truncates to short.
             CurrentShape.Height = Convert.ToSingle(ConvertLength(value));
           }
           else
           {
             format.smz((short) Convert.ToSingle(ConvertLength(value)));
           }
           break;
         case 14:
           // An empty value or one that matches none of the three strings leaves the grid pitch
           // unchanged.
           if (!string.IsNullOrEmpty(value))
           {
             if (value == BookmarkStart.b("", top))
             {
               format.sme(GridPitchType.LinesOnly);
             }
             else if (value == BookmarkStart.b("", top))
             {
               format.sme(GridPitchType.CharsAndLine);
             }
             else if (value == BookmarkStart.b("", top))
             {
               format.sme(GridPitchType.SnapToChars);
             }
           }
           break;
         case 15:
           // Unlike the Convert.ToSingle cases, this parse uses the invariant culture.
           format.smm(float.Parse(ConvertLength(value), CultureInfo.InvariantCulture));
           break;
         case 16:
           if (value == BookmarkStart.b("", top) || value == BookmarkStart.b("", top))
           {
             // These flags are only set to true here and are never cleared by this method.
             IsHeaderRow = true;
           }
           break;
         case 17:
           // Sets the flag whenever the property is present, whatever its value.
           IsNoWrap = true;
           break;
         case 18:
           if (value == BookmarkStart.b("", top))
           {
             format.smn(true);
           }
           else
           {
             bool isAbsolute = true;
             // ConvertLengthValue reports through isAbsolute whether the length was absolute. A
             // relative result is read back through snr() and multiplied by 12, and the
             // line-spacing rule becomes Multiple. For example, if snr() gives 1.5, then 18 is
             // stored.
             format.smn(float.Parse(this.ConvertLengthValue(value, true, ref isAbsolute), CultureInfo.InvariantCulture));
             if (!isAbsolute)
             {
               format.smn(format.snr() * 12f);
               format.sme(LineSpacingRule.Multiple);
             }
           }
           break;
         case 19:
           format.sme(this.ParseAlignment(value, format.snw()));
           break;
         case 20:
           format.sme(ParseSubSuperScript(value));
           break;
         case 21:
           if (value == BookmarkStart.b("", top))
           {
             format.smw(true);
           }
           if (value == BookmarkStart.b("", top))
           {
             format.smm(true);
           }
           break;
         case 22:
           format.smz(ColorParser.aciz(value));
           break;
         case 23:
           name = node.Name.ToLower();
           // The image, background-image and colour cases are skipped for three element names.
           // Those elements keep whatever the format already had.
           if (name != BookmarkStart.b("", top) && name != BookmarkStart.b("", top) && name != BookmarkStart.b("", top))
           {
             this.LoadImage(format, value);
           }
           break;
         case 24:
           name = node.Name.ToLower();
           if (name != BookmarkStart.b("", top) && name != BookmarkStart.b("", top) && name != BookmarkStart.b("", top))
           {
             string imagePath = ExtractBetweenMarkers(value);
             if (!string.IsNullOrEmpty(imagePath))
             {
               // Image.FromFile runs on the extracted path, and an exception from it propagates
               // out of this method.
               format.sme(Image.FromFile(imagePath));
             }
           }
           break;
         case 25:
           name = node.Name.ToLower();
           if (name != BookmarkStart.b("", top) && name != BookmarkStart.b("", top) && name != BookmarkStart.b("", top))
           {
             format.sme(ColorParser.aciz(value));
           }
           break;
         case 26:
           format.sny(Convert.ToSingle(ConvertLength(value)));
           // After the value is stored, smf is set to smo() plus snx() for three element names, so
           // it reflects the value just written.
           if (elementName == BookmarkStart.b("", top) || elementName == BookmarkStart.b("", top) || elementName == BookmarkStart.b("", top))
           {
             format.smf(format.smo() + format.snx());
           }
           break;
         case 27:
           // Adds to the current smh() value rather than replacing it, so repeated declarations
           // accumulate.
           format.smz(format.smh() + Convert.ToSingle(ConvertLength(value)));
           break;
         case 28:
           format.smb(Convert.ToSingle(ConvertLength(value)));
           break;
         case 29:
           // The special value stores -1 instead of a converted length.
           if (value.ToLower() != BookmarkStart.b("", top))
           {
             format.smj(Convert.ToSingle(ConvertLength(value)));
           }
           else
           {
             format.smj(-1f);
           }
           break;
         case 30:
           if (value.ToLower() != BookmarkStart.b("", top))
           {
             format.smh(Convert.ToSingle(ConvertLength(value)));
           }
           else
           {
             format.smh(-1f);
           }
           break;
         case 31:
           // The split keeps empty entries, so the part count depends on exact spacing. One part
           // goes to all four setters. With two parts, the first goes to smh and smj and the
           // second to smb and sny. With three, they go to smj, then smb and sny, then smh. Counts
           // above four change nothing.
           parts = value.Split(separators);
           switch (parts.Length)
           {
             case 1:
               format.smj(Convert.ToSingle(ConvertLength(parts[0])));
               format.smb(Convert.ToSingle(ConvertLength(parts[0])));
               format.smh(Convert.ToSingle(ConvertLength(parts[0])));
               format.sny(Convert.ToSingle(ConvertLength(parts[0])));
               break;
             case 2:
               float vertical = Convert.ToSingle(ConvertLength(parts[0]));
               format.smh(vertical);
               format.smj(vertical);
               float horizontal = Convert.ToSingle(ConvertLength(parts[1]));
               format.smb(horizontal);
               format.sny(horizontal);
               break;
             case 3:
               format.smj(Convert.ToSingle(ConvertLength(parts[0])));
               float sides = Convert.ToSingle(ConvertLength(parts[1]));
               format.smb(sides);
               format.sny(sides);
               format.smh(Convert.ToSingle(ConvertLength(parts[2])));
               break;
             case 4:
               format.smj(Convert.ToSingle(ConvertLength(parts[0])));
               format.smb(Convert.ToSingle(ConvertLength(parts[1])));
               format.smh(Convert.ToSingle(ConvertLength(parts[2])));
               format.sny(Convert.ToSingle(ConvertLength(parts[3])));
               break;
           }
           // The same derived smf update as the single-value case runs after the shorthand,
           // whatever the part count.
           if (elementName == BookmarkStart.b("", top) || elementName == BookmarkStart.b("", top) || elementName == BookmarkStart.b("", top))
           {
             format.smf(format.smo() + format.snx());
           }
           break;
         case 32:
           // ParseBorder writes colour, width and style for one side through ref fields of the
           // BorderSet.
           this.ParseBorder(value, ref format.sma.BottomColor, ref format.sma.BottomWidth, ref format.sma.BottomStyle);
           break;
         case 33:
           this.ParseBorder(value, ref format.sma.TopColor, ref format.sma.TopWidth, ref format.sma.TopStyle);
           break;
         case 34:
           this.ParseBorder(value, ref format.sma.LeftColor, ref format.sma.LeftWidth, ref format.sma.LeftStyle);
           break;
         case 35:
           this.ParseBorder(value, ref format.sma.RightColor, ref format.sma.RightWidth, ref format.sma.RightStyle);
           break;
         case 36:
           // Sets only the default colour. The per-side colours are set separately by the next
           // four cases.
           format.sma.DefaultColor = ColorParser.aciz(value);
           break;
         case 37:
           format.sma.LeftColor = ColorParser.aciz(value);
           break;
         case 38:
           format.sma.RightColor = ColorParser.aciz(value);
           break;
         case 39:
           format.sma.TopColor = ColorParser.aciz(value);
           break;
         case 40:
           format.sma.BottomColor = ColorParser.aciz(value);
           break;
         case 41:
           // Empty entries are removed. A single width sets only DefaultWidth. Two widths set top
           // and bottom from the first and left and right from the second. Three set top, then
           // left and right, then bottom. Four set top, right, bottom and left in that order.
           parts = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
           switch (parts.Length)
           {
             case 1:
               format.sma.DefaultWidth = ParseBorderWidth(parts[0]);
               break;
             case 2:
               float verticalWidth = ParseBorderWidth(parts[0]);
               format.sma.BottomWidth = verticalWidth;
               format.sma.TopWidth = verticalWidth;
               float horizontalWidth = ParseBorderWidth(parts[1]);
               format.sma.RightWidth = horizontalWidth;
               format.sma.LeftWidth = horizontalWidth;
               break;
             case 3:
               format.sma.TopWidth = ParseBorderWidth(parts[0]);
               float sideWidth = ParseBorderWidth(parts[1]);
               format.sma.RightWidth = sideWidth;
               format.sma.LeftWidth = sideWidth;
               format.sma.BottomWidth = ParseBorderWidth(parts[2]);
               break;
             case 4:
               format.sma.TopWidth = ParseBorderWidth(parts[0]);
               format.sma.RightWidth = ParseBorderWidth(parts[1]);
               format.sma.BottomWidth = ParseBorderWidth(parts[2]);
               format.sma.LeftWidth = ParseBorderWidth(parts[3]);
               break;
           }
           break;
         case 42:
           format.sma.LeftWidth = ParseBorderWidth(value);
           break;
         case 43:
           format.sma.RightWidth = ParseBorderWidth(value);
           break;
         case 44:
           format.sma.TopWidth = ParseBorderWidth(value);
           break;
         case 45:
           format.sma.BottomWidth = ParseBorderWidth(value);
           break;
         case 46:
           // Styles follow the same 1-to-4 value mapping as the widths above, with a single value
           // going to DefaultStyle.
           parts = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
           switch (parts.Length)
           {
             case 1:
               format.sma.DefaultStyle = ParseBorderStyle(parts[0]);
               break;
             case 2:
               BorderStyle verticalStyle = ParseBorderStyle(parts[0]);
               format.sma.BottomStyle = verticalStyle;
               format.sma.TopStyle = verticalStyle;
               BorderStyle horizontalStyle = ParseBorderStyle(parts[1]);
               format.sma.RightStyle = horizontalStyle;
               format.sma.LeftStyle = horizontalStyle;
               break;
             case 3:
               format.sma.TopStyle = ParseBorderStyle(parts[0]);
               BorderStyle sideStyle = ParseBorderStyle(parts[1]);
               format.sma.RightStyle = sideStyle;
               format.sma.LeftStyle = sideStyle;
               format.sma.BottomStyle = ParseBorderStyle(parts[2]);
               break;
             case 4:
               format.sma.TopStyle = ParseBorderStyle(parts[0]);
               format.sma.RightStyle = ParseBorderStyle(parts[1]);
               format.sma.BottomStyle = ParseBorderStyle(parts[2]);
               format.sma.LeftStyle = ParseBorderStyle(parts[3]);
               break;
           }
           break;
         case 47:
           format.sma.LeftStyle = ParseBorderStyle(value);
           break;
         case 48:
           format.sma.RightStyle = ParseBorderStyle(value);
           break;
         case 49:
           format.sma.TopStyle = ParseBorderStyle(value);
           break;
         case 50:
           format.sma.BottomStyle = ParseBorderStyle(value);
           break;
         case 51:
           // The same value is parsed four times, once for each side, so all sides end up with
           // identical colour, width and style.
           this.ParseBorder(value, ref format.sma.RightColor, ref format.sma.RightWidth, ref format.sma.RightStyle);
           this.ParseBorder(value, ref format.sma.LeftColor, ref format.sma.LeftWidth, ref format.sma.LeftStyle);
           this.ParseBorder(value, ref format.sma.BottomColor, ref format.sma.BottomWidth, ref format.sma.BottomStyle);
           this.ParseBorder(value, ref format.sma.TopColor, ref format.sma.TopWidth, ref format.sma.TopStyle);
           break;
         case 52:
           if (value == BookmarkStart.b("", top))
           {
             // Only the tested value sets both the flag and the Always mode. Any other value
             // leaves them unchanged.
             IsParagraphOpen = true;
             format.sme(AlignmentMode.Always);
           }
           break;
         case 53:
           if (value == BookmarkStart.b("", top))
           {
             // Records the break on the importer, on the format and in the caller's ref flag, so
             // the caller can act on it after this method returns.
             pageBreakPending = true;
             format.smz(AlignmentMode.Always);
             pageBreakRequested = true;
           }
           break;
         case 54:
           // One part sets all four of smf, smp, smr and smc. With two, the first goes to smr and
           // smc and the second to smf and smp. Three go to smr, then smf and smp, then smc. Four
           // go to smr, smp, smc and smf in that order.
           parts = value.Split(separators);
           switch (parts.Length)
           {
             case 1:
               format.smf(Convert.ToSingle(ConvertLength(parts[0])));
               format.smp(Convert.ToSingle(ConvertLength(parts[0])));
               format.smr(Convert.ToSingle(ConvertLength(parts[0])));
               format.smc(Convert.ToSingle(ConvertLength(parts[0])));
               break;
             case 2:
               format.smr(Convert.ToSingle(ConvertLength(parts[0])));
               format.smc(Convert.ToSingle(ConvertLength(parts[0])));
               format.smf(Convert.ToSingle(ConvertLength(parts[1])));
               format.smp(Convert.ToSingle(ConvertLength(parts[1])));
               break;
             case 3:
               format.smr(Convert.ToSingle(ConvertLength(parts[0])));
               format.smf(Convert.ToSingle(ConvertLength(parts[1])));
               format.smp(Convert.ToSingle(ConvertLength(parts[1])));
               format.smc(Convert.ToSingle(ConvertLength(parts[2])));
               break;
             case 4:
               format.smr(Convert.ToSingle(ConvertLength(parts[0])));
               format.smp(Convert.ToSingle(ConvertLength(parts[1])));
               format.smc(Convert.ToSingle(ConvertLength(parts[2])));
               format.smf(Convert.ToSingle(ConvertLength(parts[3])));
               break;
           }
           break;
         case 55:
           format.smf(Convert.ToSingle(ConvertLength(value)));
           break;
         case 56:
           // Applies only to a single element name. Other elements ignore this property.
           if (elementName == BookmarkStart.b("", top))
           {
             format.smp(Convert.ToSingle(ConvertLength(value)));
           }
           break;
         case 57:
           format.smr(Convert.ToSingle(ConvertLength(value)));
           break;
         case 58:
           format.smc(Convert.ToSingle(ConvertLength(value)));
           break;
         case 59:
           // Changes the shared style sheet rather than the current format, so its effect does not
           // end with this context.
           StyleSheet.exf(ResolveLoadMode(value));
           break;
         case 60:
           if (value.ToLower() == BookmarkStart.b("", top))
           {
             format.smr(true);
           }
           break;
         case 61:
           if (value == BookmarkStart.b("", top))
           {
             format.slx = true;
           }
           break;
         case 62:
           // Two values set true and false. Any other value leaves the setting as it was.
           if (value.ToLower() == BookmarkStart.b("", top))
           {
             format.sme(true);
           }
           else if (value.ToLower() == BookmarkStart.b("", top))
           {
             format.sme(false);
           }
           break;
         case 63:
           if (value.ToLower() == BookmarkStart.b("", top))
           {
             format.smj(true);
           }
           break;
         case 64:
           // Both tests run, so if the value contains both strings the second write wins. The
           // second path drops the last two characters of the value and parses the rest with the
           // current culture.
           if (value.ToLower().Contains(BookmarkStart.b("", top)))
           {
             format.smw(Convert.ToSingle(ConvertLength(value)));
           }
           if (value.ToLower().Contains(BookmarkStart.b("", top)))
           {
             format.smw(float.Parse(value.Substring(0, value.Length - 2)));
           }
           break;
       }
     }
     // Reached whenever the style text was non-empty, whether or not any declaration was applied.
     return true;
   }
}
