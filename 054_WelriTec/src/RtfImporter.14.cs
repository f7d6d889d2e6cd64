/*
 * Applies one parsed control word (token, keyword, value) to the reader's state and to the
 * document model being built. A chain of guards comes first. It sends the token to a specialized
 * handler (page, shape, line numbering, page numbering, border, vertical alignment) based on
 * reader flags and token prefixes. The pending-state and field-start branches also end the call
 * early. Any other keyword is looked up in a dictionary that is built once and shared through
 * AlignmentLookup.KeywordIndex. The resulting index selects a switch case, which writes to the
 * current paragraph, section, row, cell, list level, character context, view setup or form field.
 * Many cases depend on state left by earlier control words, and a null or unlisted keyword goes to
 * ProcessFieldText.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Routes one control word to its effect. token is matched whole or by prefix in the guards and
    /// in a few cases, keyword selects the switch case, and value carries the numeric or text
    /// parameter. A case that matches returns at once, so ProcessFieldText at the end only sees
    /// tokens that no branch consumed.
    /// </summary>
    private void ApplyControlWord(string token, string keyword, string value)
    {
        int stringKey = 14;
        // The charset step runs before any routing and does not return. The same token therefore
        // still passes through every check below it.
        if (byteCount < 4)
        {
            ApplyCharsetFromFont(keyword, value);
        }
        // While hasPendingBreak is set (by cases 137, 138 and 150) and flagSet is clear, every
        // control word goes to ApplyPageProperty and none of the later logic runs. Setting flagSet
        // (cases 141 and 146) lets tokens through to the normal path again.
        if (hasPendingBreak && !flagSet)
        {
            ApplyPageProperty(token, keyword, value);
            return;
        }
        // Shape properties take every token once hasOverride is set by case 139 or 140, unless
        // flagSet, hasEndMark, inRow or inTextBox is on. Two tokens are excluded so they still
        // reach the keyword table. This check comes after the pending-break check, so an open
        // break block takes priority over an open shape.
        if (token != ClipboardData.Decrypt("", stringKey) && token != ClipboardData.Decrypt("", stringKey) && hasOverride && !flagSet && !hasEndMark && !inRow && !inTextBox)
        {
            ApplyShapeProperty(token, keyword, value);
            return;
        }
        // The prefix checks are tried in order and the first match wins. A token that starts with
        // more than one of these prefixes is handled only by the earliest branch.
        if (token.StartsWith(ClipboardData.Decrypt("", stringKey)))
        {
            ApplyLineNumbering(token, keyword, value);
            return;
        }
        if (token.StartsWith(ClipboardData.Decrypt("", stringKey)))
        {
            ApplyPageNumbering(token, keyword, value);
            return;
        }
        // Any one of three prefixes sends the token to ApplyBorderState with the full token,
        // keyword and value.
        if (token.StartsWith(ClipboardData.Decrypt("", stringKey)) || token.StartsWith(ClipboardData.Decrypt("", stringKey)) || token.StartsWith(ClipboardData.Decrypt("", stringKey)))
        {
            ApplyBorderState(token, keyword, value);
            return;
        }
        if (token.StartsWith(ClipboardData.Decrypt("", stringKey)))
        {
            ApplyVerticalAlignment(token, keyword, value);
            return;
        }
        // While hasPendingState is set, every remaining control word is swallowed. Only a
        // currentText with the expected prefix stores the value as customPropertyType. The value
        // goes through Convert.ToInt64, then int, then the enum, so a non-numeric value throws
        // FormatException.
        if (hasPendingState)
        {
            if (currentText.StartsWith(ClipboardData.Decrypt("", stringKey)))
            {
                customPropertyType = (Spire.CompoundFile.Doc.PropertyType)(int)Convert.ToInt64(value);
            }
            return;
        }
        // Field start. The branch marks a field as pending, pushes a name onto fieldNames and sets
        // wjm on the current character context. It then appends currentText without its first
        // character as a text range formatted by currentContext. currentText must be non-empty,
        // because Substring(1) on an empty string throws ArgumentOutOfRangeException.
        if (token.StartsWith(ClipboardData.Decrypt("", stringKey)))
        {
            isFieldPending = true;
            fieldNames.Push(ClipboardData.Decrypt("", stringKey));
            currentContext.wjm = true;
            // hasContent is cleared only when currentName is present, has the given prefix and
            // hasContent is already true. Otherwise it keeps its value.
            if (currentName != null && currentName.StartsWith(ClipboardData.Decrypt("", stringKey)) && hasContent)
            {
                hasContent = false;
            }
            currentTextRange = GetParagraph().AppendText(currentText.Substring(1));
            ApplyCharacterFormat(currentTextRange.CharacterFormat, currentContext);
            // Opening a field always ends a bookmark started by case 152.
            inBookmark = false;
            return;
        }
        // A null keyword skips the table and the switch and falls straight through to
        // ProcessFieldText with the full token.
        string name = keyword;
        if (name != null)
        {
            // The table is built on first use and then kept in the static
            // AlignmentLookup.KeywordIndex, so later calls and other reader instances reuse it.
            // The capacity of 336 matches the entries 0 to 335. Dictionary.Add throws
            // ArgumentException on a duplicate key, so every keyword string added here must be
            // distinct.
            if (AlignmentLookup.KeywordIndex == null)
            {
                Dictionary<string, int> keywordIndex = new Dictionary<string, int>(336);
                // Each value added here is the case label of the switch below. To add a keyword,
                // add an entry with the next free number and a case with that same number, or the
                // lookup selects a case that does nothing for it.
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 0);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 1);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 2);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 3);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 4);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 5);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 6);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 7);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 8);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 9);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 10);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 11);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 12);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 13);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 14);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 15);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 16);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 17);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 18);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 19);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 20);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 21);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 22);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 23);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 24);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 25);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 26);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 27);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 28);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 29);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 30);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 31);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 32);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 33);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 34);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 35);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 36);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 37);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 38);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 39);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 40);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 41);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 42);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 43);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 44);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 45);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 46);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 47);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 48);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 49);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 50);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 51);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 52);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 53);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 54);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 55);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 56);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 57);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 58);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 59);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 60);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 61);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 62);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 63);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 64);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 65);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 66);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 67);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 68);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 69);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 70);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 71);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 72);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 73);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 74);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 75);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 76);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 77);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 78);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 79);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 80);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 81);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 82);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 83);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 84);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 85);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 86);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 87);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 88);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 89);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 90);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 91);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 92);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 93);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 94);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 95);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 96);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 97);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 98);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 99);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 100);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 101);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 102);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 103);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 104);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 105);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 106);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 107);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 108);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 109);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 110);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 111);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 112);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 113);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 114);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 115);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 116);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 117);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 118);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 119);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 120);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 121);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 122);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 123);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 124);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 125);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 126);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 127);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 128);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 129);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 130);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 131);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 132);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 133);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 134);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 135);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 136);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 137);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 138);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 139);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 140);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 141);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 142);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 143);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 144);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 145);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 146);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 147);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 148);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 149);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 150);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 151);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 152);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 153);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 154);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 155);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 156);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 157);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 158);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 159);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 160);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 161);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 162);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 163);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 164);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 165);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 166);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 167);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 168);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 169);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 170);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 171);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 172);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 173);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 174);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 175);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 176);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 177);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 178);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 179);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 180);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 181);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 182);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 183);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 184);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 185);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 186);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 187);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 188);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 189);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 190);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 191);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 192);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 193);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 194);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 195);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 196);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 197);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 198);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 199);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 200);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 201);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 202);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 203);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 204);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 205);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 206);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 207);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 208);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 209);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 210);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 211);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 212);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 213);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 214);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 215);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 216);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 217);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 218);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 219);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 220);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 221);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 222);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 223);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 224);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 225);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 226);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 227);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 228);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 229);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 230);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 231);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 232);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 233);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 234);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 235);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 236);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 237);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 238);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 239);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 240);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 241);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 242);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 243);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 244);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 245);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 246);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 247);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 248);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 249);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 250);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 251);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 252);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 253);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 254);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 255);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 256);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 257);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 258);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 259);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 260);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 261);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 262);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 263);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 264);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 265);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 266);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 267);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 268);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 269);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 270);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 271);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 272);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 273);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 274);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 275);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 276);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 277);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 278);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 279);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 280);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 281);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 282);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 283);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 284);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 285);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 286);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 287);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 288);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 289);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 290);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 291);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 292);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 293);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 294);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 295);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 296);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 297);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 298);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 299);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 300);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 301);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 302);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 303);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 304);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 305);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 306);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 307);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 308);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 309);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 310);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 311);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 312);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 313);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 314);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 315);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 316);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 317);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 318);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 319);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 320);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 321);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 322);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 323);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 324);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 325);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 326);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 327);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 328);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 329);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 330);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 331);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 332);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 333);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 334);
                keywordIndex.Add(ClipboardData.Decrypt("", stringKey), 335);
                // The shared field is assigned only after the last Add succeeds. If building
                // throws, it stays null and the next call rebuilds the table from scratch.
                AlignmentLookup.KeywordIndex = keywordIndex;
            }
            int index;
            // The default string comparer is ordinal and case-sensitive, so a keyword that differs
            // only in letter case from an entry is not found. It then goes to ProcessFieldText.
            if (AlignmentLookup.KeywordIndex.TryGetValue(name, out index))
            {
                // size is shared scratch space for the cases below. Each case that uses it assigns
                // it before reading it.
                float size;
                switch (index)
                {
                    // isAnchored is set only when the value equals one specific string. This case
                    // never clears it.
                    case 0:
                        if (value == ClipboardData.Decrypt("", stringKey))
                        {
                            isAnchored = true;
                        }
                        return;
                    // In Caption mode, where wgv() returns ShapeKind.Caption, this starts a new
                    // paragraph style definition keyed by currentText. The existing paragraph's
                    // format is routed into the style, or a fresh paragraph is created and reset,
                    // and then the character context and pendingCaption are cleared. Outside that
                    // mode, the keyword applies an already collected document style named by
                    // currentText, and an unknown name is ignored.
                    case 1:
                        if (wgv() == ShapeKind.Caption)
                        {
                            styleKey = currentText;
                            currentStyle = new ParagraphStyle(document);
                            if (currentParagraph != null)
                            {
                                FormatParagraph(currentParagraph.Format);
                            }
                            else
                            {
                                currentParagraph = new Paragraph(document);
                                ResetParagraphFormat(GetParagraph().Format);
                            }
                            currentContext = CreateBreakFormatSource();
                            pendingCaption = string.Empty;
                        }
                        else if (documentStyles.ContainsKey(currentText))
                        {
                            GetParagraph().ApplyStyle(documentStyles[currentText].Name);
                        }
                        return;
                    // This starts a character style definition keyed by currentText, and only in
                    // Caption mode. The character context is reset so the style's run properties
                    // start from defaults.
                    case 2:
                        if (wgv() != ShapeKind.Caption)
                        {
                            return;
                        }
                        styleKey = currentText;
                        currentStyle = new CharacterStyle2(document);
                        currentContext = CreateBreakFormatSource();
                        pendingCaption = string.Empty;
                        return;
                    // Table style definition. New cellFormat and rowFormat objects are created so
                    // the style's cell and row keywords do not write into a row that is already
                    // being read.
                    case 3:
                        if (wgv() != ShapeKind.Caption)
                        {
                            return;
                        }
                        styleKey = currentText;
                        currentStyle = new TableStyleDefinition(document);
                        cellFormat = new CellFormat();
                        rowFormat = new RowFormat();
                        currentContext = CreateBreakFormatSource();
                        pendingCaption = string.Empty;
                        return;
                    // value is the column count. The width is computed once by
                    // CalculateColumnWidth, and each column is added with that width and 36f
                    // spacing. The first column then becomes current, so later column space and
                    // width keywords go to it. Example: value "3" adds three equal columns and
                    // selects Columns[0].
                    case 4:
                    {
                        float columnWidth = CalculateColumnWidth(Convert.ToInt32(value));
                        for (int column = 0; column < Convert.ToInt32(value); column++)
                        {
                            GetSection().AddColumn(columnWidth, 36f);
                        }
                        SetColumn(GetSection().Columns[0]);
                        return;
                    }
                    // This selects a column by its 1-based number. A number larger than the
                    // section's column count is ignored. Example: with three columns, value "2"
                    // makes Columns[1] current.
                    case 5:
                        if (GetSection().Columns.Count < Convert.ToInt32(value))
                        {
                            return;
                        }
                        SetColumn(GetSection().Columns[Convert.ToInt32(value) - 1]);
                        return;
                    // Both keywords set the spacing of whichever column case 4 or case 5 made
                    // current.
                    case 6:
                    case 7:
                        GetColumn().Space = ParseTwipsToPoints(value);
                        return;
                    // The width goes to the current column. With more than one column,
                    // EqualColumnWidth is turned off so the explicit widths are kept instead of
                    // being evened out.
                    case 8:
                        GetColumn().Width = ParseTwipsToPoints(value);
                        if (GetSection().Columns.Count > 1)
                        {
                            GetSection().PageSetup.EqualColumnWidth = false;
                        }
                        return;
                    // The column break is added through AddDocumentObject rather than appended to
                    // the paragraph directly.
                    case 9:
                    {
                        Break columnBreak = new Break(document, BreakType.ColumnBreak);
                        AddDocumentObject(columnBreak);
                        return;
                    }
                    // Values 0 to 5 map to view types, and both 2 and 5 select OutlineLayout. Any
                    // other integer leaves the view type unchanged. A null value converts to 0 and
                    // gives DocumentViewType.None.
                    case 10:
                        switch (Convert.ToInt32(value))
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
                        return;
                    // The integer is stored as given, with no range check.
                    case 11:
                        document.ViewSetup.ZoomPercent = Convert.ToInt32(value);
                        return;
                    // Only values 0 to 3 change the zoom type. Other values leave it as it was.
                    case 12:
                        switch (Convert.ToInt32(value))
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
                        return;
                    // The reader flag and the section's page setup are set together, so the
                    // reader's own header handling and the document model agree.
                    case 13:
                        hasOddEvenHeaders = true;
                        GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
                        return;
                    // Orientation is recorded on pageLayout and not on the section itself. The
                    // section only sees it once the page layout is applied.
                    case 14:
                        pageLayout.wkm = PageOrientation.Landscape;
                        return;
                    // A different first page and linking to the previous section's headers and
                    // footers are always set together here.
                    case 15:
                        GetSection().PageSetup.DifferentFirstPageHeaderFooter = true;
                        GetSection().HeadersFooters.LinkToPrevious = true;
                        return;
                    // Opens the odd header. The case sets inTable2, pushes a marker onto
                    // commentStack and records the header type. It then sends currentBody to the
                    // section's OddHeader so later paragraphs land there. Existing content is
                    // cleared, so a repeated header replaces the earlier one instead of adding to
                    // it.
                    case 16:
                    case 17:
                        inTable2 = true;
                        commentStack.Push(ClipboardData.Decrypt("", stringKey));
                        headerFooterType = HeaderFooterType.HeaderOdd;
                        currentBody = GetSection().HeadersFooters.OddHeader;
                        if (currentBody.ChildObjects.Count != 0)
                        {
                            currentBody.ChildObjects.Clear();
                        }
                        return;
                    // Same as the odd header, but the target is the even header body.
                    case 18:
                        inTable2 = true;
                        commentStack.Push(ClipboardData.Decrypt("", stringKey));
                        headerFooterType = HeaderFooterType.HeaderEven;
                        currentBody = GetSection().HeadersFooters.EvenHeader;
                        if (currentBody.ChildObjects.Count != 0)
                        {
                            currentBody.ChildObjects.Clear();
                        }
                        return;
                    // Same as the odd header, but the target is the first-page header body.
                    case 19:
                        inTable2 = true;
                        commentStack.Push(ClipboardData.Decrypt("", stringKey));
                        headerFooterType = HeaderFooterType.HeaderFirstPage;
                        currentBody = GetSection().HeadersFooters.FirstPageHeader;
                        if (currentBody.ChildObjects.Count != 0)
                        {
                            currentBody.ChildObjects.Clear();
                        }
                        return;
                    // The footer cases match the header cases, except that they set inDrawing
                    // instead of inTable2. This case redirects to the even footer and clears what
                    // it already holds.
                    case 20:
                        inDrawing = true;
                        commentStack.Push(ClipboardData.Decrypt("", stringKey));
                        headerFooterType = HeaderFooterType.FooterEven;
                        currentBody = GetSection().HeadersFooters.EvenFooter;
                        if (currentBody.ChildObjects.Count != 0)
                        {
                            currentBody.ChildObjects.Clear();
                        }
                        return;
                    // Redirects to the first-page footer and clears its existing content.
                    case 21:
                        inDrawing = true;
                        commentStack.Push(ClipboardData.Decrypt("", stringKey));
                        headerFooterType = HeaderFooterType.FooterFirstPage;
                        currentBody = GetSection().HeadersFooters.FirstPageFooter;
                        if (currentBody.ChildObjects.Count != 0)
                        {
                            currentBody.ChildObjects.Clear();
                        }
                        return;
                    // Both keywords open the odd footer and clear its existing content.
                    case 22:
                    case 23:
                        inDrawing = true;
                        commentStack.Push(ClipboardData.Decrypt("", stringKey));
                        headerFooterType = HeaderFooterType.FooterOdd;
                        currentBody = GetSection().HeadersFooters.OddFooter;
                        if (currentBody.ChildObjects.Count != 0)
                        {
                            currentBody.ChildObjects.Clear();
                        }
                        return;
                    // Footnote start. A clone of the current paragraph is saved on paragraphScope
                    // and currentParagraph is cleared, so content read next does not go into the
                    // saved paragraph. currentBody then points at the footnote's text body. If
                    // isFirstRun is already true on entry, the footnote is marked as not
                    // auto-numbered. The flag is then set, and case 25 clears it outside a
                    // footnote.
                    case 24:
                        inNumbering = true;
                        contentStack.Push(ClipboardData.Decrypt("", stringKey));
                        paragraphScope.Push(GetParagraph().Clone() as Paragraph);
                        currentParagraph = null;
                        currentFootnote = new Footnote(document);
                        ApplyCharacterFormat(currentFootnote.MarkerCharacterFormat, currentContext);
                        if (isFirstRun)
                        {
                            currentFootnote.IsAutoNumbered = false;
                        }
                        currentBody = currentFootnote.TextBody;
                        isFirstRun = true;
                        return;
                    case 25:
                        if (!inNumbering)
                        {
                            isFirstRun = false;
                            return;
                        }
                        {
                            char marker = '\u0002';
                            currentTextRange = GetParagraph().AppendText(marker.ToString());
                            ApplyCharacterFormat(currentTextRange.CharacterFormat, currentContext);
                        }
                        return;
                    // ResetParagraphState always runs first. Outside a field and without
                    // hasBorderSettings (set by cases 205 and 211), the paragraph's items are
                    // processed. Otherwise, when hasBorderSettings or isInField is set and a
                    // paragraph exists, only its format is applied.
                    case 26:
                        ResetParagraphState();
                        if (!inField && !hasBorderSettings)
                        {
                            ProcessParagraphItems();
                            return;
                        }
                        if ((hasBorderSettings || isInField) && currentParagraph != null)
                        {
                            FormatParagraph(currentParagraph.Format);
                        }
                        return;
                    // Resets the character context unless inside a field. It also drops
                    // savedContext and clears isEscaped, so a later case 29 has no snapshot to
                    // restore.
                    case 27:
                        if (inField)
                        {
                            return;
                        }
                        currentContext = CreateBreakFormatSource();
                        savedContext = null;
                        isEscaped = false;
                        return;
                    // Paragraphs are rebuilt first. Inside a hyperlink field, the paragraph format
                    // held by fontTable is then copied onto the current paragraph.
                    case 28:
                        RebuildParagraphs();
                        if (inHyperlink)
                        {
                            CopyParagraphFormat(GetParagraph().Format, fontTable.GetParagraphFormat());
                        }
                        return;
                    // There are three paths. When controlWord is not the expected string, the case
                    // sets isEscaped and wjj on the current context. Otherwise, if escaped with no
                    // snapshot, it copies currentContext into a new savedContext and returns.
                    // Failing both, it builds a fresh context, restores the snapshot into it if
                    // escaped, and sets wjj. Case 27 discards the snapshot, so this case must run
                    // before the next reset.
                    case 29:
                        if (!(controlWord == ClipboardData.Decrypt("", stringKey)))
                        {
                            isEscaped = true;
                            currentContext.wjj = FlagValue.True;
                            return;
                        }
                        if (isEscaped && savedContext == null)
                        {
                            savedContext = CreateBreakFormatSource();
                            CopyFormat(currentContext, savedContext);
                            return;
                        }
                        currentContext = CreateBreakFormatSource();
                        if (isEscaped)
                        {
                            CopyFormat(savedContext, currentContext);
                        }
                        currentContext.wjj = FlagValue.True;
                        return;
                    // Clears wjj on the current character context, undoing what case 29 sets.
                    case 30:
                        currentContext.wjj = FlagValue.False;
                        return;
                    case 31:
                        currentContext.wjl = true;
                        return;
                    // A missing value gives 0 points of space after the paragraph. Otherwise the
                    // value goes through ParseTwipsToPoints.
                    case 32:
                        size = 0f;
                        if (value != null)
                        {
                            size = ParseTwipsToPoints(value);
                        }
                        GetParagraph().Format.AfterSpacing = size;
                        return;
                    // Only the value 1 turns on auto spacing after. Any other value leaves the
                    // existing setting, and this case never turns it off.
                    case 33:
                        if (Convert.ToInt32(value) == 1)
                        {
                            GetParagraph().Format.AfterAutoSpacing = true;
                        }
                        return;
                    // Space before the paragraph, converted through ParseTwipsToPoints.
                    case 34:
                        size = ParseTwipsToPoints(value);
                        GetParagraph().Format.BeforeSpacing = size;
                        return;
                    // Like case 33, only the value 1 has an effect here, turning on auto spacing
                    // before.
                    case 35:
                        if (Convert.ToInt32(value) == 1)
                        {
                            GetParagraph().Format.BeforeAutoSpacing = true;
                        }
                        return;
                    // The value is halved before it is stored in wja, so "24" gives 12. A missing
                    // value stores 0. This parse uses the current culture, while cases 39 to 42
                    // use the invariant culture.
                    case 36:
                        size = 0f;
                        if (value != null)
                        {
                            size = float.Parse(value) / 2f;
                        }
                        currentContext.wja = size;
                        return;
                    // Cases 37 and 38 set superscript and subscript on the context, and case 43
                    // clears them.
                    case 37:
                        currentContext.wjn = SubSuperScript.SuperScript;
                        return;
                    case 38:
                        currentContext.wjn = SubSuperScript.SubScript;
                        return;
                    // The value is halved into wjq, so "6" gives 3. A zero or missing value sets
                    // wjq to float.MaxValue, which is what this case and case 40 store when no
                    // amount is given.
                    case 39:
                        size = 0f;
                        if (value != null)
                        {
                            size = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
                        }
                        if (size != 0f)
                        {
                            currentContext.wjq = size;
                            return;
                        }
                        if (currentContext.wjq != float.MaxValue)
                        {
                            currentContext.wjq = float.MaxValue;
                        }
                        return;
                    // Like case 39, but the halved amount is stored negated, so "6" gives -3.
                    case 40:
                        size = 0f;
                        if (value != null)
                        {
                            size = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
                        }
                        if (size != 0f)
                        {
                            currentContext.wjq = -size;
                            return;
                        }
                        if (currentContext.wjq != float.MaxValue)
                        {
                            currentContext.wjq = float.MaxValue;
                        }
                        return;
                    // The value is divided by 20, so "240" gives 12. A zero or missing value
                    // leaves wjp unchanged.
                    case 41:
                        size = 0f;
                        if (value != null)
                        {
                            size = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
                        }
                        if (size != 0f)
                        {
                            currentContext.wjp = size;
                        }
                        return;
                    // This writes the same wjp as case 41 but halves the value, so "24" gives 12.
                    // Whichever of the two runs last decides wjp, and zero again leaves it
                    // unchanged.
                    case 42:
                        size = 0f;
                        if (value != null)
                        {
                            size = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
                        }
                        if (size != 0f)
                        {
                            currentContext.wjp = size;
                        }
                        return;
                    case 43:
                        currentContext.wjn = SubSuperScript.None;
                        return;
                    // Line spacing is stored as converted. Its sign matters to case 45, which
                    // reads it back.
                    case 44:
                        GetParagraph().Format.LineSpacing = ParseTwipsToPoints(value);
                        return;
                    // Value 1 selects Multiple. Value 0 chooses between Exactly and AtLeast by the
                    // sign of the line spacing already set, so case 44 has to run first for the
                    // same paragraph. A negative spacing gives Exactly. Other values only set
                    // isNumbered.
                    case 45:
                    {
                        isNumbered = true;
                        int rule = Convert.ToInt32(value);
                        if (rule == 1)
                        {
                            GetParagraph().Format.LineSpacingRule = LineSpacingRule.Multiple;
                        }
                        else if (rule == 0)
                        {
                            if (GetParagraph().Format.LineSpacing < 0f)
                            {
                                GetParagraph().Format.LineSpacingRule = LineSpacingRule.Exactly;
                            }
                            else
                            {
                                GetParagraph().Format.LineSpacingRule = LineSpacingRule.AtLeast;
                            }
                        }
                        return;
                    }
                    // The font is looked up by the full token, not by keyword, and a token not in
                    // currentStyles is ignored. The entry goes to wgs, and the name and code page
                    // then read through wgr() are stored in wiz and wjt of the current context.
                    case 46:
                        if (!currentStyles.ContainsKey(token))
                        {
                            return;
                        }
                        wgs(currentStyles[token]);
                        currentContext.wiz = wgr().GetName();
                        currentContext.wjt = wgr().GetCodePage();
                        return;
                    // borderSpecs is searched linearly, and the first entry whose key equals the
                    // number goes to wgs. CopyTextColor(wgt()) runs whether or not a key matched,
                    // so with no match it uses whatever wgt() returns at that point.
                    case 47:
                    {
                        int colorIndex = Convert.ToInt32(value);
                        foreach (KeyValuePair<int, RtfColor> entry in borderSpecs)
                        {
                            if (entry.Key == colorIndex)
                            {
                                wgs(entry.Value);
                                break;
                            }
                        }
                        CopyTextColor(wgt());
                        return;
                    }
                    // With no current context the keyword is ignored. SetShading is called for
                    // each matching entry, because this loop does not stop at the first match.
                    case 48:
                    {
                        if (currentContext == null)
                        {
                            return;
                        }
                        int colorIndex = Convert.ToInt32(value);
                        foreach (KeyValuePair<int, RtfColor> entry in borderSpecs)
                        {
                            if (entry.Key == colorIndex)
                            {
                                SetShading(entry.Value);
                            }
                        }
                        return;
                    }
                    // A character given by its code. currentDepth is restored from the top of
                    // depthStack, and a pending skipNext removes one level once and is then
                    // cleared. Example: value "233" passes the single character 233 to
                    // ProcessText. A null value converts to 0, giving the character U+0000.
                    case 49:
                    case 50:
                    {
                        if (depthStack.Count > 0)
                        {
                            currentDepth = depthStack.Peek();
                        }
                        if (skipNext)
                        {
                            currentDepth--;
                            skipNext = false;
                        }
                        char character = (char)Convert.ToInt32(value);
                        string text = character.ToString();
                        ProcessText(text);
                        return;
                    }
                    // Like cases 49 and 50, but the character is 65536 minus the value. Example:
                    // value "3" yields character 65533.
                    case 51:
                    {
                        if (depthStack.Count > 0)
                        {
                            currentDepth = depthStack.Peek();
                        }
                        if (skipNext)
                        {
                            currentDepth--;
                            skipNext = false;
                        }
                        char character = (char)(65536 - Convert.ToInt32(value));
                        string text = character.ToString();
                        ProcessText(text);
                        return;
                    }
                    // Replaces the top of depthStack with the new count and keeps it in
                    // groupCounter, which cases 49 to 51 then load into currentDepth. The stack
                    // must not be empty, since Pop throws InvalidOperationException on an empty
                    // Stack.
                    case 52:
                        groupCounter = Convert.ToInt32(value);
                        depthStack.Pop();
                        depthStack.Push(groupCounter);
                        return;
                    // Cases 53 to 56 set the paragraph alignment directly and keep no reader
                    // state.
                    case 53:
                        GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Center;
                        return;
                    case 54:
                        GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Justify;
                        return;
                    case 55:
                        GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Left;
                        return;
                    case 56:
                        GetParagraph().Format.HorizontalAlignment = HorizontalAlignment.Right;
                        return;
                    // Tab position. It is ignored in Caption mode. The position is set on the tab
                    // from GetTab(), and then tabStop is registered in activeEntries under the
                    // next number from pendingListLevel. A fresh DefaultParagraphFormat is then
                    // installed. Example: the third position registered gets key 3. Dictionary.Add
                    // throws on a duplicate key, so that counter must only grow while
                    // activeEntries holds entries.
                    case 57:
                    {
                        if (wgv() == ShapeKind.Caption)
                        {
                            return;
                        }
                        GetTab().SetPosition(ParseTwipsToPoints(value));
                        int tabIndex = ++pendingListLevel;
                        activeEntries.Add(tabIndex, tabStop);
                        SetDefaultParagraphFormat(new DefaultParagraphFormat());
                        return;
                    }
                    // Cases 58 to 67 change the tab returned by GetTab(). They are ignored in
                    // Caption mode, while hasPushedLevel is set, and inside a field.
                    case 58:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        GetTab().SetJustification(TabJustification.Centered);
                        return;
                    case 59:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        GetTab().SetJustification(TabJustification.Right);
                        return;
                    case 60:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        GetTab().SetJustification(TabJustification.Decimal);
                        return;
                    // Unlike the other justification cases, the bar tab also takes its position
                    // here. It is not registered in activeEntries the way case 57 registers a
                    // position.
                    case 61:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        GetTab().SetJustification(TabJustification.Bar);
                        GetTab().SetPosition(ParseTwipsToPoints(value));
                        return;
                    // Both keywords select the dotted leader under the same guard.
                    case 62:
                    case 63:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        GetTab().SetLeader(TabLeader.Dotted);
                        return;
                    // Both keywords select the hyphenated leader under the same guard.
                    case 64:
                    case 65:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        GetTab().SetLeader(TabLeader.Hyphenated);
                        return;
                    case 66:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        GetTab().SetLeader(TabLeader.Single);
                        return;
                    case 67:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        GetTab().SetLeader(TabLeader.Heavy);
                        return;
                    // Tab character. pendingListId counts the tabs met so far. When nothing is
                    // registered, or the count exceeds the number of registered entries, a fixed
                    // string is appended without a tab stop. Otherwise the entry whose key equals
                    // the count adds its tab stop to the paragraph, and a formatted text run
                    // follows. Example: after two positions registered as keys 1 and 2, the first
                    // two tabs use them and the third takes the fallback.
                    case 68:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        pendingListId++;
                        if (activeEntries.Count == 0 || pendingListId > activeEntries.Count)
                        {
                            GetParagraph().AppendText(ClipboardData.Decrypt("", stringKey));
                            return;
                        }
                        foreach (KeyValuePair<int, DefaultParagraphFormat> entry in activeEntries)
                        {
                            if (entry.Key == pendingListId)
                            {
                                GetParagraph().Format.Tabs.AddTab(entry.Value.GetTabPosition(), entry.Value.GetTabJustification(), entry.Value.GetTabLeader());
                                currentTextRange = GetParagraph().AppendText(ClipboardData.Decrypt("", stringKey));
                                ApplyCharacterFormat(currentTextRange.CharacterFormat, currentContext);
                            }
                        }
                        return;
                    // The converted value is stored negated as the first-line indent, so a
                    // positive value gives a hanging indent. Case 70 stores it unchanged.
                    case 69:
                        size = ParseTwipsToPoints(value);
                        GetParagraph().Format.FirstLineIndent = -size;
                        return;
                    case 70:
                        size = ParseTwipsToPoints(value);
                        GetParagraph().Format.FirstLineIndent = size;
                        return;
                    // Cases 71, 74 and 77 are listed but do nothing. Having them in the table
                    // keeps these keywords from reaching ProcessFieldText.
                    case 71:
                        return;
                    case 72:
                        size = ParseTwipsToPoints(value);
                        GetParagraph().Format.LeftIndent = size;
                        return;
                    // Case 73 stores the left indent negated, and case 76 does the same for the
                    // right indent.
                    case 73:
                        size = ParseTwipsToPoints(value);
                        GetParagraph().Format.LeftIndent = -size;
                        return;
                    case 74:
                        return;
                    case 75:
                        size = ParseTwipsToPoints(value);
                        GetParagraph().Format.RightIndent = size;
                        return;
                    case 76:
                        size = ParseTwipsToPoints(value);
                        GetParagraph().Format.RightIndent = -size;
                        return;
                    case 77:
                        return;
                    // Cases 78 and 79 turn on keep-lines and keep-with-next. Nothing in this
                    // method turns them off.
                    case 78:
                        GetParagraph().Format.KeepLines = true;
                        return;
                    case 79:
                        GetParagraph().Format.KeepFollow = true;
                        return;
                    // Both outline keywords go to ApplyOutlineLevel with the full token, keyword
                    // and value.
                    case 80:
                    case 81:
                        ApplyOutlineLevel(token, keyword, value);
                        return;
                    case 82:
                        GetParagraph().Format.PageBreakBefore = true;
                        return;
                    case 83:
                        GetParagraph().Format.IsContextualSpacing = true;
                        return;
                    // Cases 84 and 85 switch widow control on and off. When both appear, the later
                    // one wins.
                    case 84:
                        GetParagraph().Format.IsWidowControl = true;
                        return;
                    case 85:
                        GetParagraph().Format.IsWidowControl = false;
                        return;
                    // A page break is appended to the current paragraph itself, not added as a
                    // separate document object the way case 9 adds a column break.
                    case 86:
                        GetParagraph().AppendBreak(BreakType.PageBreak);
                        return;
                    case 87:
                        GetParagraph().Format.WrapFrameAround = true;
                        return;
                    // A numeric shading value is mapped by MapToTextureStyle. Cases 89 to 100 set
                    // a fixed pattern each.
                    case 88:
                        GetParagraph().Format.TextureStyle = MapToTextureStyle(Convert.ToInt32(value));
                        return;
                    case 89:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureCross;
                        return;
                    case 90:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkCross;
                        return;
                    case 91:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkDiagonalCross;
                        return;
                    case 92:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkDiagonalDown;
                        return;
                    case 93:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkDiagonalUp;
                        return;
                    case 94:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkHorizontal;
                        return;
                    case 95:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureDarkVertical;
                        return;
                    case 96:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureDiagonalCross;
                        return;
                    case 97:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureDiagonalDown;
                        return;
                    case 98:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureDiagonalUp;
                        return;
                    case 99:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureHorizontal;
                        return;
                    case 100:
                        GetParagraph().Format.TextureStyle = TextureStyle.TextureVertical;
                        return;
                    // A missing value, or any value other than 0, sets the flag to True, and only
                    // "0" sets False. Cases 102, 103, 106 and 302 follow the same rule. A
                    // non-numeric value throws FormatException.
                    case 101:
                        if (value != null && Convert.ToInt32(value) == 0)
                        {
                            currentContext.win = FlagValue.False;
                        }
                        else
                        {
                            currentContext.win = FlagValue.True;
                        }
                        return;
                    case 102:
                        if (value != null && Convert.ToInt32(value) == 0)
                        {
                            currentContext.wio = FlagValue.False;
                        }
                        else
                        {
                            currentContext.wio = FlagValue.True;
                        }
                        return;
                    case 103:
                        if (value != null && Convert.ToInt32(value) == 0)
                        {
                            currentContext.wip = FlagValue.False;
                        }
                        else
                        {
                            currentContext.wip = FlagValue.True;
                        }
                        return;
                    // Clears wip whatever the value. Case 103 can also clear it, but only for "0".
                    case 104:
                        currentContext.wip = FlagValue.False;
                        return;
                    case 105:
                        currentContext.wjk = UnderlineStyle.Double;
                        return;
                    case 106:
                        if (value != null && Convert.ToInt32(value) == 0)
                        {
                            currentContext.wiq = FlagValue.False;
                        }
                        else
                        {
                            currentContext.wiq = FlagValue.True;
                        }
                        return;
                    // Section handling is left to ProcessSections, with no parameters from this
                    // token.
                    case 107:
                        ProcessSections();
                        return;
                    // Cases 108 to 112 set the break that starts the current section.
                    case 108:
                        GetSection().BreakCode = SectionBreakType.NoBreak;
                        return;
                    case 109:
                        GetSection().BreakCode = SectionBreakType.NewColumn;
                        return;
                    case 110:
                        GetSection().BreakCode = SectionBreakType.NewPage;
                        return;
                    case 111:
                        GetSection().BreakCode = SectionBreakType.EvenPage;
                        return;
                    case 112:
                        GetSection().BreakCode = SectionBreakType.Oddpage;
                        return;
                    // Section end. The open cell content is finished and the pending paragraph is
                    // appended. The section is then added and the page layout applied.
                    // currentSection is cleared afterwards so later keywords do not write into the
                    // section just added.
                    case 113:
                        StartCellContent();
                        AppendParagraphs(GetParagraph());
                        AddSection(GetSection());
                        ApplyPageLayout();
                        currentSection = null;
                        return;
                    // Margins are wrapped in float? and stored on pageLayout, not on the section's
                    // page setup. Each pair of keywords sets the same margin.
                    case 114:
                    case 115:
                        pageLayout.SetLeftMargin(new float?(ParseTwipsToPoints(value)));
                        return;
                    case 116:
                    case 117:
                        pageLayout.SetBottomMargin(new float?(ParseTwipsToPoints(value)));
                        return;
                    case 118:
                    case 119:
                        pageLayout.SetRightMargin(new float?(ParseTwipsToPoints(value)));
                        return;
                    case 120:
                    case 121:
                        pageLayout.SetTopMargin(new float?(ParseTwipsToPoints(value)));
                        return;
                    // The width goes into pageLayout.wkl, and the whole size is copied to the
                    // section's PageSetup each time, so the section keeps up with the partial
                    // size. One of the two keywords also sets wkp.
                    case 122:
                    case 123:
                        pageLayout.wkl.Width = ParseTwipsToPoints(value);
                        GetSection().PageSetup.PageSize = pageLayout.wkl;
                        if (keyword == ClipboardData.Decrypt("", stringKey))
                        {
                            pageLayout.wkp = true;
                        }
                        return;
                    // Like the width case, but for the height, and again one of the two keywords
                    // also sets wkp.
                    case 124:
                    case 125:
                        pageLayout.wkl.Height = ParseTwipsToPoints(value);
                        GetSection().PageSetup.PageSize = pageLayout.wkl;
                        if (keyword == ClipboardData.Decrypt("", stringKey))
                        {
                            pageLayout.wkp = true;
                        }
                        return;
                    // Cases 126 to 128 store converted values on pageLayout only. Nothing here
                    // copies them to the section.
                    case 126:
                        pageLayout.wke = ParseTwipsToPoints(value);
                        return;
                    case 127:
                        pageLayout.wkf = ParseTwipsToPoints(value);
                        return;
                    case 128:
                        pageLayout.wkj = ParseTwipsToPoints(value);
                        return;
                    // Cases 129 to 132, 134 and 135 each add one fixed byte to byteBuffer and
                    // decode it with DecodeBytes. The text is appended as a formatted run. The
                    // buffer is cleared right after decoding so the byte does not carry into the
                    // next decode.
                    case 129:
                        byteBuffer.Add(146);
                        currentTextRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                        byteBuffer.Clear();
                        ApplyCharacterFormat(currentTextRange.CharacterFormat, currentContext);
                        return;
                    case 130:
                        byteBuffer.Add(145);
                        currentTextRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                        byteBuffer.Clear();
                        ApplyCharacterFormat(currentTextRange.CharacterFormat, currentContext);
                        return;
                    case 131:
                        byteBuffer.Add(148);
                        currentTextRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                        byteBuffer.Clear();
                        ApplyCharacterFormat(currentTextRange.CharacterFormat, currentContext);
                        return;
                    case 132:
                        byteBuffer.Add(147);
                        currentTextRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                        byteBuffer.Clear();
                        ApplyCharacterFormat(currentTextRange.CharacterFormat, currentContext);
                        return;
                    // The compatibility option is set on the document that the current paragraph
                    // belongs to.
                    case 133:
                        GetParagraph().Document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontVertAlignInTxbx, false);
                        return;
                    case 134:
                        byteBuffer.Add(150);
                        currentTextRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                        byteBuffer.Clear();
                        ApplyCharacterFormat(currentTextRange.CharacterFormat, currentContext);
                        return;
                    case 135:
                        byteBuffer.Add(151);
                        currentTextRange = GetParagraph().AppendText(DecodeBytes(byteBuffer));
                        byteBuffer.Clear();
                        ApplyCharacterFormat(currentTextRange.CharacterFormat, currentContext);
                        return;
                    // Each matching entry goes through wgs, and SetShading then receives the color
                    // returned by wgt().
                    case 136:
                    {
                        int colorIndex = Convert.ToInt32(value);
                        foreach (KeyValuePair<int, RtfColor> entry in borderSpecs)
                        {
                            if (entry.Key == colorIndex)
                            {
                                wgs(entry.Value);
                                SetShading(wgt());
                            }
                        }
                        return;
                    }
                    // Opens a break block only when none is open. It pushes a marker onto
                    // borderStack, sets hasPendingBreak and starts a fresh ListState in layout.
                    // From then on the early check sends tokens to ApplyPageProperty until flagSet
                    // is set. hasEndMark is cleared even when a block is already open.
                    case 137:
                        hasEndMark = false;
                        if (hasPendingBreak)
                        {
                            return;
                        }
                        borderStack.Push(ClipboardData.Decrypt("", stringKey));
                        hasPendingBreak = true;
                        layout = new ListState();
                        return;
                    // Same as case 137, except hasEndMark is set. It is set before the guard, so
                    // it changes even when a block is already open.
                    case 138:
                        hasEndMark = true;
                        if (hasPendingBreak)
                        {
                            return;
                        }
                        borderStack.Push(ClipboardData.Decrypt("", stringKey));
                        hasPendingBreak = true;
                        layout = new ListState();
                        return;
                    // Group shape. The push onto hyperlinkTargets happens in both paths. A nested
                    // group is added to the current group's children, the parent is pushed onto
                    // shapeStack and the new group becomes current. A first group sets hasOverride
                    // and isCollectingText. It is then added inline as a PictureParagraph over an
                    // empty MemoryStream, formatted by the current context.
                    case 139:
                        hyperlinkTargets.Push(ClipboardData.Decrypt("", stringKey));
                        if (isCollectingText)
                        {
                            currentShape = new GroupShape(document);
                            group.ChildObjects.Add(currentShape);
                            shapeStack.Push(group);
                            group = currentShape as GroupShape;
                            return;
                        }
                        hasOverride = true;
                        isCollectingText = true;
                        currentShape = new GroupShape(document);
                        group = currentShape as GroupShape;
                        {
                            MemoryStream groupStream = new MemoryStream();
                            PictureParagraph groupItem = new PictureParagraph(groupStream, document);
                            ApplyCharacterFormat(groupItem.CharFormat, currentContext);
                            groupItem.Shape = group;
                            AddDocumentObject(groupItem);
                        }
                        return;
                    // Shape. When a shape context is already open (hasOverride), a new ShapeObject
                    // is made only inside a group, with the group pushed onto shapeStack.
                    // Otherwise the keyword has no effect beyond the push onto hyperlinkTargets. A
                    // first shape sets hasOverride. It is added inline as a PictureParagraph
                    // unless isFloating was set by case 203.
                    case 140:
                        hyperlinkTargets.Push(ClipboardData.Decrypt("", stringKey));
                        if (hasOverride)
                        {
                            if (group == null || group.ShapeType != WelriTec.Fields.Shape.ShapeType.Group)
                            {
                                return;
                            }
                            shapeStack.Push(group);
                            currentShape = new ShapeObject(document);
                            return;
                        }
                        hasOverride = true;
                        currentShape = new ShapeObject(document);
                        if (isFloating)
                        {
                            return;
                        }
                        {
                            MemoryStream shapeStream = new MemoryStream();
                            PictureParagraph shapeItem = new PictureParagraph(shapeStream, document);
                            ApplyCharacterFormat(shapeItem.CharFormat, currentContext);
                            shapeItem.Shape = currentShape;
                            AddDocumentObject(shapeItem);
                        }
                        return;
                    // Setting flagSet ends the routing to ApplyPageProperty and
                    // ApplyShapeProperty, because both early checks require it to be clear.
                    case 141:
                        flagSet = true;
                        return;
                    // Starts an OLE object. Case 143 then sets its link type, so it needs
                    // currentOleObject to have been created here first.
                    case 142:
                        colorNameStack2.Push(ClipboardData.Decrypt("", stringKey));
                        inBorder = true;
                        currentOleObject = new DocOleObject(document);
                        return;
                    case 143:
                        currentOleObject.SetLinkType(OleLinkType.Embed);
                        return;
                    // Case 144 sets inSpacing and nothing else here.
                    case 144:
                        inSpacing = true;
                        return;
                    // This ends tokenizing. The tokenizer is marked finished and no longer at its
                    // start, and pendingBreak is raised.
                    case 145:
                        tokenizer.Finished = true;
                        tokenizer.AtStart = false;
                        pendingBreak = true;
                        return;
                    // Also sets flagSet, so the early page and shape routing stops, and pushes a
                    // marker onto labelStack.
                    case 146:
                        flagSet = true;
                        labelStack.Push(ClipboardData.Decrypt("", stringKey));
                        return;
                    // Cases 147 to 149 choose the character encoding type stored on the current
                    // context.
                    case 147:
                        currentContext.wjo = WelriTec.Converters.CharacterEncodingType.LowANSI;
                        return;
                    case 148:
                        currentContext.wjo = WelriTec.Converters.CharacterEncodingType.HighANSI;
                        return;
                    case 149:
                        currentContext.wjo = WelriTec.Converters.CharacterEncodingType.DoubleByte;
                        return;
                    case 150:
                        if (hasPendingBreak)
                        {
                            return;
                        }
                        hasEndMark = true;
                        borderStack.Push(ClipboardData.Decrypt("", stringKey));
                        hasPendingBreak = true;
                        layout = new ListState();
                        if (currentShape != null)
                        {
                            CopyShapeProperties(currentShape, layout);
                        }
                        return;
                    // Cases 151 and 152 set inListLevel and inBookmark. The field-start branch at
                    // the top clears inBookmark.
                    case 151:
                        inListLevel = true;
                        return;
                    case 152:
                        inBookmark = true;
                        return;
                    // Both keywords start a new list through StartNewList.
                    case 153:
                    case 154:
                        StartNewList();
                        return;
                    // List style settings go to the current paragraph's ListFormat, and
                    // hasPendingList records that a list was applied.
                    case 155:
                        ApplyListStyle(token, keyword, value, GetParagraph().ListFormat);
                        hasPendingList = true;
                        return;
                    case 156:
                        // The IsBidi value set by cases 156 and 157 decides which side cases 158
                        // and 159 write to. It has to be set before them.
                        GetParagraph().Format.IsBidi = true;
                        return;
                    case 157:
                        GetParagraph().Format.IsBidi = false;
                        return;
                    // In a right-to-left paragraph the leading-side indent goes to RightIndent.
                    // Otherwise it goes to LeftIndent.
                    case 158:
                        if (!GetParagraph().Format.IsBidi)
                        {
                            GetParagraph().Format.LeftIndent = ParseTwipsToPoints(value);
                        }
                        else
                        {
                            GetParagraph().Format.RightIndent = ParseTwipsToPoints(value);
                        }
                        return;
                    // The mirror of case 158. The trailing-side indent goes to LeftIndent when
                    // IsBidi is set, and to RightIndent otherwise.
                    case 159:
                        if (!GetParagraph().Format.IsBidi)
                        {
                            GetParagraph().Format.RightIndent = ParseTwipsToPoints(value);
                        }
                        else
                        {
                            GetParagraph().Format.LeftIndent = ParseTwipsToPoints(value);
                        }
                        return;
                    // Values 9 through 12 are ignored, and any other value becomes the list level
                    // number. Example: "3" sets level 3, while "10" leaves the level unchanged.
                    case 160:
                        if (Convert.ToInt32(value) < 9 || Convert.ToInt32(value) > 12)
                        {
                            GetParagraph().ListFormat.ListLevelNumber = Convert.ToInt32(value);
                        }
                        return;
                    // depth cycles through 0 to 8. An increment that reaches 9 wraps it back to 0.
                    case 161:
                        depth++;
                        if (depth >= 9)
                        {
                            depth = 0;
                        }
                        return;
                    // Appends a fixed symbol, under the same Caption, hasPushedLevel and inField
                    // guard as the tab keywords.
                    case 162:
                        if (wgv() == ShapeKind.Caption || hasPushedLevel || inField)
                        {
                            return;
                        }
                        GetParagraph().AppendSymbol(183);
                        return;
                    // The bullet style is applied before the null checks, so it takes effect even
                    // when the bullet character cannot be copied. The character comes from
                    // GetCurrentListLevel(). In WebLayout view (case 10 with value 4) the level is
                    // also marked Word6Legacy, so the view type must already be set.
                    case 163:
                        hasPendingList = true;
                        GetParagraph().ListFormat.ApplyBulletStyle();
                        if (GetCurrentListLevel() == null || GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.BulletCharacter = GetCurrentListLevel().BulletCharacter;
                        if (document.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
                        {
                            GetParagraph().ListFormat.CurrentListLevel.Word6Legacy = true;
                        }
                        return;
                    // The font is matched against the full token, and each match sets the current
                    // list level's font name through wgs and wgr().
                    case 164:
                        foreach (KeyValuePair<string, FontDefinition> entry in currentStyles)
                        {
                            if (entry.Key == token)
                            {
                                wgs(entry.Value);
                                GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.FontName = wgr().GetName();
                            }
                        }
                        return;
                    // The numbered style is applied and its suffix cleared. Case 175 can set a
                    // suffix afterwards.
                    case 165:
                        hasPendingList = true;
                        GetParagraph().ListFormat.ApplyNumberedStyle();
                        GetParagraph().ListFormat.CurrentListLevel.NumberSufix = null;
                        return;
                    // Cases 166 to 202 are ignored unless the paragraph has a ListFormat with a
                    // current level, for example after case 163 or case 165 has run.
                    case 166:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.ListLevelNumber = Convert.ToInt32(value);
                        return;
                    // Sets the starting number of the current level. A null value converts to 0.
                    case 167:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.StartAt = Convert.ToInt32(value);
                        return;
                    case 168:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.Arabic;
                        return;
                    case 169:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.LowRoman;
                        return;
                    case 170:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.UpRoman;
                        return;
                    case 171:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.UpLetter;
                        return;
                    case 172:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.LowLetter;
                        return;
                    case 173:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.Ordinal;
                        return;
                    case 174:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.OrdinalText;
                        return;
                    // The suffix is always one fixed string, whatever the value.
                    case 175:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.NumberSufix = ClipboardData.Decrypt("", stringKey);
                        return;
                    // The same converted value is used for both the level's left indent and its
                    // text position.
                    case 176:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent = ParseTwipsToPoints(value);
                        GetParagraph().ListFormat.CurrentListLevel.TextPosition = ParseTwipsToPoints(value);
                        return;
                    case 177:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.TabSpaceAfter = ParseTwipsToPoints(value);
                        return;
                    // Any nonzero value turns bold on, and "0" or a missing value (converted to 0)
                    // turns it off. Case 180 works the same way for italic.
                    case 178:
                    case 179:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.Bold = Convert.ToInt32(value) != 0;
                        return;
                    case 180:
                    case 181:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.Italic = Convert.ToInt32(value) != 0;
                        return;
                    // AllCaps is set to true whatever the value, and no case here turns it off.
                    case 182:
                    case 183:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.AllCaps = true;
                        return;
                    // A nonzero value gives a single underline and zero removes it. Cases 186 to
                    // 197 set the other styles without looking at the value.
                    case 184:
                    case 185:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        if (Convert.ToInt32(value) != 0)
                        {
                            GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                        }
                        else
                        {
                            GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
                        }
                        return;
                    case 186:
                    case 187:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Dotted;
                        return;
                    case 188:
                    case 189:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Dash;
                        return;
                    case 190:
                    case 191:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Wavy;
                        return;
                    case 192:
                    case 193:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Double;
                        return;
                    case 194:
                    case 195:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Thick;
                        return;
                    case 196:
                    case 197:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
                        return;
                    // Integer division drops the half point, so "23" gives 11 and not 11.5.
                    case 198:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.CharacterFormat.FontSize = Convert.ToInt32(value) / 2;
                        return;
                    case 199:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                        return;
                    case 200:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
                        return;
                    case 201:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.CurrentListLevel.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
                        return;
                    // Numbering continues from the previous list, and the level is marked as
                    // having no level text.
                    case 202:
                        if (GetParagraph().ListFormat == null || GetParagraph().ListFormat.CurrentListLevel == null)
                        {
                            return;
                        }
                        GetParagraph().ListFormat.ContinueListNumbering();
                        GetParagraph().ListFormat.CurrentListLevel.NoLevelText = true;
                        return;
                    // isFloating makes the next top-level shape from case 140 skip its inline
                    // PictureParagraph.
                    case 203:
                        isFloating = true;
                        colorNameStack.Push(ClipboardData.Decrypt("", stringKey));
                        return;
                    // A row starts, and any list on the pending paragraph is removed so list
                    // numbering does not carry into the table.
                    case 204:
                        BeginTableRow();
                        if (currentParagraph != null)
                        {
                            currentParagraph.ListFormat.RemoveList();
                        }
                        return;
                    // hasBorderSettings changes how case 26 ends a paragraph: it formats the
                    // paragraph instead of processing its items.
                    case 205:
                        hasBorderSettings = true;
                        return;
                    case 206:
                    case 207:
                        FinishTableRow();
                        return;
                    // Cell boundary handling goes to SetCellBoundary with the full token, keyword
                    // and value.
                    case 208:
                        SetCellBoundary(token, keyword, value);
                        return;
                    // Cell end. The open cell content is finished and the paragraph appended, and
                    // the last paragraph's break mark takes the current character format. A fresh
                    // paragraph is then reset and given baseFormat, so the next cell starts from
                    // the base format and not from the previous cell's.
                    case 209:
                    case 210:
                        StartCellContent();
                        AppendParagraphs(GetParagraph());
                        if (GetLastParagraph() != null)
                        {
                            ApplyCharacterFormat(GetLastParagraph().BreakCharacterFormat, currentContext);
                        }
                        isCellPending = true;
                        currentParagraph = new Paragraph(document);
                        ResetParagraphFormat(currentParagraph.Format);
                        CopyParagraphFormat(baseFormat, currentParagraph.Format);
                        return;
                    // Only one specific non-empty value clears isInField and hasBorderSettings and
                    // sets itemIndex2 to 0. Any other value, including a missing one, sets both
                    // flags and itemIndex2 to 1.
                    case 211:
                        if (!string.IsNullOrEmpty(value) && value == ClipboardData.Decrypt("", stringKey))
                        {
                            isInField = false;
                            hasBorderSettings = false;
                            itemIndex2 = 0;
                        }
                        else
                        {
                            isInField = true;
                            hasBorderSettings = true;
                            itemIndex2 = 1;
                        }
                        return;
                    case 212:
                        itemIndex2 = Convert.ToInt32(value);
                        return;
                    case 213:
                        isLastRow = true;
                        return;
                    case 214:
                        if (string.IsNullOrEmpty(value) && value == ClipboardData.Decrypt("", stringKey))
                        {
                            GetRowFormat().LayoutType = LayoutType.Fixed;
                        }
                        else
                        {
                            GetRowFormat().LayoutType = LayoutType.AutoFit;
                        }
                        return;
                    case 215:
                        GetRowFormat().Bidi = true;
                        return;
                    // The header flag is set only when a row exists. Other row cases write to
                    // GetRowFormat() without that check.
                    case 216:
                        if (GetRow() != null)
                        {
                            GetRow().IsHeader = true;
                        }
                        return;
                    case 217:
                        GetRowFormat().IsBreakAcrossPages = true;
                        return;
                    case 218:
                        size = ParseTwipsToPoints(value);
                        GetRowFormat().Height = size;
                        return;
                    // One value sets both the left and the right padding. Cases 221 and 222 can
                    // set each side on its own afterwards.
                    case 219:
                        size = ParseTwipsToPoints(value);
                        GetRowFormat().Paddings.Right = size;
                        GetRowFormat().Paddings.Left = size;
                        return;
                    case 220:
                        size = ParseTwipsToPoints(value);
                        GetRowFormat().Paddings.Bottom = size;
                        return;
                    case 221:
                        size = ParseTwipsToPoints(value);
                        GetRowFormat().Paddings.Left = size;
                        return;
                    case 222:
                        size = ParseTwipsToPoints(value);
                        GetRowFormat().Paddings.Right = size;
                        return;
                    case 223:
                        size = ParseTwipsToPoints(value);
                        GetRowFormat().Paddings.Top = size;
                        return;
                    // Cases 224 to 227 only zero a padding when the value is 0. Nonzero values are
                    // ignored.
                    case 224:
                        if (Convert.ToInt32(value) == 0)
                        {
                            GetRowFormat().Paddings.Bottom = 0f;
                        }
                        return;
                    case 225:
                        if (Convert.ToInt32(value) == 0)
                        {
                            GetRowFormat().Paddings.Top = 0f;
                        }
                        return;
                    case 226:
                        if (Convert.ToInt32(value) == 0)
                        {
                            GetRowFormat().Paddings.Right = 0f;
                        }
                        return;
                    case 227:
                        if (Convert.ToInt32(value) == 0)
                        {
                            GetRowFormat().Paddings.Left = 0f;
                        }
                        return;
                    // All four keywords write the same CellSpacing, so the last one read wins.
                    // Cases 232 to 235 zero it only for the value 0.
                    case 228:
                    case 229:
                    case 230:
                    case 231:
                        size = ParseTwipsToPoints(value);
                        GetRowFormat().CellSpacing = size;
                        return;
                    case 232:
                    case 233:
                    case 234:
                    case 235:
                        if (Convert.ToInt32(value) == 0)
                        {
                            GetRowFormat().CellSpacing = 0f;
                        }
                        return;
                    // Applies only while the row's alignment is Left. The value plus 108 goes to
                    // ParseTwipsToPoints for the indent, while baseCellEdge keeps the raw value.
                    // Example: value "100" passes "208" for conversion and stores 100. Alignment
                    // set later by cases 238 to 240 does not undo an indent already applied.
                    case 236:
                    {
                        if (GetRowFormat() == null || GetRowFormat().HorizontalAlignment != RowAlignment.Left)
                        {
                            return;
                        }
                        int offset = 108 + int.Parse(value);
                        size = ParseTwipsToPoints(offset.ToString());
                        baseCellEdge = Convert.ToInt32(value);
                        GetRowFormat().LeftIndent = size;
                        return;
                    }
                    // The indent is converted and stored negated with no alignment check, and
                    // baseCellEdge gets the negated raw number.
                    case 237:
                        size = ParseTwipsToPoints(value);
                        baseCellEdge = -Convert.ToInt32(value);
                        GetRowFormat().LeftIndent = -size;
                        return;
                    case 238:
                        GetRowFormat().HorizontalAlignment = RowAlignment.Center;
                        return;
                    case 239:
                        GetRowFormat().HorizontalAlignment = RowAlignment.Left;
                        return;
                    case 240:
                        GetRowFormat().HorizontalAlignment = RowAlignment.Right;
                        return;
                    // Values 0 to 3 select the width type, and value 1 also marks the row
                    // auto-resized. An existing width is adjusted only when the previous type was
                    // None, which covers a width read by case 242 before its type. A percentage
                    // width is divided by 50 (5000 becomes 100), and an Auto type zeroes it.
                    case 241:
                    {
                        WidthType previousType = GetRowFormat().TableWidthType;
                        switch (Convert.ToInt32(value))
                        {
                            case 0:
                                GetRowFormat().TableWidthType = WidthType.None;
                                break;
                            case 1:
                                GetRowFormat().IsAutoResized = true;
                                GetRowFormat().TableWidthType = WidthType.Auto;
                                break;
                            case 2:
                                GetRowFormat().TableWidthType = WidthType.Percentage;
                                break;
                            case 3:
                                GetRowFormat().TableWidthType = WidthType.Twip;
                                break;
                        }
                        if (previousType != WidthType.None)
                        {
                            return;
                        }
                        if (GetRowFormat().TableWidthType == WidthType.Percentage && GetRowFormat().TableWidth > 0f)
                        {
                            GetRowFormat().TableWidth = GetRowFormat().TableWidth / 50f;
                            return;
                        }
                        if (GetRowFormat().TableWidthType == WidthType.Auto && GetRowFormat().TableWidth > 0f)
                        {
                            GetRowFormat().TableWidth = 0f;
                        }
                        return;
                    }
                    // The width is an integer count and is not passed through ParseTwipsToPoints.
                    // For the Percentage type it is divided by 50, so "5000" becomes 100.
                    // Otherwise it is stored as is.
                    case 242:
                    {
                        float tableWidth = Convert.ToInt32(value);
                        if (GetRowFormat().TableWidthType == WidthType.Percentage)
                        {
                            GetRowFormat().TableWidth = tableWidth / 50f;
                        }
                        else
                        {
                            GetRowFormat().TableWidth = tableWidth;
                        }
                        return;
                    }
                    case 243:
                        GetCellFormat().FitText = true;
                        return;
                    case 244:
                        GetCellFormat().TextWrap = false;
                        return;
                    // Cases 245 to 248 set each cell padding side separately from the converted
                    // value.
                    case 245:
                        GetCellFormat().Paddings.Left = ParseTwipsToPoints(value);
                        return;
                    case 246:
                        GetCellFormat().Paddings.Top = ParseTwipsToPoints(value);
                        return;
                    case 247:
                        GetCellFormat().Paddings.Bottom = ParseTwipsToPoints(value);
                        return;
                    case 248:
                        GetCellFormat().Paddings.Right = ParseTwipsToPoints(value);
                        return;
                    // Cases 249 to 252 are recognized and ignored, so these keywords do not reach
                    // ProcessFieldText.
                    case 249:
                    case 250:
                    case 251:
                    case 252:
                        return;
                    // The number is cast straight to WidthType, so it has to match that enum's
                    // numeric values. Case 254 reads this type, so this case has to come first.
                    case 253:
                        GetCellFormat().RtfCellWidthType = (WidthType)Convert.ToInt32(value);
                        return;
                    // RtfCellWidth always stores the raw number. A Percentage type also sets
                    // CellScaling to the number divided by 50, so "2500" gives 50. A Twip type
                    // sets needsReset and a converted CellWidth. Other types change nothing else.
                    case 254:
                    {
                        float cellWidth = Convert.ToInt32(value);
                        GetCellFormat().RtfCellWidth = cellWidth;
                        switch (GetCellFormat().RtfCellWidthType)
                        {
                            case WidthType.Percentage:
                                GetCellFormat().CellScaling = cellWidth / 50f;
                                GetCellFormat().IsRtfCellwidthCalc = true;
                                break;
                            case WidthType.Twip:
                                needsReset = true;
                                GetCellFormat().CellWidth = ParseTwipsToPoints(value);
                                GetCellFormat().IsRtfCellwidthCalc = true;
                                break;
                        }
                        return;
                    }
                    case 255:
                        GetCellFormat().VerticalAlignment = VerticalAlignment.Top;
                        return;
                    case 256:
                        GetCellFormat().VerticalAlignment = VerticalAlignment.Middle;
                        return;
                    case 257:
                        GetCellFormat().VerticalAlignment = VerticalAlignment.Bottom;
                        return;
                    case 258:
                        GetCellFormat().TextDirection = TextDirection.LeftToRight;
                        return;
                    case 259:
                        GetCellFormat().TextDirection = TextDirection.RightToLeft;
                        return;
                    // Cases 260 and 262 both select TopToBottomRotated.
                    case 260:
                        GetCellFormat().TextDirection = TextDirection.TopToBottomRotated;
                        return;
                    case 261:
                        GetCellFormat().TextDirection = TextDirection.LeftToRightRotated;
                        return;
                    case 262:
                        GetCellFormat().TextDirection = TextDirection.TopToBottomRotated;
                        return;
                    // Cases 263 to 266 leave exactly one of the four side flags true, and each one
                    // clears the other three.
                    case 263:
                        hasTopBorder = true;
                        hasBottomBorder = false;
                        hasLeftBorder = false;
                        hasRightBorder = false;
                        return;
                    case 264:
                        hasRightBorder = true;
                        hasTopBorder = false;
                        hasBottomBorder = false;
                        hasLeftBorder = false;
                        return;
                    case 265:
                        hasLeftBorder = true;
                        hasRightBorder = false;
                        hasTopBorder = false;
                        hasBottomBorder = false;
                        return;
                    case 266:
                        hasBottomBorder = true;
                        hasLeftBorder = false;
                        hasRightBorder = false;
                        hasTopBorder = false;
                        return;
                    // The first matching entry goes to wgs, and the cell's BackColor is then taken
                    // from wgt().ToColor(). No match leaves BackColor unchanged.
                    case 267:
                    {
                        int colorIndex = Convert.ToInt32(value);
                        foreach (KeyValuePair<int, RtfColor> entry in borderSpecs)
                        {
                            if (entry.Key == colorIndex)
                            {
                                wgs(entry.Value);
                                GetCellFormat().BackColor = wgt().ToColor();
                                break;
                            }
                        }
                        return;
                    }
                    // A numeric pattern is mapped by MapToTextureStyle. The pairs from case 270
                    // onward each select one fixed texture.
                    case 268:
                    case 269:
                        GetCellFormat().TextureStyle = MapToTextureStyle(Convert.ToInt32(value));
                        return;
                    case 270:
                    case 271:
                        GetCellFormat().TextureStyle = TextureStyle.TextureHorizontal;
                        return;
                    case 272:
                    case 273:
                        GetCellFormat().TextureStyle = TextureStyle.TextureVertical;
                        return;
                    case 274:
                    case 275:
                        GetCellFormat().TextureStyle = TextureStyle.TextureDiagonalDown;
                        return;
                    case 276:
                    case 277:
                        GetCellFormat().TextureStyle = TextureStyle.TextureDiagonalUp;
                        return;
                    case 278:
                    case 279:
                        GetCellFormat().TextureStyle = TextureStyle.TextureCross;
                        return;
                    case 280:
                    case 281:
                        GetCellFormat().TextureStyle = TextureStyle.TextureDiagonalCross;
                        return;
                    case 282:
                    case 283:
                        GetCellFormat().TextureStyle = TextureStyle.TextureDarkHorizontal;
                        return;
                    case 284:
                    case 285:
                        GetCellFormat().TextureStyle = TextureStyle.TextureDarkVertical;
                        return;
                    case 286:
                    case 287:
                        GetCellFormat().TextureStyle = TextureStyle.TextureDarkDiagonalDown;
                        return;
                    case 288:
                    case 289:
                        GetCellFormat().TextureStyle = TextureStyle.TextureDarkDiagonalUp;
                        return;
                    case 290:
                    case 291:
                        GetCellFormat().TextureStyle = TextureStyle.TextureDarkCross;
                        return;
                    case 292:
                    case 293:
                        GetCellFormat().TextureStyle = TextureStyle.TextureDarkDiagonalCross;
                        return;
                    // Cases 294 to 297 mark a cell as the start or the continuation of a vertical
                    // or horizontal merge.
                    case 294:
                        GetCellFormat().VerticalMerge = CellMerge.Start;
                        return;
                    case 295:
                        GetCellFormat().VerticalMerge = CellMerge.Continue;
                        return;
                    case 296:
                        GetCellFormat().HorizontalMerge = CellMerge.Start;
                        return;
                    case 297:
                        GetCellFormat().HorizontalMerge = CellMerge.Continue;
                        return;
                    // Field start. A nested field replaces the top of valueStack and sets
                    // inFieldCode. A non-empty colorTable result is added to fontTable's children,
                    // and fontTable is pushed onto fontStack unless a result is pending. A new
                    // DocElement2 then takes the paragraph's format. An outer field pushes a
                    // marker, starts a new DocElement2, sets inHyperlink and clears imageBytes.
                    case 298:
                        if (inHyperlink)
                        {
                            valueStack.Pop();
                            valueStack.Push(ClipboardData.Decrypt("", stringKey));
                            inFieldCode = true;
                            if (colorTable.GetEntries().Count > 0)
                            {
                                fontTable.GetChildren().Add(colorTable);
                            }
                            if (!hasFieldResult)
                            {
                                fontStack.Push(fontTable);
                            }
                            fontTable = new DocElement2();
                            fontTable.SetParagraphFormat(GetParagraph().Format);
                            return;
                        }
                        valueStack.Push(ClipboardData.Decrypt("", stringKey));
                        fontTable = new DocElement2();
                        inHyperlink = true;
                        imageBytes = null;
                        return;
                    // Marks the current field element dirty. fontTable must already exist, which
                    // case 298 ensures.
                    case 299:
                        fontTable.SetDirty(true);
                        return;
                    // The field instruction begins. pendingFieldCode is emptied so the instruction
                    // collects from scratch, and the top of valueStack is replaced. The stack must
                    // not be empty.
                    case 300:
                        inList = true;
                        pendingFieldCode = string.Empty;
                        valueStack.Pop();
                        valueStack.Push(ClipboardData.Decrypt("", stringKey));
                        return;
                    // The field result begins. Outside a nested field, the trimmed instruction
                    // text goes to NormalizeKey and inSection is set. A new FieldResult replaces
                    // colorTable so the result text collects afresh, and the instruction state is
                    // cleared.
                    case 301:
                        valueStack.Pop();
                        valueStack.Push(ClipboardData.Decrypt("", stringKey));
                        if (!inFieldCode)
                        {
                            NormalizeKey(pendingFieldCode.Trim());
                            inSection = true;
                        }
                        inPicture = true;
                        inList = false;
                        pendingHeaderText = string.Empty;
                        hasFieldResult = false;
                        colorTable = new FieldResult();
                        return;
                    case 302:
                        if (value != null && Convert.ToInt32(value) == 0)
                        {
                            currentContext.wjm = false;
                        }
                        else
                        {
                            currentContext.wjm = true;
                        }
                        return;
                    // Cases 303 to 311 configure the form field in listFormat and are ignored
                    // while it is null. Values 0 to 2 choose the field type, and other values
                    // leave it unchanged.
                    case 303:
                        if (listFormat == null)
                        {
                            return;
                        }
                        switch (Convert.ToInt32(value))
                        {
                            case 0:
                                listFormat.SetFieldType(FormFieldType.TextInput);
                                break;
                            case 1:
                                listFormat.SetFieldType(FormFieldType.CheckBox);
                                break;
                            case 2:
                                listFormat.SetFieldType(FormFieldType.DropDown);
                                break;
                        }
                        return;
                    // Only one specific value disables the field. This case never enables it
                    // again.
                    case 304:
                        if (listFormat == null)
                        {
                            return;
                        }
                        if (value == ClipboardData.Decrypt("", stringKey))
                        {
                            listFormat.SetEnabled(false);
                        }
                        return;
                    // A missing value or one specific value selects Exactly, and anything else
                    // selects Auto. Case 309 reads this setting, so it has to come before the
                    // size.
                    case 305:
                        if (listFormat == null)
                        {
                            return;
                        }
                        if (value == null || value == ClipboardData.Decrypt("", stringKey))
                        {
                            listFormat.SetSizeType(CheckBoxSizeType.Exactly);
                        }
                        else
                        {
                            listFormat.SetSizeType(CheckBoxSizeType.Auto);
                        }
                        return;
                    // A missing value or the matching value turns own help on, and any other value
                    // turns it off.
                    case 306:
                        if (listFormat == null)
                        {
                            return;
                        }
                        if (value == null || value == ClipboardData.Decrypt("", stringKey))
                        {
                            listFormat.SetOwnHelp(true);
                        }
                        else
                        {
                            listFormat.SetOwnHelp(false);
                        }
                        return;
                    // Each time the items flag is turned on, a new empty DropDownCollection
                    // replaces any items the field already had.
                    case 307:
                        if (listFormat == null)
                        {
                            return;
                        }
                        if (value == null || value == ClipboardData.Decrypt("", stringKey))
                        {
                            listFormat.SetHasItems(true);
                            listFormat.DropDownItems = new WelriTec.Collections.DropDownCollection();
                        }
                        else
                        {
                            listFormat.SetHasItems(false);
                        }
                        return;
                    // Cases 308 to 311 ignore a null or empty value.
                    case 308:
                        if (listFormat == null || value == null || !(value != string.Empty))
                        {
                            return;
                        }
                        listFormat.SetDefaultIndex(Convert.ToInt32(value));
                        return;
                    // The size is halved only for an Exactly size type, so "24" gives 12. With
                    // Auto it is ignored.
                    case 309:
                        if (listFormat == null || value == null || !(value != string.Empty))
                        {
                            return;
                        }
                        if (listFormat.GetSizeType() == CheckBoxSizeType.Exactly)
                        {
                            listFormat.SetSize(Convert.ToInt32(value) / 2);
                        }
                        return;
                    case 310:
                        if (listFormat == null || value == null || !(value != string.Empty))
                        {
                            return;
                        }
                        listFormat.MaxLength = Convert.ToInt32(value);
                        return;
                    // A field that is not a check box stores the number as TextFormatIndex. A
                    // check box uses 0 and 1 as its default checked state and ignores other
                    // values. Case 303 has to set the type first.
                    case 311:
                        if (listFormat == null || value == null || !(value != string.Empty))
                        {
                            return;
                        }
                        if (listFormat.GetFieldType() != FormFieldType.CheckBox)
                        {
                            listFormat.TextFormatIndex = Convert.ToInt32(value);
                            return;
                        }
                        switch (Convert.ToInt32(value))
                        {
                            case 0:
                                listFormat.SetDefaultChecked(false);
                                break;
                            case 1:
                                listFormat.SetDefaultChecked(true);
                                break;
                        }
                        return;
                    // Cases 312 to 317 store a fixed frame position code, and each also marks the
                    // paragraph as framed.
                    case 312:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameHorizontalPos = 1;
                        GetParagraph().Format.IsFrame = true;
                        return;
                    case 313:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameHorizontalPos = 2;
                        GetParagraph().Format.IsFrame = true;
                        return;
                    case 314:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameHorizontalPos = 0;
                        GetParagraph().Format.IsFrame = true;
                        return;
                    case 315:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameVerticalPos = 0;
                        GetParagraph().Format.IsFrame = true;
                        return;
                    case 316:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameVerticalPos = 1;
                        GetParagraph().Format.IsFrame = true;
                        return;
                    case 317:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameVerticalPos = 2;
                        GetParagraph().Format.IsFrame = true;
                        return;
                    // Cases 318 to 328 store fixed position codes or a parsed offset, and do not
                    // set IsFrame.
                    case 318:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameX = (-8);
                        return;
                    case 319:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameX = 0;
                        return;
                    case 320:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameX = (-4);
                        return;
                    // The parsed integer is cast to short with no range check, so in the default
                    // unchecked context 40000 wraps to -25536. int.Parse throws on a null value.
                    case 321:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameX = (short)int.Parse(value);
                        return;
                    case 322:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameY = 0;
                        return;
                    case 323:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameY = (-4);
                        return;
                    case 324:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameY = (-8);
                        return;
                    case 325:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameY = (-12);
                        return;
                    case 326:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameY = (-16);
                        return;
                    case 327:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameY = (-20);
                        return;
                    // Like case 321, the parsed vertical offset is truncated to short.
                    case 328:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameY = (short)int.Parse(value);
                        return;
                    // Cases 329 and 330 store the frame width and height as short, with the same
                    // truncation.
                    case 329:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameWidth = (short)int.Parse(value);
                        return;
                    case 330:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameHeight = (short)int.Parse(value);
                        return;
                    // Only the value 1 locks the anchor. Any other value leaves the setting
                    // unchanged.
                    case 331:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        if (int.Parse(value) == 1)
                        {
                            GetParagraph().Format.FrameAnchorLock = true;
                        }
                        return;
                    // Cases 332 and 333 store the horizontal and vertical distance from the
                    // surrounding text as short values.
                    case 332:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameHorizontalDistanceFromText = (short)int.Parse(value);
                        return;
                    case 333:
                        if (GetParagraph() == null)
                        {
                            return;
                        }
                        GetParagraph().Format.FrameVerticalDistanceFromText = (short)int.Parse(value);
                        return;
                    // The color is converted with RtfColor.ConvertToColor for each matching entry,
                    // with no early exit.
                    case 334:
                    {
                        int colorIndex = Convert.ToInt32(value);
                        foreach (KeyValuePair<int, RtfColor> entry in borderSpecs)
                        {
                            if (entry.Key == colorIndex)
                            {
                                GetParagraph().Format.BackColor = RtfColor.ConvertToColor(entry.Value);
                            }
                        }
                        return;
                    }
                    // This compatibility option is set on the document settings without looking at
                    // the value.
                    case 335:
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontBlnSbDbWid, true);
                        return;
                }
            }
        }
        // Only a null keyword, or one missing from the table, reaches this line, because each
        // matched case returns. ProcessFieldText receives the full token.
        ProcessFieldText(token);
    }
}
