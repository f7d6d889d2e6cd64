/*
 * Evaluates a call to a named function in a formula node for FormulaEvaluator3. The name read from
 * the node is looked up in a name-to-index dictionary that is built on first use and kept in
 * FunctionTable.azhv. The index selects a handler in a switch, which often reuses one handler for
 * several indices with different flag or integer arguments. Names that are null or missing from
 * the table go to an external Context object along with gathered argument values and a positional
 * state list. That result is then normalised: error strings become ErrorValue2, ints become
 * doubles, flat arrays gain one level of nesting, and ranges are resolved through
 * EvaluateReference.
 */
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// One Random instance shared by every FormulaEvaluator3, so all random draws come from a
    /// single generator instead of a new one per call. System.Random is not safe for concurrent
    /// use, which is why the draw in case 256 locks on this object before calling it; any new use
    /// of this field needs the same lock.
    /// </summary>
    private static readonly System.Random SharedRandom = new System.Random();

    /// <summary>
    /// Returns the value of a function node evaluated for cell. A known name returns its handler's
    /// result directly. An unknown name is sent to Context, or yields ErrorValue2.Ref when Context
    /// is null. The return type is object because the paths below can produce doubles, bools,
    /// strings, DateTime values, ErrorValue2 values, arrays, null or whatever EvaluateReference
    /// returns, so callers must test the type of what they get.
    /// </summary>
    private object EvaluateNamedFunction(FormulaNode2 node, Cell3 cell)
    {
        // The same accessor is read again in case 100 and in the Context call at the end, so the
        // dispatch key, the extra argument in case 100 and the name passed to Context all come
        // from this node. A null name skips the table and the switch entirely and goes straight to
        // the Context fallback.
        string name = node.pdg();
        if (name != null)
        {
            // The table is built lazily by the first call that finds FunctionTable.azhv null.
            // Later calls reuse the stored dictionary for as long as it stays non-null, so the 348
            // Add calls below normally run once and not on every evaluation.
            if (FunctionTable.azhv == null)
            {
                // A capacity of 348 equals the number of Add calls that follow (values 0 to 347),
                // so the dictionary is sized once and does not resize while it is filled. When a
                // function is added, the capacity, the new Add and a new switch case must be
                // changed together, or the index will have no handler and the name will fall
                // through to Context.
                Dictionary<string, int> table = new Dictionary<string, int>(348);
                // Each entry pairs a key produced by RecordTableEnumerator.b with a consecutive
                // integer. That integer is the only link to the switch below: the entry with value
                // N is served by case N. Dictionary.Add throws ArgumentException for a key that is
                // already present, so every key added here must be distinct for the build to
                // complete and reach the assignment to azhv.
                table.Add(RecordTableEnumerator.b("", 11), 0);
                table.Add(RecordTableEnumerator.b("", 11), 1);
                table.Add(RecordTableEnumerator.b("", 11), 2);
                table.Add(RecordTableEnumerator.b("", 11), 3);
                table.Add(RecordTableEnumerator.b("", 11), 4);
                table.Add(RecordTableEnumerator.b("", 11), 5);
                table.Add(RecordTableEnumerator.b("", 11), 6);
                table.Add(RecordTableEnumerator.b("", 11), 7);
                table.Add(RecordTableEnumerator.b("", 11), 8);
                table.Add(RecordTableEnumerator.b("", 11), 9);
                table.Add(RecordTableEnumerator.b("", 11), 10);
                table.Add(RecordTableEnumerator.b("", 11), 11);
                table.Add(RecordTableEnumerator.b("", 11), 12);
                table.Add(RecordTableEnumerator.b("", 11), 13);
                table.Add(RecordTableEnumerator.b("", 11), 14);
                table.Add(RecordTableEnumerator.b("", 11), 15);
                table.Add(RecordTableEnumerator.b("", 11), 16);
                table.Add(RecordTableEnumerator.b("", 11), 17);
                table.Add(RecordTableEnumerator.b("", 11), 18);
                table.Add(RecordTableEnumerator.b("", 11), 19);
                table.Add(RecordTableEnumerator.b("", 11), 20);
                table.Add(RecordTableEnumerator.b("", 11), 21);
                table.Add(RecordTableEnumerator.b("", 11), 22);
                table.Add(RecordTableEnumerator.b("", 11), 23);
                table.Add(RecordTableEnumerator.b("", 11), 24);
                table.Add(RecordTableEnumerator.b("", 11), 25);
                table.Add(RecordTableEnumerator.b("", 11), 26);
                table.Add(RecordTableEnumerator.b("", 11), 27);
                table.Add(RecordTableEnumerator.b("", 11), 28);
                table.Add(RecordTableEnumerator.b("", 11), 29);
                table.Add(RecordTableEnumerator.b("", 11), 30);
                table.Add(RecordTableEnumerator.b("", 11), 31);
                table.Add(RecordTableEnumerator.b("", 11), 32);
                table.Add(RecordTableEnumerator.b("", 11), 33);
                table.Add(RecordTableEnumerator.b("", 11), 34);
                table.Add(RecordTableEnumerator.b("", 11), 35);
                table.Add(RecordTableEnumerator.b("", 11), 36);
                table.Add(RecordTableEnumerator.b("", 11), 37);
                table.Add(RecordTableEnumerator.b("", 11), 38);
                table.Add(RecordTableEnumerator.b("", 11), 39);
                table.Add(RecordTableEnumerator.b("", 11), 40);
                table.Add(RecordTableEnumerator.b("", 11), 41);
                table.Add(RecordTableEnumerator.b("", 11), 42);
                table.Add(RecordTableEnumerator.b("", 11), 43);
                table.Add(RecordTableEnumerator.b("", 11), 44);
                table.Add(RecordTableEnumerator.b("", 11), 45);
                table.Add(RecordTableEnumerator.b("", 11), 46);
                table.Add(RecordTableEnumerator.b("", 11), 47);
                table.Add(RecordTableEnumerator.b("", 11), 48);
                table.Add(RecordTableEnumerator.b("", 11), 49);
                table.Add(RecordTableEnumerator.b("", 11), 50);
                table.Add(RecordTableEnumerator.b("", 11), 51);
                table.Add(RecordTableEnumerator.b("", 11), 52);
                table.Add(RecordTableEnumerator.b("", 11), 53);
                table.Add(RecordTableEnumerator.b("", 11), 54);
                table.Add(RecordTableEnumerator.b("", 11), 55);
                table.Add(RecordTableEnumerator.b("", 11), 56);
                table.Add(RecordTableEnumerator.b("", 11), 57);
                table.Add(RecordTableEnumerator.b("", 11), 58);
                table.Add(RecordTableEnumerator.b("", 11), 59);
                table.Add(RecordTableEnumerator.b("", 11), 60);
                table.Add(RecordTableEnumerator.b("", 11), 61);
                table.Add(RecordTableEnumerator.b("", 11), 62);
                table.Add(RecordTableEnumerator.b("", 11), 63);
                table.Add(RecordTableEnumerator.b("", 11), 64);
                table.Add(RecordTableEnumerator.b("", 11), 65);
                table.Add(RecordTableEnumerator.b("", 11), 66);
                table.Add(RecordTableEnumerator.b("", 11), 67);
                table.Add(RecordTableEnumerator.b("", 11), 68);
                table.Add(RecordTableEnumerator.b("", 11), 69);
                table.Add(RecordTableEnumerator.b("", 11), 70);
                table.Add(RecordTableEnumerator.b("", 11), 71);
                table.Add(RecordTableEnumerator.b("", 11), 72);
                table.Add(RecordTableEnumerator.b("", 11), 73);
                table.Add(RecordTableEnumerator.b("", 11), 74);
                table.Add(RecordTableEnumerator.b("", 11), 75);
                table.Add(RecordTableEnumerator.b("", 11), 76);
                table.Add(RecordTableEnumerator.b("", 11), 77);
                table.Add(RecordTableEnumerator.b("", 11), 78);
                table.Add(RecordTableEnumerator.b("", 11), 79);
                table.Add(RecordTableEnumerator.b("", 11), 80);
                table.Add(RecordTableEnumerator.b("", 11), 81);
                table.Add(RecordTableEnumerator.b("", 11), 82);
                table.Add(RecordTableEnumerator.b("", 11), 83);
                table.Add(RecordTableEnumerator.b("", 11), 84);
                table.Add(RecordTableEnumerator.b("", 11), 85);
                table.Add(RecordTableEnumerator.b("", 11), 86);
                table.Add(RecordTableEnumerator.b("", 11), 87);
                table.Add(RecordTableEnumerator.b("", 11), 88);
                table.Add(RecordTableEnumerator.b("", 11), 89);
                table.Add(RecordTableEnumerator.b("", 11), 90);
                table.Add(RecordTableEnumerator.b("", 11), 91);
                table.Add(RecordTableEnumerator.b("", 11), 92);
                table.Add(RecordTableEnumerator.b("", 11), 93);
                table.Add(RecordTableEnumerator.b("", 11), 94);
                table.Add(RecordTableEnumerator.b("", 11), 95);
                table.Add(RecordTableEnumerator.b("", 11), 96);
                table.Add(RecordTableEnumerator.b("", 11), 97);
                table.Add(RecordTableEnumerator.b("", 11), 98);
                table.Add(RecordTableEnumerator.b("", 11), 99);
                table.Add(RecordTableEnumerator.b("", 11), 100);
                table.Add(RecordTableEnumerator.b("", 11), 101);
                table.Add(RecordTableEnumerator.b("", 11), 102);
                table.Add(RecordTableEnumerator.b("", 11), 103);
                table.Add(RecordTableEnumerator.b("", 11), 104);
                table.Add(RecordTableEnumerator.b("", 11), 105);
                table.Add(RecordTableEnumerator.b("", 11), 106);
                table.Add(RecordTableEnumerator.b("", 11), 107);
                table.Add(RecordTableEnumerator.b("", 11), 108);
                table.Add(RecordTableEnumerator.b("", 11), 109);
                table.Add(RecordTableEnumerator.b("", 11), 110);
                table.Add(RecordTableEnumerator.b("", 11), 111);
                table.Add(RecordTableEnumerator.b("", 11), 112);
                table.Add(RecordTableEnumerator.b("", 11), 113);
                table.Add(RecordTableEnumerator.b("", 11), 114);
                table.Add(RecordTableEnumerator.b("", 11), 115);
                table.Add(RecordTableEnumerator.b("", 11), 116);
                table.Add(RecordTableEnumerator.b("", 11), 117);
                table.Add(RecordTableEnumerator.b("", 11), 118);
                table.Add(RecordTableEnumerator.b("", 11), 119);
                table.Add(RecordTableEnumerator.b("", 11), 120);
                table.Add(RecordTableEnumerator.b("", 11), 121);
                table.Add(RecordTableEnumerator.b("", 11), 122);
                table.Add(RecordTableEnumerator.b("", 11), 123);
                table.Add(RecordTableEnumerator.b("", 11), 124);
                table.Add(RecordTableEnumerator.b("", 11), 125);
                table.Add(RecordTableEnumerator.b("", 11), 126);
                table.Add(RecordTableEnumerator.b("", 11), 127);
                table.Add(RecordTableEnumerator.b("", 11), 128);
                table.Add(RecordTableEnumerator.b("", 11), 129);
                table.Add(RecordTableEnumerator.b("", 11), 130);
                table.Add(RecordTableEnumerator.b("", 11), 131);
                table.Add(RecordTableEnumerator.b("", 11), 132);
                table.Add(RecordTableEnumerator.b("", 11), 133);
                table.Add(RecordTableEnumerator.b("", 11), 134);
                table.Add(RecordTableEnumerator.b("", 11), 135);
                table.Add(RecordTableEnumerator.b("", 11), 136);
                table.Add(RecordTableEnumerator.b("", 11), 137);
                table.Add(RecordTableEnumerator.b("", 11), 138);
                table.Add(RecordTableEnumerator.b("", 11), 139);
                table.Add(RecordTableEnumerator.b("", 11), 140);
                table.Add(RecordTableEnumerator.b("", 11), 141);
                table.Add(RecordTableEnumerator.b("", 11), 142);
                table.Add(RecordTableEnumerator.b("", 11), 143);
                table.Add(RecordTableEnumerator.b("", 11), 144);
                table.Add(RecordTableEnumerator.b("", 11), 145);
                table.Add(RecordTableEnumerator.b("", 11), 146);
                table.Add(RecordTableEnumerator.b("", 11), 147);
                table.Add(RecordTableEnumerator.b("", 11), 148);
                table.Add(RecordTableEnumerator.b("", 11), 149);
                table.Add(RecordTableEnumerator.b("", 11), 150);
                table.Add(RecordTableEnumerator.b("", 11), 151);
                table.Add(RecordTableEnumerator.b("", 11), 152);
                table.Add(RecordTableEnumerator.b("", 11), 153);
                table.Add(RecordTableEnumerator.b("", 11), 154);
                table.Add(RecordTableEnumerator.b("", 11), 155);
                table.Add(RecordTableEnumerator.b("", 11), 156);
                table.Add(RecordTableEnumerator.b("", 11), 157);
                table.Add(RecordTableEnumerator.b("", 11), 158);
                table.Add(RecordTableEnumerator.b("", 11), 159);
                table.Add(RecordTableEnumerator.b("", 11), 160);
                table.Add(RecordTableEnumerator.b("", 11), 161);
                table.Add(RecordTableEnumerator.b("", 11), 162);
                table.Add(RecordTableEnumerator.b("", 11), 163);
                table.Add(RecordTableEnumerator.b("", 11), 164);
                table.Add(RecordTableEnumerator.b("", 11), 165);
                table.Add(RecordTableEnumerator.b("", 11), 166);
                table.Add(RecordTableEnumerator.b("", 11), 167);
                table.Add(RecordTableEnumerator.b("", 11), 168);
                table.Add(RecordTableEnumerator.b("", 11), 169);
                table.Add(RecordTableEnumerator.b("", 11), 170);
                table.Add(RecordTableEnumerator.b("", 11), 171);
                table.Add(RecordTableEnumerator.b("", 11), 172);
                table.Add(RecordTableEnumerator.b("", 11), 173);
                table.Add(RecordTableEnumerator.b("", 11), 174);
                table.Add(RecordTableEnumerator.b("", 11), 175);
                table.Add(RecordTableEnumerator.b("", 11), 176);
                table.Add(RecordTableEnumerator.b("", 11), 177);
                table.Add(RecordTableEnumerator.b("", 11), 178);
                table.Add(RecordTableEnumerator.b("", 11), 179);
                table.Add(RecordTableEnumerator.b("", 11), 180);
                table.Add(RecordTableEnumerator.b("", 11), 181);
                table.Add(RecordTableEnumerator.b("", 11), 182);
                table.Add(RecordTableEnumerator.b("", 11), 183);
                table.Add(RecordTableEnumerator.b("", 11), 184);
                table.Add(RecordTableEnumerator.b("", 11), 185);
                table.Add(RecordTableEnumerator.b("", 11), 186);
                table.Add(RecordTableEnumerator.b("", 11), 187);
                table.Add(RecordTableEnumerator.b("", 11), 188);
                table.Add(RecordTableEnumerator.b("", 11), 189);
                table.Add(RecordTableEnumerator.b("", 11), 190);
                table.Add(RecordTableEnumerator.b("", 11), 191);
                table.Add(RecordTableEnumerator.b("", 11), 192);
                table.Add(RecordTableEnumerator.b("", 11), 193);
                table.Add(RecordTableEnumerator.b("", 11), 194);
                table.Add(RecordTableEnumerator.b("", 11), 195);
                table.Add(RecordTableEnumerator.b("", 11), 196);
                table.Add(RecordTableEnumerator.b("", 11), 197);
                table.Add(RecordTableEnumerator.b("", 11), 198);
                table.Add(RecordTableEnumerator.b("", 11), 199);
                table.Add(RecordTableEnumerator.b("", 11), 200);
                table.Add(RecordTableEnumerator.b("", 11), 201);
                table.Add(RecordTableEnumerator.b("", 11), 202);
                table.Add(RecordTableEnumerator.b("", 11), 203);
                table.Add(RecordTableEnumerator.b("", 11), 204);
                table.Add(RecordTableEnumerator.b("", 11), 205);
                table.Add(RecordTableEnumerator.b("", 11), 206);
                table.Add(RecordTableEnumerator.b("", 11), 207);
                table.Add(RecordTableEnumerator.b("", 11), 208);
                table.Add(RecordTableEnumerator.b("", 11), 209);
                table.Add(RecordTableEnumerator.b("", 11), 210);
                table.Add(RecordTableEnumerator.b("", 11), 211);
                table.Add(RecordTableEnumerator.b("", 11), 212);
                table.Add(RecordTableEnumerator.b("", 11), 213);
                table.Add(RecordTableEnumerator.b("", 11), 214);
                table.Add(RecordTableEnumerator.b("", 11), 215);
                table.Add(RecordTableEnumerator.b("", 11), 216);
                table.Add(RecordTableEnumerator.b("", 11), 217);
                table.Add(RecordTableEnumerator.b("", 11), 218);
                table.Add(RecordTableEnumerator.b("", 11), 219);
                table.Add(RecordTableEnumerator.b("", 11), 220);
                table.Add(RecordTableEnumerator.b("", 11), 221);
                table.Add(RecordTableEnumerator.b("", 11), 222);
                table.Add(RecordTableEnumerator.b("", 11), 223);
                table.Add(RecordTableEnumerator.b("", 11), 224);
                table.Add(RecordTableEnumerator.b("", 11), 225);
                table.Add(RecordTableEnumerator.b("", 11), 226);
                table.Add(RecordTableEnumerator.b("", 11), 227);
                table.Add(RecordTableEnumerator.b("", 11), 228);
                table.Add(RecordTableEnumerator.b("", 11), 229);
                table.Add(RecordTableEnumerator.b("", 11), 230);
                table.Add(RecordTableEnumerator.b("", 11), 231);
                table.Add(RecordTableEnumerator.b("", 11), 232);
                table.Add(RecordTableEnumerator.b("", 11), 233);
                table.Add(RecordTableEnumerator.b("", 11), 234);
                table.Add(RecordTableEnumerator.b("", 11), 235);
                table.Add(RecordTableEnumerator.b("", 11), 236);
                table.Add(RecordTableEnumerator.b("", 11), 237);
                table.Add(RecordTableEnumerator.b("", 11), 238);
                table.Add(RecordTableEnumerator.b("", 11), 239);
                table.Add(RecordTableEnumerator.b("", 11), 240);
                table.Add(RecordTableEnumerator.b("", 11), 241);
                table.Add(RecordTableEnumerator.b("", 11), 242);
                table.Add(RecordTableEnumerator.b("", 11), 243);
                table.Add(RecordTableEnumerator.b("", 11), 244);
                table.Add(RecordTableEnumerator.b("", 11), 245);
                table.Add(RecordTableEnumerator.b("", 11), 246);
                table.Add(RecordTableEnumerator.b("", 11), 247);
                table.Add(RecordTableEnumerator.b("", 11), 248);
                table.Add(RecordTableEnumerator.b("", 11), 249);
                table.Add(RecordTableEnumerator.b("", 11), 250);
                table.Add(RecordTableEnumerator.b("", 11), 251);
                table.Add(RecordTableEnumerator.b("", 11), 252);
                table.Add(RecordTableEnumerator.b("", 11), 253);
                table.Add(RecordTableEnumerator.b("", 11), 254);
                table.Add(RecordTableEnumerator.b("", 11), 255);
                table.Add(RecordTableEnumerator.b("", 11), 256);
                table.Add(RecordTableEnumerator.b("", 11), 257);
                table.Add(RecordTableEnumerator.b("", 11), 258);
                table.Add(RecordTableEnumerator.b("", 11), 259);
                table.Add(RecordTableEnumerator.b("", 11), 260);
                table.Add(RecordTableEnumerator.b("", 11), 261);
                table.Add(RecordTableEnumerator.b("", 11), 262);
                table.Add(RecordTableEnumerator.b("", 11), 263);
                table.Add(RecordTableEnumerator.b("", 11), 264);
                table.Add(RecordTableEnumerator.b("", 11), 265);
                table.Add(RecordTableEnumerator.b("", 11), 266);
                table.Add(RecordTableEnumerator.b("", 11), 267);
                table.Add(RecordTableEnumerator.b("", 11), 268);
                table.Add(RecordTableEnumerator.b("", 11), 269);
                table.Add(RecordTableEnumerator.b("", 11), 270);
                table.Add(RecordTableEnumerator.b("", 11), 271);
                table.Add(RecordTableEnumerator.b("", 11), 272);
                table.Add(RecordTableEnumerator.b("", 11), 273);
                table.Add(RecordTableEnumerator.b("", 11), 274);
                table.Add(RecordTableEnumerator.b("", 11), 275);
                table.Add(RecordTableEnumerator.b("", 11), 276);
                table.Add(RecordTableEnumerator.b("", 11), 277);
                table.Add(RecordTableEnumerator.b("", 11), 278);
                table.Add(RecordTableEnumerator.b("", 11), 279);
                table.Add(RecordTableEnumerator.b("", 11), 280);
                table.Add(RecordTableEnumerator.b("", 11), 281);
                table.Add(RecordTableEnumerator.b("", 11), 282);
                table.Add(RecordTableEnumerator.b("", 11), 283);
                table.Add(RecordTableEnumerator.b("", 11), 284);
                table.Add(RecordTableEnumerator.b("", 11), 285);
                table.Add(RecordTableEnumerator.b("", 11), 286);
                table.Add(RecordTableEnumerator.b("", 11), 287);
                table.Add(RecordTableEnumerator.b("", 11), 288);
                table.Add(RecordTableEnumerator.b("", 11), 289);
                table.Add(RecordTableEnumerator.b("", 11), 290);
                table.Add(RecordTableEnumerator.b("", 11), 291);
                table.Add(RecordTableEnumerator.b("", 11), 292);
                table.Add(RecordTableEnumerator.b("", 11), 293);
                table.Add(RecordTableEnumerator.b("", 11), 294);
                table.Add(RecordTableEnumerator.b("", 11), 295);
                table.Add(RecordTableEnumerator.b("", 11), 296);
                table.Add(RecordTableEnumerator.b("", 11), 297);
                table.Add(RecordTableEnumerator.b("", 11), 298);
                table.Add(RecordTableEnumerator.b("", 11), 299);
                table.Add(RecordTableEnumerator.b("", 11), 300);
                table.Add(RecordTableEnumerator.b("", 11), 301);
                table.Add(RecordTableEnumerator.b("", 11), 302);
                table.Add(RecordTableEnumerator.b("", 11), 303);
                table.Add(RecordTableEnumerator.b("", 11), 304);
                table.Add(RecordTableEnumerator.b("", 11), 305);
                table.Add(RecordTableEnumerator.b("", 11), 306);
                table.Add(RecordTableEnumerator.b("", 11), 307);
                table.Add(RecordTableEnumerator.b("", 11), 308);
                table.Add(RecordTableEnumerator.b("", 11), 309);
                table.Add(RecordTableEnumerator.b("", 11), 310);
                table.Add(RecordTableEnumerator.b("", 11), 311);
                table.Add(RecordTableEnumerator.b("", 11), 312);
                table.Add(RecordTableEnumerator.b("", 11), 313);
                table.Add(RecordTableEnumerator.b("", 11), 314);
                table.Add(RecordTableEnumerator.b("", 11), 315);
                table.Add(RecordTableEnumerator.b("", 11), 316);
                table.Add(RecordTableEnumerator.b("", 11), 317);
                table.Add(RecordTableEnumerator.b("", 11), 318);
                table.Add(RecordTableEnumerator.b("", 11), 319);
                table.Add(RecordTableEnumerator.b("", 11), 320);
                table.Add(RecordTableEnumerator.b("", 11), 321);
                table.Add(RecordTableEnumerator.b("", 11), 322);
                table.Add(RecordTableEnumerator.b("", 11), 323);
                table.Add(RecordTableEnumerator.b("", 11), 324);
                table.Add(RecordTableEnumerator.b("", 11), 325);
                table.Add(RecordTableEnumerator.b("", 11), 326);
                table.Add(RecordTableEnumerator.b("", 11), 327);
                table.Add(RecordTableEnumerator.b("", 11), 328);
                table.Add(RecordTableEnumerator.b("", 11), 329);
                table.Add(RecordTableEnumerator.b("", 11), 330);
                table.Add(RecordTableEnumerator.b("", 11), 331);
                table.Add(RecordTableEnumerator.b("", 11), 332);
                table.Add(RecordTableEnumerator.b("", 11), 333);
                table.Add(RecordTableEnumerator.b("", 11), 334);
                table.Add(RecordTableEnumerator.b("", 11), 335);
                table.Add(RecordTableEnumerator.b("", 11), 336);
                table.Add(RecordTableEnumerator.b("", 11), 337);
                table.Add(RecordTableEnumerator.b("", 11), 338);
                table.Add(RecordTableEnumerator.b("", 11), 339);
                table.Add(RecordTableEnumerator.b("", 11), 340);
                table.Add(RecordTableEnumerator.b("", 11), 341);
                table.Add(RecordTableEnumerator.b("", 11), 342);
                table.Add(RecordTableEnumerator.b("", 11), 343);
                table.Add(RecordTableEnumerator.b("", 11), 344);
                table.Add(RecordTableEnumerator.b("", 11), 345);
                table.Add(RecordTableEnumerator.b("", 11), 346);
                // 347 is the last value added and matches the last case label in the switch. A new
                // entry would take 348, and the capacity above would need to grow with it.
                table.Add(RecordTableEnumerator.b("", 11), 347);
                // The table is published only after every entry has been added, so this call never
                // looks a name up in a partly filled dictionary. If any Add throws, azhv stays
                // null and the next call starts the whole build again.
                FunctionTable.azhv = table;
            }

            // Receives the table position of the name. It is read only when TryGetValue returns
            // true; on a miss its value is ignored.
            int index;
            // The lookup uses the dictionary's default string comparer, which is ordinal and
            // case-sensitive. A name that differs from a key only in letter case misses here and
            // is handed to the Context fallback instead of a built-in handler.
            if (FunctionTable.azhv.TryGetValue(name, out index))
            {
                // Maps a table index to its handler and returns that handler's result at once.
                // Many handlers serve several indices. Where they receive a bool or int, that
                // argument is the only thing that tells those indices apart. Where several labels
                // share a call with no extra argument, the handler gets identical node and cell
                // values whichever index matched.
                switch (index)
                {
                    // Index 0 is the first entry added above; each case number equals the value
                    // given to its key when the table was built.
                    case 0:
                        return Abs(node, cell);
                    case 1:
                    case 2:
                        // Indices 1 and 2 share this handler with no distinguishing argument, so
                        // both names produce the same result for the same node and cell.
                        return EvaluateNumericArguments(node, cell);
                    case 3:
                        return FormatNumber(node, cell);
                    case 4:
                        return Sum2(node, cell);
                    case 5:
                        return Acos(node, cell);
                    case 6:
                        return Acosh(node, cell);
                    case 7:
                    case 8:
                        // Indices 7 and 8 join the largest shared group. EvaluateFunction(node,
                        // cell) also serves 22 to 31, 48, 51, 62 to 69, 71 and many later indices,
                        // and every one of them passes exactly node and cell.
                        return EvaluateFunction(node, cell);
                    case 9:
                        return yka(node, cell);
                    case 10:
                        return EvaluateArcSine(node, cell);
                    case 11:
                        return Asinh(node, cell);
                    case 12:
                        return Atan(node, cell);
                    case 13:
                        return Atan2(node, cell);
                    case 14:
                        return Atanh(node, cell);
                    case 15:
                        // This is the only call that passes four false flags. Indices 92, 133,
                        // 179, 213, 278, 297, 327 and 329 pass true, true, true, false; indices
                        // 286, 288, 328 and 330 pass false, false, true, false; index 259 uses the
                        // overload without flags. The fourth flag is false in every call shown
                        // here.
                        return EvaluateStatistic(node, cell, false, false, false, false);
                    case 16:
                    case 17:
                        // Indices 16 and 17 reach Average with the same arguments.
                        return Average(node, cell);
                    case 18:
                    case 19:
                        // EvaluateArrayFormula also serves indices 59 and 293, always with just
                        // node and cell.
                        return EvaluateArrayFormula(node, cell);
                    case 20:
                    case 21:
                        // Indices 20 and 21 share one handler.
                        return EvaluateCallWithLeadingArg(node, cell);
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31:
                        return EvaluateFunction(node, cell);
                    case 32:
                        return EvaluateFiveOperandPdq(node, cell);
                    case 33:
                        return EvaluateFiveOperandPdp(node, cell);
                    case 34:
                        return EvaluateArrayBoolean(node, cell);
                    case 35:
                        return ymk(node, cell);
                    case 36:
                        return Ceiling(node, cell);
                    case 37:
                        return Char(node, cell);
                    case 38:
                        return yiv(node, cell);
                    case 39:
                        return yiw(node, cell);
                    case 40:
                        // The integer picks a variant of EvaluateArrayArguments: indices 40 and
                        // 207 pass 2, while indices 199 and 205 pass 1.
                        return EvaluateArrayArguments(node, cell, 2);
                    case 41:
                        return Choose(node, cell);
                    case 42:
                        return EvaluateSingleArgument(node, cell);
                    case 43:
                        return EvaluateStringArgument(node, cell);
                    case 44:
                    case 45:
                        // Indices 44 and 45 share EvaluateRowsOrColumns, and indices 46 and 47
                        // below share EvaluateArrayLength; neither handler is told which of its
                        // pair matched.
                        return EvaluateRowsOrColumns(node, cell);
                    case 46:
                    case 47:
                        return EvaluateArrayLength(node, cell);
                    case 48:
                        return EvaluateFunction(node, cell);
                    case 49:
                        return EvaluateTextFunction(node, cell);
                    case 50:
                        return EvaluateConcatenation2(node, cell);
                    case 51:
                        return EvaluateFunction(node, cell);
                    case 52:
                        return EvaluateCombinedText(node, cell);
                    case 53:
                        return EvaluateLookup(node, cell);
                    case 54:
                        return Cos(node, cell);
                    case 55:
                        return EvaluateCosh(node, cell);
                    case 56:
                        return EvaluateSum(node, cell);
                    case 57:
                        return EvaluateTotal(node, cell);
                    case 58:
                        return EvaluateNumeric2(node, cell);
                    case 59:
                        return EvaluateArrayFormula(node, cell);
                    case 60:
                    case 61:
                        // Indices 60 and 61 share this handler with no distinguishing argument.
                        return EvaluateCallWithNamedArgs(node, cell);
                    case 62:
                    case 63:
                    case 64:
                    case 65:
                    case 66:
                    case 67:
                    case 68:
                    case 69:
                        return EvaluateFunction(node, cell);
                    case 70:
                        // EvaluateFunction2 takes 2 for indices 70, 161, 280, 289 and 298 to 300,
                        // and 1 for indices 206, 238, 315 and 347.
                        return EvaluateFunction2(node, cell, 2);
                    case 71:
                        return EvaluateFunction(node, cell);
                    case 72:
                        // Only index 72 passes true. Indices 73 to 83 below all pass false to the
                        // same method.
                        return EvaluateLookupFunction(node, cell, true);
                    case 73:
                    case 74:
                    case 75:
                    case 76:
                    case 77:
                    case 78:
                    case 79:
                    case 80:
                    case 81:
                    case 82:
                    case 83:
                        return EvaluateLookupFunction(node, cell, false);
                    case 84:
                        return yke(node, cell);
                    case 85:
                        return EvaluateDateDif(node, cell);
                    case 86:
                        return CollectArguments(node, cell);
                    case 87:
                        // EvaluateArrayElements receives a different integer for each of its
                        // indices: 87 passes 0, 210 passes 1, 340 passes 2, 322 passes 3, 323
                        // passes 4 and 324 passes 5.
                        return EvaluateArrayElements(node, cell, 0);
                    case 88:
                        return EvaluateRate(node, cell);
                    case 89:
                        return EvaluateSeriesWithDefault(node, cell);
                    case 90:
                    case 91:
                        return EvaluateFunction(node, cell);
                    case 92:
                        return EvaluateStatistic(node, cell, true, true, true, false);
                    case 93:
                        // Index 93 uses the EvaluateAggregate overload with no flag. Index 180
                        // passes false and index 281 passes true.
                        return EvaluateAggregate(node, cell);
                    case 94:
                        return EvaluateFunction(node, cell);
                    case 95:
                    case 96:
                        // Indices 95 and 96 share EvaluateFormatText with no distinguishing
                        // argument.
                        return EvaluateFormatText(node, cell);
                    case 97:
                    case 98:
                        return EvaluateFunction(node, cell);
                    case 99:
                        // This case has its own label but the same body as 97 and 98 above, so it
                        // behaves as part of that group.
                        return EvaluateFunction(node, cell);
                    case 100:
                        // The third argument is the node's name read again. Index 335 calls the
                        // same method but passes the result of RecordTableEnumerator.b instead, so
                        // the string argument is the only difference between the two entries.
                        return EvaluateEdate(node, cell, node.pdg());
                    case 101:
                        return EvaluateFunction(node, cell);
                    case 102:
                        return EvaluateOperandPair(node, cell);
                    case 103:
                    case 104:
                        return EvaluateFunction(node, cell);
                    case 105:
                        // ykb also serves indices 166, 167, 172, 175, 178, 214 and 321, always
                        // with just node and cell.
                        return ykb(node, cell);
                    case 106:
                        return EvaluateComparison(node, cell);
                    case 107:
                        return Exp(node, cell);
                    case 108:
                        return EvaluateThreeOperandWithFlag(node, cell);
                    case 109:
                        return EvaluateFunction(node, cell);
                    case 110:
                        return EvaluateFunction(node, cell);
                    case 111:
                        return EvaluateFunction(node, cell);
                    case 112:
                        // A constant result. The node's arguments are never evaluated, so an
                        // argument that would produce an error has no effect on what this index
                        // returns.
                        return false;
                    case 113:
                        return yix(node, cell);
                    case 114:
                        return ComparePairwise(node, cell);
                    case 115:
                        // EvaluateFind gets false for index 115 and true for index 116.
                        return EvaluateFind(node, cell, false);
                    case 116:
                        return EvaluateFind(node, cell, true);
                    case 117:
                        return yiy(node, cell);
                    case 118:
                    case 119:
                        return EvaluateFunction(node, cell);
                    case 120:
                        return EvaluateFormattedNumber(node, cell);
                    case 121:
                        return EvaluateQuotient(node, cell);
                    case 122:
                        return EvaluateRegression(node, cell);
                    case 123:
                        return EvaluateIiaFunction(node, cell);
                    case 124:
                        return EvaluateBinaryNumeric(node, cell);
                    case 125:
                        return EvaluateBooleanFunction(node, cell);
                    case 126:
                        return EvaluateThreeOperandRatio(node, cell);
                    case 127:
                        // EvaluateMedian also serves indices 128, 181 and 211. Index 128 has its
                        // own label but an identical call.
                        return EvaluateMedian(node, cell);
                    case 128:
                        return EvaluateMedian(node, cell);
                    case 129:
                        return EvaluateFunctionArguments(node, cell);
                    case 130:
                        return GeometricMean(node, cell);
                    case 131:
                        return EvaluateFunction(node, cell);
                    case 132:
                        return ComputeExpOutputs(node, cell);
                    case 133:
                        return EvaluateStatistic(node, cell, true, true, true, false);
                    case 134:
                    case 135:
                    case 136:
                        // The three-argument EvaluateFunction overload takes 1 for indices 134 to
                        // 136, 141 to 145 and 147 to 154, and 2 for indices 146 and 155.
                        return EvaluateFunction(node, cell, 1);
                    case 137:
                        // Work is passed to a static helper on another type, which receives this
                        // evaluator along with node and cell. Index 332 does the same through
                        // LookupFunctions.vdn.
                        return ValueCoercer.pcl(this, node, cell);
                    case 138:
                        return EvaluateTextValue(node, cell);
                    case 139:
                        return EvaluateFunction(node, cell);
                    case 140:
                        return EvaluateArrayIf(node, cell);
                    case 141:
                    case 142:
                    case 143:
                    case 144:
                    case 145:
                        return EvaluateFunction(node, cell, 1);
                    case 146:
                        return EvaluateFunction(node, cell, 2);
                    case 147:
                    case 148:
                    case 149:
                    case 150:
                    case 151:
                    case 152:
                    case 153:
                    case 154:
                        return EvaluateFunction(node, cell, 1);
                    case 155:
                        return EvaluateFunction(node, cell, 2);
                    case 156:
                    case 157:
                        // Indices 156 and 157 both pass the fixed integer 255 to
                        // EvaluateStringArguments, so nothing in the call separates the two names.
                        return EvaluateStringArguments(node, cell, 255);
                    case 158:
                        return yjq(node, cell);
                    case 159:
                        return EvaluateTypeCheck(node, cell);
                    case 160:
                        return EvaluateValueOf(node, cell);
                    case 161:
                        return EvaluateFunction2(node, cell, 2);
                    case 162:
                        return EvaluateFunction(node, cell);
                    case 163:
                        return yjt(node, cell);
                    case 164:
                        return yju(node, cell);
                    case 165:
                        return yjx(node, cell);
                    case 166:
                    case 167:
                        // Indices 166 and 167 share ykb, like the other ykb indices listed at case
                        // 105.
                        return ykb(node, cell);
                    case 168:
                        return yjv(node, cell);
                    case 169:
                    case 170:
                        // Indices 169 and 170 share yjw with no distinguishing argument.
                        return yjw(node, cell);
                    case 171:
                        return yjy(node, cell);
                    case 172:
                        return ykb(node, cell);
                    case 173:
                        return yjz(node, cell);
                    case 174:
                        return ykd(node, cell);
                    case 175:
                        return ykb(node, cell);
                    case 176:
                        return EvaluateFunction(node, cell);
                    case 177:
                        return ykc(node, cell);
                    case 178:
                        return ykb(node, cell);
                    case 179:
                        return EvaluateStatistic(node, cell, true, true, true, false);
                    case 180:
                        return EvaluateAggregate(node, cell, false);
                    case 181:
                        return EvaluateMedian(node, cell);
                    case 182:
                        // Left receives false for index 182 and true for index 183. Right (265,
                        // 266), Mid (201, 202), ToNumberArray (184, 185), EvaluateReplace (262,
                        // 263) and EvaluateLookupText (272, 273) follow the same pattern: false
                        // for the lower index and true for the next one.
                        return Left(node, cell, false);
                    case 183:
                        return Left(node, cell, true);
                    case 184:
                        return ToNumberArray(node, cell, false);
                    case 185:
                        return ToNumberArray(node, cell, true);
                    case 186:
                        return EvaluateMatrixWithFlags(node, cell);
                    case 187:
                        return Log(node, cell);
                    case 188:
                        return EvaluateFunction(node, cell);
                    case 189:
                        return Log10(node, cell);
                    case 190:
                        return EvaluateMatrixOperation(node, cell);
                    case 191:
                    case 192:
                        return EvaluateFunction(node, cell);
                    case 193:
                        return EvaluateIndex(node, cell);
                    case 194:
                        // FormatValue takes false here and true for index 325.
                        return FormatValue(node, cell, false);
                    case 195:
                        // This is the two-argument EvaluateReference overload. The nine-argument
                        // overload is used at the end of the method to resolve ranges returned by
                        // Context.
                        return EvaluateReference(node, cell);
                    case 196:
                        return EvaluateWithDates(node, cell);
                    case 197:
                        return EvaluateWithCoercion(node, cell);
                    case 198:
                        return EvaluateMatrixResult(node, cell);
                    case 199:
                        return EvaluateArrayArguments(node, cell, 1);
                    case 200:
                        return EvaluateFunction(node, cell);
                    case 201:
                        return Mid(node, cell, false);
                    case 202:
                        return Mid(node, cell, true);
                    case 203:
                        return EvaluateArrayOperand(node, cell);
                    case 204:
                        return EvaluateTypedOperand(node, cell);
                    case 205:
                        return EvaluateArrayArguments(node, cell, 1);
                    case 206:
                        return EvaluateFunction2(node, cell, 1);
                    case 207:
                        return EvaluateArrayArguments(node, cell, 2);
                    case 208:
                        return Mod(node, cell);
                    case 209:
                        return EvaluateUnaryFunction(node, cell);
                    case 210:
                        return EvaluateArrayElements(node, cell, 1);
                    case 211:
                        return EvaluateMedian(node, cell);
                    case 212:
                        return MRound(node, cell);
                    case 213:
                        return EvaluateStatistic(node, cell, true, true, true, false);
                    case 214:
                        return ykb(node, cell);
                    case 215:
                        // A fixed error value that ignores the node's arguments; none of them is
                        // evaluated.
                        return ErrorValue2.Value;
                    case 216:
                        return EvaluateFunction(node, cell);
                    case 217:
                        return EvaluateDateWithHolidays(node, cell);
                    case 218:
                        return EvaluateTypeCoercion(node, cell);
                    case 219:
                        // DateTime.Now is local time including the time of day, and it is read
                        // each time this case runs, so the result changes between evaluations. The
                        // value is returned as a boxed DateTime, not as a number.
                        return System.DateTime.Now;
                    case 220:
                        return EvaluateFunction(node, cell);
                    case 221:
                        return EvaluateThreeDoubleCall(node, cell);
                    case 222:
                        return EvaluateSingleDoubleAltCall(node, cell);
                    case 223:
                        return EvaluateFourArgDoubleCall(node, cell);
                    case 224:
                        return EvaluateSingleDoubleCall(node, cell);
                    case 225:
                        return EvaluateFiveDoubleAltCall(node, cell);
                    case 226:
                        return EvaluateNetPresentValue(node, cell);
                    case 227:
                    case 228:
                    case 229:
                    case 230:
                        return EvaluateFunction(node, cell);
                    case 231:
                    case 232:
                    case 233:
                    case 234:
                        return EvaluateFunction(node, cell);
                    case 235:
                        return yjb(node, cell);
                    case 236:
                        return yjc(node, cell);
                    case 237:
                        return EvaluateSumProduct(node, cell);
                    case 238:
                        return EvaluateFunction2(node, cell, 1);
                    case 239:
                        return EvaluateComparison2(node, cell);
                    case 240:
                        return EvaluateFunction(node, cell);
                    case 241:
                        // Returns the double constant 3.141592653589793. No arguments are read.
                        return System.Math.PI;
                    case 242:
                        return EvaluateDoubleCallWithFlag(node, cell);
                    case 243:
                        return EvaluateBinaryOperands(node, cell);
                    case 244:
                    case 245:
                    case 246:
                        return EvaluateFunction(node, cell);
                    case 247:
                        return EvaluateFunctionWithArguments(node, cell);
                    case 248:
                        return ComputeProduct(node, cell);
                    case 249:
                        return yiz(node, cell);
                    case 250:
                        return EvaluateGuardedFiveDoubleCall(node, cell);
                    case 251:
                        return EvaluateDepreciation(node, cell);
                    case 252:
                        return EvaluateFiveDoubleCall(node, cell);
                    case 253:
                        return EvaluateFunction(node, cell);
                    case 254:
                        return EvaluateBinaryComparison(node, cell);
                    case 255:
                        return EvaluateFunction(node, cell);
                    case 256:
                        // The lock serialises access to the shared generator, because concurrent
                        // calls on one System.Random instance can corrupt its internal state.
                        lock (SharedRandom)
                        {
                            // NextDouble returns a value greater than or equal to 0.0 and less
                            // than 1.0. Returning from inside the lock releases it on exit.
                            return SharedRandom.NextDouble();
                        }
                    case 257:
                        return EvaluateFunction(node, cell);
                    case 258:
                        return EvaluateRank(node, cell);
                    case 259:
                        return EvaluateStatistic(node, cell);
                    case 260:
                        return EvaluateFunction(node, cell);
                    case 261:
                        return BuildCrosstab(node, cell);
                    case 262:
                        return EvaluateReplace(node, cell, false);
                    case 263:
                        return EvaluateReplace(node, cell, true);
                    case 264:
                        return yja(node, cell);
                    case 265:
                        return Right(node, cell, false);
                    case 266:
                        return Right(node, cell, true);
                    case 267:
                        return EvaluateFunction(node, cell);
                    case 268:
                        // ygt takes a direction-like integer for each of three indices: 268 passes
                        // 0, 269 passes -1 and 270 passes 1.
                        return ygt(node, cell, 0);
                    case 269:
                        return ygt(node, cell, -1);
                    case 270:
                        return ygt(node, cell, 1);
                    case 271:
                        return EvaluateSumOfSquaredDifferences(node, cell);
                    case 272:
                        return EvaluateLookupText(node, cell, false);
                    case 273:
                        return EvaluateLookupText(node, cell, true);
                    case 274:
                        return EvaluateWithArguments(node, cell);
                    case 275:
                        return Sign(node, cell);
                    case 276:
                        return Sin(node, cell);
                    case 277:
                        return EvaluateSinh(node, cell);
                    case 278:
                        return EvaluateStatistic(node, cell, true, true, true, false);
                    case 279:
                        return EvaluateIf(node, cell);
                    case 280:
                        return EvaluateFunction2(node, cell, 2);
                    case 281:
                        return EvaluateAggregate(node, cell, true);
                    case 282:
                        return Sqrt(node, cell);
                    case 283:
                        return EvaluateFunction(node, cell);
                    case 284:
                        return EvaluateFunction(node, cell);
                    case 285:
                        return SampleStandardDeviation(node, cell);
                    case 286:
                        return EvaluateStatistic(node, cell, false, false, true, false);
                    case 287:
                        return PopulationStandardDeviation(node, cell);
                    case 288:
                        return EvaluateStatistic(node, cell, false, false, true, false);
                    case 289:
                        return EvaluateFunction2(node, cell, 2);
                    case 290:
                        return EvaluateSubstitute(node, cell);
                    case 291:
                        return ymw(node, cell);
                    case 292:
                        return Sum(node, cell);
                    case 293:
                        return EvaluateArrayFormula(node, cell);
                    case 294:
                    case 295:
                        // Indices 294 and 295 share EvaluateCriteriaPairs with no distinguishing
                        // argument.
                        return EvaluateCriteriaPairs(node, cell);
                    case 296:
                        return ConvertToTensor(node, cell);
                    case 297:
                        return EvaluateStatistic(node, cell, true, true, true, false);
                    case 298:
                    case 299:
                    case 300:
                        return EvaluateFunction2(node, cell, 2);
                    case 301:
                        return EvaluateRankStatistic(node, cell);
                    case 302:
                        return EvaluateFirstArgument(node, cell);
                    case 303:
                    case 304:
                    case 305:
                        return EvaluateFunction(node, cell);
                    case 306:
                        return Tan(node, cell);
                    case 307:
                        return Tanh(node, cell);
                    case 308:
                        return EvaluateThreeOperandWithInt(node, cell);
                    case 309:
                        return EvaluateOperandValue(node, cell);
                    case 310:
                        return EvaluateTime(node, cell);
                    case 311:
                        return ykf(node, cell);
                    case 312:
                        return yiu(node, cell);
                    case 313:
                        return EvaluateArrayConversion(node, cell);
                    case 314:
                        return CollectArrayValues(node, cell);
                    case 315:
                        return EvaluateFunction2(node, cell, 1);
                    case 316:
                        return BuildScaledInputs(node, cell);
                    case 317:
                        // A constant true. As with index 112, the node's arguments are not
                        // evaluated.
                        return true;
                    case 318:
                        return EvaluateRound(node, cell);
                    case 319:
                        return EvaluateIndexedFunction(node, cell);
                    case 320:
                        // DateTime.Today is the current local date with its time part at midnight,
                        // again returned as a boxed DateTime.
                        return System.DateTime.Today;
                    case 321:
                        return ykb(node, cell);
                    case 322:
                        return EvaluateArrayElements(node, cell, 3);
                    case 323:
                        return EvaluateArrayElements(node, cell, 4);
                    case 324:
                        return EvaluateArrayElements(node, cell, 5);
                    case 325:
                        return FormatValue(node, cell, true);
                    case 326:
                        return NormalizeValue(node, cell);
                    case 327:
                        return EvaluateStatistic(node, cell, true, true, true, false);
                    case 328:
                        return EvaluateStatistic(node, cell, false, false, true, false);
                    case 329:
                        return EvaluateStatistic(node, cell, true, true, true, false);
                    case 330:
                        return EvaluateStatistic(node, cell, false, false, true, false);
                    case 331:
                        return EvaluateSeriesFunction(node, cell);
                    case 332:
                        // Like case 137, this hands the evaluator itself to a static helper on
                        // another type.
                        return LookupFunctions.vdn(this, node, cell);
                    case 333:
                        return EvaluateArray(node, cell);
                    case 334:
                        return EvaluateNumberFormat(node, cell);
                    case 335:
                        // Same method as index 100, but the string argument comes from
                        // RecordTableEnumerator.b rather than from the node.
                        return EvaluateEdate(node, cell, RecordTableEnumerator.b("", 11));
                    case 336:
                    case 337:
                        // Indices 336 and 337 share EvaluateMatrixFunction, and 338 and 339 below
                        // share EvaluateArrayOperands.
                        return EvaluateMatrixFunction(node, cell);
                    case 338:
                    case 339:
                        return EvaluateArrayOperands(node, cell);
                    case 340:
                        return EvaluateArrayElements(node, cell, 2);
                    case 341:
                    case 342:
                    case 343:
                        return EvaluateFunction(node, cell);
                    case 344:
                    case 345:
                        // Indices 344 and 345 share EvaluateDateSpan.
                        return EvaluateDateSpan(node, cell);
                    case 346:
                        return EvaluateFunction(node, cell);
                    case 347:
                        // The last case; its index matches the final Add above.
                        return EvaluateFunction2(node, cell, 1);
                }
            }
        }

        // Reached when the name is null, is not in the table, or has an index with no case.
        // Without a Context the call has nowhere to go, so the result is ErrorValue2.Ref and none
        // of the argument gathering below runs.
        if (Context == null)
        {
            return ErrorValue2.Ref;
        }

        // Filled by FillReferenceValues with the argument values, then passed to Context as the
        // argument list.
        ArrayList values = new ArrayList();
        // A positional list: 0 is Context2, 1 is the result of cell.Workbook2().aead(), 2 is the
        // cell, 3 is references and 4 is buffer. An ArrayList carries no names, so the receiver
        // can tell the entries apart only by index. Inserting or reordering an Add shifts every
        // later entry.
        ArrayList state = new ArrayList();
        state.Add(Context2);
        // This dereferences cell, so this path needs a non-null cell.
        state.Add(cell.Workbook2().aead());
        state.Add(cell);
        // Starts empty; FillReferenceValues fills it and it becomes entry 3 of state.
        ArrayList references = new ArrayList();
        // A fresh buffer for each call, so nothing carries over between evaluations.
        // FillReferenceValues fills it before it becomes entry 4 of state.
        CellBuffer buffer = new CellBuffer();
        // Gathers the node's arguments into values, references and buffer in one pass. The lists
        // are appended to state afterwards, but state holds the same objects, so the order of
        // appending does not change what Context sees.
        FillReferenceValues(node, cell, values, references, buffer);
        state.Add(references);
        state.Add(buffer);
        // The name is fetched from the node again and passed with the gathered values and state.
        // Context may return any type; the checks below handle the known kinds in a fixed order,
        // and the first match decides the result.
        object result = Context.__n5feceb66ffc86f38d952786c(node.pdg(), values, state);

        // A null result is returned as null, not turned into an error value.
        if (result == null)
        {
            return result;
        }

        // Strings are tested first. ErrorConverter.vyk reports through isError whether the text is
        // an error code. If it is, its ErrorValue2 replaces the string; otherwise the string is
        // returned as it is.
        if (result is string)
        {
            // Overwritten by the out argument. When it comes back false, error is ignored.
            bool isError = false;
            ErrorValue2 error = ErrorConverter.vyk((string)result, out isError);
            if (!isError)
            {
                return result;
            }
            return error;
        }

        // A boxed int cannot be unboxed straight to double; that cast throws InvalidCastException.
        // So the value is unboxed to int and then widened, and a boxed 7 becomes 7.0. Other
        // numeric types such as long or float do not match here and are returned unchanged further
        // down.
        if (result is int)
        {
            return (double)(int)result;
        }

        // Because of array covariance, an object[][] also passes this test, so the jagged case is
        // checked first inside and returned unchanged.
        if (result is object[])
        {
            if (result is object[][])
            {
                return result;
            }
            // A flat array gets one extra level of nesting: a result of {1, 2, 3} becomes a new
            // object[] whose only element is that original array.
            return new object[] { result };
        }

        // Anything that is not a CellRange2, such as a double or a bool, passes through untouched.
        if (!(result is CellRange2))
        {
            return result;
        }

        // Only a CellRange2 reaches this point. Its bounds and its own workbook are used to read
        // the referenced cells.
        CellRange2 range = (CellRange2)result;
        CellRange7 bounds = range.Bounds();
        // With no cell, the formula flag passed on is false.
        bool isFormula = cell != null ? cell.IsFormula() : false;
        // Resolves the range through the nine-argument EvaluateReference overload, passing the
        // start row, start column, end row and end column in that order. The workbook comes from
        // the range, not from the cell, and the final argument is always true on this path.
        return EvaluateReference(node, range.Workbook(), cell, bounds.StartRow, bounds.StartColumn, bounds.EndRow, bounds.EndColumn, isFormula, true);
    }
}
