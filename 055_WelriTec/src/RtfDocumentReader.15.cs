/*
 * Translates one RTF control word into changes on the document being built and on the reader's
 * parsing state. ApplyRtfControl first tries a chain of early routes: code-page handling, shape
 * and text-box property collection, several prefix-matched handlers, binary mode and a shadow
 * prefix. Each route after the first ends the call. Controls that get past them are looked up by
 * keyword in a lazily built table of 369 strings, and the index found selects one case of a large
 * switch. The cases write into shared state such as characterStyle, the current paragraph,
 * section, row format, cell format, column and a set of stacks, so the order in which controls
 * arrive decides the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Converters;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class RtfDocumentReader : IDisposable {
    /// <summary>
    /// The three arguments are used differently: token is matched by prefix and used as a key into
    /// styleEntries, keyword is the key for the table lookup, and parameter is the argument text,
    /// which may be null. Convert.ToInt32 and Convert.ToInt64 turn a null parameter into 0. A
    /// non-numeric parameter given to Convert.ToInt32, int.Parse or float.Parse throws a
    /// FormatException, and this method does not catch it.
    /// </summary>
    private void ApplyRtfControl(string token, string keyword, string parameter) {
        // Every ColumnCollection.b call in this method receives this same value as its second
        // argument.
        int stringKey = 8;
        // Local scratch value for the indent, row height and row padding cases; each case that
        // reads it assigns it first.
        float points = 0f;
        // Runs for every control while byteOffset is below 4. It does not return, so the same
        // control still goes on through the routes and the keyword table below, and one keyword
        // can be handled both here and in the switch.
        if (byteOffset < 4) {
            HandleCodePageKeyword(keyword, parameter);
        }
        // hasPendingLevel is set by the picture cases 140, 141 and 153. While it stays set and no
        // info block is open, every control, including ones the table knows, goes only to
        // ApplyShapeProperty. isInfoBlock (cases 144 and 149) lets controls through to the later
        // routes instead.
        if (hasPendingLevel && !isInfoBlock) {
            ApplyShapeProperty(token, keyword, parameter);
            return;
        }
        // hasPendingSpacing is set when a shape or shape group starts (cases 142 and 143). From
        // then on, controls go to ApplyTextBoxProperty and never reach the keyword table, unless a
        // picture, text box, info block or color table is active or the token equals the excluded
        // string.
        if (token != ColumnCollection.b("", stringKey) && token != ColumnCollection.b("", stringKey)
            && hasPendingSpacing && !isInfoBlock && !hasPicture && !hasTextBox && !isColorTable) {
            ApplyTextBoxProperty(token, keyword, parameter);
            return;
        }
        // From here the token is tested by prefix rather than by exact keyword, so the first
        // matching prefix wins. A token that starts with two of these strings goes to whichever
        // test comes first, and reordering these blocks changes which handler runs.
        if (token.StartsWith(ColumnCollection.b("", stringKey))) {
            ApplyLineNumbering(token, keyword, parameter);
            return;
        }
        if (token.StartsWith(ColumnCollection.b("", stringKey))) {
            ApplyPageNumberFormat(token, keyword, parameter);
            return;
        }
        // Three different prefixes share the border handler.
        if (token.StartsWith(ColumnCollection.b("", stringKey)) || token.StartsWith(ColumnCollection.b("", stringKey))
            || token.StartsWith(ColumnCollection.b("", stringKey))) {
            ApplyBorders(token, keyword, parameter);
            return;
        }
        if (token.StartsWith(ColumnCollection.b("", stringKey))) {
            ApplyVerticalAlignment(token, keyword, parameter);
            return;
        }
        // In binary mode all other handling is skipped. The test here is on currentKeyword, not on
        // token. A null parameter yields property type 0, because Convert.ToInt64 maps a null
        // string to 0.
        if (isBinary) {
            if (currentKeyword.StartsWith(ColumnCollection.b("", stringKey))) {
                propertyType = (PropertyType)Convert.ToInt64(parameter);
            }
            return;
        }
        // For this prefix the control becomes visible text. The shadow flag is set on
        // characterStyle and stays set for later runs. currentKeyword without its first character
        // is appended to the current paragraph, the run gets the current character style, and
        // isParagraphPending is cleared afterwards.
        if (token.StartsWith(ColumnCollection.b("", stringKey))) {
            isShadowPending = true;
            nameStack.Push(ColumnCollection.b("", stringKey));
            characterStyle.Shadow = true;
            // hasPendingControl is cleared only when a current style name exists and starts with
            // the given string.
            if (CurrentStyleName != null && CurrentStyleName.StartsWith(ColumnCollection.b("", stringKey)) && hasPendingControl) {
                hasPendingControl = false;
            }
            pendingTextRange = GetCurrentParagraph().AppendText(currentKeyword.Substring(1));
            ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
            isParagraphPending = false;
            return;
        }
        // A control with no keyword part cannot be looked up, so it is reported through
        // HandleUnknownKeyword before the table is built or consulted.
        if (keyword == null) {
            HandleUnknownKeyword(token);
            return;
        }
        // The table is built by the first call that gets this far and kept in
        // KeywordTable.Keywords, so later calls only look up. The value given to each string is
        // the case label it selects in the switch below. Inserting, removing or reordering an Add
        // shifts the meaning of every later case, and the switch must be changed with it.
        if (KeywordTable.Keywords == null) {
            // Capacity 369 matches the entries 0 through 368. Dictionary.Add throws
            // ArgumentException on a repeated key, so every string must be distinct. If an Add
            // throws, Keywords is never assigned, and the next call starts the build again.
            Dictionary<string, int> keywords = new Dictionary<string, int>(369);
            keywords.Add(ColumnCollection.b("", stringKey), 0);
            keywords.Add(ColumnCollection.b("", stringKey), 1);
            keywords.Add(ColumnCollection.b("", stringKey), 2);
            keywords.Add(ColumnCollection.b("", stringKey), 3);
            keywords.Add(ColumnCollection.b("", stringKey), 4);
            keywords.Add(ColumnCollection.b("", stringKey), 5);
            keywords.Add(ColumnCollection.b("", stringKey), 6);
            keywords.Add(ColumnCollection.b("", stringKey), 7);
            keywords.Add(ColumnCollection.b("", stringKey), 8);
            keywords.Add(ColumnCollection.b("", stringKey), 9);
            keywords.Add(ColumnCollection.b("", stringKey), 10);
            keywords.Add(ColumnCollection.b("", stringKey), 11);
            keywords.Add(ColumnCollection.b("", stringKey), 12);
            keywords.Add(ColumnCollection.b("", stringKey), 13);
            keywords.Add(ColumnCollection.b("", stringKey), 14);
            keywords.Add(ColumnCollection.b("", stringKey), 15);
            keywords.Add(ColumnCollection.b("", stringKey), 16);
            keywords.Add(ColumnCollection.b("", stringKey), 17);
            keywords.Add(ColumnCollection.b("", stringKey), 18);
            keywords.Add(ColumnCollection.b("", stringKey), 19);
            keywords.Add(ColumnCollection.b("", stringKey), 20);
            keywords.Add(ColumnCollection.b("", stringKey), 21);
            keywords.Add(ColumnCollection.b("", stringKey), 22);
            keywords.Add(ColumnCollection.b("", stringKey), 23);
            keywords.Add(ColumnCollection.b("", stringKey), 24);
            keywords.Add(ColumnCollection.b("", stringKey), 25);
            keywords.Add(ColumnCollection.b("", stringKey), 26);
            keywords.Add(ColumnCollection.b("", stringKey), 27);
            keywords.Add(ColumnCollection.b("", stringKey), 28);
            keywords.Add(ColumnCollection.b("", stringKey), 29);
            keywords.Add(ColumnCollection.b("", stringKey), 30);
            keywords.Add(ColumnCollection.b("", stringKey), 31);
            keywords.Add(ColumnCollection.b("", stringKey), 32);
            keywords.Add(ColumnCollection.b("", stringKey), 33);
            keywords.Add(ColumnCollection.b("", stringKey), 34);
            keywords.Add(ColumnCollection.b("", stringKey), 35);
            keywords.Add(ColumnCollection.b("", stringKey), 36);
            keywords.Add(ColumnCollection.b("", stringKey), 37);
            keywords.Add(ColumnCollection.b("", stringKey), 38);
            keywords.Add(ColumnCollection.b("", stringKey), 39);
            keywords.Add(ColumnCollection.b("", stringKey), 40);
            keywords.Add(ColumnCollection.b("", stringKey), 41);
            keywords.Add(ColumnCollection.b("", stringKey), 42);
            keywords.Add(ColumnCollection.b("", stringKey), 43);
            keywords.Add(ColumnCollection.b("", stringKey), 44);
            keywords.Add(ColumnCollection.b("", stringKey), 45);
            keywords.Add(ColumnCollection.b("", stringKey), 46);
            keywords.Add(ColumnCollection.b("", stringKey), 47);
            keywords.Add(ColumnCollection.b("", stringKey), 48);
            keywords.Add(ColumnCollection.b("", stringKey), 49);
            keywords.Add(ColumnCollection.b("", stringKey), 50);
            keywords.Add(ColumnCollection.b("", stringKey), 51);
            keywords.Add(ColumnCollection.b("", stringKey), 52);
            keywords.Add(ColumnCollection.b("", stringKey), 53);
            keywords.Add(ColumnCollection.b("", stringKey), 54);
            keywords.Add(ColumnCollection.b("", stringKey), 55);
            keywords.Add(ColumnCollection.b("", stringKey), 56);
            keywords.Add(ColumnCollection.b("", stringKey), 57);
            keywords.Add(ColumnCollection.b("", stringKey), 58);
            keywords.Add(ColumnCollection.b("", stringKey), 59);
            keywords.Add(ColumnCollection.b("", stringKey), 60);
            keywords.Add(ColumnCollection.b("", stringKey), 61);
            keywords.Add(ColumnCollection.b("", stringKey), 62);
            keywords.Add(ColumnCollection.b("", stringKey), 63);
            keywords.Add(ColumnCollection.b("", stringKey), 64);
            keywords.Add(ColumnCollection.b("", stringKey), 65);
            keywords.Add(ColumnCollection.b("", stringKey), 66);
            keywords.Add(ColumnCollection.b("", stringKey), 67);
            keywords.Add(ColumnCollection.b("", stringKey), 68);
            keywords.Add(ColumnCollection.b("", stringKey), 69);
            keywords.Add(ColumnCollection.b("", stringKey), 70);
            keywords.Add(ColumnCollection.b("", stringKey), 71);
            keywords.Add(ColumnCollection.b("", stringKey), 72);
            keywords.Add(ColumnCollection.b("", stringKey), 73);
            keywords.Add(ColumnCollection.b("", stringKey), 74);
            keywords.Add(ColumnCollection.b("", stringKey), 75);
            keywords.Add(ColumnCollection.b("", stringKey), 76);
            keywords.Add(ColumnCollection.b("", stringKey), 77);
            keywords.Add(ColumnCollection.b("", stringKey), 78);
            keywords.Add(ColumnCollection.b("", stringKey), 79);
            keywords.Add(ColumnCollection.b("", stringKey), 80);
            keywords.Add(ColumnCollection.b("", stringKey), 81);
            keywords.Add(ColumnCollection.b("", stringKey), 82);
            keywords.Add(ColumnCollection.b("", stringKey), 83);
            keywords.Add(ColumnCollection.b("", stringKey), 84);
            keywords.Add(ColumnCollection.b("", stringKey), 85);
            keywords.Add(ColumnCollection.b("", stringKey), 86);
            keywords.Add(ColumnCollection.b("", stringKey), 87);
            keywords.Add(ColumnCollection.b("", stringKey), 88);
            keywords.Add(ColumnCollection.b("", stringKey), 89);
            keywords.Add(ColumnCollection.b("", stringKey), 90);
            keywords.Add(ColumnCollection.b("", stringKey), 91);
            keywords.Add(ColumnCollection.b("", stringKey), 92);
            keywords.Add(ColumnCollection.b("", stringKey), 93);
            keywords.Add(ColumnCollection.b("", stringKey), 94);
            keywords.Add(ColumnCollection.b("", stringKey), 95);
            keywords.Add(ColumnCollection.b("", stringKey), 96);
            keywords.Add(ColumnCollection.b("", stringKey), 97);
            keywords.Add(ColumnCollection.b("", stringKey), 98);
            keywords.Add(ColumnCollection.b("", stringKey), 99);
            keywords.Add(ColumnCollection.b("", stringKey), 100);
            keywords.Add(ColumnCollection.b("", stringKey), 101);
            keywords.Add(ColumnCollection.b("", stringKey), 102);
            keywords.Add(ColumnCollection.b("", stringKey), 103);
            keywords.Add(ColumnCollection.b("", stringKey), 104);
            keywords.Add(ColumnCollection.b("", stringKey), 105);
            keywords.Add(ColumnCollection.b("", stringKey), 106);
            keywords.Add(ColumnCollection.b("", stringKey), 107);
            keywords.Add(ColumnCollection.b("", stringKey), 108);
            keywords.Add(ColumnCollection.b("", stringKey), 109);
            keywords.Add(ColumnCollection.b("", stringKey), 110);
            keywords.Add(ColumnCollection.b("", stringKey), 111);
            keywords.Add(ColumnCollection.b("", stringKey), 112);
            keywords.Add(ColumnCollection.b("", stringKey), 113);
            keywords.Add(ColumnCollection.b("", stringKey), 114);
            keywords.Add(ColumnCollection.b("", stringKey), 115);
            keywords.Add(ColumnCollection.b("", stringKey), 116);
            keywords.Add(ColumnCollection.b("", stringKey), 117);
            keywords.Add(ColumnCollection.b("", stringKey), 118);
            keywords.Add(ColumnCollection.b("", stringKey), 119);
            keywords.Add(ColumnCollection.b("", stringKey), 120);
            keywords.Add(ColumnCollection.b("", stringKey), 121);
            keywords.Add(ColumnCollection.b("", stringKey), 122);
            keywords.Add(ColumnCollection.b("", stringKey), 123);
            keywords.Add(ColumnCollection.b("", stringKey), 124);
            keywords.Add(ColumnCollection.b("", stringKey), 125);
            keywords.Add(ColumnCollection.b("", stringKey), 126);
            keywords.Add(ColumnCollection.b("", stringKey), 127);
            keywords.Add(ColumnCollection.b("", stringKey), 128);
            keywords.Add(ColumnCollection.b("", stringKey), 129);
            keywords.Add(ColumnCollection.b("", stringKey), 130);
            keywords.Add(ColumnCollection.b("", stringKey), 131);
            keywords.Add(ColumnCollection.b("", stringKey), 132);
            keywords.Add(ColumnCollection.b("", stringKey), 133);
            keywords.Add(ColumnCollection.b("", stringKey), 134);
            keywords.Add(ColumnCollection.b("", stringKey), 135);
            keywords.Add(ColumnCollection.b("", stringKey), 136);
            keywords.Add(ColumnCollection.b("", stringKey), 137);
            keywords.Add(ColumnCollection.b("", stringKey), 138);
            keywords.Add(ColumnCollection.b("", stringKey), 139);
            keywords.Add(ColumnCollection.b("", stringKey), 140);
            keywords.Add(ColumnCollection.b("", stringKey), 141);
            keywords.Add(ColumnCollection.b("", stringKey), 142);
            keywords.Add(ColumnCollection.b("", stringKey), 143);
            keywords.Add(ColumnCollection.b("", stringKey), 144);
            keywords.Add(ColumnCollection.b("", stringKey), 145);
            keywords.Add(ColumnCollection.b("", stringKey), 146);
            keywords.Add(ColumnCollection.b("", stringKey), 147);
            keywords.Add(ColumnCollection.b("", stringKey), 148);
            keywords.Add(ColumnCollection.b("", stringKey), 149);
            keywords.Add(ColumnCollection.b("", stringKey), 150);
            keywords.Add(ColumnCollection.b("", stringKey), 151);
            keywords.Add(ColumnCollection.b("", stringKey), 152);
            keywords.Add(ColumnCollection.b("", stringKey), 153);
            keywords.Add(ColumnCollection.b("", stringKey), 154);
            keywords.Add(ColumnCollection.b("", stringKey), 155);
            keywords.Add(ColumnCollection.b("", stringKey), 156);
            keywords.Add(ColumnCollection.b("", stringKey), 157);
            keywords.Add(ColumnCollection.b("", stringKey), 158);
            keywords.Add(ColumnCollection.b("", stringKey), 159);
            keywords.Add(ColumnCollection.b("", stringKey), 160);
            keywords.Add(ColumnCollection.b("", stringKey), 161);
            keywords.Add(ColumnCollection.b("", stringKey), 162);
            keywords.Add(ColumnCollection.b("", stringKey), 163);
            keywords.Add(ColumnCollection.b("", stringKey), 164);
            keywords.Add(ColumnCollection.b("", stringKey), 165);
            keywords.Add(ColumnCollection.b("", stringKey), 166);
            keywords.Add(ColumnCollection.b("", stringKey), 167);
            keywords.Add(ColumnCollection.b("", stringKey), 168);
            keywords.Add(ColumnCollection.b("", stringKey), 169);
            keywords.Add(ColumnCollection.b("", stringKey), 170);
            keywords.Add(ColumnCollection.b("", stringKey), 171);
            keywords.Add(ColumnCollection.b("", stringKey), 172);
            keywords.Add(ColumnCollection.b("", stringKey), 173);
            keywords.Add(ColumnCollection.b("", stringKey), 174);
            keywords.Add(ColumnCollection.b("", stringKey), 175);
            keywords.Add(ColumnCollection.b("", stringKey), 176);
            keywords.Add(ColumnCollection.b("", stringKey), 177);
            keywords.Add(ColumnCollection.b("", stringKey), 178);
            keywords.Add(ColumnCollection.b("", stringKey), 179);
            keywords.Add(ColumnCollection.b("", stringKey), 180);
            keywords.Add(ColumnCollection.b("", stringKey), 181);
            keywords.Add(ColumnCollection.b("", stringKey), 182);
            keywords.Add(ColumnCollection.b("", stringKey), 183);
            keywords.Add(ColumnCollection.b("", stringKey), 184);
            keywords.Add(ColumnCollection.b("", stringKey), 185);
            keywords.Add(ColumnCollection.b("", stringKey), 186);
            keywords.Add(ColumnCollection.b("", stringKey), 187);
            keywords.Add(ColumnCollection.b("", stringKey), 188);
            keywords.Add(ColumnCollection.b("", stringKey), 189);
            keywords.Add(ColumnCollection.b("", stringKey), 190);
            keywords.Add(ColumnCollection.b("", stringKey), 191);
            keywords.Add(ColumnCollection.b("", stringKey), 192);
            keywords.Add(ColumnCollection.b("", stringKey), 193);
            keywords.Add(ColumnCollection.b("", stringKey), 194);
            keywords.Add(ColumnCollection.b("", stringKey), 195);
            keywords.Add(ColumnCollection.b("", stringKey), 196);
            keywords.Add(ColumnCollection.b("", stringKey), 197);
            keywords.Add(ColumnCollection.b("", stringKey), 198);
            keywords.Add(ColumnCollection.b("", stringKey), 199);
            keywords.Add(ColumnCollection.b("", stringKey), 200);
            keywords.Add(ColumnCollection.b("", stringKey), 201);
            keywords.Add(ColumnCollection.b("", stringKey), 202);
            keywords.Add(ColumnCollection.b("", stringKey), 203);
            keywords.Add(ColumnCollection.b("", stringKey), 204);
            keywords.Add(ColumnCollection.b("", stringKey), 205);
            keywords.Add(ColumnCollection.b("", stringKey), 206);
            keywords.Add(ColumnCollection.b("", stringKey), 207);
            keywords.Add(ColumnCollection.b("", stringKey), 208);
            keywords.Add(ColumnCollection.b("", stringKey), 209);
            keywords.Add(ColumnCollection.b("", stringKey), 210);
            keywords.Add(ColumnCollection.b("", stringKey), 211);
            keywords.Add(ColumnCollection.b("", stringKey), 212);
            keywords.Add(ColumnCollection.b("", stringKey), 213);
            keywords.Add(ColumnCollection.b("", stringKey), 214);
            keywords.Add(ColumnCollection.b("", stringKey), 215);
            keywords.Add(ColumnCollection.b("", stringKey), 216);
            keywords.Add(ColumnCollection.b("", stringKey), 217);
            keywords.Add(ColumnCollection.b("", stringKey), 218);
            keywords.Add(ColumnCollection.b("", stringKey), 219);
            keywords.Add(ColumnCollection.b("", stringKey), 220);
            keywords.Add(ColumnCollection.b("", stringKey), 221);
            keywords.Add(ColumnCollection.b("", stringKey), 222);
            keywords.Add(ColumnCollection.b("", stringKey), 223);
            keywords.Add(ColumnCollection.b("", stringKey), 224);
            keywords.Add(ColumnCollection.b("", stringKey), 225);
            keywords.Add(ColumnCollection.b("", stringKey), 226);
            keywords.Add(ColumnCollection.b("", stringKey), 227);
            keywords.Add(ColumnCollection.b("", stringKey), 228);
            keywords.Add(ColumnCollection.b("", stringKey), 229);
            keywords.Add(ColumnCollection.b("", stringKey), 230);
            keywords.Add(ColumnCollection.b("", stringKey), 231);
            keywords.Add(ColumnCollection.b("", stringKey), 232);
            keywords.Add(ColumnCollection.b("", stringKey), 233);
            keywords.Add(ColumnCollection.b("", stringKey), 234);
            keywords.Add(ColumnCollection.b("", stringKey), 235);
            keywords.Add(ColumnCollection.b("", stringKey), 236);
            keywords.Add(ColumnCollection.b("", stringKey), 237);
            keywords.Add(ColumnCollection.b("", stringKey), 238);
            keywords.Add(ColumnCollection.b("", stringKey), 239);
            keywords.Add(ColumnCollection.b("", stringKey), 240);
            keywords.Add(ColumnCollection.b("", stringKey), 241);
            keywords.Add(ColumnCollection.b("", stringKey), 242);
            keywords.Add(ColumnCollection.b("", stringKey), 243);
            keywords.Add(ColumnCollection.b("", stringKey), 244);
            keywords.Add(ColumnCollection.b("", stringKey), 245);
            keywords.Add(ColumnCollection.b("", stringKey), 246);
            keywords.Add(ColumnCollection.b("", stringKey), 247);
            keywords.Add(ColumnCollection.b("", stringKey), 248);
            keywords.Add(ColumnCollection.b("", stringKey), 249);
            keywords.Add(ColumnCollection.b("", stringKey), 250);
            keywords.Add(ColumnCollection.b("", stringKey), 251);
            keywords.Add(ColumnCollection.b("", stringKey), 252);
            keywords.Add(ColumnCollection.b("", stringKey), 253);
            keywords.Add(ColumnCollection.b("", stringKey), 254);
            keywords.Add(ColumnCollection.b("", stringKey), 255);
            keywords.Add(ColumnCollection.b("", stringKey), 256);
            keywords.Add(ColumnCollection.b("", stringKey), 257);
            keywords.Add(ColumnCollection.b("", stringKey), 258);
            keywords.Add(ColumnCollection.b("", stringKey), 259);
            keywords.Add(ColumnCollection.b("", stringKey), 260);
            keywords.Add(ColumnCollection.b("", stringKey), 261);
            keywords.Add(ColumnCollection.b("", stringKey), 262);
            keywords.Add(ColumnCollection.b("", stringKey), 263);
            keywords.Add(ColumnCollection.b("", stringKey), 264);
            keywords.Add(ColumnCollection.b("", stringKey), 265);
            keywords.Add(ColumnCollection.b("", stringKey), 266);
            keywords.Add(ColumnCollection.b("", stringKey), 267);
            keywords.Add(ColumnCollection.b("", stringKey), 268);
            keywords.Add(ColumnCollection.b("", stringKey), 269);
            keywords.Add(ColumnCollection.b("", stringKey), 270);
            keywords.Add(ColumnCollection.b("", stringKey), 271);
            keywords.Add(ColumnCollection.b("", stringKey), 272);
            keywords.Add(ColumnCollection.b("", stringKey), 273);
            keywords.Add(ColumnCollection.b("", stringKey), 274);
            keywords.Add(ColumnCollection.b("", stringKey), 275);
            keywords.Add(ColumnCollection.b("", stringKey), 276);
            keywords.Add(ColumnCollection.b("", stringKey), 277);
            keywords.Add(ColumnCollection.b("", stringKey), 278);
            keywords.Add(ColumnCollection.b("", stringKey), 279);
            keywords.Add(ColumnCollection.b("", stringKey), 280);
            keywords.Add(ColumnCollection.b("", stringKey), 281);
            keywords.Add(ColumnCollection.b("", stringKey), 282);
            keywords.Add(ColumnCollection.b("", stringKey), 283);
            keywords.Add(ColumnCollection.b("", stringKey), 284);
            keywords.Add(ColumnCollection.b("", stringKey), 285);
            keywords.Add(ColumnCollection.b("", stringKey), 286);
            keywords.Add(ColumnCollection.b("", stringKey), 287);
            keywords.Add(ColumnCollection.b("", stringKey), 288);
            keywords.Add(ColumnCollection.b("", stringKey), 289);
            keywords.Add(ColumnCollection.b("", stringKey), 290);
            keywords.Add(ColumnCollection.b("", stringKey), 291);
            keywords.Add(ColumnCollection.b("", stringKey), 292);
            keywords.Add(ColumnCollection.b("", stringKey), 293);
            keywords.Add(ColumnCollection.b("", stringKey), 294);
            keywords.Add(ColumnCollection.b("", stringKey), 295);
            keywords.Add(ColumnCollection.b("", stringKey), 296);
            keywords.Add(ColumnCollection.b("", stringKey), 297);
            keywords.Add(ColumnCollection.b("", stringKey), 298);
            keywords.Add(ColumnCollection.b("", stringKey), 299);
            keywords.Add(ColumnCollection.b("", stringKey), 300);
            keywords.Add(ColumnCollection.b("", stringKey), 301);
            keywords.Add(ColumnCollection.b("", stringKey), 302);
            keywords.Add(ColumnCollection.b("", stringKey), 303);
            keywords.Add(ColumnCollection.b("", stringKey), 304);
            keywords.Add(ColumnCollection.b("", stringKey), 305);
            keywords.Add(ColumnCollection.b("", stringKey), 306);
            keywords.Add(ColumnCollection.b("", stringKey), 307);
            keywords.Add(ColumnCollection.b("", stringKey), 308);
            keywords.Add(ColumnCollection.b("", stringKey), 309);
            keywords.Add(ColumnCollection.b("", stringKey), 310);
            keywords.Add(ColumnCollection.b("", stringKey), 311);
            keywords.Add(ColumnCollection.b("", stringKey), 312);
            keywords.Add(ColumnCollection.b("", stringKey), 313);
            keywords.Add(ColumnCollection.b("", stringKey), 314);
            keywords.Add(ColumnCollection.b("", stringKey), 315);
            keywords.Add(ColumnCollection.b("", stringKey), 316);
            keywords.Add(ColumnCollection.b("", stringKey), 317);
            keywords.Add(ColumnCollection.b("", stringKey), 318);
            keywords.Add(ColumnCollection.b("", stringKey), 319);
            keywords.Add(ColumnCollection.b("", stringKey), 320);
            keywords.Add(ColumnCollection.b("", stringKey), 321);
            keywords.Add(ColumnCollection.b("", stringKey), 322);
            keywords.Add(ColumnCollection.b("", stringKey), 323);
            keywords.Add(ColumnCollection.b("", stringKey), 324);
            keywords.Add(ColumnCollection.b("", stringKey), 325);
            keywords.Add(ColumnCollection.b("", stringKey), 326);
            keywords.Add(ColumnCollection.b("", stringKey), 327);
            keywords.Add(ColumnCollection.b("", stringKey), 328);
            keywords.Add(ColumnCollection.b("", stringKey), 329);
            keywords.Add(ColumnCollection.b("", stringKey), 330);
            keywords.Add(ColumnCollection.b("", stringKey), 331);
            keywords.Add(ColumnCollection.b("", stringKey), 332);
            keywords.Add(ColumnCollection.b("", stringKey), 333);
            keywords.Add(ColumnCollection.b("", stringKey), 334);
            keywords.Add(ColumnCollection.b("", stringKey), 335);
            keywords.Add(ColumnCollection.b("", stringKey), 336);
            keywords.Add(ColumnCollection.b("", stringKey), 337);
            keywords.Add(ColumnCollection.b("", stringKey), 338);
            keywords.Add(ColumnCollection.b("", stringKey), 339);
            keywords.Add(ColumnCollection.b("", stringKey), 340);
            keywords.Add(ColumnCollection.b("", stringKey), 341);
            keywords.Add(ColumnCollection.b("", stringKey), 342);
            keywords.Add(ColumnCollection.b("", stringKey), 343);
            keywords.Add(ColumnCollection.b("", stringKey), 344);
            keywords.Add(ColumnCollection.b("", stringKey), 345);
            keywords.Add(ColumnCollection.b("", stringKey), 346);
            keywords.Add(ColumnCollection.b("", stringKey), 347);
            keywords.Add(ColumnCollection.b("", stringKey), 348);
            keywords.Add(ColumnCollection.b("", stringKey), 349);
            keywords.Add(ColumnCollection.b("", stringKey), 350);
            keywords.Add(ColumnCollection.b("", stringKey), 351);
            keywords.Add(ColumnCollection.b("", stringKey), 352);
            keywords.Add(ColumnCollection.b("", stringKey), 353);
            keywords.Add(ColumnCollection.b("", stringKey), 354);
            keywords.Add(ColumnCollection.b("", stringKey), 355);
            keywords.Add(ColumnCollection.b("", stringKey), 356);
            keywords.Add(ColumnCollection.b("", stringKey), 357);
            keywords.Add(ColumnCollection.b("", stringKey), 358);
            keywords.Add(ColumnCollection.b("", stringKey), 359);
            keywords.Add(ColumnCollection.b("", stringKey), 360);
            keywords.Add(ColumnCollection.b("", stringKey), 361);
            keywords.Add(ColumnCollection.b("", stringKey), 362);
            keywords.Add(ColumnCollection.b("", stringKey), 363);
            keywords.Add(ColumnCollection.b("", stringKey), 364);
            keywords.Add(ColumnCollection.b("", stringKey), 365);
            keywords.Add(ColumnCollection.b("", stringKey), 366);
            keywords.Add(ColumnCollection.b("", stringKey), 367);
            keywords.Add(ColumnCollection.b("", stringKey), 368);
            // Published only after all 369 Adds succeed, so no caller sees a partly filled table.
            KeywordTable.Keywords = keywords;
        }
        int keywordIndex;
        // A keyword absent from the table is not an error: it goes to HandleUnknownKeyword and the
        // call ends.
        if (!KeywordTable.Keywords.TryGetValue(keyword, out keywordIndex)) {
            HandleUnknownKeyword(token);
            return;
        }
        // Each case changes state that later text and controls see. Where a case does not map a
        // given parameter, the value an earlier control set stays in place.
        switch (keywordIndex) {
        // hasShapeAttribute is only set to true here, and only for one exact parameter string. Any
        // other parameter, including null, leaves it as it was.
        case 0:
            if (parameter == ColumnCollection.b("", stringKey)) {
                hasShapeAttribute = true;
            }
            break;
        // Outside the style sheet this applies an already defined paragraph style, found by
        // currentKeyword in styles; an unknown key is ignored. Inside the style sheet it starts a
        // new paragraph style definition. styleKey remembers the key, and the paragraph format is
        // reset, or a scratch paragraph is created, so the definition's later controls write into
        // a clean format. characterStyle and footnoteText also start empty.
        case 1:
            if (GetCurrentTableType() != RtfTableType.StyleSheet) {
                if (styles.ContainsKey(currentKeyword)) {
                    GetCurrentParagraph().ApplyStyle(styles[currentKeyword].Name);
                }
                break;
            }
            styleKey = currentKeyword;
            currentStyle = new ParagraphStyle(document);
            if (currentParagraph != null) {
                ResetParagraphFormat(currentParagraph.Format);
            } else {
                currentParagraph = new Paragraph(document);
                InitParagraphFormat(GetCurrentParagraph().Format);
            }
            characterStyle = BuildCharacterFormat();
            footnoteText = string.Empty;
            break;
        // A character style is defined only inside the style sheet; elsewhere this keyword changes
        // nothing.
        case 2:
            if (GetCurrentTableType() == RtfTableType.StyleSheet) {
                styleKey = currentKeyword;
                currentStyle = new DocCharacterStyle(document);
                characterStyle = BuildCharacterFormat();
                footnoteText = string.Empty;
            }
            break;
        // A table style definition saves isInTable on conditionStack and forces it on. Row and
        // cell controls that follow then fill styleCellFormat and rowFormat, both created with all
        // paddings at 0. The saved value stays on conditionStack, so a later pop can give it back.
        case 3:
            if (GetCurrentTableType() == RtfTableType.StyleSheet) {
                conditionStack.Push(isInTable);
                isInTable = true;
                styleKey = currentKeyword;
                currentStyle = new TableStyleDefinition(document);
                styleCellFormat = new CellFormat();
                styleCellFormat.Paddings.All = 0f;
                rowFormat = new RowFormat();
                rowFormat.SetOwner(document);
                rowFormat.Paddings.All = 0f;
                characterStyle = BuildCharacterFormat();
                footnoteText = string.Empty;
            }
            break;
        // The parameter is a column count N. GetColumnWidth(N) gives one width, and N columns of
        // that width with spacing 36 are appended to the section's existing columns; parameter 2
        // runs two AddColumn calls. The section's first column then becomes the current column, so
        // width and spacing controls that follow apply to it.
        case 4: {
            float columnWidth = GetColumnWidth(Convert.ToInt32(parameter));
            for (int i = 0; i < Convert.ToInt32(parameter); i++) {
                GetCurrentSection().AddColumn(columnWidth, 36f);
            }
            SetCurrentColumn(GetCurrentSection().Columns[0]);
            break;
        }
        // Selects a column by its 1-based number: parameter 2 makes Columns[1] current. A number
        // above the column count is ignored, and the previous current column stays.
        case 5:
            if (GetCurrentSection().Columns.Count >= Convert.ToInt32(parameter)) {
                SetCurrentColumn(GetCurrentSection().Columns[Convert.ToInt32(parameter) - 1]);
            }
            break;
        // Two keywords both set the spacing of whichever column case 4 or case 5 last made
        // current.
        case 6:
        case 7:
            GetCurrentColumn().Space = ParseTwipsToPoints(parameter);
            break;
        // Once a width is set explicitly and the section has more than one column, equal column
        // widths are switched off. With a single column the flag is left alone.
        case 8:
            GetCurrentColumn().Width = ParseTwipsToPoints(parameter);
            if (GetCurrentSection().Columns.Count > 1) {
                GetCurrentSection().PageSetup.EqualColumnWidth = false;
            }
            break;
        // The column break is appended as an object at the current position, not set as a
        // paragraph property.
        case 9: {
            Break columnBreak = new Break(document, BreakType.ColumnBreak);
            AppendObject(columnBreak);
            break;
        }
        // Maps view numbers to view types. Both 2 and 5 give OutlineLayout, and a number outside 0
        // to 5 leaves the view type unchanged.
        case 10:
            switch (Convert.ToInt32(parameter)) {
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
        // Stores the parameter as the zoom percentage with no range check; a null parameter gives
        // 0.
        case 11:
            document.ViewSetup.ZoomPercent = Convert.ToInt32(parameter);
            break;
        // Values 0 to 3 select a zoom type; any other value keeps the current one.
        case 12:
            switch (Convert.ToInt32(parameter)) {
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
        // The choice is recorded both on the reader, in hasOddEvenHeaders, and on the current
        // section's page setup.
        case 13:
            hasOddEvenHeaders = true;
            GetCurrentSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
            break;
        // Orientation is recorded on currentColumnState, like the margins and distances in cases
        // 117 to 131, rather than on the section's PageSetup.
        case 14:
            currentColumnState.Orientation = PageOrientation.Landscape;
            break;
        // Turns on a distinct first-page header and footer and also sets LinkToPrevious on the
        // section's headers and footers.
        case 15:
            GetCurrentSection().PageSetup.DifferentFirstPageHeaderFooter = true;
            GetCurrentSection().HeadersFooters.LinkToPrevious = true;
            break;
        // Two keywords select the odd header. Headers set isFlagged and footers set isClosed, and
        // each of them pushes a marker on listNameStack. The chosen body becomes currentBody, so
        // the paragraphs that follow land in it. Existing content is cleared first, so a repeated
        // definition replaces the earlier one instead of adding to it.
        case 16:
        case 17:
            isFlagged = true;
            listNameStack.Push(ColumnCollection.b("", stringKey));
            headerFooterType = HeaderFooterType.HeaderOdd;
            currentBody = GetCurrentSection().HeadersFooters.OddHeader;
            if (currentBody.ChildObjects.Count != 0) {
                currentBody.ChildObjects.Clear();
            }
            break;
        // Same pattern as the odd header, but targeting the even-page header.
        case 18:
            isFlagged = true;
            listNameStack.Push(ColumnCollection.b("", stringKey));
            headerFooterType = HeaderFooterType.HeaderEven;
            currentBody = GetCurrentSection().HeadersFooters.EvenHeader;
            if (currentBody.ChildObjects.Count != 0) {
                currentBody.ChildObjects.Clear();
            }
            break;
        case 19:
            isFlagged = true;
            listNameStack.Push(ColumnCollection.b("", stringKey));
            headerFooterType = HeaderFooterType.HeaderFirstPage;
            currentBody = GetCurrentSection().HeadersFooters.FirstPageHeader;
            if (currentBody.ChildObjects.Count != 0) {
                currentBody.ChildObjects.Clear();
            }
            break;
        // Footers follow the header pattern but set isClosed instead of isFlagged.
        case 20:
            isClosed = true;
            listNameStack.Push(ColumnCollection.b("", stringKey));
            headerFooterType = HeaderFooterType.FooterEven;
            currentBody = GetCurrentSection().HeadersFooters.EvenFooter;
            if (currentBody.ChildObjects.Count != 0) {
                currentBody.ChildObjects.Clear();
            }
            break;
        case 21:
            isClosed = true;
            listNameStack.Push(ColumnCollection.b("", stringKey));
            headerFooterType = HeaderFooterType.FooterFirstPage;
            currentBody = GetCurrentSection().HeadersFooters.FirstPageFooter;
            if (currentBody.ChildObjects.Count != 0) {
                currentBody.ChildObjects.Clear();
            }
            break;
        // Two keywords select the odd footer, mirroring the pair that selects the odd header.
        case 22:
        case 23:
            isClosed = true;
            listNameStack.Push(ColumnCollection.b("", stringKey));
            headerFooterType = HeaderFooterType.FooterOdd;
            currentBody = GetCurrentSection().HeadersFooters.OddFooter;
            if (currentBody.ChildObjects.Count != 0) {
                currentBody.ChildObjects.Clear();
            }
            break;
        // Starts a footnote at the current position. The marker takes the current character style,
        // and the footnote is not auto-numbered when isFirstParagraph is set. The reader then
        // saves the outer paragraph, body, item counters, style-sheet flag, pending paragraph
        // break, table, row, cell and cell formats on their stacks and clears them. The footnote
        // text therefore starts in footnote.TextBody, outside any table. Popping all of these
        // saved values together returns to the outer text.
        case 24:
            isHeaderFooter = true;
            footnote = new Footnote(document);
            AppendObject(footnote);
            ApplyCharacterStyle(footnote.MarkerCharacterFormat, characterStyle);
            if (isFirstParagraph) {
                footnote.IsAutoNumbered = false;
            }
            rowNames.Push(ColumnCollection.b("", stringKey));
            paragraphs.Push(GetCurrentParagraph());
            currentParagraph = null;
            bodies.Push(currentBody);
            currentBody = footnote.TextBody;
            isFirstParagraph = true;
            savedItemIndex = itemIndex;
            savedLastItemIndex = lastItemIndex;
            savedInStyleSheet = inStyleSheet;
            savedPendingParagraphBreak = pendingParagraphBreak;
            itemIndex = 0;
            lastItemIndex = 0;
            inStyleSheet = false;
            pendingParagraphBreak = false;
            tables.Push(currentTable);
            rows.Push(currentRow);
            cells.Push(currentCell);
            currentTable = null;
            currentRow = null;
            currentCell = null;
            cellFormatsStack.Push(cellFormats);
            cellFormats = new Dictionary<int, CellFormat>();
            break;
        // isHeaderFooter is set when a footnote starts in case 24. Inside a footnote this keyword
        // inserts the character U+0002 with the current style. Outside one it only clears
        // isFirstParagraph, which case 24 reads to decide auto-numbering.
        case 25:
            if (isHeaderFooter) {
                pendingTextRange = GetCurrentParagraph().AppendText('\u0002'.ToString());
                ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
            } else {
                isFirstParagraph = false;
            }
            break;
        // Cell state is reset first in both branches. Visible text outside a table is handed to
        // ProcessParagraphs. Hidden text, or text in a table or the style sheet, only resets the
        // current paragraph format, and only when a paragraph exists.
        case 26:
            ResetCellState();
            if (!isHidden && !isInTable) {
                ProcessParagraphs();
                break;
            }
            if ((isInTable || inStyleSheet) && currentParagraph != null) {
                ResetParagraphFormat(currentParagraph.Format);
            }
            break;
        // Unless the text is hidden, the current savedState is pushed on pendingGroups and then
        // cleared, and characterStyle starts over from BuildCharacterFormat.
        case 27:
            if (!isHidden) {
                fontNames.Push(ColumnCollection.b("", stringKey));
                pendingGroups.Push(savedState);
                characterStyle = BuildCharacterFormat();
                savedState = null;
                isFontGroup = true;
            }
            break;
        // Any pending field is finished first. When a field is open (isDocumentOpen), the current
        // paragraph's format and the format held by listInfo are passed together to
        // CopyParagraphFormat.
        case 28:
            FinishPendingField();
            if (isDocumentOpen) {
                CopyParagraphFormat(GetCurrentParagraph().Format, listInfo.GetParagraphFormat());
            }
            break;
        case 29:
            characterStyle.HasShading = ThreeState.True;
            break;
        case 30:
            characterStyle.HasShading = ThreeState.False;
            break;
        case 31:
            characterStyle.Caps = true;
            break;
        // A null parameter sets after-spacing to 0 rather than keeping the earlier value.
        case 32: {
            float afterSpacing = 0f;
            if (parameter != null) {
                afterSpacing = ParseTwipsToPoints(parameter);
            }
            GetCurrentParagraph().Format.AfterSpacing = afterSpacing;
            break;
        }
        // Only parameter 1 turns automatic after-spacing on. A 0 or any other value leaves the
        // flag as it was instead of clearing it; case 35 uses the same rule for the space before.
        case 33:
            if (Convert.ToInt32(parameter) == 1) {
                GetCurrentParagraph().Format.IsSpacingAfterAuto = true;
            }
            break;
        case 34:
            GetCurrentParagraph().Format.BeforeSpacing = ParseTwipsToPoints(parameter);
            break;
        case 35:
            if (Convert.ToInt32(parameter) == 1) {
                GetCurrentParagraph().Format.IsSpacingBeforeAuto = true;
            }
            break;
        // The parameter is in half units: 24 gives a font size of 12, and 25 gives 12.5. A null
        // parameter sets size 0. Unlike cases 39 to 42, float.Parse here uses the current culture.
        case 36: {
            float fontSize = 0f;
            if (parameter != null) {
                fontSize = float.Parse(parameter) / 2f;
            }
            characterStyle.FontSize = fontSize;
            break;
        }
        case 37:
            characterStyle.Script = SubSuperScript.SuperScript;
            break;
        case 38:
            characterStyle.Script = SubSuperScript.SubScript;
            break;
        // The raise amount, in half units, is stored in MaxWidth: parameter 6 stores 3. Zero means
        // no offset and resets MaxWidth to float.MaxValue, but only if it is not already that
        // value.
        case 39: {
            float raised = 0f;
            if (parameter != null) {
                raised = float.Parse(parameter, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
            }
            if (raised != 0f) {
                characterStyle.MaxWidth = raised;
            } else if (characterStyle.MaxWidth != float.MaxValue) {
                characterStyle.MaxWidth = float.MaxValue;
            }
            break;
        }
        // Mirror of case 39 with the sign reversed: parameter 6 stores -3, so the sign of MaxWidth
        // tells a raise from a lower.
        case 40: {
            float lowered = 0f;
            if (parameter != null) {
                lowered = float.Parse(parameter, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
            }
            if (lowered != 0f) {
                characterStyle.MaxWidth = -lowered;
            } else if (characterStyle.MaxWidth != float.MaxValue) {
                characterStyle.MaxWidth = float.MaxValue;
            }
            break;
        }
        // Divides by 20: parameter 40 gives MinWidth 2, and a null parameter gives 0.
        case 41: {
            float minWidth = 0f;
            if (parameter != null) {
                minWidth = float.Parse(parameter, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
            }
            characterStyle.MinWidth = minWidth;
            break;
        }
        // Divides by 4: parameter 8 gives 2. A zero result leaves MinWidth untouched, unlike case
        // 41, which writes 0.
        case 42: {
            float minWidth = 0f;
            if (parameter != null) {
                minWidth = float.Parse(parameter, NumberStyles.Float, CultureInfo.InvariantCulture) / 4f;
            }
            if (minWidth != 0f) {
                characterStyle.MinWidth = minWidth;
            }
            break;
        }
        case 43:
            characterStyle.Script = SubSuperScript.BaseLine;
            break;
        // LineSpacing is stored as converted, sign included. Case 45 reads that sign, so this
        // keyword has to arrive before the rule keyword for the rule to depend on it.
        case 44:
            GetCurrentParagraph().Format.LineSpacing = ParseTwipsToPoints(parameter);
            break;
        // Rule 1 gives Multiple. Rule 0 gives Exactly when the stored spacing is negative and
        // AtLeast otherwise, so a stored -12 gives Exactly and a stored 12 gives AtLeast. Other
        // values set no rule, but isFirstFormat is set whatever the rule.
        case 45: {
            isFirstFormat = true;
            int rule = Convert.ToInt32(parameter);
            if (rule == 1) {
                GetCurrentParagraph().Format.LineSpacingRule = LineSpacingRule.Multiple;
            } else if (rule == 0) {
                if (GetCurrentParagraph().Format.LineSpacing < 0f) {
                    GetCurrentParagraph().Format.LineSpacingRule = LineSpacingRule.Exactly;
                } else {
                    GetCurrentParagraph().Format.LineSpacingRule = LineSpacingRule.AtLeast;
                }
            }
            break;
        }
        // The whole token, not the keyword, is the key into styleEntries. An unknown font token
        // leaves the current font and characterStyle unchanged. The font's charset is copied into
        // LanguageId.
        case 46:
            if (styleEntries.ContainsKey(token)) {
                SetCurrentFont(styleEntries[token]);
                characterStyle.FontName = GetCurrentFont().GetName();
                characterStyle.LanguageId = GetCurrentFont().GetCharset();
            }
            break;
        // The index must be non-negative, below the entry count and present as a key before it
        // changes the current color. ApplyColor runs even when the index fails, and then it
        // applies the previous current color again.
        case 47: {
            int colorIndex = Convert.ToInt32(parameter);
            if (colorIndex > -1 && listEntries.Count > colorIndex && listEntries.ContainsKey(colorIndex)) {
                SetCurrentColor(listEntries[colorIndex]);
            }
            ApplyColor(GetCurrentColor());
            break;
        }
        // Convert.ToInt16 throws OverflowException for a number outside the short range.
        case 48:
            characterStyle.Percentage = Convert.ToInt16(parameter);
            break;
        // Uses the same index checks as case 47, but writes the color to BackColor and sets
        // SmallCaps with it; a failed index changes neither. The reader's current color is not
        // touched.
        case 49:
            if (characterStyle != null) {
                int colorIndex = Convert.ToInt32(parameter);
                if (colorIndex > -1 && listEntries.Count > colorIndex && listEntries.ContainsKey(colorIndex)) {
                    characterStyle.BackColor = listEntries[colorIndex];
                    characterStyle.SmallCaps = true;
                }
            }
            break;
        // Cases 49 to 51 check characterStyle for null; the other character cases write to it
        // without a check.
        case 50:
            if (characterStyle != null) {
                characterStyle.CharacterSpacing = Convert.ToInt32(parameter);
            }
            break;
        case 51:
            if (characterStyle != null) {
                characterStyle.ShadingLevel = Convert.ToInt32(parameter);
            }
            break;
        // Emits one character given by its code: parameter 65 gives "A". Before that, nestingDepth
        // is restored from the top of depthStack when the stack has entries. When hasText is set,
        // nestingDepth is lowered by one and hasText is cleared.
        case 52:
        case 53:
            if (depthStack.Count > 0) {
                nestingDepth = depthStack.Peek();
            }
            if (hasText) {
                nestingDepth--;
                hasText = false;
            }
            ProcessTextToken(((char)Convert.ToInt32(parameter)).ToString());
            break;
        // Same handling as cases 52 and 53, except that the character code is 65536 minus the
        // parameter: parameter 1 gives code 65535.
        case 54:
            if (depthStack.Count > 0) {
                nestingDepth = depthStack.Peek();
            }
            if (hasText) {
                nestingDepth--;
                hasText = false;
            }
            ProcessTextToken(((char)(65536 - Convert.ToInt32(parameter))).ToString());
            break;
        // Replaces the top of depthStack with the parameter and also keeps it in depth; cases 52
        // to 54 read that top. Stack.Pop throws InvalidOperationException on an empty stack, so
        // depthStack must already hold an entry.
        case 55:
            depth = Convert.ToInt32(parameter);
            depthStack.Pop();
            depthStack.Push(depth);
            break;
        case 56:
            GetCurrentParagraph().Format.HorizontalAlignment = HorizontalAlignment.Center;
            break;
        case 57:
            GetCurrentParagraph().Format.HorizontalAlignment = HorizontalAlignment.Justify;
            break;
        case 58:
            GetCurrentParagraph().Format.HorizontalAlignment = HorizontalAlignment.Left;
            break;
        case 59:
            GetCurrentParagraph().Format.HorizontalAlignment = HorizontalAlignment.Right;
            break;
        // Ends the tab stop being built. Its position is set, it is stored in fontTable under the
        // next blockDepth number (1 for the first), and a new TabStopInfo takes its place.
        // Justification and leader keywords therefore have to come before the position keyword of
        // the same tab. Inside the style sheet nothing is recorded.
        case 60:
            if (GetCurrentTableType() != RtfTableType.StyleSheet) {
                GetCurrentTab().SetPosition(ParseTwipsToPoints(parameter));
                fontTable.Add(++blockDepth, currentTab);
                SetCurrentTab(new TabStopInfo());
            }
            break;
        // Cases 61 to 70 change only the tab under construction, and they are skipped in the style
        // sheet, in annotations and in hidden text.
        case 61:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                GetCurrentTab().SetJustification(TabJustification.Centered);
            }
            break;
        case 62:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                GetCurrentTab().SetJustification(TabJustification.Right);
            }
            break;
        case 63:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                GetCurrentTab().SetJustification(TabJustification.Decimal);
            }
            break;
        // Sets both justification and position on the current tab, but unlike case 60 it neither
        // stores the tab in fontTable nor starts a new one.
        case 64:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                GetCurrentTab().SetJustification(TabJustification.Bar);
                GetCurrentTab().SetPosition(ParseTwipsToPoints(parameter));
            }
            break;
        case 65:
        case 66:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                GetCurrentTab().SetLeader(TabLeader.Dotted);
            }
            break;
        case 67:
        case 68:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                GetCurrentTab().SetLeader(TabLeader.Hyphenated);
            }
            break;
        case 69:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                GetCurrentTab().SetLeader(TabLeader.Single);
            }
            break;
        case 70:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                GetCurrentTab().SetLeader(TabLeader.Heavy);
            }
            break;
        // Each call advances elementDepth by one and looks for the fontTable entry with that same
        // number, so the nth such keyword uses the tab that case 60 stored nth. With no stored tab
        // for that number, the fixed text is appended without the current character style. With
        // one, the tab stop is added to the paragraph and the text is appended with the style.
        case 71:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                elementDepth++;
                if (fontTable.Count == 0 || elementDepth > fontTable.Count) {
                    GetCurrentParagraph().AppendText(ColumnCollection.b("", stringKey));
                } else {
                    foreach (KeyValuePair<int, TabStopInfo> entry in fontTable) {
                        if (entry.Key == elementDepth) {
                            GetCurrentParagraph().Format.Tabs.AddTab(entry.Value.GetPosition(), entry.Value.GetJustification(), entry.Value.GetLeader());
                            pendingTextRange = GetCurrentParagraph().AppendText(ColumnCollection.b("", stringKey));
                            ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
                        }
                    }
                }
            }
            break;
        // The converted value is negated, so a value p gives a first-line indent of -p, a hanging
        // indent; case 73 stores it unchanged.
        case 72:
            points = ParseTwipsToPoints(parameter);
            GetCurrentParagraph().Format.FirstLineIndent = -points;
            break;
        case 73:
            points = ParseTwipsToPoints(parameter);
            GetCurrentParagraph().Format.FirstLineIndent = points;
            break;
        // Recognised but ignored; having a case keeps the keyword out of HandleUnknownKeyword.
        // Cases 77, 80, 256 to 259 and 362 do the same.
        case 74:
            break;
        // In a right-to-left paragraph the value goes to RightIndent instead of LeftIndent. IsBidi
        // must already be set (case 159) when this keyword arrives for the swap to happen.
        case 75:
            points = ParseTwipsToPoints(parameter);
            if (GetCurrentParagraph().Format.IsBidi) {
                GetCurrentParagraph().Format.RightIndent = points;
            } else {
                GetCurrentParagraph().Format.LeftIndent = points;
            }
            break;
        // Bidi paragraphs get the negated value on the right; other paragraphs take it unchanged
        // on the left, as in case 75.
        case 76:
            points = ParseTwipsToPoints(parameter);
            if (GetCurrentParagraph().Format.IsBidi) {
                GetCurrentParagraph().Format.RightIndent = -points;
            } else {
                GetCurrentParagraph().Format.LeftIndent = points;
            }
            break;
        case 77:
            break;
        // Mirror of case 75: left indent for bidi paragraphs, right indent otherwise.
        case 78:
            points = ParseTwipsToPoints(parameter);
            if (GetCurrentParagraph().Format.IsBidi) {
                GetCurrentParagraph().Format.LeftIndent = points;
            } else {
                GetCurrentParagraph().Format.RightIndent = points;
            }
            break;
        // Negated on whichever side the bidi flag selects.
        case 79:
            points = ParseTwipsToPoints(parameter);
            if (GetCurrentParagraph().Format.IsBidi) {
                GetCurrentParagraph().Format.LeftIndent = -points;
            } else {
                GetCurrentParagraph().Format.RightIndent = -points;
            }
            break;
        case 80:
            break;
        case 81:
            GetCurrentParagraph().Format.KeepLines = true;
            break;
        case 82:
            GetCurrentParagraph().Format.KeepFollow = true;
            break;
        case 83:
        case 84:
            ApplyOutlineLevel(token, keyword, parameter);
            break;
        case 85:
            GetCurrentParagraph().Format.PageBreakBefore = true;
            break;
        case 86:
            GetCurrentParagraph().Format.IsContextualSpacing = true;
            break;
        case 87:
            GetCurrentParagraph().Format.IsWidowControl = true;
            break;
        case 88:
            GetCurrentParagraph().Format.IsWidowControl = false;
            break;
        // Inserts a page break into the text, whereas case 85 only sets a paragraph property.
        case 89:
            GetCurrentParagraph().AppendBreak(BreakType.PageBreak);
            break;
        case 90:
            GetCurrentParagraph().Format.WrapFrameAround = true;
            break;
        // GetTextureStyle maps the numeric parameter to a texture; cases 92 to 103 set fixed
        // textures instead.
        case 91:
            GetCurrentParagraph().Format.TextureStyle = GetTextureStyle(Convert.ToInt32(parameter));
            break;
        case 92:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureCross;
            break;
        case 93:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureDarkCross;
            break;
        case 94:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureDarkDiagonalCross;
            break;
        case 95:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureDarkDiagonalDown;
            break;
        case 96:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureDarkDiagonalUp;
            break;
        case 97:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureDarkHorizontal;
            break;
        case 98:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureDarkVertical;
            break;
        case 99:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureDiagonalCross;
            break;
        case 100:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureDiagonalDown;
            break;
        case 101:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureDiagonalUp;
            break;
        case 102:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureHorizontal;
            break;
        case 103:
            GetCurrentParagraph().Format.TextureStyle = TextureStyle.TextureVertical;
            break;
        // No parameter, or any non-zero number, turns kerning on; only 0 turns it off. Cases 105,
        // 106, 109 and 309 use the same rule.
        case 104:
            if (parameter == null || Convert.ToInt32(parameter) != 0) {
                characterStyle.HasKerning = ThreeState.True;
            } else {
                characterStyle.HasKerning = ThreeState.False;
            }
            break;
        case 105:
            if (parameter == null || Convert.ToInt32(parameter) != 0) {
                characterStyle.HasSpacing = ThreeState.True;
            } else {
                characterStyle.HasSpacing = ThreeState.False;
            }
            break;
        case 106:
            if (parameter == null || Convert.ToInt32(parameter) != 0) {
                characterStyle.HasPosition = ThreeState.True;
            } else {
                characterStyle.HasPosition = ThreeState.False;
            }
            break;
        // Turns position off without testing the parameter, unlike case 106.
        case 107:
            characterStyle.HasPosition = ThreeState.False;
            break;
        case 108:
            characterStyle.Underline = UnderlineStyle.Double;
            break;
        case 109:
            if (parameter == null || Convert.ToInt32(parameter) != 0) {
                characterStyle.HasHighlight = ThreeState.True;
            } else {
                characterStyle.HasHighlight = ThreeState.False;
            }
            break;
        case 110:
            BeginSection();
            break;
        // Cases 111 to 115 each set one break code that controls how the current section starts.
        case 111:
            GetCurrentSection().BreakCode = SectionBreakType.NoBreak;
            break;
        case 112:
            GetCurrentSection().BreakCode = SectionBreakType.NewColumn;
            break;
        case 113:
            GetCurrentSection().BreakCode = SectionBreakType.NewPage;
            break;
        case 114:
            GetCurrentSection().BreakCode = SectionBreakType.EvenPage;
            break;
        case 115:
            GetCurrentSection().BreakCode = SectionBreakType.Oddpage;
            break;
        // Ends the section. Pending text is flushed into the current paragraph, the paragraph is
        // added to the body, the section is added, and section state is reset. currentSection is
        // cleared, so later section access goes through GetCurrentSection again.
        case 116:
            FlushText();
            AddParagraphToBody(GetCurrentParagraph());
            AddSection(GetCurrentSection());
            ResetSectionState();
            currentSection = null;
            break;
        // Each pair of keywords sets one margin on currentColumnState through a setter that takes
        // a float?, wrapping the converted value.
        case 117:
        case 118:
            currentColumnState.SetLeftMargin(new float?(ParseTwipsToPoints(parameter)));
            break;
        case 119:
        case 120:
            currentColumnState.SetTopMargin(new float?(ParseTwipsToPoints(parameter)));
            break;
        case 121:
        case 122:
            currentColumnState.SetRightMargin(new float?(ParseTwipsToPoints(parameter)));
            break;
        case 123:
        case 124:
            currentColumnState.SetBottomMargin(new float?(ParseTwipsToPoints(parameter)));
            break;
        // The width is stored on currentColumnState, and the whole page size is then copied to the
        // section. One of the two keywords also turns on MirrorMargins; height in cases 127 and
        // 128 works the same way.
        case 125:
        case 126:
            currentColumnState.PageSize.Width = ParseTwipsToPoints(parameter);
            GetCurrentSection().PageSetup.PageSize = currentColumnState.PageSize;
            if (keyword == ColumnCollection.b("", stringKey)) {
                currentColumnState.MirrorMargins = true;
            }
            break;
        case 127:
        case 128:
            currentColumnState.PageSize.Height = ParseTwipsToPoints(parameter);
            GetCurrentSection().PageSetup.PageSize = currentColumnState.PageSize;
            if (keyword == ColumnCollection.b("", stringKey)) {
                currentColumnState.MirrorMargins = true;
            }
            break;
        case 129:
            currentColumnState.HeaderDistance = ParseTwipsToPoints(parameter);
            break;
        case 130:
            currentColumnState.FooterDistance = ParseTwipsToPoints(parameter);
            break;
        case 131:
            currentColumnState.GutterWidth = ParseTwipsToPoints(parameter);
            break;
        // Adds a fixed byte to the bytes buffer, decodes the whole buffer, appends the text with
        // the current style, and then empties the buffer. Bytes already waiting in the buffer are
        // decoded together with this one. Cases 133 to 135, 137 and 138 do the same with other
        // byte values.
        case 132:
            bytes.Add(146);
            pendingTextRange = GetCurrentParagraph().AppendText(DecodeBytes(bytes));
            bytes.Clear();
            ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
            break;
        case 133:
            bytes.Add(145);
            pendingTextRange = GetCurrentParagraph().AppendText(DecodeBytes(bytes));
            bytes.Clear();
            ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
            break;
        case 134:
            bytes.Add(148);
            pendingTextRange = GetCurrentParagraph().AppendText(DecodeBytes(bytes));
            bytes.Clear();
            ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
            break;
        case 135:
            bytes.Add(147);
            pendingTextRange = GetCurrentParagraph().AppendText(DecodeBytes(bytes));
            bytes.Clear();
            ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
            break;
        // Turns one compatibility option off through the current paragraph's document; case 342
        // turns another on through document directly.
        case 136:
            GetCurrentParagraph().Document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.DontVertAlignInTxbx, false);
            break;
        case 137:
            bytes.Add(150);
            pendingTextRange = GetCurrentParagraph().AppendText(DecodeBytes(bytes));
            bytes.Clear();
            ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
            break;
        case 138:
            bytes.Add(151);
            pendingTextRange = GetCurrentParagraph().AppendText(DecodeBytes(bytes));
            bytes.Clear();
            ApplyCharacterStyle(pendingTextRange.CharacterFormat, characterStyle);
            break;
        // Stricter than cases 47 and 49, because index 0 is not used as a color. A valid index
        // above 0 sets the current color, BackColor and SmallCaps, and 0 or a negative index turns
        // SmallCaps off. A positive index missing from the table changes nothing.
        case 139: {
            int colorIndex = Convert.ToInt32(parameter);
            if (colorIndex > 0 && listEntries.Count > colorIndex && listEntries.ContainsKey(colorIndex)) {
                SetCurrentColor(listEntries[colorIndex]);
                characterStyle.BackColor = GetCurrentColor();
                characterStyle.SmallCaps = true;
            } else if (colorIndex <= 0) {
                characterStyle.SmallCaps = false;
            }
            break;
        }
        // Cases 140, 141 and 153 start a picture only when none is pending. They push a marker on
        // fieldNames, set hasPendingLevel and create currentPicture. From then on, the route at
        // the top of the method sends controls to ApplyShapeProperty until hasPendingLevel is
        // cleared. hasPicture is set even when a picture is already pending.
        case 140:
            hasPicture = false;
            if (!hasPendingLevel) {
                fieldNames.Push(ColumnCollection.b("", stringKey));
                hasPendingLevel = true;
                currentPicture = new ShapeLayout();
            }
            break;
        case 141:
            hasPicture = true;
            if (!hasPendingLevel) {
                fieldNames.Push(ColumnCollection.b("", stringKey));
                hasPendingLevel = true;
                currentPicture = new ShapeLayout();
            }
            break;
        // When a group is already open, the new group is added as a child of frameOffset, the
        // parent is pushed on shapeStack, and the new group becomes frameOffset. The outermost
        // group instead sets hasPendingSpacing and isShapeGroup and is appended to the text. From
        // the next control on, the route at the top of the method sends controls to
        // ApplyTextBoxProperty.
        case 142:
            headerNames.Push(ColumnCollection.b("", stringKey));
            if (isShapeGroup) {
                shape = new RtfShapeGroup(document);
                frameOffset.ChildObjects.Add(shape);
                shapeStack.Push(frameOffset);
                frameOffset = shape as RtfShapeGroup;
            } else {
                hasPendingSpacing = true;
                isShapeGroup = true;
                shape = new RtfShapeGroup(document);
                frameOffset = shape as RtfShapeGroup;
                AppendObject(shape);
            }
            break;
        // The first shape outside any shape context is created, marked with hasPendingSpacing, and
        // appended unless isHeader is set. A shape met while hasPendingSpacing is set only goes on
        // when frameOffset is a group. In that case the group is pushed on shapeStack, and a new
        // ShapeObject is created without being appended here.
        case 143:
            headerNames.Push(ColumnCollection.b("", stringKey));
            if (!hasPendingSpacing) {
                hasPendingSpacing = true;
                shape = new ShapeObject(document);
                if (!isHeader) {
                    AppendObject(shape);
                }
                break;
            }
            if (frameOffset == null || frameOffset.ShapeType != ShapeType.Group) {
                break;
            }
            // Only a group whose coordinate size is exactly 1000 by 1000 gets its offset
            // attributes and NumLevel. NumLevel is CoordSizeWidth divided by (Width × 20),
            // rounded, with 1 as the least value. Width 25 gives 1000 / 500 = 2. Width 100 gives
            // 0.5, which Math.Round takes to 0 by rounding to even, so 1 is stored.
            if (frameOffset.CoordSizeWidth == 1000 && frameOffset.CoordSizeHeight == 1000) {
                frameOffset.SetShapeAttribute(4127, offsetX - frameOffset.CoordOriginX);
                // With Width 0, NumLevel keeps its previous value.
                if (frameOffset.Width != 0d) {
                    int levelCount = (int)Math.Round(frameOffset.CoordSizeWidth / (frameOffset.Width * 20d));
                    frameOffset.NumLevel = levelCount > 0 ? levelCount : 1;
                }
                frameOffset.SetShapeAttribute(4128, offsetY - shape.CoordOriginY);
            }
            shapeStack.Push(frameOffset);
            shape = new ShapeObject(document);
            break;
        // isInfoBlock turns off the shape and text-box routes at the top of the method, so
        // controls inside the block reach the keyword table.
        case 144:
            isInfoBlock = true;
            break;
        // Creates the OLE object that case 146 writes to; case 146 relies on this having run
        // first, since it does not check currentOleObject for null.
        case 145:
            fieldNameStack.Push(ColumnCollection.b("", stringKey));
            isHyperlink = true;
            currentOleObject = new DocOleObject(document);
            break;
        case 146:
            currentOleObject.SetLinkType(OleLinkType.Embed);
            break;
        // frameNames is created on first use here.
        case 147:
            if (frameNames == null) {
                frameNames = new Stack<string>();
            }
            frameNames.Push(ColumnCollection.b("", stringKey));
            isBackgroundPending = true;
            break;
        // Tells the tokenizer to skip content and leave text mode, and records isBackgroundFill.
        case 148:
            tokenizer.SetSkipping(true);
            tokenizer.SetTextMode(false);
            isBackgroundFill = true;
            break;
        case 149:
            isInfoBlock = true;
            footerNames.Push(ColumnCollection.b("", stringKey));
            break;
        case 150:
            characterStyle.Encoding = CharacterEncodingType.LowANSI;
            break;
        case 151:
            characterStyle.Encoding = CharacterEncodingType.HighANSI;
            break;
        case 152:
            characterStyle.Encoding = CharacterEncodingType.DoubleByte;
            break;
        // Like case 141, but when a shape already exists its position is copied onto the new
        // picture layout.
        case 153:
            if (!hasPendingLevel) {
                hasPicture = true;
                fieldNames.Push(ColumnCollection.b("", stringKey));
                hasPendingLevel = true;
                currentPicture = new ShapeLayout();
                if (shape != null) {
                    CopyShapePosition(shape, currentPicture);
                }
            }
            break;
        case 154:
            isBookmarkPending = true;
            break;
        case 155:
            isParagraphPending = true;
            break;
        // Two keywords end the current row through CompleteRow.
        case 156:
        case 157:
            CompleteRow();
            break;
        // List formatting is delegated to ApplyListFormat with the current paragraph's list
        // format, and isListNumbering records that list numbering was seen.
        case 158:
            ApplyListFormat(token, keyword, parameter, GetCurrentParagraph().ListFormat);
            isListNumbering = true;
            break;
        // IsBidi decides which side cases 75 to 79 write to, so it has to be set before those
        // keywords; cases 161 and 162 ignore it.
        case 159:
            GetCurrentParagraph().Format.IsBidi = true;
            break;
        case 160:
            GetCurrentParagraph().Format.IsBidi = false;
            break;
        case 161:
            GetCurrentParagraph().Format.LeftIndent = ParseTwipsToPoints(parameter);
            break;
        case 162:
            GetCurrentParagraph().Format.RightIndent = ParseTwipsToPoints(parameter);
            break;
        // Levels 9 to 12 are ignored: parameter 3 sets level 3, while parameter 10 leaves the
        // level unchanged. Unlike case 169, no null check is made on ListFormat.
        case 163:
            if (Convert.ToInt32(parameter) < 9 || Convert.ToInt32(parameter) > 12) {
                GetCurrentParagraph().ListFormat.ListLevelNumber = Convert.ToInt32(parameter);
            }
            break;
        // rowIndex cycles through 0 to 8: from 8, the increment reaches 9 and wraps to 0.
        case 164:
            rowIndex++;
            if (rowIndex >= 9) {
                rowIndex = 0;
            }
            break;
        // Appends a fixed symbol code, but not in the style sheet, in annotations or in hidden
        // text.
        case 165:
            if (GetCurrentTableType() != RtfTableType.StyleSheet && !isAnnotation && !isHidden) {
                GetCurrentParagraph().AppendSymbol(183);
            }
            break;
        // Applies the bullet style. It then copies the bullet character from GetBulletListLevel
        // when that level, the list format and its current level all exist. In web layout view the
        // level is also marked Word6Legacy, so the view keyword (case 10) has to come earlier for
        // that to apply.
        case 166:
            isListNumbering = true;
            GetCurrentParagraph().ListFormat.ApplyBulletStyle();
            if (GetBulletListLevel() == null || GetCurrentParagraph().ListFormat == null || GetCurrentParagraph().ListFormat.CurrentListLevel == null) {
                break;
            }
            GetCurrentParagraph().ListFormat.CurrentListLevel.BulletCharacter = GetBulletListLevel().BulletCharacter;
            if (document.ViewSetup.DocumentViewType == DocumentViewType.WebLayout) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.Word6Legacy = true;
            }
            break;
        // Scans styleEntries for the entry whose key equals the token and sets that font on the
        // current list level; no match changes nothing. CurrentListLevel is used here without the
        // null check that cases 169 to 205 make.
        case 167:
            foreach (KeyValuePair<string, FontDefinition> entry in styleEntries) {
                if (entry.Key == token) {
                    SetCurrentFont(entry.Value);
                    GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.FontName = GetCurrentFont().GetName();
                }
            }
            break;
        // Applies the numbered style and clears NumberSufix, which case 178 can set afterwards.
        case 168:
            isListNumbering = true;
            GetCurrentParagraph().ListFormat.ApplyNumberedStyle();
            GetCurrentParagraph().ListFormat.CurrentListLevel.NumberSufix = null;
            break;
        // Cases 169 to 205 change the current list level only when the paragraph has a list format
        // with a current level; otherwise the keyword is dropped.
        case 169:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.ListLevelNumber = Convert.ToInt32(parameter);
            }
            break;
        case 170:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.StartAt = Convert.ToInt32(parameter);
            }
            break;
        case 171:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.Arabic;
            }
            break;
        case 172:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.LowRoman;
            }
            break;
        case 173:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.UpRoman;
            }
            break;
        case 174:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.UpLetter;
            }
            break;
        case 175:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.LowLetter;
            }
            break;
        case 176:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.Ordinal;
            }
            break;
        case 177:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.PatternType = ListPatternType.OrdinalText;
            }
            break;
        case 178:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.NumberSufix = ColumnCollection.b("", stringKey);
            }
            break;
        // One parameter sets both the level's left indent and its text position.
        case 179:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent = ParseTwipsToPoints(parameter);
                GetCurrentParagraph().ListFormat.CurrentListLevel.TextPosition = ParseTwipsToPoints(parameter);
            }
            break;
        case 180:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.TabSpaceAfter = ParseTwipsToPoints(parameter);
            }
            break;
        // Bold and italic follow the parameter, with 0 meaning off; a null parameter becomes 0 and
        // also turns them off. All-caps in cases 185 and 186 is turned on without reading the
        // parameter.
        case 181:
        case 182:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.Bold = Convert.ToInt32(parameter) != 0;
            }
            break;
        case 183:
        case 184:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.Italic = Convert.ToInt32(parameter) != 0;
            }
            break;
        case 185:
        case 186:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.AllCaps = true;
            }
            break;
        // A non-zero parameter gives a single underline, and 0 or null removes it. Each of the
        // following pairs sets one fixed underline style.
        case 187:
        case 188:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                if (Convert.ToInt32(parameter) != 0) {
                    GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                } else {
                    GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
                }
            }
            break;
        case 189:
        case 190:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Dotted;
            }
            break;
        case 191:
        case 192:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Dash;
            }
            break;
        case 193:
        case 194:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Wavy;
            }
            break;
        case 195:
        case 196:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Double;
            }
            break;
        case 197:
        case 198:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.Thick;
            }
            break;
        case 199:
        case 200:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
            }
            break;
        // Half units again: parameter 24 gives 12, and 25 gives 12.5 because the division is by
        // the float 2f.
        case 201:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat.FontSize = Convert.ToInt32(parameter) / 2f;
            }
            break;
        case 202:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
            }
            break;
        case 203:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
            }
            break;
        case 204:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.CurrentListLevel.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
            }
            break;
        // Continues the previous list numbering and marks the level as having no level text.
        case 205:
            if (GetCurrentParagraph().ListFormat != null && GetCurrentParagraph().ListFormat.CurrentListLevel != null) {
                GetCurrentParagraph().ListFormat.ContinueListNumbering();
                GetCurrentParagraph().ListFormat.CurrentListLevel.NoLevelText = true;
            }
            break;
        // Sets isHeader, which case 143 reads to keep a new top-level shape out of the text, and
        // pushes a marker on listNameStack2.
        case 206:
            isHeader = true;
            listNameStack2.Push(ColumnCollection.b("", stringKey));
            break;
        case 207:
            InitializeTable();
            if (currentParagraph != null) {
                currentParagraph.ListFormat.RemoveList();
            }
            break;
        case 208:
            isInTable = true;
            break;
        case 209:
        case 210:
            FinishTable();
            break;
        case 211:
            AdvanceCell(token, keyword, parameter);
            break;
        // Ends a paragraph. Pending text is flushed into it, it is added to the body, and the
        // current character style goes onto the last paragraph's own CharacterFormat. A new
        // paragraph then starts with an initialised format, and baseFormat is copied onto it.
        // pendingParagraphBreak records that a break has just been written.
        case 212:
        case 213:
            FlushText();
            AddParagraphToBody(GetCurrentParagraph());
            if (GetLastParagraph() != null) {
                ApplyCharacterStyle(GetLastParagraph().CharacterFormat, characterStyle);
            }
            pendingParagraphBreak = true;
            currentParagraph = new Paragraph(document);
            InitParagraphFormat(currentParagraph.Format);
            CopyParagraphFormat(baseFormat, currentParagraph.Format);
            break;
        // Outside hidden text, one exact parameter string turns the in-table state off and sets
        // itemIndex to 0. Any other parameter, null included, turns it on with itemIndex 1. Case
        // 215 can then set itemIndex directly.
        case 214:
            if (!isHidden) {
                if (!string.IsNullOrEmpty(parameter) && parameter == ColumnCollection.b("", stringKey)) {
                    inStyleSheet = false;
                    isInTable = false;
                    itemIndex = 0;
                } else {
                    inStyleSheet = true;
                    isInTable = true;
                    itemIndex = 1;
                }
            }
            break;
        case 215:
            itemIndex = Convert.ToInt32(parameter);
            break;
        case 216:
            hasCellDefinition = true;
            break;
        case 217:
            if (string.IsNullOrEmpty(parameter) && parameter == ColumnCollection.b("", stringKey)) {
                GetCurrentRowFormat().LayoutType = LayoutType.Fixed;
            } else {
                GetCurrentRowFormat().LayoutType = LayoutType.AutoFit;
            }
            break;
        case 218:
            GetCurrentRowFormat().Bidi = true;
            break;
        // The header flag is set only when a current row exists; without one the keyword is
        // dropped.
        case 219:
            if (GetCurrentRow() != null) {
                GetCurrentRow().IsHeader = true;
            }
            break;
        case 220:
            GetCurrentRowFormat().IsBreakAcrossPages = true;
            break;
        case 221:
            points = ParseTwipsToPoints(parameter);
            GetCurrentRowFormat().Height = points;
            break;
        // 5.4 is subtracted after conversion: a value that converts to 10 gives CellSpacing 4.6,
        // and small values give a negative spacing. Cases 231 to 234 store the converted value
        // without this offset.
        case 222:
            points = ParseTwipsToPoints(parameter);
            GetCurrentRowFormat().CellSpacing = points - 5.4f;
            break;
        case 223:
            points = ParseTwipsToPoints(parameter);
            GetCurrentRowFormat().Paddings.Bottom = points;
            break;
        case 224:
            points = ParseTwipsToPoints(parameter);
            GetCurrentRowFormat().Paddings.Left = points;
            break;
        case 225:
            points = ParseTwipsToPoints(parameter);
            GetCurrentRowFormat().Paddings.Right = points;
            break;
        case 226:
            points = ParseTwipsToPoints(parameter);
            GetCurrentRowFormat().Paddings.Top = points;
            break;
        // Cases 227 to 230 act only on parameter 0, which zeroes one side's padding; any other
        // value leaves it as it was.
        case 227:
            if (Convert.ToInt32(parameter) == 0) {
                GetCurrentRowFormat().Paddings.Bottom = 0f;
            }
            break;
        case 228:
            if (Convert.ToInt32(parameter) == 0) {
                GetCurrentRowFormat().Paddings.Top = 0f;
            }
            break;
        case 229:
            if (Convert.ToInt32(parameter) == 0) {
                GetCurrentRowFormat().Paddings.Right = 0f;
            }
            break;
        case 230:
            if (Convert.ToInt32(parameter) == 0) {
                GetCurrentRowFormat().Paddings.Left = 0f;
            }
            break;
        // Four keywords share one CellSpacing value, and each of them marks the row as having cell
        // spacing.
        case 231:
        case 232:
        case 233:
        case 234:
            GetCurrentRowFormat().HasCellSpacing = true;
            points = ParseTwipsToPoints(parameter);
            GetCurrentRowFormat().CellSpacing = points;
            break;
        // These keywords mark cell spacing as present but write it only when the parameter is 0.
        case 235:
        case 236:
        case 237:
        case 238:
            GetCurrentRowFormat().HasCellSpacing = true;
            if (Convert.ToInt32(parameter) == 0) {
                GetCurrentRowFormat().CellSpacing = 0f;
            }
            break;
        // 108 is added to the raw parameter before conversion, so parameter 0 converts the text
        // "108" and parameter -108 converts "0". baseCellEdge keeps the raw parameter. int.Parse
        // throws on a null parameter. This is the only case that checks that a row format exists.
        case 239:
            if (GetCurrentRowFormat() != null) {
                int cellEdge = 108 + int.Parse(parameter);
                points = ParseTwipsToPoints(cellEdge.ToString());
                baseCellEdge = Convert.ToInt32(parameter);
                GetCurrentRowFormat().LeftIndent = points;
            }
            break;
        // Both the stored edge and the indent are negated, and no 108 offset is added.
        case 240:
            points = ParseTwipsToPoints(parameter);
            baseCellEdge = -Convert.ToInt32(parameter);
            GetCurrentRowFormat().LeftIndent = -points;
            break;
        case 241:
            GetCurrentRowFormat().HorizontalAlignment = RowAlignment.Center;
            break;
        case 242:
            GetCurrentRowFormat().HorizontalAlignment = RowAlignment.Left;
            break;
        case 243:
            GetCurrentRowFormat().HorizontalAlignment = RowAlignment.Right;
            break;
        // Sets the table width type: 0 None, 1 Auto (also marking the row auto-resized), 2
        // Percentage, 3 Twip; other values keep the type. An already stored width is adjusted only
        // when the type was None before this keyword. A percentage width of 5000, stored raw by
        // case 245, becomes 100, and an Auto width is reset to 0.
        case 244: {
            WidthType previousType = GetCurrentRowFormat().TableWidthType;
            switch (Convert.ToInt32(parameter)) {
            case 0:
                GetCurrentRowFormat().TableWidthType = WidthType.None;
                break;
            case 1:
                GetCurrentRowFormat().IsAutoResized = true;
                GetCurrentRowFormat().TableWidthType = WidthType.Auto;
                break;
            case 2:
                GetCurrentRowFormat().TableWidthType = WidthType.Percentage;
                break;
            case 3:
                GetCurrentRowFormat().TableWidthType = WidthType.Twip;
                break;
            }
            if (previousType != WidthType.None) {
                break;
            }
            if (GetCurrentRowFormat().TableWidthType == WidthType.Percentage && GetCurrentRowFormat().TableWidth > 0f) {
                GetCurrentRowFormat().TableWidth = GetCurrentRowFormat().TableWidth / 50f;
                break;
            }
            if (GetCurrentRowFormat().TableWidthType == WidthType.Auto && GetCurrentRowFormat().TableWidth > 0f) {
                GetCurrentRowFormat().TableWidth = 0f;
            }
            break;
        }
        // How the width is read depends on the type that case 244 has already set. Percentage
        // divides by 50, so 5000 gives 100, while Twip and every other type store the number as
        // given. If the width comes first, case 244 rescales it afterwards.
        case 245: {
            float tableWidth = Convert.ToInt32(parameter);
            switch (GetCurrentRowFormat().TableWidthType) {
            case WidthType.Percentage:
                GetCurrentRowFormat().TableWidth = tableWidth / 50f;
                break;
            case WidthType.Twip:
                GetCurrentRowFormat().TableWidth = tableWidth;
                break;
            default:
                GetCurrentRowFormat().TableWidth = tableWidth;
                break;
            }
            break;
        }
        // Same mapping as case 244, for the width before the row's grid. Here the stored width is
        // adjusted only when the previous type was Auto: a percentage width above 0 is divided by
        // 50, and an Auto width above 0 is reset to 0.
        case 246: {
            FtsWidth previousType = GetCurrentRowFormat().GridBeforeWidth.GetWidthType();
            switch (Convert.ToInt32(parameter)) {
            case 0:
                GetCurrentRowFormat().GridBeforeWidth.SetWidthType(FtsWidth.None);
                break;
            case 1:
                GetCurrentRowFormat().GridBeforeWidth.SetWidthType(FtsWidth.Auto);
                break;
            case 2:
                GetCurrentRowFormat().GridBeforeWidth.SetWidthType(FtsWidth.Percentage);
                break;
            case 3:
                GetCurrentRowFormat().GridBeforeWidth.SetWidthType(FtsWidth.Point);
                break;
            }
            if (previousType != FtsWidth.Auto) {
                break;
            }
            if (GetCurrentRowFormat().GridBeforeWidth.GetWidthType() == FtsWidth.Percentage && GetCurrentRowFormat().GridBeforeWidth.GetWidth() > 0f) {
                GetCurrentRowFormat().GridBeforeWidth.SetWidth(GetCurrentRowFormat().GridBeforeWidth.GetWidth() / 50f);
                break;
            }
            if (GetCurrentRowFormat().GridBeforeWidth.GetWidthType() == FtsWidth.Auto && GetCurrentRowFormat().GridBeforeWidth.GetWidth() > 0f) {
                GetCurrentRowFormat().GridBeforeWidth.SetWidth(0f);
            }
            break;
        }
        case 247: {
            float gridWidth = Convert.ToInt32(parameter);
            switch ((FtsWidth)GetCurrentRowFormat().GridAfterWidth.GetPropertyValue(2)) {
            case FtsWidth.Percentage:
                GetCurrentRowFormat().GridBeforeWidth.SetWidth(gridWidth / 50f);
                break;
            case FtsWidth.Point:
                GetCurrentRowFormat().GridBeforeWidth.SetWidth(gridWidth);
                break;
            default:
                GetCurrentRowFormat().GridBeforeWidth.SetWidth(gridWidth);
                break;
            }
            break;
        }
        // The same as case 246, for the width after the row's grid.
        case 248: {
            FtsWidth previousType = GetCurrentRowFormat().GridAfterWidth.GetWidthType();
            switch (Convert.ToInt32(parameter)) {
            case 0:
                GetCurrentRowFormat().GridAfterWidth.SetWidthType(FtsWidth.None);
                break;
            case 1:
                GetCurrentRowFormat().GridAfterWidth.SetWidthType(FtsWidth.Auto);
                break;
            case 2:
                GetCurrentRowFormat().GridAfterWidth.SetWidthType(FtsWidth.Percentage);
                break;
            case 3:
                GetCurrentRowFormat().GridAfterWidth.SetWidthType(FtsWidth.Point);
                break;
            }
            if (previousType != FtsWidth.Auto) {
                break;
            }
            if (GetCurrentRowFormat().GridAfterWidth.GetWidthType() == FtsWidth.Percentage && GetCurrentRowFormat().GridAfterWidth.GetWidth() > 0f) {
                GetCurrentRowFormat().GridAfterWidth.SetWidth(GetCurrentRowFormat().GridAfterWidth.GetWidth() / 50f);
                break;
            }
            if (GetCurrentRowFormat().GridAfterWidth.GetWidthType() == FtsWidth.Auto && GetCurrentRowFormat().GridAfterWidth.GetWidth() > 0f) {
                GetCurrentRowFormat().GridAfterWidth.SetWidth(0f);
            }
            break;
        }
        // Reads the width type through GetPropertyValue(2) and divides by 50 for a percentage, so
        // 2500 gives 50; Point and other types store the number unchanged.
        case 249: {
            float gridWidth = Convert.ToInt32(parameter);
            switch ((FtsWidth)GetCurrentRowFormat().GridAfterWidth.GetPropertyValue(2)) {
            case FtsWidth.Percentage:
                GetCurrentRowFormat().GridAfterWidth.SetWidth(gridWidth / 50f);
                break;
            case FtsWidth.Point:
                GetCurrentRowFormat().GridAfterWidth.SetWidth(gridWidth);
                break;
            default:
                GetCurrentRowFormat().GridAfterWidth.SetWidth(gridWidth);
                break;
            }
            break;
        }
        case 250:
            GetCurrentCellFormat().FitText = true;
            break;
        case 251:
            GetCurrentCellFormat().TextWrap = false;
            break;
        // Setting any one side turns off SamePaddingsAsTable for the whole cell; cases 253 to 255
        // do the same for the other sides.
        case 252:
            GetCurrentCellFormat().SamePaddingsAsTable = false;
            GetCurrentCellFormat().Paddings.Top = ParseTwipsToPoints(parameter);
            break;
        case 253:
            GetCurrentCellFormat().SamePaddingsAsTable = false;
            GetCurrentCellFormat().Paddings.Left = ParseTwipsToPoints(parameter);
            break;
        case 254:
            GetCurrentCellFormat().SamePaddingsAsTable = false;
            GetCurrentCellFormat().Paddings.Bottom = ParseTwipsToPoints(parameter);
            break;
        case 255:
            GetCurrentCellFormat().SamePaddingsAsTable = false;
            GetCurrentCellFormat().Paddings.Right = ParseTwipsToPoints(parameter);
            break;
        case 256:
        case 257:
        case 258:
        case 259:
            break;
        // The number is cast straight to WidthType, so it must line up with that enum's values;
        // case 261 reads the type set here.
        case 260:
            GetCurrentCellFormat().RtfCellWidthType = (WidthType)Convert.ToInt32(parameter);
            break;
        // The raw number is always kept in RtfCellWidth. A percentage type gives CellScaling =
        // number / 50, so 2500 gives 50. A twip type sets CellWidth through ParseTwipsToPoints and
        // sets isCellWidthSet. Both set IsRtfCellwidthCalc, and any other type stores only the raw
        // number. Case 260 has to come first.
        case 261: {
            float cellWidth = Convert.ToInt32(parameter);
            GetCurrentCellFormat().RtfCellWidth = cellWidth;
            switch (GetCurrentCellFormat().RtfCellWidthType) {
            case WidthType.Percentage:
                GetCurrentCellFormat().CellScaling = cellWidth / 50f;
                GetCurrentCellFormat().IsRtfCellwidthCalc = true;
                break;
            case WidthType.Twip:
                isCellWidthSet = true;
                GetCurrentCellFormat().CellWidth = ParseTwipsToPoints(parameter);
                GetCurrentCellFormat().IsRtfCellwidthCalc = true;
                break;
            }
            break;
        }
        case 262:
            GetCurrentCellFormat().VerticalAlignment = VerticalAlignment.Top;
            break;
        case 263:
            GetCurrentCellFormat().VerticalAlignment = VerticalAlignment.Middle;
            break;
        case 264:
            GetCurrentCellFormat().VerticalAlignment = VerticalAlignment.Bottom;
            break;
        case 265:
            GetCurrentCellFormat().TextDirection = TextDirection.LeftToRight;
            break;
        case 266:
            GetCurrentCellFormat().TextDirection = TextDirection.RightToLeft;
            break;
        case 267:
            GetCurrentCellFormat().TextDirection = TextDirection.TopToBottomRotated;
            break;
        case 268:
            GetCurrentCellFormat().TextDirection = TextDirection.LeftToRightRotated;
            break;
        case 269:
            GetCurrentCellFormat().TextDirection = TextDirection.TopToBottomRotated;
            break;
        // Cases 270 to 273 each set one of four pending flags and clear the other three along with
        // directionPending, so at most one of them is on after any of these keywords.
        case 270:
            cellPending = true;
            rowPending = false;
            spanPending = false;
            mergePending = false;
            directionPending = false;
            break;
        case 271:
            mergePending = true;
            cellPending = false;
            rowPending = false;
            spanPending = false;
            directionPending = false;
            break;
        case 272:
            spanPending = true;
            mergePending = false;
            cellPending = false;
            rowPending = false;
            directionPending = false;
            break;
        case 273:
            rowPending = true;
            spanPending = false;
            mergePending = false;
            cellPending = false;
            directionPending = false;
            break;
        // Same index checks as case 47. A valid index also becomes the current color, and the cell
        // background takes its plain color value.
        case 274: {
            int colorIndex = Convert.ToInt32(parameter);
            if (colorIndex > -1 && listEntries.Count > colorIndex && listEntries.ContainsKey(colorIndex)) {
                SetCurrentColor(listEntries[colorIndex]);
                GetCurrentCellFormat().BackColor = GetCurrentColor().GetColor();
            }
            break;
        }
        // GetTextureStyle maps a numeric shade; each of the pairs that follow sets one fixed
        // texture on the cell.
        case 275:
        case 276:
            GetCurrentCellFormat().TextureStyle = GetTextureStyle(Convert.ToInt32(parameter));
            break;
        case 277:
        case 278:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureHorizontal;
            break;
        case 279:
        case 280:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureVertical;
            break;
        case 281:
        case 282:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureDiagonalDown;
            break;
        case 283:
        case 284:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureDiagonalUp;
            break;
        case 285:
        case 286:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureCross;
            break;
        case 287:
        case 288:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureDiagonalCross;
            break;
        case 289:
        case 290:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureDarkHorizontal;
            break;
        case 291:
        case 292:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureDarkVertical;
            break;
        case 293:
        case 294:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureDarkDiagonalDown;
            break;
        case 295:
        case 296:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureDarkDiagonalUp;
            break;
        case 297:
        case 298:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureDarkCross;
            break;
        case 299:
        case 300:
            GetCurrentCellFormat().TextureStyle = TextureStyle.TextureDarkDiagonalCross;
            break;
        case 301:
            GetCurrentCellFormat().VerticalMerge = CellMerge.Start;
            break;
        case 302:
            GetCurrentCellFormat().VerticalMerge = CellMerge.Continue;
            break;
        case 303:
            GetCurrentCellFormat().HorizontalMerge = CellMerge.Start;
            break;
        case 304:
            GetCurrentCellFormat().HorizontalMerge = CellMerge.Continue;
            break;
        // Begins a field. The first field sets isDocumentOpen, pushes a marker on bookmarkNames
        // and creates listInfo. A field met while one is open replaces the top marker and sets
        // isFieldInstruction. It also files a non-empty blockBuffer into the open field's blocks,
        // saves the open listInfo on listInfoStack unless a result is pending, and starts a new
        // FieldCode that carries the current paragraph's format.
        case 305:
            if (isDocumentOpen) {
                bookmarkNames.Pop();
                bookmarkNames.Push(ColumnCollection.b("", stringKey));
                isFieldInstruction = true;
                if (blockBuffer.GetItems().Count > 0) {
                    listInfo.GetBlocks().Add(blockBuffer);
                }
                if (!isFieldResultPending) {
                    listInfoStack.Push(listInfo);
                }
                listInfo = listInfo.Clone();
                listInfo = new FieldCode();
                listInfo.SetParagraphFormat(GetCurrentParagraph().Format);
            } else {
                bookmarkNames.Push(ColumnCollection.b("", stringKey));
                listInfo = new FieldCode();
                isDocumentOpen = true;
                imageBytes = null;
            }
            break;
        case 306:
            listInfo.SetLocked(true);
            break;
        // Starts collecting into paragraphText, which case 308 trims and passes to
        // GetUpperKeyPrefix. The top of bookmarkNames is popped and replaced, so a marker must
        // already be there.
        case 307:
            isFootnote = true;
            paragraphText = string.Empty;
            bookmarkNames.Pop();
            bookmarkNames.Push(ColumnCollection.b("", stringKey));
            break;
        // Replaces the top marker. When no nested instruction is active, the text collected since
        // case 307 is trimmed and passed to GetUpperKeyPrefix. isFootnote and isFieldResultPending
        // are then cleared, and a fresh BlockBuffer starts.
        case 308:
            bookmarkNames.Pop();
            bookmarkNames.Push(ColumnCollection.b("", stringKey));
            if (!isFieldInstruction) {
                GetUpperKeyPrefix(paragraphText.Trim());
                isShadeFill = true;
            }
            isHeaderPart = true;
            isFootnote = false;
            bodyText = string.Empty;
            isFieldResultPending = false;
            blockBuffer = new BlockBuffer();
            break;
        case 309:
            if (parameter == null || Convert.ToInt32(parameter) != 0) {
                characterStyle.Shadow = true;
            } else {
                characterStyle.Shadow = false;
            }
            break;
        // Cases 310 to 318 edit currentStyleRecord and do nothing when it is null. Types 0, 1 and
        // 2 map to text input, check box and drop-down; other numbers keep the type.
        case 310:
            if (currentStyleRecord != null) {
                switch (Convert.ToInt32(parameter)) {
                case 0:
                    currentStyleRecord.SetFieldType(FormFieldType.TextInput);
                    break;
                case 1:
                    currentStyleRecord.SetFieldType(FormFieldType.CheckBox);
                    break;
                case 2:
                    currentStyleRecord.SetFieldType(FormFieldType.DropDown);
                    break;
                }
            }
            break;
        // Only one exact parameter disables the field; no keyword here enables it again.
        case 311:
            if (currentStyleRecord != null && parameter == ColumnCollection.b("", stringKey)) {
                currentStyleRecord.SetEnabled(false);
            }
            break;
        // No parameter, or the one exact string, gives an exact check-box size; anything else
        // gives Auto. Case 316 stores a size only while the type is Exactly.
        case 312:
            if (currentStyleRecord != null) {
                if (parameter == null || parameter == ColumnCollection.b("", stringKey)) {
                    currentStyleRecord.SetSizeType(CheckBoxSizeType.Exactly);
                } else {
                    currentStyleRecord.SetSizeType(CheckBoxSizeType.Auto);
                }
            }
            break;
        case 313:
            if (currentStyleRecord != null) {
                if (parameter == null || parameter == ColumnCollection.b("", stringKey)) {
                    currentStyleRecord.SetCalculateOnExit(true);
                } else {
                    currentStyleRecord.SetCalculateOnExit(false);
                }
            }
            break;
        // Turning drop-down on also gives the record a new, empty DropDownCollection, which
        // replaces any earlier one.
        case 314:
            if (currentStyleRecord != null) {
                if (parameter == null || parameter == ColumnCollection.b("", stringKey)) {
                    currentStyleRecord.SetIsDropDown(true);
                    currentStyleRecord.DropDownItems = new DropDownCollection(document);
                } else {
                    currentStyleRecord.SetIsDropDown(false);
                }
            }
            break;
        case 315:
            if (currentStyleRecord != null && parameter != null && parameter != string.Empty) {
                currentStyleRecord.SetDefaultResult(Convert.ToInt32(parameter));
            }
            break;
        // Integer division halves the number: 21 gives 10. It applies only when case 312 has
        // already chosen an exact size.
        case 316:
            if (currentStyleRecord != null && parameter != null && parameter != string.Empty
                && currentStyleRecord.GetSizeType() == CheckBoxSizeType.Exactly) {
                currentStyleRecord.SetCheckBoxSize(Convert.ToInt32(parameter) / 2);
            }
            break;
        case 317:
            if (currentStyleRecord != null && parameter != null && parameter != string.Empty) {
                currentStyleRecord.MaxLength = Convert.ToInt32(parameter);
            }
            break;
        // For a check box the number is a state: 0 is unchecked, 1 is checked, and other values
        // are ignored. For other field types it is stored as ResultIndex.
        case 318:
            if (currentStyleRecord != null && parameter != null && parameter != string.Empty) {
                if (currentStyleRecord.GetFieldType() != FormFieldType.CheckBox) {
                    currentStyleRecord.ResultIndex = Convert.ToInt32(parameter);
                } else {
                    switch (Convert.ToInt32(parameter)) {
                    case 0:
                        currentStyleRecord.SetChecked(false);
                        break;
                    case 1:
                        currentStyleRecord.SetChecked(true);
                        break;
                    }
                }
            }
            break;
        // Cases 319 to 324 set a frame position code and mark the paragraph as a frame. Every
        // frame case up to 340 skips its work when there is no current paragraph.
        case 319:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameHorizontalPos = 1;
                GetCurrentParagraph().Format.IsFrame = true;
            }
            break;
        case 320:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameHorizontalPos = 2;
                GetCurrentParagraph().Format.IsFrame = true;
            }
            break;
        case 321:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameHorizontalPos = 0;
                GetCurrentParagraph().Format.IsFrame = true;
            }
            break;
        case 322:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameVerticalPos = 0;
                GetCurrentParagraph().Format.IsFrame = true;
            }
            break;
        case 323:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameVerticalPos = 1;
                GetCurrentParagraph().Format.IsFrame = true;
            }
            break;
        case 324:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameVerticalPos = 2;
                GetCurrentParagraph().Format.IsFrame = true;
            }
            break;
        // Cases 325 to 334 store fixed codes in FrameX and FrameY, while cases 328 and 335 store
        // the parameter itself.
        case 325:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameX = -8;
            }
            break;
        case 326:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameX = 0;
            }
            break;
        case 327:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameX = -4;
            }
            break;
        // int.Parse throws on a null or non-numeric parameter; the same holds for cases 335 to
        // 340.
        case 328:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameX = (short)int.Parse(parameter);
            }
            break;
        case 329:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameY = 0;
            }
            break;
        case 330:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameY = -4;
            }
            break;
        case 331:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameY = -8;
            }
            break;
        case 332:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameY = -12;
            }
            break;
        case 333:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameY = -16;
            }
            break;
        case 334:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameY = -20;
            }
            break;
        case 335:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameY = (short)int.Parse(parameter);
            }
            break;
        case 336:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameWidth = (short)int.Parse(parameter);
            }
            break;
        // The height is stored negated: parameter 720 gives -720.
        case 337:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameHeight = (short)(-int.Parse(parameter));
            }
            break;
        // Only the value 1 locks the anchor; 0 does not unlock it.
        case 338:
            if (GetCurrentParagraph() != null && int.Parse(parameter) == 1) {
                GetCurrentParagraph().Format.FrameAnchorLock = true;
            }
            break;
        case 339:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameHorizontalDistanceFromText = (short)int.Parse(parameter);
            }
            break;
        case 340:
            if (GetCurrentParagraph() != null) {
                GetCurrentParagraph().Format.FrameVerticalDistanceFromText = (short)int.Parse(parameter);
            }
            break;
        // Same index checks as case 47. The paragraph background takes the color's plain value,
        // and the reader's current color is left alone.
        case 341: {
            int colorIndex = Convert.ToInt32(parameter);
            if (colorIndex > -1 && listEntries.Count > colorIndex && listEntries.ContainsKey(colorIndex)) {
                GetCurrentParagraph().Format.BackColor = listEntries[colorIndex].GetColor();
            }
            break;
        }
        case 342:
            document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.DontBlnSbDbWid, true);
            break;
        case 343:
            GetCurrentRowFormat().Positioning.DistanceFromLeft = ParseTwipsToPoints(parameter);
            break;
        case 344:
            GetCurrentRowFormat().Positioning.DistanceFromRight = ParseTwipsToPoints(parameter);
            break;
        case 345:
            GetCurrentRowFormat().Positioning.DistanceFromTop = ParseTwipsToPoints(parameter);
            break;
        case 346:
            GetCurrentRowFormat().Positioning.DistanceFromBottom = ParseTwipsToPoints(parameter);
            break;
        // Overlap is allowed for every parameter except one exact string, and a null parameter
        // also allows it.
        case 347: {
            RowFormat.TablePositioning positioning = GetCurrentRowFormat().Positioning;
            positioning.TableOverlap = parameter != ColumnCollection.b("", stringKey);
            break;
        }
        case 348:
            GetCurrentRowFormat().Positioning.HorizRelationTo = HorizontalRelation.Column;
            break;
        case 349:
            GetCurrentRowFormat().Positioning.HorizRelationTo = HorizontalRelation.Margin;
            break;
        case 350:
            GetCurrentRowFormat().Positioning.HorizRelationTo = HorizontalRelation.Page;
            break;
        // Each of these positions is set by two keywords, both converted through
        // ParseTwipsToPoints.
        case 351:
        case 352:
            GetCurrentRowFormat().Positioning.HorizPosition = ParseTwipsToPoints(parameter);
            break;
        case 353:
        case 354:
            GetCurrentRowFormat().Positioning.VertPosition = ParseTwipsToPoints(parameter);
            break;
        // Centering and right placement also set the row alignment; the inside, left and outside
        // placements leave it as it is.
        case 355:
            GetCurrentRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Center;
            GetCurrentRowFormat().HorizontalAlignment = RowAlignment.Center;
            break;
        case 356:
            GetCurrentRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Inside;
            break;
        case 357:
            GetCurrentRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Left;
            break;
        case 358:
            GetCurrentRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Outside;
            break;
        case 359:
            GetCurrentRowFormat().Positioning.HorizPositionAbs = HorizontalPosition.Right;
            GetCurrentRowFormat().HorizontalAlignment = RowAlignment.Right;
            break;
        case 360:
            GetCurrentRowFormat().Positioning.VertPositionAbs = VerticalPosition.Bottom;
            break;
        case 361:
            GetCurrentRowFormat().Positioning.VertPositionAbs = VerticalPosition.Center;
            break;
        case 362:
            break;
        case 363:
            GetCurrentRowFormat().Positioning.VertPositionAbs = VerticalPosition.Inside;
            break;
        case 364:
            GetCurrentRowFormat().Positioning.VertPositionAbs = VerticalPosition.Outside;
            break;
        case 365:
            GetCurrentRowFormat().Positioning.VertPositionAbs = VerticalPosition.Top;
            break;
        case 366:
            GetCurrentRowFormat().Positioning.VertRelationTo = VerticalRelation.Margin;
            break;
        case 367:
            GetCurrentRowFormat().Positioning.VertRelationTo = VerticalRelation.Page;
            break;
        case 368:
            GetCurrentRowFormat().Positioning.VertRelationTo = VerticalRelation.Paragraph;
            break;
        // Catches any index that the table assigns but no case handles, so a keyword added to the
        // table without its own case is reported as unknown.
        default:
            HandleUnknownKeyword(token);
            break;
        }
    }
}
