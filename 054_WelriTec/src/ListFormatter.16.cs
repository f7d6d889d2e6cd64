/*
 * Turns one parsed control word, given as its raw token, a lookup keyword and an optional
 * argument, into changes on the document being built: character and paragraph formatting, sections
 * and columns, headers and footers, notes, lists, table rows and cells, form fields, shapes and
 * document settings. The method first routes the word by parser state (a pending frame entry, an
 * open picture, a pending paragraph break) and by token prefix to dedicated helpers. It then maps
 * the keyword to an integer through a lazily built dictionary and switches on that integer. Many
 * cases write into activeBlock, which ApplyCharacterFormat later copies onto appended runs; others
 * write straight to GetParagraph(), GetSection(), the row and cell formats or the document.
 * Several cases push names on stacks and set flags such as inPicture, hasPendingEntry or inTable2
 * that change how later words are routed, so the order in which words arrive matters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Formatting;
using Spire.CompoundFile.Doc;
using PropertyType = Spire.CompoundFile.Doc.PropertyType;

internal partial class ListFormatter : IDisposable
{
    #region Method
    /// <summary>
    /// Handles a single control word. token is the raw text, keyword the name looked up in the
    /// table, and argument the parameter text, which may be null. Nothing is returned; every effect
    /// is a change to this object's fields or to the document. The early checks run in a fixed
    /// order and each routed branch returns, so a word claimed by an earlier branch never reaches
    /// the switch. Most numeric arguments go through Convert.ToInt32, which reads null as 0 and
    /// throws FormatException on non-numeric text.
    /// </summary>
    private void ApplyRtfControlWord(string token, string keyword, string argument)
    {
        // When byteCount is below 4, the code-page handler sees the word first. There is no return
        // after it, so the same word still goes through every check below.
        if (byteCount < 4)
        {
            ApplyCodePageCommand(keyword, argument);
        }
        // While an entry opened by case 217, 218 or 231 is pending and output is not suppressed,
        // every word belongs to that entry and goes to ApplyFrameProperty. This test comes before
        // the shape routing, so such words are never taken as shape properties.
        if (hasPendingEntry && !IsSuppressed)
        {
            ApplyFrameProperty(token, keyword, argument);
            return;
        }
        // Inside a picture or shape (inPicture, set by cases 219 and 220), words go to
        // ApplyShapeProperty. The exceptions are some excluded tokens, and the states where output
        // is suppressed, a pending break is flagged, or a border or style definition is open.
        if (token != BookmarkStart.b("", 1) && token != BookmarkStart.b("", 1) && inPicture && !IsSuppressed && !hasPendingBreak && !inBorder && !inStyle)
        {
            ApplyShapeProperty(token, keyword, argument);
            return;
        }
        // Tokens with this prefix set the line-break clear mode from the argument. An argument
        // that matches none of the three strings, null included, selects LineBreakClear.None.
        if (token.StartsWith(BookmarkStart.b("", 1)))
        {
            string clearValue = argument;
            if (clearValue == BookmarkStart.b("", 1))
            {
                currentList = LineBreakClear.Left;
            }
            else if (clearValue == BookmarkStart.b("", 1))
            {
                currentList = LineBreakClear.Right;
            }
            else if (clearValue == BookmarkStart.b("", 1))
            {
                currentList = LineBreakClear.All;
            }
            else
            {
                currentList = LineBreakClear.None;
            }
            return;
        }
        // This test and the prefix tests below it hand whole token families to dedicated helpers
        // and return, so these prefixes never reach the keyword table.
        if (token.StartsWith(BookmarkStart.b("", 1)))
        {
            // The helper gets token, keyword and argument unchanged and decides the details
            // itself.
            SetLineNumbering(token, keyword, argument);
            return;
        }
        if (token.StartsWith(BookmarkStart.b("", 1)))
        {
            SetPageNumbering(token, keyword, argument);
            return;
        }
        // Any of four prefixes is routed to the page border helper.
        if (token.StartsWith(BookmarkStart.b("", 1)) || token.StartsWith(BookmarkStart.b("", 1)) || token.StartsWith(BookmarkStart.b("", 1)) || token.StartsWith(BookmarkStart.b("", 1)))
        {
            ApplyPageBorderRule(token, keyword, argument);
            return;
        }
        if (token.StartsWith(BookmarkStart.b("", 1)))
        {
            SetPageAlignment(token, keyword, argument);
            return;
        }
        // While a paragraph break is pending, every remaining word is consumed here. The argument
        // is kept as the custom property type only when currentText starts with the given prefix.
        // It is read as a 64-bit value and narrowed through int, and a null argument reads as 0.
        if (PendingParagraphBreak)
        {
            if (currentText.StartsWith(BookmarkStart.b("", 1)))
            {
                customPropertyType = (PropertyType)(int)Convert.ToInt64(argument);
            }
            return;
        }
        // This prefix opens a table-style group. It records the group name, hides the text that
        // follows through activeBlock.IsHidden, and appends currentText without its first
        // character as a formatted run. currentText must hold at least one character, because
        // Substring(1) throws on an empty string.
        if (token.StartsWith(BookmarkStart.b("", 1)))
        {
            inTableStyle = true;
            tableStyleNames.Push(BookmarkStart.b("", 1));
            activeBlock.IsHidden = true;
            // isFirstRun is cleared only when the current key also carries the matching prefix;
            // otherwise it keeps its value.
            if (currentKey != null && currentKey.StartsWith(BookmarkStart.b("", 1)) && isFirstRun)
            {
                isFirstRun = false;
            }
            // The run is formatted from activeBlock right after it is appended, so IsHidden, set
            // just above, already applies to it.
            currentRange = GetParagraph().AppendText(currentText.Substring(1));
            ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
            // hasOpenSection is cleared here, and case 233 sets it again.
            hasOpenSection = false;
            return;
        }

        // A null keyword leaves nothing to look up, so the token is handled as text.
        string name = keyword;
        if (name == null)
        {
            PrepareTextSegment(token);
            return;
        }
        // The keyword-to-index table is built once, by the first call that gets this far, and is
        // stored in LookupTables.ControlWords for every later call. The capacity of 459 matches
        // entries 0 to 458. Each value is the case label used in the switch below, so adding or
        // moving a keyword means changing its entry and its case together. Dictionary.Add throws
        // ArgumentException if two entries share a key.
        if (LookupTables.ControlWords == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(459);
            map.Add(BookmarkStart.b("", 1), 0);
            map.Add(BookmarkStart.b("", 1), 1);
            map.Add(BookmarkStart.b("", 1), 2);
            map.Add(BookmarkStart.b("", 1), 3);
            map.Add(BookmarkStart.b("", 1), 4);
            map.Add(BookmarkStart.b("", 1), 5);
            map.Add(BookmarkStart.b("", 1), 6);
            map.Add(BookmarkStart.b("", 1), 7);
            map.Add(BookmarkStart.b("", 1), 8);
            map.Add(BookmarkStart.b("", 1), 9);
            map.Add(BookmarkStart.b("", 1), 10);
            map.Add(BookmarkStart.b("", 1), 11);
            map.Add(BookmarkStart.b("", 1), 12);
            map.Add(BookmarkStart.b("", 1), 13);
            map.Add(BookmarkStart.b("", 1), 14);
            map.Add(BookmarkStart.b("", 1), 15);
            map.Add(BookmarkStart.b("", 1), 16);
            map.Add(BookmarkStart.b("", 1), 17);
            map.Add(BookmarkStart.b("", 1), 18);
            map.Add(BookmarkStart.b("", 1), 19);
            map.Add(BookmarkStart.b("", 1), 20);
            map.Add(BookmarkStart.b("", 1), 21);
            map.Add(BookmarkStart.b("", 1), 22);
            map.Add(BookmarkStart.b("", 1), 23);
            map.Add(BookmarkStart.b("", 1), 24);
            map.Add(BookmarkStart.b("", 1), 25);
            map.Add(BookmarkStart.b("", 1), 26);
            map.Add(BookmarkStart.b("", 1), 27);
            map.Add(BookmarkStart.b("", 1), 28);
            map.Add(BookmarkStart.b("", 1), 29);
            map.Add(BookmarkStart.b("", 1), 30);
            map.Add(BookmarkStart.b("", 1), 31);
            map.Add(BookmarkStart.b("", 1), 32);
            map.Add(BookmarkStart.b("", 1), 33);
            map.Add(BookmarkStart.b("", 1), 34);
            map.Add(BookmarkStart.b("", 1), 35);
            map.Add(BookmarkStart.b("", 1), 36);
            map.Add(BookmarkStart.b("", 1), 37);
            map.Add(BookmarkStart.b("", 1), 38);
            map.Add(BookmarkStart.b("", 1), 39);
            map.Add(BookmarkStart.b("", 1), 40);
            map.Add(BookmarkStart.b("", 1), 41);
            map.Add(BookmarkStart.b("", 1), 42);
            map.Add(BookmarkStart.b("", 1), 43);
            map.Add(BookmarkStart.b("", 1), 44);
            map.Add(BookmarkStart.b("", 1), 45);
            map.Add(BookmarkStart.b("", 1), 46);
            map.Add(BookmarkStart.b("", 1), 47);
            map.Add(BookmarkStart.b("", 1), 48);
            map.Add(BookmarkStart.b("", 1), 49);
            map.Add(BookmarkStart.b("", 1), 50);
            map.Add(BookmarkStart.b("", 1), 51);
            map.Add(BookmarkStart.b("", 1), 52);
            map.Add(BookmarkStart.b("", 1), 53);
            map.Add(BookmarkStart.b("", 1), 54);
            map.Add(BookmarkStart.b("", 1), 55);
            map.Add(BookmarkStart.b("", 1), 56);
            map.Add(BookmarkStart.b("", 1), 57);
            map.Add(BookmarkStart.b("", 1), 58);
            map.Add(BookmarkStart.b("", 1), 59);
            map.Add(BookmarkStart.b("", 1), 60);
            map.Add(BookmarkStart.b("", 1), 61);
            map.Add(BookmarkStart.b("", 1), 62);
            map.Add(BookmarkStart.b("", 1), 63);
            map.Add(BookmarkStart.b("", 1), 64);
            map.Add(BookmarkStart.b("", 1), 65);
            map.Add(BookmarkStart.b("", 1), 66);
            map.Add(BookmarkStart.b("", 1), 67);
            map.Add(BookmarkStart.b("", 1), 68);
            map.Add(BookmarkStart.b("", 1), 69);
            map.Add(BookmarkStart.b("", 1), 70);
            map.Add(BookmarkStart.b("", 1), 71);
            map.Add(BookmarkStart.b("", 1), 72);
            map.Add(BookmarkStart.b("", 1), 73);
            map.Add(BookmarkStart.b("", 1), 74);
            map.Add(BookmarkStart.b("", 1), 75);
            map.Add(BookmarkStart.b("", 1), 76);
            map.Add(BookmarkStart.b("", 1), 77);
            map.Add(BookmarkStart.b("", 1), 78);
            map.Add(BookmarkStart.b("", 1), 79);
            map.Add(BookmarkStart.b("", 1), 80);
            map.Add(BookmarkStart.b("", 1), 81);
            map.Add(BookmarkStart.b("", 1), 82);
            map.Add(BookmarkStart.b("", 1), 83);
            map.Add(BookmarkStart.b("", 1), 84);
            map.Add(BookmarkStart.b("", 1), 85);
            map.Add(BookmarkStart.b("", 1), 86);
            map.Add(BookmarkStart.b("", 1), 87);
            map.Add(BookmarkStart.b("", 1), 88);
            map.Add(BookmarkStart.b("", 1), 89);
            map.Add(BookmarkStart.b("", 1), 90);
            map.Add(BookmarkStart.b("", 1), 91);
            map.Add(BookmarkStart.b("", 1), 92);
            map.Add(BookmarkStart.b("", 1), 93);
            map.Add(BookmarkStart.b("", 1), 94);
            map.Add(BookmarkStart.b("", 1), 95);
            map.Add(BookmarkStart.b("", 1), 96);
            map.Add(BookmarkStart.b("", 1), 97);
            map.Add(BookmarkStart.b("", 1), 98);
            map.Add(BookmarkStart.b("", 1), 99);
            map.Add(BookmarkStart.b("", 1), 100);
            map.Add(BookmarkStart.b("", 1), 101);
            map.Add(BookmarkStart.b("", 1), 102);
            map.Add(BookmarkStart.b("", 1), 103);
            map.Add(BookmarkStart.b("", 1), 104);
            map.Add(BookmarkStart.b("", 1), 105);
            map.Add(BookmarkStart.b("", 1), 106);
            map.Add(BookmarkStart.b("", 1), 107);
            map.Add(BookmarkStart.b("", 1), 108);
            map.Add(BookmarkStart.b("", 1), 109);
            map.Add(BookmarkStart.b("", 1), 110);
            map.Add(BookmarkStart.b("", 1), 111);
            map.Add(BookmarkStart.b("", 1), 112);
            map.Add(BookmarkStart.b("", 1), 113);
            map.Add(BookmarkStart.b("", 1), 114);
            map.Add(BookmarkStart.b("", 1), 115);
            map.Add(BookmarkStart.b("", 1), 116);
            map.Add(BookmarkStart.b("", 1), 117);
            map.Add(BookmarkStart.b("", 1), 118);
            map.Add(BookmarkStart.b("", 1), 119);
            map.Add(BookmarkStart.b("", 1), 120);
            map.Add(BookmarkStart.b("", 1), 121);
            map.Add(BookmarkStart.b("", 1), 122);
            map.Add(BookmarkStart.b("", 1), 123);
            map.Add(BookmarkStart.b("", 1), 124);
            map.Add(BookmarkStart.b("", 1), 125);
            map.Add(BookmarkStart.b("", 1), 126);
            map.Add(BookmarkStart.b("", 1), 127);
            map.Add(BookmarkStart.b("", 1), 128);
            map.Add(BookmarkStart.b("", 1), 129);
            map.Add(BookmarkStart.b("", 1), 130);
            map.Add(BookmarkStart.b("", 1), 131);
            map.Add(BookmarkStart.b("", 1), 132);
            map.Add(BookmarkStart.b("", 1), 133);
            map.Add(BookmarkStart.b("", 1), 134);
            map.Add(BookmarkStart.b("", 1), 135);
            map.Add(BookmarkStart.b("", 1), 136);
            map.Add(BookmarkStart.b("", 1), 137);
            map.Add(BookmarkStart.b("", 1), 138);
            map.Add(BookmarkStart.b("", 1), 139);
            map.Add(BookmarkStart.b("", 1), 140);
            map.Add(BookmarkStart.b("", 1), 141);
            map.Add(BookmarkStart.b("", 1), 142);
            map.Add(BookmarkStart.b("", 1), 143);
            map.Add(BookmarkStart.b("", 1), 144);
            map.Add(BookmarkStart.b("", 1), 145);
            map.Add(BookmarkStart.b("", 1), 146);
            map.Add(BookmarkStart.b("", 1), 147);
            map.Add(BookmarkStart.b("", 1), 148);
            map.Add(BookmarkStart.b("", 1), 149);
            map.Add(BookmarkStart.b("", 1), 150);
            map.Add(BookmarkStart.b("", 1), 151);
            map.Add(BookmarkStart.b("", 1), 152);
            map.Add(BookmarkStart.b("", 1), 153);
            map.Add(BookmarkStart.b("", 1), 154);
            map.Add(BookmarkStart.b("", 1), 155);
            map.Add(BookmarkStart.b("", 1), 156);
            map.Add(BookmarkStart.b("", 1), 157);
            map.Add(BookmarkStart.b("", 1), 158);
            map.Add(BookmarkStart.b("", 1), 159);
            map.Add(BookmarkStart.b("", 1), 160);
            map.Add(BookmarkStart.b("", 1), 161);
            map.Add(BookmarkStart.b("", 1), 162);
            map.Add(BookmarkStart.b("", 1), 163);
            map.Add(BookmarkStart.b("", 1), 164);
            map.Add(BookmarkStart.b("", 1), 165);
            map.Add(BookmarkStart.b("", 1), 166);
            map.Add(BookmarkStart.b("", 1), 167);
            map.Add(BookmarkStart.b("", 1), 168);
            map.Add(BookmarkStart.b("", 1), 169);
            map.Add(BookmarkStart.b("", 1), 170);
            map.Add(BookmarkStart.b("", 1), 171);
            map.Add(BookmarkStart.b("", 1), 172);
            map.Add(BookmarkStart.b("", 1), 173);
            map.Add(BookmarkStart.b("", 1), 174);
            map.Add(BookmarkStart.b("", 1), 175);
            map.Add(BookmarkStart.b("", 1), 176);
            map.Add(BookmarkStart.b("", 1), 177);
            map.Add(BookmarkStart.b("", 1), 178);
            map.Add(BookmarkStart.b("", 1), 179);
            map.Add(BookmarkStart.b("", 1), 180);
            map.Add(BookmarkStart.b("", 1), 181);
            map.Add(BookmarkStart.b("", 1), 182);
            map.Add(BookmarkStart.b("", 1), 183);
            map.Add(BookmarkStart.b("", 1), 184);
            map.Add(BookmarkStart.b("", 1), 185);
            map.Add(BookmarkStart.b("", 1), 186);
            map.Add(BookmarkStart.b("", 1), 187);
            map.Add(BookmarkStart.b("", 1), 188);
            map.Add(BookmarkStart.b("", 1), 189);
            map.Add(BookmarkStart.b("", 1), 190);
            map.Add(BookmarkStart.b("", 1), 191);
            map.Add(BookmarkStart.b("", 1), 192);
            map.Add(BookmarkStart.b("", 1), 193);
            map.Add(BookmarkStart.b("", 1), 194);
            map.Add(BookmarkStart.b("", 1), 195);
            map.Add(BookmarkStart.b("", 1), 196);
            map.Add(BookmarkStart.b("", 1), 197);
            map.Add(BookmarkStart.b("", 1), 198);
            map.Add(BookmarkStart.b("", 1), 199);
            map.Add(BookmarkStart.b("", 1), 200);
            map.Add(BookmarkStart.b("", 1), 201);
            map.Add(BookmarkStart.b("", 1), 202);
            map.Add(BookmarkStart.b("", 1), 203);
            map.Add(BookmarkStart.b("", 1), 204);
            map.Add(BookmarkStart.b("", 1), 205);
            map.Add(BookmarkStart.b("", 1), 206);
            map.Add(BookmarkStart.b("", 1), 207);
            map.Add(BookmarkStart.b("", 1), 208);
            map.Add(BookmarkStart.b("", 1), 209);
            map.Add(BookmarkStart.b("", 1), 210);
            map.Add(BookmarkStart.b("", 1), 211);
            map.Add(BookmarkStart.b("", 1), 212);
            map.Add(BookmarkStart.b("", 1), 213);
            map.Add(BookmarkStart.b("", 1), 214);
            map.Add(BookmarkStart.b("", 1), 215);
            map.Add(BookmarkStart.b("", 1), 216);
            map.Add(BookmarkStart.b("", 1), 217);
            map.Add(BookmarkStart.b("", 1), 218);
            map.Add(BookmarkStart.b("", 1), 219);
            map.Add(BookmarkStart.b("", 1), 220);
            map.Add(BookmarkStart.b("", 1), 221);
            map.Add(BookmarkStart.b("", 1), 222);
            map.Add(BookmarkStart.b("", 1), 223);
            map.Add(BookmarkStart.b("", 1), 224);
            map.Add(BookmarkStart.b("", 1), 225);
            map.Add(BookmarkStart.b("", 1), 226);
            map.Add(BookmarkStart.b("", 1), 227);
            map.Add(BookmarkStart.b("", 1), 228);
            map.Add(BookmarkStart.b("", 1), 229);
            map.Add(BookmarkStart.b("", 1), 230);
            map.Add(BookmarkStart.b("", 1), 231);
            map.Add(BookmarkStart.b("", 1), 232);
            map.Add(BookmarkStart.b("", 1), 233);
            map.Add(BookmarkStart.b("", 1), 234);
            map.Add(BookmarkStart.b("", 1), 235);
            map.Add(BookmarkStart.b("", 1), 236);
            map.Add(BookmarkStart.b("", 1), 237);
            map.Add(BookmarkStart.b("", 1), 238);
            map.Add(BookmarkStart.b("", 1), 239);
            map.Add(BookmarkStart.b("", 1), 240);
            map.Add(BookmarkStart.b("", 1), 241);
            map.Add(BookmarkStart.b("", 1), 242);
            map.Add(BookmarkStart.b("", 1), 243);
            map.Add(BookmarkStart.b("", 1), 244);
            map.Add(BookmarkStart.b("", 1), 245);
            map.Add(BookmarkStart.b("", 1), 246);
            map.Add(BookmarkStart.b("", 1), 247);
            map.Add(BookmarkStart.b("", 1), 248);
            map.Add(BookmarkStart.b("", 1), 249);
            map.Add(BookmarkStart.b("", 1), 250);
            map.Add(BookmarkStart.b("", 1), 251);
            map.Add(BookmarkStart.b("", 1), 252);
            map.Add(BookmarkStart.b("", 1), 253);
            map.Add(BookmarkStart.b("", 1), 254);
            map.Add(BookmarkStart.b("", 1), 255);
            map.Add(BookmarkStart.b("", 1), 256);
            map.Add(BookmarkStart.b("", 1), 257);
            map.Add(BookmarkStart.b("", 1), 258);
            map.Add(BookmarkStart.b("", 1), 259);
            map.Add(BookmarkStart.b("", 1), 260);
            map.Add(BookmarkStart.b("", 1), 261);
            map.Add(BookmarkStart.b("", 1), 262);
            map.Add(BookmarkStart.b("", 1), 263);
            map.Add(BookmarkStart.b("", 1), 264);
            map.Add(BookmarkStart.b("", 1), 265);
            map.Add(BookmarkStart.b("", 1), 266);
            map.Add(BookmarkStart.b("", 1), 267);
            map.Add(BookmarkStart.b("", 1), 268);
            map.Add(BookmarkStart.b("", 1), 269);
            map.Add(BookmarkStart.b("", 1), 270);
            map.Add(BookmarkStart.b("", 1), 271);
            map.Add(BookmarkStart.b("", 1), 272);
            map.Add(BookmarkStart.b("", 1), 273);
            map.Add(BookmarkStart.b("", 1), 274);
            map.Add(BookmarkStart.b("", 1), 275);
            map.Add(BookmarkStart.b("", 1), 276);
            map.Add(BookmarkStart.b("", 1), 277);
            map.Add(BookmarkStart.b("", 1), 278);
            map.Add(BookmarkStart.b("", 1), 279);
            map.Add(BookmarkStart.b("", 1), 280);
            map.Add(BookmarkStart.b("", 1), 281);
            map.Add(BookmarkStart.b("", 1), 282);
            map.Add(BookmarkStart.b("", 1), 283);
            map.Add(BookmarkStart.b("", 1), 284);
            map.Add(BookmarkStart.b("", 1), 285);
            map.Add(BookmarkStart.b("", 1), 286);
            map.Add(BookmarkStart.b("", 1), 287);
            map.Add(BookmarkStart.b("", 1), 288);
            map.Add(BookmarkStart.b("", 1), 289);
            map.Add(BookmarkStart.b("", 1), 290);
            map.Add(BookmarkStart.b("", 1), 291);
            map.Add(BookmarkStart.b("", 1), 292);
            map.Add(BookmarkStart.b("", 1), 293);
            map.Add(BookmarkStart.b("", 1), 294);
            map.Add(BookmarkStart.b("", 1), 295);
            map.Add(BookmarkStart.b("", 1), 296);
            map.Add(BookmarkStart.b("", 1), 297);
            map.Add(BookmarkStart.b("", 1), 298);
            map.Add(BookmarkStart.b("", 1), 299);
            map.Add(BookmarkStart.b("", 1), 300);
            map.Add(BookmarkStart.b("", 1), 301);
            map.Add(BookmarkStart.b("", 1), 302);
            map.Add(BookmarkStart.b("", 1), 303);
            map.Add(BookmarkStart.b("", 1), 304);
            map.Add(BookmarkStart.b("", 1), 305);
            map.Add(BookmarkStart.b("", 1), 306);
            map.Add(BookmarkStart.b("", 1), 307);
            map.Add(BookmarkStart.b("", 1), 308);
            map.Add(BookmarkStart.b("", 1), 309);
            map.Add(BookmarkStart.b("", 1), 310);
            map.Add(BookmarkStart.b("", 1), 311);
            map.Add(BookmarkStart.b("", 1), 312);
            map.Add(BookmarkStart.b("", 1), 313);
            map.Add(BookmarkStart.b("", 1), 314);
            map.Add(BookmarkStart.b("", 1), 315);
            map.Add(BookmarkStart.b("", 1), 316);
            map.Add(BookmarkStart.b("", 1), 317);
            map.Add(BookmarkStart.b("", 1), 318);
            map.Add(BookmarkStart.b("", 1), 319);
            map.Add(BookmarkStart.b("", 1), 320);
            map.Add(BookmarkStart.b("", 1), 321);
            map.Add(BookmarkStart.b("", 1), 322);
            map.Add(BookmarkStart.b("", 1), 323);
            map.Add(BookmarkStart.b("", 1), 324);
            map.Add(BookmarkStart.b("", 1), 325);
            map.Add(BookmarkStart.b("", 1), 326);
            map.Add(BookmarkStart.b("", 1), 327);
            map.Add(BookmarkStart.b("", 1), 328);
            map.Add(BookmarkStart.b("", 1), 329);
            map.Add(BookmarkStart.b("", 1), 330);
            map.Add(BookmarkStart.b("", 1), 331);
            map.Add(BookmarkStart.b("", 1), 332);
            map.Add(BookmarkStart.b("", 1), 333);
            map.Add(BookmarkStart.b("", 1), 334);
            map.Add(BookmarkStart.b("", 1), 335);
            map.Add(BookmarkStart.b("", 1), 336);
            map.Add(BookmarkStart.b("", 1), 337);
            map.Add(BookmarkStart.b("", 1), 338);
            map.Add(BookmarkStart.b("", 1), 339);
            map.Add(BookmarkStart.b("", 1), 340);
            map.Add(BookmarkStart.b("", 1), 341);
            map.Add(BookmarkStart.b("", 1), 342);
            map.Add(BookmarkStart.b("", 1), 343);
            map.Add(BookmarkStart.b("", 1), 344);
            map.Add(BookmarkStart.b("", 1), 345);
            map.Add(BookmarkStart.b("", 1), 346);
            map.Add(BookmarkStart.b("", 1), 347);
            map.Add(BookmarkStart.b("", 1), 348);
            map.Add(BookmarkStart.b("", 1), 349);
            map.Add(BookmarkStart.b("", 1), 350);
            map.Add(BookmarkStart.b("", 1), 351);
            map.Add(BookmarkStart.b("", 1), 352);
            map.Add(BookmarkStart.b("", 1), 353);
            map.Add(BookmarkStart.b("", 1), 354);
            map.Add(BookmarkStart.b("", 1), 355);
            map.Add(BookmarkStart.b("", 1), 356);
            map.Add(BookmarkStart.b("", 1), 357);
            map.Add(BookmarkStart.b("", 1), 358);
            map.Add(BookmarkStart.b("", 1), 359);
            map.Add(BookmarkStart.b("", 1), 360);
            map.Add(BookmarkStart.b("", 1), 361);
            map.Add(BookmarkStart.b("", 1), 362);
            map.Add(BookmarkStart.b("", 1), 363);
            map.Add(BookmarkStart.b("", 1), 364);
            map.Add(BookmarkStart.b("", 1), 365);
            map.Add(BookmarkStart.b("", 1), 366);
            map.Add(BookmarkStart.b("", 1), 367);
            map.Add(BookmarkStart.b("", 1), 368);
            map.Add(BookmarkStart.b("", 1), 369);
            map.Add(BookmarkStart.b("", 1), 370);
            map.Add(BookmarkStart.b("", 1), 371);
            map.Add(BookmarkStart.b("", 1), 372);
            map.Add(BookmarkStart.b("", 1), 373);
            map.Add(BookmarkStart.b("", 1), 374);
            map.Add(BookmarkStart.b("", 1), 375);
            map.Add(BookmarkStart.b("", 1), 376);
            map.Add(BookmarkStart.b("", 1), 377);
            map.Add(BookmarkStart.b("", 1), 378);
            map.Add(BookmarkStart.b("", 1), 379);
            map.Add(BookmarkStart.b("", 1), 380);
            map.Add(BookmarkStart.b("", 1), 381);
            map.Add(BookmarkStart.b("", 1), 382);
            map.Add(BookmarkStart.b("", 1), 383);
            map.Add(BookmarkStart.b("", 1), 384);
            map.Add(BookmarkStart.b("", 1), 385);
            map.Add(BookmarkStart.b("", 1), 386);
            map.Add(BookmarkStart.b("", 1), 387);
            map.Add(BookmarkStart.b("", 1), 388);
            map.Add(BookmarkStart.b("", 1), 389);
            map.Add(BookmarkStart.b("", 1), 390);
            map.Add(BookmarkStart.b("", 1), 391);
            map.Add(BookmarkStart.b("", 1), 392);
            map.Add(BookmarkStart.b("", 1), 393);
            map.Add(BookmarkStart.b("", 1), 394);
            map.Add(BookmarkStart.b("", 1), 395);
            map.Add(BookmarkStart.b("", 1), 396);
            map.Add(BookmarkStart.b("", 1), 397);
            map.Add(BookmarkStart.b("", 1), 398);
            map.Add(BookmarkStart.b("", 1), 399);
            map.Add(BookmarkStart.b("", 1), 400);
            map.Add(BookmarkStart.b("", 1), 401);
            map.Add(BookmarkStart.b("", 1), 402);
            map.Add(BookmarkStart.b("", 1), 403);
            map.Add(BookmarkStart.b("", 1), 404);
            map.Add(BookmarkStart.b("", 1), 405);
            map.Add(BookmarkStart.b("", 1), 406);
            map.Add(BookmarkStart.b("", 1), 407);
            map.Add(BookmarkStart.b("", 1), 408);
            map.Add(BookmarkStart.b("", 1), 409);
            map.Add(BookmarkStart.b("", 1), 410);
            map.Add(BookmarkStart.b("", 1), 411);
            map.Add(BookmarkStart.b("", 1), 412);
            map.Add(BookmarkStart.b("", 1), 413);
            map.Add(BookmarkStart.b("", 1), 414);
            map.Add(BookmarkStart.b("", 1), 415);
            map.Add(BookmarkStart.b("", 1), 416);
            map.Add(BookmarkStart.b("", 1), 417);
            map.Add(BookmarkStart.b("", 1), 418);
            map.Add(BookmarkStart.b("", 1), 419);
            map.Add(BookmarkStart.b("", 1), 420);
            map.Add(BookmarkStart.b("", 1), 421);
            map.Add(BookmarkStart.b("", 1), 422);
            map.Add(BookmarkStart.b("", 1), 423);
            map.Add(BookmarkStart.b("", 1), 424);
            map.Add(BookmarkStart.b("", 1), 425);
            map.Add(BookmarkStart.b("", 1), 426);
            map.Add(BookmarkStart.b("", 1), 427);
            map.Add(BookmarkStart.b("", 1), 428);
            map.Add(BookmarkStart.b("", 1), 429);
            map.Add(BookmarkStart.b("", 1), 430);
            map.Add(BookmarkStart.b("", 1), 431);
            map.Add(BookmarkStart.b("", 1), 432);
            map.Add(BookmarkStart.b("", 1), 433);
            map.Add(BookmarkStart.b("", 1), 434);
            map.Add(BookmarkStart.b("", 1), 435);
            map.Add(BookmarkStart.b("", 1), 436);
            map.Add(BookmarkStart.b("", 1), 437);
            map.Add(BookmarkStart.b("", 1), 438);
            map.Add(BookmarkStart.b("", 1), 439);
            map.Add(BookmarkStart.b("", 1), 440);
            map.Add(BookmarkStart.b("", 1), 441);
            map.Add(BookmarkStart.b("", 1), 442);
            map.Add(BookmarkStart.b("", 1), 443);
            map.Add(BookmarkStart.b("", 1), 444);
            map.Add(BookmarkStart.b("", 1), 445);
            map.Add(BookmarkStart.b("", 1), 446);
            map.Add(BookmarkStart.b("", 1), 447);
            map.Add(BookmarkStart.b("", 1), 448);
            map.Add(BookmarkStart.b("", 1), 449);
            map.Add(BookmarkStart.b("", 1), 450);
            map.Add(BookmarkStart.b("", 1), 451);
            map.Add(BookmarkStart.b("", 1), 452);
            map.Add(BookmarkStart.b("", 1), 453);
            map.Add(BookmarkStart.b("", 1), 454);
            map.Add(BookmarkStart.b("", 1), 455);
            map.Add(BookmarkStart.b("", 1), 456);
            map.Add(BookmarkStart.b("", 1), 457);
            map.Add(BookmarkStart.b("", 1), 458);
            // The table is published only after it is fully filled, so a call that finds it
            // non-null sees every entry.
            LookupTables.ControlWords = map;
        }
        int index;
        // A keyword missing from the table is passed on as text rather than dropped.
        if (!LookupTables.ControlWords.TryGetValue(name, out index))
        {
            PrepareTextSegment(token);
            return;
        }

        // An index with no case of its own reaches default and is handled as text. The indexes
        // grouped under the bare return further down are recognised but do nothing.
        switch (index)
        {
            case 0:
                {
                    // Appends a page field flagged IsNotField and gives it the current character
                    // formatting.
                    Field field = GetParagraph().AppendField("", FieldType.FieldPage);
                    field.IsNotField = true;
                    ApplyCharacterFormat(field.CharacterFormat, activeBlock);
                    // The guards below walk to the field's next sibling, which must be a FieldMark
                    // of type 0, and then to a TextRange after it; that range also gets the
                    // current formatting. Any other arrangement of siblings ends the case early,
                    // without error.
                    if (field.NextSibling == null) return;
                    if (field.NextSibling.DocumentObjectType != DocumentObjectType.FieldMark) return;
                    if ((int)(field.NextSibling as FieldMark).Type != 0) return;
                    if (field.NextSibling.NextSibling == null) return;
                    if (field.NextSibling.NextSibling.DocumentObjectType != DocumentObjectType.TextRange) return;
                    ApplyCharacterFormat((field.NextSibling.NextSibling as TextRange).CharacterFormat, activeBlock);
                    break;
                }
            case 1:
                // useShapeOnly is set only when the argument equals one particular string. This
                // case never clears it.
                if (argument == BookmarkStart.b("", 1))
                {
                    useShapeOnly = true;
                }
                break;
            case 2:
                {
                    // The base style is found by the level number that follows a prefix in
                    // currentText. It is applied only in the style-sheet state, while a style is
                    // being defined, when the name exists in styles and when the style is not a
                    // table style; otherwise nothing changes.
                    int level = ParseNumberAfterPrefix(BookmarkStart.b("", 1), currentText);
                    string baseStyleName = FindStyleByLevel(level, styles);
                    if (GetFormFieldState() != FormFieldState.StyleSheet) return;
                    if (currentStyle == null) return;
                    if (!styles.ContainsKey(baseStyleName)) return;
                    if (currentStyle is TableStyle2) return;
                    currentStyle.ApplyBaseStyle(styles[baseStyleName].Name);
                    break;
                }
            case 3:
                // Outside the style sheet, this word applies an existing paragraph style named by
                // currentText to the current paragraph. An unknown name is ignored.
                if (GetFormFieldState() != FormFieldState.StyleSheet)
                {
                    if (styles.ContainsKey(currentText))
                    {
                        GetParagraph().ApplyStyle(styles[currentText].Name);
                    }
                    break;
                }
                // Inside the style sheet, it starts a new paragraph style keyed by currentText
                // with no base style, and the words that follow describe this style.
                styleKey = currentText;
                currentStyle = new ParagraphStyle(document, false);
                if (currentStyle.BaseStyle != null)
                {
                    currentStyle.ClearBaseStyle();
                }
                // ExceedsLimit decides from currentText whether the new style is marked as custom.
                if (ExceedsLimit(BookmarkStart.b("", 1), currentText))
                {
                    currentStyle.IsCustomStyle = true;
                }
                // The scratch paragraph that collects the style's paragraph properties is reset if
                // it exists. Otherwise it is created, with widow control turned off.
                if (currentParagraph != null)
                {
                    ResetParagraphFormat(currentParagraph.Format);
                }
                else
                {
                    currentParagraph = new Paragraph(document);
                    DisableWidowControl(GetParagraph().Format);
                }
                // A fresh formatting state makes character words inside the definition start from
                // defaults, and generatedStyleName is cleared for the new style.
                activeBlock = CreateFormatState();
                generatedStyleName = string.Empty;
                break;
            case 4:
                // Character style definitions are started only inside the style sheet. Elsewhere
                // the word is ignored.
                if (GetFormFieldState() != FormFieldState.StyleSheet) return;
                styleKey = currentText;
                currentStyle = new CharacterStyle2(document);
                activeBlock = CreateFormatState();
                generatedStyleName = string.Empty;
                break;
            case 5:
                if (GetFormFieldState() != FormFieldState.StyleSheet) return;
                // The previous hasBorderSpacing value is saved on skipStack before it is forced
                // on, so the code that ends the table style can restore it.
                skipStack.Push(hasBorderSpacing);
                hasBorderSpacing = true;
                styleKey = currentText;
                currentStyle = new TableStyle2(document);
                // The cell and row formats for the table style start with every padding at 0
                // instead of taking default paddings.
                styleCellFormat = new CellFormat();
                styleCellFormat.Paddings.All = 0f;
                styleRowFormat = new RowFormat();
                styleRowFormat.SetDocument(document);
                styleRowFormat.Paddings.All = 0f;
                activeBlock = CreateFormatState();
                generatedStyleName = string.Empty;
                break;
            case 6:
                {
                    // Adds columnCount columns, each with the width from ComputeColumnWidth and a
                    // spacing of 36, then makes the first column current. An argument of 0, a null
                    // argument or a negative count adds no columns, and if the section then has
                    // none the case returns before ApplyColumn.
                    int columnCount = Convert.ToInt32(argument);
                    float columnWidth = ComputeColumnWidth(columnCount);
                    for (int column = 0; column < columnCount; column++)
                    {
                        GetSection().AddColumn(columnWidth, 36f);
                    }
                    if (GetSection().Columns.Count == 0) return;
                    ApplyColumn(GetSection().Columns[0]);
                    break;
                }
            case 7:
                {
                    // Selects a column by its 1-based number. 0, negative numbers and numbers
                    // above the column count are ignored; with three columns, an argument of 3
                    // selects Columns[2].
                    int columnNumber = Convert.ToInt32(argument);
                    if (columnNumber < 1 || GetSection().Columns.Count < columnNumber) return;
                    ApplyColumn(GetSection().Columns[columnNumber - 1]);
                }
                break;
            case 8:
            case 9:
                // Two keywords share this case, and both set the spacing of the column made
                // current by case 6 or 7.
                GetColumn().Space = ParseTwipsToPoints(argument);
                break;
            case 10:
                // An explicit width on one column of a multi-column section turns off
                // EqualColumnWidth. A section with a single column keeps that setting.
                GetColumn().Width = ParseTwipsToPoints(argument);
                if (GetSection().Columns.Count > 1)
                {
                    GetSection().PageSetup.EqualColumnWidth = false;
                }
                break;
            case 11:
                {
                    // The column break goes through AppendItem, the same insertion path that notes
                    // and shapes use.
                    Break columnBreak = new Break(document, BreakType.ColumnBreak);
                    AppendItem(columnBreak);
                    break;
                }
            case 12:
                // Arguments 0 to 5 each map to a view type, and both 2 and 5 select OutlineLayout.
                // Any other number leaves the view type as it was.
                switch (Convert.ToInt32(argument))
                {
                    case 0:
                        document.ViewSetup.DocumentViewType = DocumentViewType.None;
                        break;
                    case 1:
                        document.ViewSetup.DocumentViewType = DocumentViewType.NormalLayout;
                        break;
                    case 2:
                        document.ViewSetup.DocumentViewType = DocumentViewType.OutlineLayout;
                        break;
                    case 3:
                        document.ViewSetup.DocumentViewType = DocumentViewType.PrintLayout;
                        break;
                    case 4:
                        document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
                        break;
                    case 5:
                        document.ViewSetup.DocumentViewType = DocumentViewType.OutlineLayout;
                        break;
                }
                break;
            case 13:
                // The zoom percent is stored as given, without a range check.
                document.ViewSetup.ZoomPercent = Convert.ToInt32(argument);
                break;
            case 14:
                // Arguments 0 to 3 select a zoom type. Other numbers leave it unchanged.
                switch (Convert.ToInt32(argument))
                {
                    case 0:
                        document.ViewSetup.ZoomType = ZoomType.None;
                        break;
                    case 1:
                        document.ViewSetup.ZoomType = ZoomType.FullPage;
                        break;
                    case 2:
                        document.ViewSetup.ZoomType = ZoomType.PageWidth;
                        break;
                    case 3:
                        document.ViewSetup.ZoomType = ZoomType.TextFit;
                        break;
                }
                break;
            case 15:
                // hasOddEvenHeaders keeps the setting on this object as well as in the section's
                // page setup.
                hasOddEvenHeaders = true;
                GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
                break;
            case 16:
                // Orientation is written to the shared layout object, not to the section's page
                // setup.
                layout.Orientation = PageOrientation.Landscape;
                break;
            case 17:
                GetSection().PageSetup.DifferentFirstPageHeaderFooter = true;
                break;
            case 18:
            case 19:
                // The header cases 18 to 21 set isFieldResult, and the footer cases 22 to 25 set
                // isListText. Either flag makes cases 139 and 140 ignore header and footer
                // distances while the group is read. Each case records a group name and makes the
                // target header or footer currentBody.
                isFieldResult = true;
                hasBorderStyle = false;
                levelTextStack.Push(BookmarkStart.b("", 1));
                headerFooterType = HeaderFooterType.HeaderOdd;
                currentBody = GetSection().HeadersFooters.OddHeader;
                // Existing content of the target header or footer is removed, so a later
                // definition of the same kind replaces an earlier one instead of adding to it.
                if (currentBody.ChildObjects.Count != 0)
                {
                    currentBody.ChildObjects.Clear();
                }
                break;
            case 20:
                isFieldResult = true;
                hasBorderStyle = false;
                levelTextStack.Push(BookmarkStart.b("", 1));
                headerFooterType = HeaderFooterType.HeaderEven;
                currentBody = GetSection().HeadersFooters.EvenHeader;
                if (currentBody.ChildObjects.Count != 0)
                {
                    currentBody.ChildObjects.Clear();
                }
                break;
            case 21:
                isFieldResult = true;
                hasBorderStyle = false;
                levelTextStack.Push(BookmarkStart.b("", 1));
                headerFooterType = HeaderFooterType.HeaderFirstPage;
                currentBody = GetSection().HeadersFooters.FirstPageHeader;
                if (currentBody.ChildObjects.Count != 0)
                {
                    currentBody.ChildObjects.Clear();
                }
                break;
            case 22:
                isListText = true;
                hasBorderStyle = false;
                levelTextStack.Push(BookmarkStart.b("", 1));
                // Footers follow the same steps as headers but set isListText instead of
                // isFieldResult.
                headerFooterType = HeaderFooterType.FooterEven;
                currentBody = GetSection().HeadersFooters.EvenFooter;
                if (currentBody.ChildObjects.Count != 0)
                {
                    currentBody.ChildObjects.Clear();
                }
                break;
            case 23:
                isListText = true;
                hasBorderStyle = false;
                levelTextStack.Push(BookmarkStart.b("", 1));
                headerFooterType = HeaderFooterType.FooterFirstPage;
                currentBody = GetSection().HeadersFooters.FirstPageFooter;
                if (currentBody.ChildObjects.Count != 0)
                {
                    currentBody.ChildObjects.Clear();
                }
                break;
            case 24:
            case 25:
                isListText = true;
                hasBorderStyle = false;
                levelTextStack.Push(BookmarkStart.b("", 1));
                headerFooterType = HeaderFooterType.FooterOdd;
                currentBody = GetSection().HeadersFooters.OddFooter;
                if (currentBody.ChildObjects.Count != 0)
                {
                    currentBody.ChildObjects.Clear();
                }
                break;
            case 26:
                // Starts a footnote. inPageBreak marks that text now goes into a note, the note is
                // inserted at the current position, and its marker gets the current character
                // formatting.
                inPageBreak = true;
                footnote = new Footnote(document);
                footnote.FootnoteType = FootnoteType.Footnote;
                AppendItem(footnote);
                ApplyCharacterFormat(footnote.MarkerCharacterFormat, activeBlock);
                // If isFirstParagraph is true at this point, the note is not auto-numbered. Case
                // 28 seen outside a note clears that flag, so the next note is auto-numbered.
                if (isFirstParagraph)
                {
                    footnote.IsAutoNumbered = false;
                }
                else
                {
                    footnote.IsAutoNumbered = true;
                }
                // Everything that describes the current insertion point is saved before text moves
                // into the note body. The paragraph, body, table, row and cell go on stacks, and
                // the column and index counters and the table flags go into saved fields. The code
                // that closes the note must restore them in matching order, or text after the note
                // lands in the wrong container.
                textNames.Push(BookmarkStart.b("", 1));
                paragraphQueue.Push(GetParagraph());
                currentParagraph = null;
                bodyQueue.Push(currentBody);
                currentBody = footnote.TextBody;
                isFirstParagraph = true;
                savedColumnIndex = columnIndex2;
                savedIndexBackup = savedIndex;
                savedInTable = inTable;
                savedRowPending = rowPending;
                // Inside the note, table tracking starts empty, so a table that is open outside
                // does not receive the note's paragraphs.
                columnIndex2 = 0;
                savedIndex = 0;
                inTable = false;
                rowPending = false;
                tableQueue.Push(currentTable);
                rowStack.Push(currentRow);
                cellStack.Push(currentCell);
                currentTable = null;
                currentRow = null;
                currentCell = null;
                // The per-cell format map is swapped for an empty dictionary, and the outer map
                // waits on cellFormatMapStack.
                cellFormatMapStack.Push(cellFormats);
                cellFormats = new Dictionary<int, CellFormat>();
                break;
            case 27:
                // Turns the note most recently opened by case 26 into an endnote. footnote must
                // already exist; otherwise the property access throws NullReferenceException.
                footnote.FootnoteType = FootnoteType.Endnote;
                break;
            case 28:
                if (!inPageBreak)
                {
                    isFirstParagraph = false;
                    break;
                }
                currentRange = GetParagraph().AppendText('\u0002'.ToString());
                ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
                break;
            case 29:
                // Ignored while inHyperlink is set. Otherwise hasPendingReset is raised and the
                // import state is reset before anything else.
                if (inHyperlink) return;
                hasPendingReset = true;
                ResetImportState();
                // Outside lists and table spacing, a new paragraph is started.
                if (!inList && !hasBorderSpacing)
                {
                    BeginNewParagraph();
                    break;
                }
                // Inside a table, or with table spacing on, the existing paragraph is kept, its
                // format is reset and a fixed style is applied. Without a current paragraph, there
                // is nothing to reset.
                if (!hasBorderSpacing && !inTable) return;
                if (currentParagraph == null) return;
                ResetParagraphFormat(currentParagraph.Format);
                currentParagraph.ApplyStyle(BookmarkStart.b("", 1));
                break;
            case 30:
                // Ignored inside a list. The current list level template is saved on groupStack2
                // and cleared, so the template being read starts empty and the outer one can be
                // restored later.
                if (inList) return;
                bookmarkNames.Push(BookmarkStart.b("", 1));
                groupStack2.Push(listLevelTemplate);
                activeBlock = CreateFormatState();
                listLevelTemplate = null;
                inListTemplate = true;
                break;
            case 31:
                // Ends the paragraph. While inTable2 is set, the format of the paragraph that
                // GetParagraph returns afterwards is copied into fieldValues' paragraph format.
                EndParagraph();
                if (inTable2)
                {
                    CopyParagraphFormat(GetParagraph().Format, fieldValues.GetParagraphFormat());
                }
                break;
            case 32:
                activeBlock.ShadowState = LinkUnderlineMode.On;
                break;
            case 33:
                activeBlock.ShadowState = LinkUnderlineMode.Off;
                break;
            case 34:
                activeBlock.IsEmphasized = true;
                break;
            case 35:
                {
                    // A null argument gives an after-spacing of 0. Any other value goes through
                    // ParseTwipsToPoints.
                    float afterSpacing = 0f;
                    if (argument != null)
                    {
                        afterSpacing = ParseTwipsToPoints(argument);
                    }
                    GetParagraph().Format.AfterSpacing = afterSpacing;
                    break;
                }
            case 36:
                // Only an argument of exactly 1 turns on auto spacing. 0 and other numbers leave
                // the current value as it was rather than clearing it; case 38 follows the same
                // rule.
                if (Convert.ToInt32(argument) == 1)
                {
                    GetParagraph().Format.AfterAutoSpacing = true;
                }
                break;
            case 37:
                {
                    // Unlike case 35, there is no null check: the argument goes straight to
                    // ParseTwipsToPoints.
                    float beforeSpacing = ParseTwipsToPoints(argument);
                    GetParagraph().Format.BeforeSpacing = beforeSpacing;
                    break;
                }
            case 38:
                if (Convert.ToInt32(argument) == 1)
                {
                    GetParagraph().Format.BeforeAutoSpacing = true;
                }
                break;
            case 39:
                {
                    // The argument is halved, so 24 gives 12 and 21 gives 10.5. A null argument
                    // sets the size to 0.
                    float fontSize = 0f;
                    if (argument != null)
                    {
                        fontSize = float.Parse(argument) / 2f;
                    }
                    activeBlock.FontSize = fontSize;
                    break;
                }
            case 40:
                activeBlock.SubSuperScript = SubSuperScript.SuperScript;
                break;
            case 41:
                activeBlock.SubSuperScript = SubSuperScript.SubScript;
                break;
            case 42:
                {
                    // Raises text by half the argument, so 6 gives 3. A zero or missing argument
                    // stores float.MaxValue, the same value case 43 uses, instead of 0. The write
                    // is skipped if that value is already there.
                    float raise = 0f;
                    if (argument != null)
                    {
                        raise = float.Parse(argument, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
                    }
                    if (raise != 0f)
                    {
                        activeBlock.TextPosition = raise;
                    }
                    else if (activeBlock.TextPosition != float.MaxValue)
                    {
                        activeBlock.TextPosition = float.MaxValue;
                    }
                    break;
                }
            case 43:
                {
                    // Same as case 42 but negated: an argument of 6 sets TextPosition to -3.
                    float lower = 0f;
                    if (argument != null)
                    {
                        lower = float.Parse(argument, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
                    }
                    if (lower != 0f)
                    {
                        activeBlock.TextPosition = -lower;
                    }
                    else if (activeBlock.TextPosition != float.MaxValue)
                    {
                        activeBlock.TextPosition = float.MaxValue;
                    }
                    break;
                }
            case 44:
                {
                    // Spacing is the argument divided by 20, so 40 gives 2 and -10 gives -0.5. A
                    // null argument sets 0.
                    float spacing = 0f;
                    if (argument != null)
                    {
                        spacing = float.Parse(argument, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
                    }
                    activeBlock.CharacterSpacing = spacing;
                    break;
                }
            case 45:
                {
                    // Here the divisor is 4, so 10 gives 2.5. A result of 0, including a null
                    // argument, leaves CharacterSpacing untouched, whereas case 44 writes the 0.
                    float spacing = 0f;
                    if (argument != null)
                    {
                        spacing = float.Parse(argument, NumberStyles.Float, CultureInfo.InvariantCulture) / 4f;
                    }
                    if (spacing != 0f)
                    {
                        activeBlock.CharacterSpacing = spacing;
                    }
                    break;
                }
            case 46:
                activeBlock.SubSuperScript = SubSuperScript.None;
                break;
            case 47:
                {
                    // The sign of the converted value chooses the rule. A negative value such as
                    // -12 gives Exactly 12, a positive one gives AtLeast with that value, and 0
                    // falls back to AtLeast 12.
                    float lineSpacing = ParseTwipsToPoints(argument);
                    if (lineSpacing < 0f)
                    {
                        GetParagraph().Format.LineSpacingRule = LineSpacingRule.Exactly;
                        GetParagraph().Format.LineSpacing = -lineSpacing;
                    }
                    else if (lineSpacing != 0f)
                    {
                        GetParagraph().Format.LineSpacingRule = LineSpacingRule.AtLeast;
                        GetParagraph().Format.LineSpacing = lineSpacing;
                    }
                    else
                    {
                        GetParagraph().Format.LineSpacingRule = LineSpacingRule.AtLeast;
                        GetParagraph().Format.LineSpacing = 12f;
                    }
                    break;
                }
            case 48:
                // IsPendingFrame is set for every argument. Only an argument of 1 switches the
                // rule to Multiple, and LineSpacing itself is not touched here.
                IsPendingFrame = true;
                if (Convert.ToInt32(argument) == 1)
                {
                    GetParagraph().Format.LineSpacingRule = LineSpacingRule.Multiple;
                }
                break;
            case 49:
                // The font is found by the raw token in NamedScopes, and a token missing from the
                // font table is ignored. On a match, both the font name and its charset go to the
                // formatting state.
                if (!NamedScopes.ContainsKey(token)) return;
                SelectFont(NamedScopes[token]);
                activeBlock.FontName = GetSelectedFont().GetName();
                activeBlock.FontCharset = GetSelectedFont().GetCharset();
                break;
            case 50:
                {
                    // An index passes only if it is non-negative, below the color count and
                    // present as a key. A failing index keeps the previously selected color, and
                    // SetOutline runs in both cases with whatever GetSelectedColor returns.
                    int colorIndex = Convert.ToInt32(argument);
                    if (colorIndex > -1 && IndexedScopes.Count > colorIndex && IndexedScopes.ContainsKey(colorIndex))
                    {
                        SelectColor(IndexedScopes[colorIndex]);
                    }
                    SetOutline(GetSelectedColor());
                    break;
                }
            case 51:
                // Convert.ToInt16 throws OverflowException for values outside the 16-bit range.
                activeBlock.LanguageId = Convert.ToInt16(argument);
                break;
            case 52:
                {
                    // Unlike most character words, this one checks activeBlock for null first.
                    if (activeBlock == null) return;
                    int colorIndex = Convert.ToInt32(argument);
                    // A valid index sets the text color and marks it as present. An index of 0 or
                    // below that is not in the table clears HasTextColor, and a positive index
                    // that fails the checks changes nothing.
                    if (colorIndex > -1 && IndexedScopes.Count > colorIndex && IndexedScopes.ContainsKey(colorIndex))
                    {
                        activeBlock.TextColor = IndexedScopes[colorIndex];
                        activeBlock.HasTextColor = true;
                    }
                    else if (colorIndex <= 0)
                    {
                        activeBlock.HasTextColor = false;
                    }
                    break;
                }
            case 53:
                if (activeBlock == null) return;
                activeBlock.AsianLanguageId = Convert.ToInt32(argument);
                break;
            case 54:
                if (activeBlock == null) return;
                activeBlock.BidiLanguageId = Convert.ToInt32(argument);
                break;
            case 55:
            case 56:
                {
                    // Both cases emit one character from a numeric code. currentDepth is reset to
                    // the value last pushed by case 58, and it is reduced by one when a pending
                    // space was flagged.
                    if (groupDepthStack.Count > 0)
                    {
                        currentDepth = groupDepthStack.Peek();
                    }
                    if (hasPendingSpace)
                    {
                        currentDepth--;
                        hasPendingSpace = false;
                    }
                    char symbol = (char)Convert.ToInt32(argument);
                    string tokenText = symbol.ToString();
                    // The character goes through ProcessToken like ordinary text, so an argument
                    // of 65 yields "A".
                    ProcessToken(tokenText);
                    break;
                }
            case 57:
                {
                    if (groupDepthStack.Count > 0)
                    {
                        currentDepth = groupDepthStack.Peek();
                    }
                    if (hasPendingSpace)
                    {
                        currentDepth--;
                        hasPendingSpace = false;
                    }
                    // The code is 65536 minus the argument, so an argument of 100 yields the
                    // character with code 65436. The depth handling is the same as in case 55.
                    char symbol = (char)(65536 - Convert.ToInt32(argument));
                    string tokenText = symbol.ToString();
                    ProcessToken(tokenText);
                    break;
                }
            case 58:
                // Replaces the top of groupDepthStack with the new depth instead of stacking
                // another value. Only on an empty stack is the value simply pushed, so this word
                // never raises the count above one.
                groupDepth = Convert.ToInt32(argument);
                if (groupDepthStack.Count > 0)
                {
                    groupDepthStack.Pop();
                }
                groupDepthStack.Push(groupDepth);
                break;
            case 59:
                flagStack2.Push(true);
                break;
            case 60:
                GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Center;
                break;
            case 61:
                GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Justify;
                break;
            case 62:
                // For a right-to-left paragraph the start side is the right edge, so this word
                // gives Right there and Left otherwise. Case 63 does the reverse.
                if (GetParagraph().Format.IsBidi)
                {
                    GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Right;
                }
                else
                {
                    GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Left;
                }
                break;
            case 63:
                if (GetParagraph().Format.IsBidi)
                {
                    GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Right;
                }
                break;
            case 64:
                // Tab words are ignored inside the style sheet. This one finishes the tab under
                // construction: its position is set, listLevel is advanced, the tab is stored in
                // paragraphContexts under that new number, and a fresh context starts.
                // Justification and leader words (cases 65 to 74) therefore have to arrive before
                // the position word of the same tab.
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                GetCurrentTab().SetPosition(ParseTwipsToPoints(argument));
                listLevel = listLevel + 1;
                paragraphContexts.Add(listLevel, currentTab);
                SetCurrentTab(new ImportContext());
                break;
            case 65:
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                // Besides the style sheet, justification and leader words are also ignored for
                // nested content and inside lists, which case 64 does not check.
                if (isNested) return;
                if (inList) return;
                GetCurrentTab().SetJustification(TabJustification.Centered);
                break;
            case 66:
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                if (isNested) return;
                if (inList) return;
                GetCurrentTab().SetJustification(TabJustification.Right);
                break;
            case 67:
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                if (isNested) return;
                if (inList) return;
                GetCurrentTab().SetJustification(TabJustification.Decimal);
                break;
            case 68:
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                if (isNested) return;
                if (inList) return;
                GetCurrentTab().SetJustification(TabJustification.Bar);
                // A bar tab sets justification and position together. Unlike case 64, it does not
                // store the tab or start a new one.
                GetCurrentTab().SetPosition(ParseTwipsToPoints(argument));
                break;
            case 69:
            case 70:
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                if (isNested) return;
                if (inList) return;
                // Two keywords share the dotted leader, and cases 71 and 72 likewise share the
                // hyphenated one.
                GetCurrentTab().SetLeader(TabLeader.Dotted);
                break;
            case 71:
            case 72:
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                if (isNested) return;
                if (inList) return;
                GetCurrentTab().SetLeader(TabLeader.Hyphenated);
                break;
            case 73:
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                if (isNested) return;
                if (inList) return;
                GetCurrentTab().SetLeader(TabLeader.Single);
                break;
            case 74:
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                if (isNested) return;
                if (inList) return;
                GetCurrentTab().SetLeader(TabLeader.Heavy);
                break;
            case 75:
                if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                if (isNested) return;
                if (inList) return;
                // Each occurrence advances listIndex2. While that count does not exceed the number
                // of stored stops, the stop stored under the same number by case 64 is added to
                // the paragraph, followed by a formatted run. For example, the second occurrence
                // uses the stop stored under 2. If no stored key equals the count, the loop
                // appends nothing.
                listIndex2++;
                if (paragraphContexts.Count != 0 && listIndex2 <= paragraphContexts.Count)
                {
                    foreach (KeyValuePair<int, ImportContext> context in paragraphContexts)
                    {
                        if (context.Key != listIndex2)
                        {
                            continue;
                        }
                        GetParagraph().Format.Tabs.AddTab(context.Value.GetPosition(), context.Value.GetJustification(), context.Value.GetLeader());
                        currentRange = GetParagraph().AppendText(BookmarkStart.b("", 1));
                        ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
                    }
                    break;
                }
                // Once the count passes the number of stored stops, or none were stored, only the
                // run is appended, without adding a tab stop.
                currentRange = GetParagraph().AppendText(BookmarkStart.b("", 1));
                ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
                break;
            case 76:
                {
                    float indent = ParseTwipsToPoints(argument);
                    // This keyword negates the converted value for the first-line indent, while
                    // case 77 keeps the value as it is.
                    GetParagraph().Format.FirstLineIndent = -indent;
                    break;
                }
            case 77:
                {
                    float indent = ParseTwipsToPoints(argument);
                    GetParagraph().Format.FirstLineIndent = indent;
                    break;
                }
            case 78:
            case 81:
            case 84:
            case 114:
            case 338:
            case 339:
            case 340:
            case 341:
            case 445:
                // These indexes are recognised but have no effect. Returning here also keeps
                // default from treating them as text.
                return;
            case 79:
                {
                    // For a right-to-left paragraph the value goes to RightIndent, otherwise to
                    // LeftIndent. Case 80 does the same with the sign flipped, and cases 82 and 83
                    // mirror both for the other side.
                    float indent = ParseTwipsToPoints(argument);
                    if (GetParagraph().Format.IsBidi)
                    {
                        GetParagraph().Format.RightIndent = indent;
                    }
                    else
                    {
                        GetParagraph().Format.LeftIndent = indent;
                    }
                    break;
                }
            case 80:
                {
                    float indent = ParseTwipsToPoints(argument);
                    if (GetParagraph().Format.IsBidi)
                    {
                        GetParagraph().Format.RightIndent = -indent;
                    }
                    else
                    {
                        GetParagraph().Format.LeftIndent = -indent;
                    }
                    break;
                }
            case 82:
                {
                    float indent = ParseTwipsToPoints(argument);
                    if (GetParagraph().Format.IsBidi)
                    {
                        GetParagraph().Format.LeftIndent = indent;
                    }
                    else
                    {
                        GetParagraph().Format.RightIndent = indent;
                    }
                    break;
                }
            case 83:
                {
                    float indent = ParseTwipsToPoints(argument);
                    if (GetParagraph().Format.IsBidi)
                    {
                        GetParagraph().Format.LeftIndent = -indent;
                    }
                    else
                    {
                        GetParagraph().Format.RightIndent = -indent;
                    }
                    break;
                }
            case 85:
                GetParagraph().Format.KeepLines = true;
                break;
            case 86:
                GetParagraph().Format.KeepFollow = true;
                break;
            case 87:
            case 88:
                // Both keywords hand the whole word to SetOutlineLevel.
                SetOutlineLevel(token, keyword, argument);
                break;
            case 89:
                GetParagraph().Format.PageBreakBefore = true;
                break;
            case 90:
                GetParagraph().Format.IsContextualSpacing = true;
                break;
            case 91:
                GetParagraph().Format.IsWidowControl = true;
                break;
            case 92:
                GetParagraph().Format.IsWidowControl = false;
                break;
            case 93:
                GetParagraph().AppendBreak(BreakType.PageBreak);
                break;
            case 94:
                GetParagraph().Format.WrapFrameAround = true;
                break;
            case 95:
                // ToTextureStyle turns the numeric pattern argument into a texture. Cases 96 to
                // 107 each set one fixed texture instead.
                GetParagraph().Format.TextureStyle = ToTextureStyle(Convert.ToInt32(argument));
                break;
            case 96:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureCross;
                break;
            case 97:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkCross;
                break;
            case 98:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkDiagonalCross;
                break;
            case 99:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkDiagonalDown;
                break;
            case 100:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkDiagonalUp;
                break;
            case 101:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkHorizontal;
                break;
            case 102:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkVertical;
                break;
            case 103:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureDiagonalCross;
                break;
            case 104:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureDiagonalDown;
                break;
            case 105:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureDiagonalUp;
                break;
            case 106:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureHorizontal;
                break;
            case 107:
                GetParagraph().Format.TextureStyle = TextureStyle.TextureVertical;
                break;
            case 108:
                // A null argument or any non-zero value turns the state on, and only an explicit 0
                // turns it off. Cases 109 to 112 and 117 follow the same rule.
                if (argument != null && Convert.ToInt32(argument) == 0)
                {
                    activeBlock.BoldState = LinkUnderlineMode.Off;
                }
                else
                {
                    activeBlock.BoldState = LinkUnderlineMode.On;
                }
                break;
            case 109:
                if (argument != null && Convert.ToInt32(argument) == 0)
                {
                    activeBlock.ItalicState = LinkUnderlineMode.Off;
                }
                else
                {
                    activeBlock.ItalicState = LinkUnderlineMode.On;
                }
                break;
            case 110:
                if (argument != null && Convert.ToInt32(argument) == 0)
                {
                    activeBlock.CapsState = LinkUnderlineMode.Off;
                }
                else
                {
                    activeBlock.CapsState = LinkUnderlineMode.On;
                }
                break;
            case 111:
                if (argument != null && Convert.ToInt32(argument) == 0)
                {
                    activeBlock.SmallCapsState = LinkUnderlineMode.Off;
                }
                else
                {
                    activeBlock.SmallCapsState = LinkUnderlineMode.On;
                }
                break;
            case 112:
                if (argument != null && Convert.ToInt32(argument) == 0)
                {
                    activeBlock.UnderlineState = LinkUnderlineMode.Off;
                }
                else
                {
                    activeBlock.UnderlineState = LinkUnderlineMode.On;
                }
                break;
            case 113:
                // The thick style also turns the underline on, while case 116 sets the double
                // style without touching UnderlineState.
                activeBlock.UnderlineState = LinkUnderlineMode.On;
                activeBlock.UnderlineStyle = UnderlineStyle.Thick;
                break;
            case 115:
                // Turns the underline off and leaves its style as it was.
                activeBlock.UnderlineState = LinkUnderlineMode.Off;
                break;
            case 116:
                activeBlock.UnderlineStyle = UnderlineStyle.Double;
                break;
            case 117:
                if (argument != null && Convert.ToInt32(argument) == 0)
                {
                    activeBlock.StrikeState = LinkUnderlineMode.Off;
                }
                else
                {
                    activeBlock.StrikeState = LinkUnderlineMode.On;
                }
                break;
            case 118:
                HandleSectionBreak();
                break;
            case 119:
                GetSection().BreakCode = SectionBreakType.NoBreak;
                break;
            case 120:
                GetSection().BreakCode = SectionBreakType.NewColumn;
                break;
            case 121:
                GetSection().BreakCode = SectionBreakType.NewPage;
                break;
            case 122:
                GetSection().BreakCode = SectionBreakType.EvenPage;
                break;
            case 123:
                GetSection().BreakCode = SectionBreakType.Oddpage;
                break;
            case 124:
                // Closes the current section. The pending paragraph is placed and appended to the
                // body, ClearHeadersFooters and ApplyPageSetup run on the section, and the section
                // field is then cleared.
                EnterCellContext();
                AppendParagraphToBody(GetParagraph());
                ClearHeadersFooters(GetSection());
                ApplyPageSetup();
                section = null;
                break;
            case 125:
            case 126:
                // Two keywords each cover the left, right, top and bottom margins. The values go
                // to the layout object as nullable floats.
                layout.SetLeftMargin(new float?(ParseTwipsToPoints(argument)));
                break;
            case 127:
            case 128:
                layout.SetRightMargin(new float?(ParseTwipsToPoints(argument)));
                break;
            case 129:
            case 130:
                layout.SetTopMargin(new float?(ParseTwipsToPoints(argument)));
                break;
            case 131:
            case 132:
                layout.SetBottomMargin(new float?(ParseTwipsToPoints(argument)));
                break;
            case 133:
                layout.SetGutter(new float?(ParseTwipsToPoints(argument)));
                break;
            case 134:
                layout.MirrorMargins = true;
                break;
            case 135:
            case 136:
                // The width is written to the shared layout.PageSize, and the section gets that
                // page size. Only one of the two keywords marks the size as custom; cases 137 and
                // 138 handle the height the same way.
                layout.PageSize.Width = ParseTwipsToPoints(argument);
                GetSection().PageSetup.PageSize = layout.PageSize;
                if (keyword == BookmarkStart.b("", 1))
                {
                    layout.HasCustomPageSize = true;
                }
                break;
            case 137:
            case 138:
                layout.PageSize.Height = ParseTwipsToPoints(argument);
                GetSection().PageSetup.PageSize = layout.PageSize;
                if (keyword == BookmarkStart.b("", 1))
                {
                    layout.HasCustomPageSize = true;
                }
                break;
            case 139:
                // Header and footer distances are ignored while isListText or isFieldResult is
                // set, that is, while a footer or header group from cases 18 to 25 is being read.
                if (isListText) return;
                if (isFieldResult) return;
                layout.HeaderDistance = ParseTwipsToPoints(argument);
                break;
            case 140:
                if (isListText) return;
                if (isFieldResult) return;
                layout.FooterDistance = ParseTwipsToPoints(argument);
                break;
            case 141:
                layout.ColumnSpacing = ParseTwipsToPoints(argument);
                break;
            case 142:
                if (inTable2) return;
                if (inBookmark) return;
                if (inHyperlink) return;
                // Adds one byte to byteBuffer and decodes the whole buffer into one run, so bytes
                // collected earlier are emitted together with this one, and then clears the
                // buffer. Cases 143 to 145, 214 and 215 repeat these steps with other byte values.
                // Nothing happens while inTable2, inBookmark or inHyperlink is set.
                byteBuffer.Add((byte)146);
                currentRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                byteBuffer.Clear();
                ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
                break;
            case 143:
                if (inTable2) return;
                if (inBookmark) return;
                if (inHyperlink) return;
                byteBuffer.Add((byte)145);
                currentRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                byteBuffer.Clear();
                ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
                break;
            case 144:
                if (inTable2) return;
                if (inBookmark) return;
                if (inHyperlink) return;
                byteBuffer.Add((byte)148);
                currentRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                byteBuffer.Clear();
                ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
                break;
            case 145:
                if (inTable2) return;
                if (inBookmark) return;
                if (inHyperlink) return;
                byteBuffer.Add((byte)147);
                currentRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                byteBuffer.Clear();
                ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
                break;
            case 146:
                // Cases 146 to 209 each set one compatibility option in the document's settings,
                // some to true and some to false. The index-to-option mapping exists only in these
                // cases.
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option1, true);
                break;
            case 147:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option4, true);
                break;
            case 148:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option3, true);
                break;
            case 149:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option2, true);
                break;
            case 150:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option5, true);
                break;
            case 151:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option6, true);
                break;
            case 152:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option8, true);
                break;
            case 153:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option7, true);
                break;
            case 154:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option9, true);
                break;
            case 155:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option12, true);
                break;
            case 156:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option11, true);
                break;
            case 157:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option23, true);
                break;
            case 158:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option25, true);
                break;
            case 159:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option24, true);
                break;
            case 160:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option19, true);
                break;
            case 161:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option16, false);
                break;
            case 162:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option32, true);
                break;
            case 163:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option31, true);
                break;
            case 164:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option30, true);
                break;
            case 165:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option33, false);
                break;
            case 166:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option34, false);
                break;
            case 167:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option37, false);
                break;
            case 168:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option39, false);
                break;
            case 169:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option40, false);
                break;
            case 170:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option41, false);
                break;
            case 171:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option42, false);
                break;
            case 172:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option46, true);
                break;
            case 173:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option47, false);
                break;
            case 174:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option44, false);
                break;
            case 175:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option48, false);
                break;
            case 176:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option21, false);
                break;
            case 177:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option15, false);
                break;
            case 178:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option22, true);
                break;
            case 179:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option45, false);
                break;
            case 180:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option26, true);
                break;
            case 181:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option28, true);
                break;
            case 182:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option27, true);
                break;
            case 183:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option36, true);
                break;
            case 184:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option63, false);
                break;
            case 185:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option14, false);
                break;
            case 186:
                // This case switches the layout options as a whole through SetLayoutOptions(false)
                // rather than setting one option.
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetLayoutOptions(false);
                break;
            case 187:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option17, true);
                break;
            case 188:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option38, true);
                break;
            case 189:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option10, true);
                break;
            case 190:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option61, false);
                break;
            case 191:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option62, false);
                break;
            case 192:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option59, false);
                break;
            case 193:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option52, false);
                break;
            case 194:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option43, false);
                break;
            case 195:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option20, true);
                break;
            case 196:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option56, false);
                break;
            case 197:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option55, false);
                break;
            case 198:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option51, false);
                break;
            case 199:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option13, false);
                break;
            case 200:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option49, false);
                break;
            case 201:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option53, false);
                break;
            case 202:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option57, false);
                break;
            case 203:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option64, false);
                break;
            case 204:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option65, false);
                break;
            case 205:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option58, false);
                break;
            case 206:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option50, false);
                break;
            case 207:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option54, false);
                break;
            case 208:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option60, false);
                break;
            case 209:
                GetParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.Option23, true);
                break;
            case 210:
                // Cases 210 to 213 change document settings directly instead of going through the
                // compatibility options.
                GetParagraph().Document.Settings.EmbedFonts = false;
                break;
            case 211:
                GetParagraph().Document.Settings.DisplayBackground = false;
                break;
            case 212:
                GetParagraph().Document.Settings.CharacterSpacingControl = CharacterSpacing.doNotCompress;
                break;
            case 213:
                GetParagraph().Document.Settings.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
                break;
            case 214:
                if (inTable2) return;
                if (inBookmark) return;
                if (inHyperlink) return;
                byteBuffer.Add((byte)150);
                currentRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                byteBuffer.Clear();
                ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
                break;
            case 215:
                if (inTable2) return;
                if (inBookmark) return;
                if (inHyperlink) return;
                byteBuffer.Add((byte)151);
                currentRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                byteBuffer.Clear();
                ApplyCharacterFormat(currentRange.CharacterFormat, activeBlock);
                break;
            case 216:
                {
                    // The background color accepts only indexes above 0, while the text color in
                    // case 52 also accepts 0. An index of 0 or below clears HasBackColor, a
                    // positive index that fails the checks changes nothing, and a valid one also
                    // becomes the selected color.
                    int colorIndex = Convert.ToInt32(argument);
                    if (colorIndex > 0 && IndexedScopes.Count > colorIndex && IndexedScopes.ContainsKey(colorIndex))
                    {
                        SelectColor(IndexedScopes[colorIndex]);
                        activeBlock.BackColor = GetSelectedColor();
                        activeBlock.HasBackColor = true;
                    }
                    else if (colorIndex <= 0)
                    {
                        activeBlock.HasBackColor = false;
                    }
                    break;
                }
            case 217:
                // Cases 217 and 218 both start an entry held in listState, which makes the start
                // of this method route later words to ApplyFrameProperty. hasPendingBreak is
                // written before the open-entry check, so a second such word inside an open entry
                // still changes it, although no new entry is created.
                hasPendingBreak = false;
                if (hasPendingEntry) return;
                headerNames.Push(BookmarkStart.b("", 1));
                hasPendingEntry = true;
                listState = new PictureOptions();
                break;
            case 218:
                hasPendingBreak = true;
                if (hasPendingEntry) return;
                headerNames.Push(BookmarkStart.b("", 1));
                hasPendingEntry = true;
                listState = new PictureOptions();
                break;
            case 219:
                // Inside an existing group, a new group is added as its child and the outer group
                // is pushed on shapeStack, so groups nest. Otherwise a top-level group is inserted
                // at the current position and inPicture and inShapeGroup are set.
                bookmarkNames3.Push(BookmarkStart.b("", 1));
                if (inShapeGroup)
                {
                    shape = new ShapeGroup(document);
                    parentGroup.ChildObjects.Add(shape);
                    shapeStack.Push((ShapeObject)parentGroup);
                    parentGroup = shape as ShapeGroup;
                    break;
                }
                inPicture = true;
                inShapeGroup = true;
                shape = new ShapeGroup(document);
                parentGroup = shape as ShapeGroup;
                AppendItem(shape);
                break;
            case 220:
                bookmarkNames3.Push(BookmarkStart.b("", 1));
                // Outside any picture, this starts a top-level shape. It is inserted at the
                // current position only when isFloating (case 287) is not set.
                if (!inPicture)
                {
                    inPicture = true;
                    shape = new ShapeObject(document);
                    if (!isFloating)
                    {
                        AppendItem(shape);
                    }
                    break;
                }
                // Inside a picture, the new shape must belong to a parent of type Group; without
                // one, the word is ignored.
                if (parentGroup == null) return;
                if (parentGroup.ShapeType != ShapeType.Group) return;
                // When the group's coordinate size is exactly 1000 by 1000, attributes 4127 and
                // 4128 are set and NumLevel is derived as CoordSizeWidth / (Width * 20), rounded.
                // Width 25 gives 1000 / 500 = 2. Width 100 gives 0.5, which Math.Round rounds to 0
                // (to even), and any result below 1 becomes 1. A Width of 0 skips NumLevel.
                if (parentGroup.CoordSizeWidth == 1000 && parentGroup.CoordSizeHeight == 1000)
                {
                    parentGroup.SetAttribute(4127, wcl_Offset());
                    if (parentGroup.Width != 0d)
                    {
                        int levelCount = (int)Math.Round(parentGroup.CoordSizeWidth / (parentGroup.Width * 20d));
                        ShapeGroup group = parentGroup;
                        if (levelCount > 0)
                        {
                            group.NumLevel = levelCount;
                        }
                        else
                        {
                            group.NumLevel = 1;
                        }
                    }
                    // shape still refers to the previous shape at this point, because the new one
                    // is created only below.
                    parentGroup.SetAttribute(4128, pendingY - shape.CoordOriginY);
                }
                // The parent group is pushed so it can be restored when the child shape ends, and
                // the new shape then replaces shape.
                shapeStack.Push((ShapeObject)parentGroup);
                shape = new ShapeObject(document);
                break;
            case 221:
                // IsSuppressed blocks both the frame routing and the shape routing at the top of
                // this method. Case 227 sets it as well.
                IsSuppressed = true;
                break;
            case 222:
                nameHistory.Push(BookmarkStart.b("", 1));
                inTab = true;
                // Case 223 later sets this object's link type, so it relies on this object
                // existing.
                oleObject = new DocOleObject(document);
                break;
            case 223:
                oleObject.SetLinkType(OleLinkType.Embed);
                break;
            case 224:
                // shapeNames2 is created on first use.
                if (shapeNames2 == null)
                {
                    shapeNames2 = new Stack<string>();
                }
                shapeNames2.Push(BookmarkStart.b("", 1));
                inEmbeddedObject = true;
                break;
            case 225:
                // Switches the tokenizer to binary mode and turns off its text skipping, and
                // inFrame records that this is in effect.
                tokenizer.SetBinaryMode(true);
                tokenizer.SetSkipText(false);
                inFrame = true;
                break;
            case 226:
                borderNames.Push(BookmarkStart.b("", 1));
                inComment = true;
                break;
            case 227:
                IsSuppressed = true;
                shapeNames.Push(BookmarkStart.b("", 1));
                break;
            case 228:
                activeBlock.WrapMode = WelriTec.Documents.TextWrappingStyle.Square;
                break;
            case 229:
                activeBlock.WrapMode = WelriTec.Documents.TextWrappingStyle.Tight;
                break;
            case 230:
                activeBlock.WrapMode = WelriTec.Documents.TextWrappingStyle.Through;
                break;
            case 231:
                // Like case 218, but it checks for an open entry first, so hasPendingBreak is
                // untouched when an entry exists. The new options start from the current shape's
                // layout through CopyShapeLayout when there is a shape.
                if (hasPendingEntry) return;
                hasPendingBreak = true;
                headerNames.Push(BookmarkStart.b("", 1));
                hasPendingEntry = true;
                listState = new PictureOptions();
                if (shape != null)
                {
                    CopyShapeLayout((ShapeBase)shape, listState);
                }
                break;
            case 232:
                isPendingBreak = true;
                hasTable = true;
                break;
            case 233:
                isPendingBreak = true;
                hasOpenSection = true;
                break;
            case 234:
                hasTableCaption = true;
                isCaption = true;
                break;
            case 235:
                hasTableCaption = true;
                inHeader = true;
                break;
            case 236:
            case 237:
                StartListItem();
                break;
            case 238:
                // ApplyListStyle gets the paragraph's list format, and hasListStyle records that
                // list formatting was seen.
                ApplyListStyle(token, keyword, argument, GetParagraph().ListFormat);
                hasListStyle = true;
                break;
            case 239:
                GetParagraph().Format.IsBidi = true;
                break;
            case 240:
                GetParagraph().Format.IsBidi = false;
                break;
            case 241:
                GetParagraph().Format.LeftIndent = ParseTwipsToPoints(argument);
                break;
            case 242:
                GetParagraph().Format.RightIndent = ParseTwipsToPoints(argument);
                break;
            case 243:
                {
                    // The argument is a 1-based index into pendingObjects, so 1 selects entry 0.
                    // int.Parse throws on null or non-numeric text. Out-of-range or null entries
                    // are ignored; a valid entry gives the paragraph its id and is added to the
                    // document's divs each time this word appears.
                    int divIndex = int.Parse(argument) - 1;
                    if (divIndex < 0 || divIndex >= pendingObjects.Count) return;
                    if (pendingObjects[divIndex] == null) return;
                    GetParagraph().Format.DivId = pendingObjects[divIndex].GetId();
                    document.WebSettings.GetDivs().Add(pendingObjects[divIndex]);
                    break;
                }
            case 244:
                // Levels 9 to 12 are ignored. Every other value, negative ones included, becomes
                // the list level number.
                if (Convert.ToInt32(argument) < 9 || Convert.ToInt32(argument) > 12)
                {
                    GetParagraph().ListFormat.ListLevelNumber = Convert.ToInt32(argument);
                }
                break;
            case 245:
                // Counts up and wraps after 8, so the index cycles through 0 to 8 and the value
                // after 8 is 0.
                currentFieldIndex++;
                if (currentFieldIndex >= 9)
                {
                    currentFieldIndex = 0;
                }
                break;
            case 246:
                {
                    if (GetFormFieldState() == FormFieldState.StyleSheet) return;
                    if (isNested) return;
                    if (inList) return;
                    // Appends symbol code 183 with the current character formatting. This is
                    // skipped in the style sheet, in nested content and in lists.
                    Symbol bullet = GetParagraph().AppendSymbol(183);
                    ApplyCharacterFormat(bullet.CharacterFormat, activeBlock);
                    break;
                }
            case 247:
                // hasListStyle is set even when a later null check ends the case early. After the
                // bullet style is applied, the bullet character is copied from GetBulletLevel, and
                // in web layout view the level is also marked Word6Legacy.
                hasListStyle = true;
                GetParagraph().ListFormat.ApplyBulletStyle();
                if (GetBulletLevel() == null) return;
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.BulletCharacter = GetBulletLevel().BulletCharacter;
                if (document.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
                {
                    GetParagraph().ListFormat.CurrentListLevel.Word6Legacy = true;
                }
                break;
            case 248:
                // Scans NamedScopes for the token and, on a match, sets the font name of the
                // current list level. CurrentListLevel must be non-null here, since this case does
                // not check it.
                foreach (KeyValuePair<string, FontEntry2> font in NamedScopes)
                {
                    if (font.Key == token)
                    {
                        SelectFont(font.Value);
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.FontName = GetSelectedFont().GetName();
                    }
                }
                break;
            case 249:
                hasListStyle = true;
                // NumberSufix is cleared after the numbered style is applied. Case 259 sets it.
                GetParagraph().ListFormat.ApplyNumberedStyle();
                GetParagraph().ListFormat.CurrentListLevel.NumberSufix = null;
                break;
            case 250:
                // Cases 250 to 286 act on the current list level and end without effect when the
                // paragraph has no list format or no current level.
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.ListLevelNumber = Convert.ToInt32(argument);
                break;
            case 251:
                {
                    if (GetParagraph().ListFormat == null) return;
                    if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                    int startAt = Convert.ToInt32(argument);
                    GetParagraph().ListFormat.CurrentListLevel.StartAt = startAt;
                    break;
                }
            case 252:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.Arabic;
                break;
            case 253:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.LowRoman;
                break;
            case 254:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.UpRoman;
                break;
            case 255:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.UpLetter;
                break;
            case 256:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.LowLetter;
                break;
            case 257:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.Ordinal;
                break;
            case 258:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.OrdinalText;
                break;
            case 259:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.NumberSufix = BookmarkStart.b("", 1);
                break;
            case 260:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                // The same converted value is used for both the level's left indent and its text
                // position.
                GetParagraph().ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent = ParseTwipsToPoints(argument);
                GetParagraph().ListFormat.CurrentListLevel.TextPosition = ParseTwipsToPoints(argument);
                break;
            case 261:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                // Tab space after is taken only in the list or list-override table states.
                if (GetFormFieldState() != FormFieldState.List && GetFormFieldState() != FormFieldState.ListOverride) return;
                GetParagraph().ListFormat.CurrentListLevel.TabSpaceAfter = ParseTwipsToPoints(argument);
                break;
            case 262:
            case 263:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                // Any non-zero argument sets bold and 0 clears it. A null argument reads as 0 and
                // clears it, unlike the character words in cases 108 to 112, where null turns the
                // state on.
                if (Convert.ToInt32(argument) != 0)
                {
                    GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.Bold = true;
                }
                else
                {
                    GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.Bold = false;
                }
                break;
            case 264:
            case 265:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                if (Convert.ToInt32(argument) != 0)
                {
                    GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.Italic = true;
                }
                else
                {
                    GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.Italic = false;
                }
                break;
            case 266:
            case 267:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                // All caps is set whatever the argument is.
                GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.AllCaps = true;
                break;
            case 268:
            case 269:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                // A non-zero argument selects single underline, and 0 or null removes the
                // underline.
                if (Convert.ToInt32(argument) != 0)
                {
                    GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                }
                else
                {
                    GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
                }
                break;
            case 270:
            case 271:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Dotted;
                break;
            case 272:
            case 273:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Dash;
                break;
            case 274:
            case 275:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Wavy;
                break;
            case 276:
            case 277:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Double;
                break;
            case 278:
            case 279:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Thick;
                break;
            case 280:
            case 281:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
                break;
            case 282:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                // The argument is halved with integer division, so 23 gives 11, not 11.5.
                GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.FontSize = Convert.ToInt32(argument) / 2;
                break;
            case 283:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                break;
            case 284:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
                break;
            case 285:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                GetParagraph().ListFormat.CurrentListLevel.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
                break;
            case 286:
                if (GetParagraph().ListFormat == null) return;
                if (GetParagraph().ListFormat.CurrentListLevel == null) return;
                // Numbering continues from the previous list, and the level text is suppressed.
                GetParagraph().ListFormat.ContinueListNumbering();
                GetParagraph().ListFormat.CurrentListLevel.NoLevelText = true;
                break;
            case 287:
                // isFloating stops shapes started by case 220 from being inserted inline.
                isFloating = true;
                annotationNames.Push(BookmarkStart.b("", 1));
                break;
            case 288:
                // Starts a row definition and detaches the current paragraph from any list.
                BeginRowDefinition();
                if (currentParagraph != null)
                {
                    currentParagraph.ListFormat.RemoveList();
                }
                break;
            case 289:
                hasBorderSpacing = true;
                break;
            case 290:
            case 291:
                EndRowDefinition();
                break;
            case 292:
                ProcessCellWidth(token, keyword, argument);
                break;
            case 293:
            case 294:
                {
                    // The current paragraph is placed into the cell context and appended, and the
                    // pending range, if any, gets the current character formatting. A new
                    // paragraph with widow control off then takes over, and rowPending is set.
                    IParagraph previous = GetParagraph();
                    EnterCellContext();
                    AppendParagraphToBody(GetParagraph());
                    if (GetPendingRange() != null)
                    {
                        ApplyCharacterFormat(GetPendingRange().CharacterFormat, activeBlock);
                    }
                    rowPending = true;
                    currentParagraph = new Paragraph(document);
                    DisableWidowControl(currentParagraph.Format);
                    // The old paragraph's format is reset first, and TransferParagraphFormat then
                    // runs from the old paragraph to the new one; this order is part of how the
                    // new paragraph gets its format.
                    ResetParagraphFormat(previous);
                    TransferParagraphFormat(previous, currentParagraph);
                    break;
                }
            case 295:
                // Ignored inside lists. An argument equal to one specific string ends table mode
                // and sets the column index to 0. Anything else, including null or empty, enters
                // table mode with table spacing on and a column index of 1.
                if (inList) return;
                if (!string.IsNullOrEmpty(argument) && argument == BookmarkStart.b("", 1))
                {
                    inTable = false;
                    hasBorderSpacing = false;
                    columnIndex2 = 0;
                }
                else
                {
                    inTable = true;
                    hasBorderSpacing = true;
                    columnIndex2 = 1;
                }
                break;
            case 296:
                // Sets the column index directly from the argument, without a range check.
                columnIndex2 = Convert.ToInt32(argument);
                break;
            case 297:
                hasRowFlag = true;
                break;
            case 298:
                if (string.IsNullOrEmpty(argument) && argument == BookmarkStart.b("", 1))
                {
                    GetRowFormat().LayoutType = LayoutType.Fixed;
                }
                else
                {
                    GetRowFormat().LayoutType = LayoutType.AutoFit;
                }
                break;
            case 299:
                GetRowFormat().Bidi = true;
                break;
            case 300:
                if (GetRow() != null)
                {
                    // The header flag is set only when a row already exists; otherwise the word
                    // has no effect.
                    GetRow().IsHeader = true;
                }
                break;
            case 301:
                GetRowFormat().IsBreakAcrossPages = true;
                break;
            case 302:
                {
                    float height = ParseTwipsToPoints(argument);
                    GetRowFormat().Height = height;
                    break;
                }
            case 303:
                {
                    float spacing = ParseTwipsToPoints(argument);
                    // This overload of SetLeft takes a nullable spacing value, while case 309 uses
                    // the overload that takes a flag.
                    currentCellState.SetLeft(new float?(spacing));
                    break;
                }
            case 304:
                {
                    float padding = ParseTwipsToPoints(argument);
                    GetRowPaddings().Bottom = padding;
                    break;
                }
            case 305:
                GetRowFormat().LeftIndent = ParseTwipsToPoints(argument);
                break;
            case 306:
                {
                    float padding = ParseTwipsToPoints(argument);
                    GetRowPaddings().Left = padding;
                    break;
                }
            case 307:
                {
                    float padding = ParseTwipsToPoints(argument);
                    GetRowPaddings().Right = padding;
                    break;
                }
            case 308:
                {
                    float padding = ParseTwipsToPoints(argument);
                    GetRowPaddings().Top = padding;
                    break;
                }
            case 309:
                if (Convert.ToInt32(argument) == 3)
                {
                    // Cases 309 to 312 act only on an argument of 3. Other values leave that side
                    // unchanged.
                    currentCellState.SetLeft(true);
                }
                break;
            case 310:
                if (Convert.ToInt32(argument) == 3)
                {
                    currentCellState.SetRight(true);
                }
                break;
            case 311:
                if (Convert.ToInt32(argument) == 3)
                {
                    currentCellState.SetTop(true);
                }
                break;
            case 312:
                if (Convert.ToInt32(argument) == 3)
                {
                    currentCellState.SetBottom(true);
                }
                break;
            case 313:
            case 314:
            case 315:
            case 316:
                {
                    // Four keywords share this case. Each marks that cell spacing is present and
                    // stores it in points.
                    GetRowFormat().HasCellSpacing = true;
                    float spacing = ParseTwipsToPoints(argument);
                    GetRowFormat().CellSpacingEx = spacing;
                    break;
                }
            case 317:
            case 318:
            case 319:
            case 320:
                GetRowFormat().HasCellSpacing = true;
                // These four only mark that spacing is present. An argument of 0, or null, also
                // resets the spacing to 0, and other values keep what was there.
                if (Convert.ToInt32(argument) == 0)
                {
                    GetRowFormat().CellSpacingEx = 0f;
                }
                break;
            case 321:
                {
                    if (GetRowFormat() == null) return;
                    // The argument must be an integer, because int.Parse throws on null or
                    // non-numeric text. The raw value is kept in baseWidth, and the row's left
                    // indent gets the converted value; case 322 does the same with both values
                    // negated.
                    int twips = int.Parse(argument);
                    float indent = ParseTwipsToPoints(twips.ToString());
                    baseWidth = Convert.ToInt32(argument);
                    GetRowFormat().LeftIndent = indent;
                    break;
                }
            case 322:
                {
                    float indent = ParseTwipsToPoints(argument);
                    baseWidth = -Convert.ToInt32(argument);
                    GetRowFormat().LeftIndent = -indent;
                    break;
                }
            case 323:
                GetRowFormat().HorizontalAlignment = RowAlignment.Center;
                break;
            case 324:
                GetRowFormat().HorizontalAlignment = RowAlignment.Left;
                break;
            case 325:
                GetRowFormat().HorizontalAlignment = RowAlignment.Right;
                break;
            case 326:
                switch (Convert.ToInt32(argument))
                {
                    case 0:
                        // Arguments 0 to 3 select the preferred width unit, and Auto also marks
                        // the row as auto-resized. Switching to percent divides an already stored
                        // positive value by 50, so 5000 becomes 100.
                        GetRowFormat().TablePreferredWidthInfo.SetUnit(WidthUnit2.None);
                        break;
                    case 1:
                        GetRowFormat().IsAutoResized = true;
                        GetRowFormat().TablePreferredWidthInfo.SetUnit(WidthUnit2.Auto);
                        break;
                    case 2:
                        GetRowFormat().TablePreferredWidthInfo.SetUnit(WidthUnit2.Percent);
                        if (GetRowFormat().TablePreferredWidthInfo.GetValue() > 0f)
                        {
                            PreferredWidth2 preferredWidth = GetRowFormat().TablePreferredWidthInfo;
                            preferredWidth.SetValue(preferredWidth.GetValue() / 50f);
                        }
                        break;
                    case 3:
                        GetRowFormat().TablePreferredWidthInfo.SetUnit(WidthUnit2.Point);
                        break;
                }
                break;
            case 327:
                {
                    // The width is read as an integer and, in percent mode, divided by 50, so 2500
                    // gives 50. With case 326 the result is the same whichever word arrives first:
                    // a raw 2500 stored before the unit is divided when case 326 switches to
                    // percent.
                    float tableWidth = Convert.ToInt32(argument);
                    WidthUnit2 unit = (WidthUnit2)GetRowFormat().TablePreferredWidthInfo[2];
                    if (unit == WidthUnit2.Percent)
                    {
                        GetRowFormat().TablePreferredWidthInfo.SetValue(tableWidth / 50f);
                    }
                    else
                    {
                        GetRowFormat().TablePreferredWidthInfo.SetValue(tableWidth);
                    }
                    break;
                }
            case 328:
                {
                    // The unit before the change is remembered because the value is adjusted only
                    // when the grid width was Auto before this word. Then a positive value is
                    // divided by 50 if the new unit is percent, or reset to 0 if the unit stays
                    // Auto. A change from any other unit returns without touching the value.
                    WidthUnit2 previousUnit = GetRowFormat().GridBeforeWidth.GetUnit();
                    switch (Convert.ToInt32(argument))
                    {
                        case 0:
                            GetRowFormat().GridBeforeWidth.SetUnit(WidthUnit2.None);
                            break;
                        case 1:
                            GetRowFormat().GridBeforeWidth.SetUnit(WidthUnit2.Auto);
                            break;
                        case 2:
                            GetRowFormat().GridBeforeWidth.SetUnit(WidthUnit2.Percent);
                            break;
                        case 3:
                            GetRowFormat().GridBeforeWidth.SetUnit(WidthUnit2.Point);
                            break;
                    }
                    if (previousUnit != WidthUnit2.Auto) return;
                    if (GetRowFormat().GridBeforeWidth.GetUnit() == WidthUnit2.Percent && GetRowFormat().GridBeforeWidth.GetValue() > 0f)
                    {
                        GetRowFormat().GridBeforeWidth.SetValue(GetRowFormat().GridBeforeWidth.GetValue() / 50f);
                        break;
                    }
                    if (GetRowFormat().GridBeforeWidth.GetUnit() != WidthUnit2.Auto) return;
                    if (GetRowFormat().GridBeforeWidth.GetValue() > 0f)
                    {
                        GetRowFormat().GridBeforeWidth.SetValue(0f);
                    }
                    break;
                }
            case 329:
                {
                    // Same handling as case 327, for the grid width before the row.
                    float gridWidth = Convert.ToInt32(argument);
                    WidthUnit2 unit = (WidthUnit2)GetRowFormat().GridBeforeWidth[2];
                    if (unit == WidthUnit2.Percent)
                    {
                        GetRowFormat().GridBeforeWidth.SetValue(gridWidth / 50f);
                    }
                    else
                    {
                        GetRowFormat().GridBeforeWidth.SetValue(gridWidth);
                    }
                    break;
                }
            case 330:
                {
                    // Same steps as case 328, for the grid width after the row.
                    WidthUnit2 previousUnit = GetRowFormat().GridAfterWidth.GetUnit();
                    switch (Convert.ToInt32(argument))
                    {
                        case 0:
                            GetRowFormat().GridAfterWidth.SetUnit(WidthUnit2.None);
                            break;
                        case 1:
                            GetRowFormat().GridAfterWidth.SetUnit(WidthUnit2.Auto);
                            break;
                        case 2:
                            GetRowFormat().GridAfterWidth.SetUnit(WidthUnit2.Percent);
                            break;
                        case 3:
                            GetRowFormat().GridAfterWidth.SetUnit(WidthUnit2.Point);
                            break;
                    }
                    if (previousUnit != WidthUnit2.Auto) return;
                    if (GetRowFormat().GridAfterWidth.GetUnit() == WidthUnit2.Percent && GetRowFormat().GridAfterWidth.GetValue() > 0f)
                    {
                        GetRowFormat().GridAfterWidth.SetValue(GetRowFormat().GridAfterWidth.GetValue() / 50f);
                        break;
                    }
                    if (GetRowFormat().GridAfterWidth.GetUnit() != WidthUnit2.Auto) return;
                    if (GetRowFormat().GridAfterWidth.GetValue() > 0f)
                    {
                        GetRowFormat().GridAfterWidth.SetValue(0f);
                    }
                    break;
                }
            case 331:
                {
                    // Same handling as case 327, for the grid width after the row.
                    float gridWidth = Convert.ToInt32(argument);
                    WidthUnit2 unit = (WidthUnit2)GetRowFormat().GridAfterWidth[2];
                    if (unit == WidthUnit2.Percent)
                    {
                        GetRowFormat().GridAfterWidth.SetValue(gridWidth / 50f);
                    }
                    else
                    {
                        GetRowFormat().GridAfterWidth.SetValue(gridWidth);
                    }
                    break;
                }
            case 332:
                GetCellFormat().FitText = true;
                break;
            case 333:
                GetCellFormat().TextWrap = false;
                break;
            case 334:
                // Setting any one cell padding turns off SamePaddingsAsTable, so the cell keeps
                // its own paddings.
                GetCellFormat().SamePaddingsAsTable = false;
                GetCellFormat().Paddings.Top = ParseTwipsToPoints(argument);
                break;
            case 335:
                GetCellFormat().SamePaddingsAsTable = false;
                GetCellFormat().Paddings.Left = ParseTwipsToPoints(argument);
                break;
            case 336:
                GetCellFormat().SamePaddingsAsTable = false;
                GetCellFormat().Paddings.Bottom = ParseTwipsToPoints(argument);
                break;
            case 337:
                GetCellFormat().SamePaddingsAsTable = false;
                GetCellFormat().Paddings.Right = ParseTwipsToPoints(argument);
                break;
            case 342:
                // The integer is cast straight to WidthType. This word must come before case 343
                // for the width to be converted.
                GetCellFormat().RtfCellWidthType = (WidthType)Convert.ToInt32(argument);
                break;
            case 343:
                {
                    // The raw value is always kept in RtfCellWidth. For the percentage type it
                    // becomes CellScaling as value / 50, so 2500 gives 50. For the twip type it
                    // becomes CellWidth in points and isRowOpen is set. Other types store only the
                    // raw value.
                    float cellWidth = Convert.ToInt32(argument);
                    GetCellFormat().RtfCellWidth = cellWidth;
                    switch (GetCellFormat().RtfCellWidthType)
                    {
                        case WidthType.Percentage:
                            GetCellFormat().CellScaling = cellWidth / 50f;
                            GetCellFormat().IsRtfCellwidthCalc = true;
                            break;
                        case WidthType.Twip:
                            isRowOpen = true;
                            GetCellFormat().CellWidth = ParseTwipsToPoints(argument);
                            GetCellFormat().IsRtfCellwidthCalc = true;
                            break;
                    }
                    break;
                }
            case 344:
                GetCellFormat().VerticalAlignment = VerticalAlignment.Top;
                break;
            case 345:
                GetCellFormat().VerticalAlignment = VerticalAlignment.Middle;
                break;
            case 346:
                GetCellFormat().VerticalAlignment = VerticalAlignment.Bottom;
                break;
            case 347:
                GetCellFormat().TextDirection = TextDirection.TopToBottom;
                break;
            case 348:
                GetCellFormat().TextDirection = TextDirection.RightToLeft;
                break;
            case 349:
                GetCellFormat().TextDirection = TextDirection.LeftToRight;
                break;
            case 350:
                GetCellFormat().TextDirection = TextDirection.TopToBottomRotated;
                break;
            case 351:
                GetCellFormat().TextDirection = TextDirection.RightToLeftRotated;
                break;
            case 352:
                // Each of cases 352 to 355 sets exactly one side flag and clears the other three
                // and the horizontal flag, so only one side flag is set at a time.
                hasTopBorder = true;
                hasRightBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasHorizontalBorder = false;
                break;
            case 353:
                hasLeftBorder = true;
                hasTopBorder = false;
                hasRightBorder = false;
                hasBottomBorder = false;
                hasHorizontalBorder = false;
                break;
            case 354:
                hasBottomBorder = true;
                hasLeftBorder = false;
                hasTopBorder = false;
                hasRightBorder = false;
                hasHorizontalBorder = false;
                break;
            case 355:
                hasRightBorder = true;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasTopBorder = false;
                hasHorizontalBorder = false;
                break;
            case 356:
                {
                    // The cell background takes the indexed color after the same range checks as
                    // the character colors. An invalid index leaves the background unchanged.
                    int colorIndex = Convert.ToInt32(argument);
                    if (colorIndex <= -1) return;
                    if (IndexedScopes.Count <= colorIndex) return;
                    if (!IndexedScopes.ContainsKey(colorIndex)) return;
                    SelectColor(IndexedScopes[colorIndex]);
                    GetCellFormat().BackColor = GetSelectedColor().ToColor();
                    break;
                }
            case 357:
            case 358:
                // Two keywords share each cell texture case, and the numeric form goes through
                // ToTextureStyle like the paragraph texture in case 95.
                GetCellFormat().TextureStyle = ToTextureStyle(Convert.ToInt32(argument));
                break;
            case 359:
            case 360:
                GetCellFormat().TextureStyle = TextureStyle.TextureHorizontal;
                break;
            case 361:
            case 362:
                GetCellFormat().TextureStyle = TextureStyle.TextureVertical;
                break;
            case 363:
            case 364:
                GetCellFormat().TextureStyle = TextureStyle.TextureDiagonalDown;
                break;
            case 365:
            case 366:
                GetCellFormat().TextureStyle = TextureStyle.TextureDiagonalUp;
                break;
            case 367:
            case 368:
                GetCellFormat().TextureStyle = TextureStyle.TextureCross;
                break;
            case 369:
            case 370:
                GetCellFormat().TextureStyle = TextureStyle.TextureDiagonalCross;
                break;
            case 371:
            case 372:
                GetCellFormat().TextureStyle = TextureStyle.TextureDarkHorizontal;
                break;
            case 373:
            case 374:
                GetCellFormat().TextureStyle = TextureStyle.TextureDarkVertical;
                break;
            case 375:
            case 376:
                GetCellFormat().TextureStyle = TextureStyle.TextureDarkDiagonalDown;
                break;
            case 377:
            case 378:
                GetCellFormat().TextureStyle = TextureStyle.TextureDarkDiagonalUp;
                break;
            case 379:
            case 380:
                GetCellFormat().TextureStyle = TextureStyle.TextureDarkCross;
                break;
            case 381:
            case 382:
                GetCellFormat().TextureStyle = TextureStyle.TextureDarkDiagonalCross;
                break;
            case 383:
                // Cases 383 to 386 mark the cell as the start or a continuation of a vertical or
                // horizontal merge.
                GetCellFormat().VerticalMerge = CellMerge.Start;
                break;
            case 384:
                GetCellFormat().VerticalMerge = CellMerge.Continue;
                break;
            case 385:
                GetCellFormat().HorizontalMerge = CellMerge.Start;
                break;
            case 386:
                GetCellFormat().HorizontalMerge = CellMerge.Continue;
                break;
            case 387:
                // The first occurrence opens field collection: a group name is pushed, fieldValues
                // starts empty and inTable2 is set, which also affects cases 31 and 142 to 145. A
                // further occurrence while collecting replaces the top group name, marks the field
                // code as done, adds fieldState to fieldValues if it has items, and keeps
                // fieldValues on groupStates unless hasFieldResult is set. It then starts a new
                // element with the current paragraph format.
                if (!inTable2)
                {
                    bookmarkNames2.Push(BookmarkStart.b("", 1));
                    fieldValues = new DocElement2();
                    inTable2 = true;
                    imageBytes = null;
                    break;
                }
                // Stack.Pop throws InvalidOperationException on an empty stack, so this branch
                // relies on a name pushed earlier.
                bookmarkNames2.Pop();
                bookmarkNames2.Push(BookmarkStart.b("", 1));
                isFieldCodeDone = true;
                if (fieldState.GetItems().Count > 0)
                {
                    fieldValues.GetChildren().Add(fieldState);
                }
                if (!hasFieldResult)
                {
                    groupStates.Push(fieldValues);
                }
                fieldValues.Clone();
                fieldValues = new DocElement2();
                fieldValues.SetParagraphFormat(GetParagraph().Format);
                break;
            case 388:
                // Form field words need a field context and are ignored without one. Arguments 1
                // to 5 select the text types below, and other values leave the type unchanged.
                if (fieldContext == null) return;
                switch (Convert.ToInt32(argument))
                {
                    case 1:
                        fieldContext.SetTextType(TextFormFieldType.NumberText);
                        break;
                    case 2:
                        fieldContext.SetTextType(TextFormFieldType.DateText);
                        break;
                    case 3:
                        fieldContext.SetTextType(TextFormFieldType.CurrentDate);
                        break;
                    case 4:
                        fieldContext.SetTextType(TextFormFieldType.CurrentTime);
                        break;
                    case 5:
                        fieldContext.SetTextType(TextFormFieldType.Calculation);
                        break;
                }
                break;
            case 389:
                // fieldValues must already exist, which case 387 ensures. The same holds for case
                // 390.
                fieldValues.SetHasSeparator(true);
                break;
            case 390:
                fieldValues.SetLocked(true);
                break;
            case 391:
                // Starts collecting text into pendingText, which case 392 reads, and replaces the
                // top group name. The stack must not be empty.
                inBookmark = true;
                pendingText = string.Empty;
                bookmarkNames2.Pop();
                bookmarkNames2.Push(BookmarkStart.b("", 1));
                break;
            case 392:
                bookmarkNames2.Pop();
                bookmarkNames2.Push(BookmarkStart.b("", 1));
                // If case 387 has not already completed the field code, the collected text is
                // trimmed and passed to GetUpperPrefix, and inTextBox is set. In every case
                // collection moves from inBookmark to inHyperlink, accumulatedText is cleared and
                // a new FieldResult begins.
                if (!isFieldCodeDone)
                {
                    GetUpperPrefix(pendingText.Trim());
                    inTextBox = true;
                }
                inHyperlink = true;
                inBookmark = false;
                accumulatedText = string.Empty;
                hasFieldResult = false;
                fieldState = new FieldResult();
                break;
            case 393:
                // Hidden text changes only while both accumulatedText and pendingText are empty.
                // Then null or a non-zero argument hides the text, and 0 shows it.
                if (!string.IsNullOrEmpty(accumulatedText)) return;
                if (!string.IsNullOrEmpty(pendingText)) return;
                if (argument != null && Convert.ToInt32(argument) == 0)
                {
                    activeBlock.IsHidden = false;
                }
                else
                {
                    activeBlock.IsHidden = true;
                }
                break;
            case 394:
                if (fieldContext == null) return;
                // 0 selects a text input, 1 a check box and 2 a drop-down. Other values leave the
                // field type unchanged.
                switch (Convert.ToInt32(argument))
                {
                    case 0:
                        fieldContext.SetFieldType(FormFieldType.TextInput);
                        break;
                    case 1:
                        fieldContext.SetFieldType(FormFieldType.CheckBox);
                        break;
                    case 2:
                        fieldContext.SetFieldType(FormFieldType.DropDown);
                        break;
                }
                break;
            case 395:
                if (fieldContext == null) return;
                // Protection is turned off only when the argument equals one specific string. It
                // is never turned on here.
                if (argument == BookmarkStart.b("", 1))
                {
                    fieldContext.SetProtected(false);
                }
                break;
            case 396:
                if (fieldContext == null) return;
                // A null argument counts the same as the matching string and selects Exactly, and
                // any other value selects Auto. Cases 397 and 398 use the same rule.
                if (argument == null || argument == BookmarkStart.b("", 1))
                {
                    fieldContext.SetSizeType(CheckBoxSizeType.Exactly);
                }
                else
                {
                    fieldContext.SetSizeType(CheckBoxSizeType.Auto);
                }
                break;
            case 397:
                if (fieldContext == null) return;
                if (argument == null || argument == BookmarkStart.b("", 1))
                {
                    fieldContext.SetChecked(true);
                }
                else
                {
                    fieldContext.SetChecked(false);
                }
                break;
            case 398:
                if (fieldContext == null) return;
                if (argument == null || argument == BookmarkStart.b("", 1))
                {
                    fieldContext.SetHasItems(true);
                    // Enabling items also replaces DropDownItems with an empty collection, so
                    // earlier items are discarded.
                    fieldContext.DropDownItems = new DropDownCollection();
                }
                else
                {
                    fieldContext.SetHasItems(false);
                }
                break;
            case 399:
                if (fieldContext == null) return;
                if (argument == null) return;
                if (argument == string.Empty) return;
                // Null and empty arguments are skipped before conversion, but other non-numeric
                // text still throws.
                fieldContext.SetMaxLength(Convert.ToInt32(argument));
                break;
            case 400:
                if (fieldContext == null) return;
                if (argument == null) return;
                if (argument == string.Empty) return;
                // The size is taken only once the size type is Exactly (case 396). It is halved
                // with integer division, so 21 gives 10.
                if (fieldContext.GetSizeType() != CheckBoxSizeType.Exactly) return;
                fieldContext.SetCheckBoxSize(Convert.ToInt32(argument) / 2);
                break;
            case 401:
                if (fieldContext == null) return;
                if (argument == null) return;
                if (argument == string.Empty) return;
                fieldContext.DefaultIndex = Convert.ToInt32(argument);
                break;
            case 402:
                if (fieldContext == null) return;
                if (argument == null) return;
                if (argument == string.Empty) return;
                // For a check box, only 0 and 1 change the default checked state. For other field
                // types, the number becomes DefaultValue.
                if (fieldContext.GetFieldType() != FormFieldType.CheckBox)
                {
                    fieldContext.DefaultValue = Convert.ToInt32(argument);
                    break;
                }
                switch (Convert.ToInt32(argument))
                {
                    case 0:
                        fieldContext.SetDefaultChecked(false);
                        break;
                    case 1:
                        fieldContext.SetDefaultChecked(true);
                        break;
                }
                break;
            case 403:
                if (GetParagraph() == null) return;
                // Cases 403 to 408 write small numeric codes to the frame position fields. Like
                // the other frame cases, they do nothing without a current paragraph.
                GetParagraph().Format.FrameHorizontalPos = (byte)1;
                break;
            case 404:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameHorizontalPos = (byte)2;
                break;
            case 405:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameHorizontalPos = (byte)0;
                break;
            case 406:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalPos = (byte)0;
                break;
            case 407:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalPos = (byte)1;
                break;
            case 408:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalPos = (byte)2;
                break;
            case 409:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameHorizontalPosition = HorizontalPosition.Right;
                // Each named frame position is paired with removing one format entry by key: 3 for
                // horizontal, 4 for vertical, and 8 and 15 for FrameX and FrameY.
                GetParagraph().Format.Remove(3);
                break;
            case 410:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameHorizontalPosition = HorizontalPosition.Left;
                GetParagraph().Format.Remove(3);
                break;
            case 411:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameHorizontalPosition = HorizontalPosition.Center;
                GetParagraph().Format.Remove(3);
                break;
            case 412:
                if (GetParagraph() == null) return;
                // The argument is parsed with int.Parse and narrowed to short, so null or
                // non-numeric input throws. Cases 419, 420, 423 and 424 read their values the same
                // way.
                GetParagraph().Format.FrameX = (short)int.Parse(argument);
                GetParagraph().Format.Remove(8);
                break;
            case 413:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalPosition = VerticalPosition.Inline;
                GetParagraph().Format.Remove(4);
                break;
            case 414:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalPosition = VerticalPosition.Top;
                GetParagraph().Format.Remove(4);
                break;
            case 415:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalPosition = VerticalPosition.Center;
                GetParagraph().Format.Remove(4);
                break;
            case 416:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalPosition = VerticalPosition.Bottom;
                GetParagraph().Format.Remove(4);
                break;
            case 417:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalPosition = VerticalPosition.Inside;
                GetParagraph().Format.Remove(4);
                break;
            case 418:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalPosition = VerticalPosition.Outside;
                GetParagraph().Format.Remove(4);
                break;
            case 419:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameY = (short)int.Parse(argument);
                GetParagraph().Format.Remove(15);
                break;
            case 420:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameWidth = (short)int.Parse(argument);
                break;
            case 421:
                {
                    if (GetParagraph() == null) return;
                    short frameHeight = 0;
                    // short.TryParse leaves 0 on failure, so null or bad input gives an auto
                    // height. A negative value gives Exact with its absolute value, so -300 gives
                    // 300. A positive value is stored with the top bit of the 16-bit field set
                    // (300 | 32768) and rule AtLeast.
                    short.TryParse(argument, out frameHeight);
                    if (frameHeight < 0)
                    {
                        GetParagraph().Format.FrameHeight = (short)(-frameHeight);
                        GetParagraph().Format.FrameHeightRule = FrameSizeRule.Exact;
                    }
                    else if (frameHeight != 0)
                    {
                        GetParagraph().Format.FrameHeight = (short)(frameHeight | 32768);
                        GetParagraph().Format.FrameHeightRule = FrameSizeRule.AtLeast;
                    }
                    else
                    {
                        GetParagraph().Format.FrameHeight = (short)0;
                        GetParagraph().Format.FrameHeightRule = FrameSizeRule.Auto;
                    }
                    break;
                }
            case 422:
                if (GetParagraph() == null) return;
                // The anchor lock is set only for an argument of 1 and is never cleared here.
                if (int.Parse(argument) == 1)
                {
                    GetParagraph().Format.FrameAnchorLock = true;
                }
                break;
            case 423:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameHorizontalDistanceFromText = (short)int.Parse(argument);
                break;
            case 424:
                if (GetParagraph() == null) return;
                GetParagraph().Format.FrameVerticalDistanceFromText = (short)int.Parse(argument);
                break;
            case 425:
                {
                    int colorIndex = Convert.ToInt32(argument);
                    if (colorIndex <= -1) return;
                    if (IndexedScopes.Count <= colorIndex) return;
                    if (!IndexedScopes.ContainsKey(colorIndex)) return;
                    // The paragraph background uses the same index checks as case 356 and is left
                    // unchanged when they fail.
                    GetParagraph().Format.BackColor = IndexedScopes[colorIndex].ToColor();
                    break;
                }
            case 426:
                // Cases 426 to 451 set floating table positioning on the row format: distances
                // from text, overlap, the horizontal and vertical reference, and absolute or
                // relative positions.
                GetRowFormat().Positioning.DistanceFromLeft = ParseTwipsToPoints(argument);
                break;
            case 427:
                GetRowFormat().Positioning.DistanceFromRight = ParseTwipsToPoints(argument);
                break;
            case 428:
                GetRowFormat().Positioning.DistanceFromTop = ParseTwipsToPoints(argument);
                break;
            case 429:
                GetRowFormat().Positioning.DistanceFromBottom = ParseTwipsToPoints(argument);
                break;
            case 430:
                {
                    RowFormat.TablePositioning positioning = GetRowFormat().Positioning;
                    // Overlap is allowed unless the argument equals one specific string, so a null
                    // argument allows it.
                    positioning.TableOverlap = argument != BookmarkStart.b("", 1);
                    break;
                }
            case 431:
                GetRowFormat().Positioning.HorizRelationTo = HorizontalRelation.Column;
                break;
            case 432:
                GetRowFormat().Positioning.HorizRelationTo = HorizontalRelation.Margin;
                break;
            case 433:
                GetRowFormat().Positioning.HorizRelationTo = HorizontalRelation.Page;
                break;
            case 434:
            case 435:
                GetRowFormat().Positioning.HorizPositionEx = ParseTwipsToPoints(argument);
                break;
            case 436:
            case 437:
                GetRowFormat().Positioning.VertPositionEx = ParseTwipsToPoints(argument);
                break;
            case 438:
                GetRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Center;
                // The centred and right absolute positions also set the row's horizontal
                // alignment; the other absolute positions do not.
                GetRowFormat().HorizontalAlignment = RowAlignment.Center;
                break;
            case 439:
                GetRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Inside;
                break;
            case 440:
                GetRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Left;
                break;
            case 441:
                GetRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Outside;
                break;
            case 442:
                GetRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Right;
                GetRowFormat().HorizontalAlignment = RowAlignment.Right;
                break;
            case 443:
                GetRowFormat().Positioning.VertPositionAbs = VerticalPosition.Bottom;
                break;
            case 444:
                GetRowFormat().Positioning.VertPositionAbs = VerticalPosition.Center;
                break;
            case 446:
                GetRowFormat().Positioning.VertPositionAbs = VerticalPosition.Inside;
                break;
            case 447:
                GetRowFormat().Positioning.VertPositionAbs = VerticalPosition.Outside;
                break;
            case 448:
                GetRowFormat().Positioning.VertPositionAbs = VerticalPosition.Top;
                break;
            case 449:
                GetRowFormat().Positioning.VertRelationTo = VerticalRelation.Margin;
                break;
            case 450:
                GetRowFormat().Positioning.VertRelationTo = VerticalRelation.Page;
                break;
            case 451:
                GetRowFormat().Positioning.VertRelationTo = VerticalRelation.Paragraph;
                break;
            case 452:
                // groupStack is created on first use.
                if (groupStack == null)
                {
                    groupStack = new Stack<bool>();
                }
                groupStack.Push(true);
                break;
            case 453:
                // Inserted and deleted marks exclude each other. A run already marked deleted is
                // not marked inserted, and case 454 does the reverse.
                if (!activeBlock.IsDeleted)
                {
                    activeBlock.IsInserted = true;
                }
                break;
            case 454:
                if (!activeBlock.IsInserted)
                {
                    activeBlock.IsDeleted = true;
                }
                break;
            case 455:
            case 456:
                // The author index is converted with GetLevelLabel and stored only when the
                // keyword matches the revision kind the run already carries. A keyword for the
                // other kind is dropped.
                if (keyword == BookmarkStart.b("", 1) && activeBlock.IsInserted)
                {
                    activeBlock.RevisionAuthor = GetLevelLabel(Convert.ToInt32(argument));
                    break;
                }
                if (keyword == BookmarkStart.b("", 1) && activeBlock.IsDeleted)
                {
                    activeBlock.RevisionAuthor = GetLevelLabel(Convert.ToInt32(argument));
                }
                break;
            case 457:
            case 458:
                if (keyword == BookmarkStart.b("", 1) && activeBlock.IsInserted)
                {
                    // The date argument is a packed integer that ValueConverter2.UnpackDateTime
                    // expands. It follows the same keyword-and-kind rule as the author.
                    activeBlock.RevisionDate = ValueConverter2.UnpackDateTime(Convert.ToInt32(argument));
                    break;
                }
                if (keyword == BookmarkStart.b("", 1) && activeBlock.IsDeleted)
                {
                    activeBlock.RevisionDate = ValueConverter2.UnpackDateTime(Convert.ToInt32(argument));
                }
                break;
            default:
                // Any index without its own case is handled as text, the same as a keyword missing
                // from the table.
                PrepareTextSegment(token);
                break;
        }
    }
    #endregion
}
