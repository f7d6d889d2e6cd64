/*
 * Evaluates a call to a named function inside a formula. The function name is read from the node
 * and looked up in a static table, built on first use, that maps each name string to an integer
 * index. A switch on that index either sends the node and cell to a dedicated evaluator or returns
 * a constant. Names that are null, or that the switch does not handle, go to an external
 * calculator held in state, which receives the rendered arguments and a list of context objects.
 * Its raw result is then normalized: error strings become error values, ints become doubles, flat
 * arrays are wrapped, and ranges are re-evaluated as operands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Returns the function's value as an object. Depending on the path, that is a boxed bool,
	/// double or DateTime, an ErrorValue2, a string, an array, or whatever a delegated evaluator
	/// returns. Each handler call receives the same node and cell unchanged, so a handler that
	/// needs the calling cell's position or workbook reads it from cell.
	/// </summary>
	private object EvaluateBuiltInFunction(FormulaNode2 node, Cell3 cell)
	{
		// One local feeds every string-producing call in this method, both the 354 table entries
		// and the one in case 341, which keeps them all in step if it is ever changed.
		int key = 13;
		// The name read here is used for the table lookup. A null name skips the table entirely
		// and goes straight to the external path after the switch.
		string name = node.GetFunctionName();
		if (name != null)
		{
			// The table is static on FunctionTable and is built only by the first call that finds
			// it null. Later calls reuse it, so the 354 insertions happen once rather than on
			// every function evaluation.
			if (FunctionTable.FunctionIndices == null)
			{
				// Capacity 354 equals the number of entries added (indices 0 through 353), so the
				// dictionary is sized once and does not resize while it is being filled.
				Dictionary<string, int> indices = new Dictionary<string, int>(354);
				// Each Add pairs one string with the next consecutive index, starting at 0. The
				// switch below dispatches on that index, so an entry's position here and its case
				// label must match. Dictionary.Add throws ArgumentException on a repeated key, so
				// all 354 strings must be distinct. Otherwise the first call throws, and the
				// shared field stays null because the assignment below is never reached.
				indices.Add(RecordTableEnumerator.b("", key), 0);
				indices.Add(RecordTableEnumerator.b("", key), 1);
				indices.Add(RecordTableEnumerator.b("", key), 2);
				indices.Add(RecordTableEnumerator.b("", key), 3);
				indices.Add(RecordTableEnumerator.b("", key), 4);
				indices.Add(RecordTableEnumerator.b("", key), 5);
				indices.Add(RecordTableEnumerator.b("", key), 6);
				indices.Add(RecordTableEnumerator.b("", key), 7);
				indices.Add(RecordTableEnumerator.b("", key), 8);
				indices.Add(RecordTableEnumerator.b("", key), 9);
				indices.Add(RecordTableEnumerator.b("", key), 10);
				indices.Add(RecordTableEnumerator.b("", key), 11);
				indices.Add(RecordTableEnumerator.b("", key), 12);
				indices.Add(RecordTableEnumerator.b("", key), 13);
				indices.Add(RecordTableEnumerator.b("", key), 14);
				indices.Add(RecordTableEnumerator.b("", key), 15);
				indices.Add(RecordTableEnumerator.b("", key), 16);
				indices.Add(RecordTableEnumerator.b("", key), 17);
				indices.Add(RecordTableEnumerator.b("", key), 18);
				indices.Add(RecordTableEnumerator.b("", key), 19);
				indices.Add(RecordTableEnumerator.b("", key), 20);
				indices.Add(RecordTableEnumerator.b("", key), 21);
				indices.Add(RecordTableEnumerator.b("", key), 22);
				indices.Add(RecordTableEnumerator.b("", key), 23);
				indices.Add(RecordTableEnumerator.b("", key), 24);
				indices.Add(RecordTableEnumerator.b("", key), 25);
				indices.Add(RecordTableEnumerator.b("", key), 26);
				indices.Add(RecordTableEnumerator.b("", key), 27);
				indices.Add(RecordTableEnumerator.b("", key), 28);
				indices.Add(RecordTableEnumerator.b("", key), 29);
				indices.Add(RecordTableEnumerator.b("", key), 30);
				indices.Add(RecordTableEnumerator.b("", key), 31);
				indices.Add(RecordTableEnumerator.b("", key), 32);
				indices.Add(RecordTableEnumerator.b("", key), 33);
				indices.Add(RecordTableEnumerator.b("", key), 34);
				indices.Add(RecordTableEnumerator.b("", key), 35);
				indices.Add(RecordTableEnumerator.b("", key), 36);
				indices.Add(RecordTableEnumerator.b("", key), 37);
				indices.Add(RecordTableEnumerator.b("", key), 38);
				indices.Add(RecordTableEnumerator.b("", key), 39);
				indices.Add(RecordTableEnumerator.b("", key), 40);
				indices.Add(RecordTableEnumerator.b("", key), 41);
				indices.Add(RecordTableEnumerator.b("", key), 42);
				indices.Add(RecordTableEnumerator.b("", key), 43);
				indices.Add(RecordTableEnumerator.b("", key), 44);
				indices.Add(RecordTableEnumerator.b("", key), 45);
				indices.Add(RecordTableEnumerator.b("", key), 46);
				indices.Add(RecordTableEnumerator.b("", key), 47);
				indices.Add(RecordTableEnumerator.b("", key), 48);
				indices.Add(RecordTableEnumerator.b("", key), 49);
				indices.Add(RecordTableEnumerator.b("", key), 50);
				indices.Add(RecordTableEnumerator.b("", key), 51);
				indices.Add(RecordTableEnumerator.b("", key), 52);
				indices.Add(RecordTableEnumerator.b("", key), 53);
				indices.Add(RecordTableEnumerator.b("", key), 54);
				indices.Add(RecordTableEnumerator.b("", key), 55);
				indices.Add(RecordTableEnumerator.b("", key), 56);
				indices.Add(RecordTableEnumerator.b("", key), 57);
				indices.Add(RecordTableEnumerator.b("", key), 58);
				indices.Add(RecordTableEnumerator.b("", key), 59);
				indices.Add(RecordTableEnumerator.b("", key), 60);
				indices.Add(RecordTableEnumerator.b("", key), 61);
				indices.Add(RecordTableEnumerator.b("", key), 62);
				indices.Add(RecordTableEnumerator.b("", key), 63);
				indices.Add(RecordTableEnumerator.b("", key), 64);
				indices.Add(RecordTableEnumerator.b("", key), 65);
				indices.Add(RecordTableEnumerator.b("", key), 66);
				indices.Add(RecordTableEnumerator.b("", key), 67);
				indices.Add(RecordTableEnumerator.b("", key), 68);
				indices.Add(RecordTableEnumerator.b("", key), 69);
				indices.Add(RecordTableEnumerator.b("", key), 70);
				indices.Add(RecordTableEnumerator.b("", key), 71);
				indices.Add(RecordTableEnumerator.b("", key), 72);
				indices.Add(RecordTableEnumerator.b("", key), 73);
				indices.Add(RecordTableEnumerator.b("", key), 74);
				indices.Add(RecordTableEnumerator.b("", key), 75);
				indices.Add(RecordTableEnumerator.b("", key), 76);
				indices.Add(RecordTableEnumerator.b("", key), 77);
				indices.Add(RecordTableEnumerator.b("", key), 78);
				indices.Add(RecordTableEnumerator.b("", key), 79);
				indices.Add(RecordTableEnumerator.b("", key), 80);
				indices.Add(RecordTableEnumerator.b("", key), 81);
				indices.Add(RecordTableEnumerator.b("", key), 82);
				indices.Add(RecordTableEnumerator.b("", key), 83);
				indices.Add(RecordTableEnumerator.b("", key), 84);
				indices.Add(RecordTableEnumerator.b("", key), 85);
				indices.Add(RecordTableEnumerator.b("", key), 86);
				indices.Add(RecordTableEnumerator.b("", key), 87);
				indices.Add(RecordTableEnumerator.b("", key), 88);
				indices.Add(RecordTableEnumerator.b("", key), 89);
				indices.Add(RecordTableEnumerator.b("", key), 90);
				indices.Add(RecordTableEnumerator.b("", key), 91);
				indices.Add(RecordTableEnumerator.b("", key), 92);
				indices.Add(RecordTableEnumerator.b("", key), 93);
				indices.Add(RecordTableEnumerator.b("", key), 94);
				indices.Add(RecordTableEnumerator.b("", key), 95);
				indices.Add(RecordTableEnumerator.b("", key), 96);
				indices.Add(RecordTableEnumerator.b("", key), 97);
				indices.Add(RecordTableEnumerator.b("", key), 98);
				indices.Add(RecordTableEnumerator.b("", key), 99);
				indices.Add(RecordTableEnumerator.b("", key), 100);
				indices.Add(RecordTableEnumerator.b("", key), 101);
				indices.Add(RecordTableEnumerator.b("", key), 102);
				indices.Add(RecordTableEnumerator.b("", key), 103);
				indices.Add(RecordTableEnumerator.b("", key), 104);
				indices.Add(RecordTableEnumerator.b("", key), 105);
				indices.Add(RecordTableEnumerator.b("", key), 106);
				indices.Add(RecordTableEnumerator.b("", key), 107);
				indices.Add(RecordTableEnumerator.b("", key), 108);
				indices.Add(RecordTableEnumerator.b("", key), 109);
				indices.Add(RecordTableEnumerator.b("", key), 110);
				indices.Add(RecordTableEnumerator.b("", key), 111);
				indices.Add(RecordTableEnumerator.b("", key), 112);
				indices.Add(RecordTableEnumerator.b("", key), 113);
				indices.Add(RecordTableEnumerator.b("", key), 114);
				indices.Add(RecordTableEnumerator.b("", key), 115);
				indices.Add(RecordTableEnumerator.b("", key), 116);
				indices.Add(RecordTableEnumerator.b("", key), 117);
				indices.Add(RecordTableEnumerator.b("", key), 118);
				indices.Add(RecordTableEnumerator.b("", key), 119);
				indices.Add(RecordTableEnumerator.b("", key), 120);
				indices.Add(RecordTableEnumerator.b("", key), 121);
				indices.Add(RecordTableEnumerator.b("", key), 122);
				indices.Add(RecordTableEnumerator.b("", key), 123);
				indices.Add(RecordTableEnumerator.b("", key), 124);
				indices.Add(RecordTableEnumerator.b("", key), 125);
				indices.Add(RecordTableEnumerator.b("", key), 126);
				indices.Add(RecordTableEnumerator.b("", key), 127);
				indices.Add(RecordTableEnumerator.b("", key), 128);
				indices.Add(RecordTableEnumerator.b("", key), 129);
				indices.Add(RecordTableEnumerator.b("", key), 130);
				indices.Add(RecordTableEnumerator.b("", key), 131);
				indices.Add(RecordTableEnumerator.b("", key), 132);
				indices.Add(RecordTableEnumerator.b("", key), 133);
				indices.Add(RecordTableEnumerator.b("", key), 134);
				indices.Add(RecordTableEnumerator.b("", key), 135);
				indices.Add(RecordTableEnumerator.b("", key), 136);
				indices.Add(RecordTableEnumerator.b("", key), 137);
				indices.Add(RecordTableEnumerator.b("", key), 138);
				indices.Add(RecordTableEnumerator.b("", key), 139);
				indices.Add(RecordTableEnumerator.b("", key), 140);
				indices.Add(RecordTableEnumerator.b("", key), 141);
				indices.Add(RecordTableEnumerator.b("", key), 142);
				indices.Add(RecordTableEnumerator.b("", key), 143);
				indices.Add(RecordTableEnumerator.b("", key), 144);
				indices.Add(RecordTableEnumerator.b("", key), 145);
				indices.Add(RecordTableEnumerator.b("", key), 146);
				indices.Add(RecordTableEnumerator.b("", key), 147);
				indices.Add(RecordTableEnumerator.b("", key), 148);
				indices.Add(RecordTableEnumerator.b("", key), 149);
				indices.Add(RecordTableEnumerator.b("", key), 150);
				indices.Add(RecordTableEnumerator.b("", key), 151);
				indices.Add(RecordTableEnumerator.b("", key), 152);
				indices.Add(RecordTableEnumerator.b("", key), 153);
				indices.Add(RecordTableEnumerator.b("", key), 154);
				indices.Add(RecordTableEnumerator.b("", key), 155);
				indices.Add(RecordTableEnumerator.b("", key), 156);
				indices.Add(RecordTableEnumerator.b("", key), 157);
				indices.Add(RecordTableEnumerator.b("", key), 158);
				indices.Add(RecordTableEnumerator.b("", key), 159);
				indices.Add(RecordTableEnumerator.b("", key), 160);
				indices.Add(RecordTableEnumerator.b("", key), 161);
				indices.Add(RecordTableEnumerator.b("", key), 162);
				indices.Add(RecordTableEnumerator.b("", key), 163);
				indices.Add(RecordTableEnumerator.b("", key), 164);
				indices.Add(RecordTableEnumerator.b("", key), 165);
				indices.Add(RecordTableEnumerator.b("", key), 166);
				indices.Add(RecordTableEnumerator.b("", key), 167);
				indices.Add(RecordTableEnumerator.b("", key), 168);
				indices.Add(RecordTableEnumerator.b("", key), 169);
				indices.Add(RecordTableEnumerator.b("", key), 170);
				indices.Add(RecordTableEnumerator.b("", key), 171);
				indices.Add(RecordTableEnumerator.b("", key), 172);
				indices.Add(RecordTableEnumerator.b("", key), 173);
				indices.Add(RecordTableEnumerator.b("", key), 174);
				indices.Add(RecordTableEnumerator.b("", key), 175);
				indices.Add(RecordTableEnumerator.b("", key), 176);
				indices.Add(RecordTableEnumerator.b("", key), 177);
				indices.Add(RecordTableEnumerator.b("", key), 178);
				indices.Add(RecordTableEnumerator.b("", key), 179);
				indices.Add(RecordTableEnumerator.b("", key), 180);
				indices.Add(RecordTableEnumerator.b("", key), 181);
				indices.Add(RecordTableEnumerator.b("", key), 182);
				indices.Add(RecordTableEnumerator.b("", key), 183);
				indices.Add(RecordTableEnumerator.b("", key), 184);
				indices.Add(RecordTableEnumerator.b("", key), 185);
				indices.Add(RecordTableEnumerator.b("", key), 186);
				indices.Add(RecordTableEnumerator.b("", key), 187);
				indices.Add(RecordTableEnumerator.b("", key), 188);
				indices.Add(RecordTableEnumerator.b("", key), 189);
				indices.Add(RecordTableEnumerator.b("", key), 190);
				indices.Add(RecordTableEnumerator.b("", key), 191);
				indices.Add(RecordTableEnumerator.b("", key), 192);
				indices.Add(RecordTableEnumerator.b("", key), 193);
				indices.Add(RecordTableEnumerator.b("", key), 194);
				indices.Add(RecordTableEnumerator.b("", key), 195);
				indices.Add(RecordTableEnumerator.b("", key), 196);
				indices.Add(RecordTableEnumerator.b("", key), 197);
				indices.Add(RecordTableEnumerator.b("", key), 198);
				indices.Add(RecordTableEnumerator.b("", key), 199);
				indices.Add(RecordTableEnumerator.b("", key), 200);
				indices.Add(RecordTableEnumerator.b("", key), 201);
				indices.Add(RecordTableEnumerator.b("", key), 202);
				indices.Add(RecordTableEnumerator.b("", key), 203);
				indices.Add(RecordTableEnumerator.b("", key), 204);
				indices.Add(RecordTableEnumerator.b("", key), 205);
				indices.Add(RecordTableEnumerator.b("", key), 206);
				indices.Add(RecordTableEnumerator.b("", key), 207);
				indices.Add(RecordTableEnumerator.b("", key), 208);
				indices.Add(RecordTableEnumerator.b("", key), 209);
				indices.Add(RecordTableEnumerator.b("", key), 210);
				indices.Add(RecordTableEnumerator.b("", key), 211);
				indices.Add(RecordTableEnumerator.b("", key), 212);
				indices.Add(RecordTableEnumerator.b("", key), 213);
				indices.Add(RecordTableEnumerator.b("", key), 214);
				indices.Add(RecordTableEnumerator.b("", key), 215);
				indices.Add(RecordTableEnumerator.b("", key), 216);
				indices.Add(RecordTableEnumerator.b("", key), 217);
				indices.Add(RecordTableEnumerator.b("", key), 218);
				indices.Add(RecordTableEnumerator.b("", key), 219);
				indices.Add(RecordTableEnumerator.b("", key), 220);
				indices.Add(RecordTableEnumerator.b("", key), 221);
				indices.Add(RecordTableEnumerator.b("", key), 222);
				indices.Add(RecordTableEnumerator.b("", key), 223);
				indices.Add(RecordTableEnumerator.b("", key), 224);
				indices.Add(RecordTableEnumerator.b("", key), 225);
				indices.Add(RecordTableEnumerator.b("", key), 226);
				indices.Add(RecordTableEnumerator.b("", key), 227);
				indices.Add(RecordTableEnumerator.b("", key), 228);
				indices.Add(RecordTableEnumerator.b("", key), 229);
				indices.Add(RecordTableEnumerator.b("", key), 230);
				indices.Add(RecordTableEnumerator.b("", key), 231);
				indices.Add(RecordTableEnumerator.b("", key), 232);
				indices.Add(RecordTableEnumerator.b("", key), 233);
				indices.Add(RecordTableEnumerator.b("", key), 234);
				indices.Add(RecordTableEnumerator.b("", key), 235);
				indices.Add(RecordTableEnumerator.b("", key), 236);
				indices.Add(RecordTableEnumerator.b("", key), 237);
				indices.Add(RecordTableEnumerator.b("", key), 238);
				indices.Add(RecordTableEnumerator.b("", key), 239);
				indices.Add(RecordTableEnumerator.b("", key), 240);
				indices.Add(RecordTableEnumerator.b("", key), 241);
				indices.Add(RecordTableEnumerator.b("", key), 242);
				indices.Add(RecordTableEnumerator.b("", key), 243);
				indices.Add(RecordTableEnumerator.b("", key), 244);
				indices.Add(RecordTableEnumerator.b("", key), 245);
				indices.Add(RecordTableEnumerator.b("", key), 246);
				indices.Add(RecordTableEnumerator.b("", key), 247);
				indices.Add(RecordTableEnumerator.b("", key), 248);
				indices.Add(RecordTableEnumerator.b("", key), 249);
				indices.Add(RecordTableEnumerator.b("", key), 250);
				indices.Add(RecordTableEnumerator.b("", key), 251);
				indices.Add(RecordTableEnumerator.b("", key), 252);
				indices.Add(RecordTableEnumerator.b("", key), 253);
				indices.Add(RecordTableEnumerator.b("", key), 254);
				indices.Add(RecordTableEnumerator.b("", key), 255);
				indices.Add(RecordTableEnumerator.b("", key), 256);
				indices.Add(RecordTableEnumerator.b("", key), 257);
				indices.Add(RecordTableEnumerator.b("", key), 258);
				indices.Add(RecordTableEnumerator.b("", key), 259);
				indices.Add(RecordTableEnumerator.b("", key), 260);
				indices.Add(RecordTableEnumerator.b("", key), 261);
				indices.Add(RecordTableEnumerator.b("", key), 262);
				indices.Add(RecordTableEnumerator.b("", key), 263);
				indices.Add(RecordTableEnumerator.b("", key), 264);
				indices.Add(RecordTableEnumerator.b("", key), 265);
				indices.Add(RecordTableEnumerator.b("", key), 266);
				indices.Add(RecordTableEnumerator.b("", key), 267);
				indices.Add(RecordTableEnumerator.b("", key), 268);
				indices.Add(RecordTableEnumerator.b("", key), 269);
				indices.Add(RecordTableEnumerator.b("", key), 270);
				indices.Add(RecordTableEnumerator.b("", key), 271);
				indices.Add(RecordTableEnumerator.b("", key), 272);
				indices.Add(RecordTableEnumerator.b("", key), 273);
				indices.Add(RecordTableEnumerator.b("", key), 274);
				indices.Add(RecordTableEnumerator.b("", key), 275);
				indices.Add(RecordTableEnumerator.b("", key), 276);
				indices.Add(RecordTableEnumerator.b("", key), 277);
				indices.Add(RecordTableEnumerator.b("", key), 278);
				indices.Add(RecordTableEnumerator.b("", key), 279);
				indices.Add(RecordTableEnumerator.b("", key), 280);
				indices.Add(RecordTableEnumerator.b("", key), 281);
				indices.Add(RecordTableEnumerator.b("", key), 282);
				indices.Add(RecordTableEnumerator.b("", key), 283);
				indices.Add(RecordTableEnumerator.b("", key), 284);
				indices.Add(RecordTableEnumerator.b("", key), 285);
				indices.Add(RecordTableEnumerator.b("", key), 286);
				indices.Add(RecordTableEnumerator.b("", key), 287);
				indices.Add(RecordTableEnumerator.b("", key), 288);
				indices.Add(RecordTableEnumerator.b("", key), 289);
				indices.Add(RecordTableEnumerator.b("", key), 290);
				indices.Add(RecordTableEnumerator.b("", key), 291);
				indices.Add(RecordTableEnumerator.b("", key), 292);
				indices.Add(RecordTableEnumerator.b("", key), 293);
				indices.Add(RecordTableEnumerator.b("", key), 294);
				indices.Add(RecordTableEnumerator.b("", key), 295);
				indices.Add(RecordTableEnumerator.b("", key), 296);
				indices.Add(RecordTableEnumerator.b("", key), 297);
				indices.Add(RecordTableEnumerator.b("", key), 298);
				indices.Add(RecordTableEnumerator.b("", key), 299);
				indices.Add(RecordTableEnumerator.b("", key), 300);
				indices.Add(RecordTableEnumerator.b("", key), 301);
				indices.Add(RecordTableEnumerator.b("", key), 302);
				indices.Add(RecordTableEnumerator.b("", key), 303);
				indices.Add(RecordTableEnumerator.b("", key), 304);
				indices.Add(RecordTableEnumerator.b("", key), 305);
				indices.Add(RecordTableEnumerator.b("", key), 306);
				indices.Add(RecordTableEnumerator.b("", key), 307);
				indices.Add(RecordTableEnumerator.b("", key), 308);
				indices.Add(RecordTableEnumerator.b("", key), 309);
				indices.Add(RecordTableEnumerator.b("", key), 310);
				indices.Add(RecordTableEnumerator.b("", key), 311);
				indices.Add(RecordTableEnumerator.b("", key), 312);
				indices.Add(RecordTableEnumerator.b("", key), 313);
				indices.Add(RecordTableEnumerator.b("", key), 314);
				indices.Add(RecordTableEnumerator.b("", key), 315);
				indices.Add(RecordTableEnumerator.b("", key), 316);
				indices.Add(RecordTableEnumerator.b("", key), 317);
				indices.Add(RecordTableEnumerator.b("", key), 318);
				indices.Add(RecordTableEnumerator.b("", key), 319);
				indices.Add(RecordTableEnumerator.b("", key), 320);
				indices.Add(RecordTableEnumerator.b("", key), 321);
				indices.Add(RecordTableEnumerator.b("", key), 322);
				indices.Add(RecordTableEnumerator.b("", key), 323);
				indices.Add(RecordTableEnumerator.b("", key), 324);
				indices.Add(RecordTableEnumerator.b("", key), 325);
				indices.Add(RecordTableEnumerator.b("", key), 326);
				indices.Add(RecordTableEnumerator.b("", key), 327);
				indices.Add(RecordTableEnumerator.b("", key), 328);
				indices.Add(RecordTableEnumerator.b("", key), 329);
				indices.Add(RecordTableEnumerator.b("", key), 330);
				indices.Add(RecordTableEnumerator.b("", key), 331);
				indices.Add(RecordTableEnumerator.b("", key), 332);
				indices.Add(RecordTableEnumerator.b("", key), 333);
				indices.Add(RecordTableEnumerator.b("", key), 334);
				indices.Add(RecordTableEnumerator.b("", key), 335);
				indices.Add(RecordTableEnumerator.b("", key), 336);
				indices.Add(RecordTableEnumerator.b("", key), 337);
				indices.Add(RecordTableEnumerator.b("", key), 338);
				indices.Add(RecordTableEnumerator.b("", key), 339);
				indices.Add(RecordTableEnumerator.b("", key), 340);
				indices.Add(RecordTableEnumerator.b("", key), 341);
				indices.Add(RecordTableEnumerator.b("", key), 342);
				indices.Add(RecordTableEnumerator.b("", key), 343);
				indices.Add(RecordTableEnumerator.b("", key), 344);
				indices.Add(RecordTableEnumerator.b("", key), 345);
				indices.Add(RecordTableEnumerator.b("", key), 346);
				indices.Add(RecordTableEnumerator.b("", key), 347);
				indices.Add(RecordTableEnumerator.b("", key), 348);
				indices.Add(RecordTableEnumerator.b("", key), 349);
				indices.Add(RecordTableEnumerator.b("", key), 350);
				indices.Add(RecordTableEnumerator.b("", key), 351);
				indices.Add(RecordTableEnumerator.b("", key), 352);
				// 353 is the last index. A new entry needs the next index, a matching case in the
				// switch and a larger initial capacity above.
				indices.Add(RecordTableEnumerator.b("", key), 353);
				// The shared field is assigned only after the local dictionary is complete, so a
				// build that threw partway leaves the field null and the next call starts over.
				FunctionTable.FunctionIndices = indices;
			}

			int index;
			// TryGetValue uses the dictionary's default string comparer, which is ordinal and
			// case-sensitive, so name must match a table string exactly. A miss skips the switch
			// and falls through to the external path.
			if (FunctionTable.FunctionIndices.TryGetValue(name, out index))
			{
				// Several indices share one handler, and some handlers take an extra flag or
				// number that selects a variant. Each case returns, so control leaves the method
				// as soon as a label matches.
				switch (index)
				{
					case 0:
						return ComputeAbs(node, cell);
					case 1:
					// Indices 1 and 2 reach the same handler with identical arguments, so any
					// difference between those two names has to be worked out from node inside
					// EvaluateNumericArguments.
					case 2:
						return EvaluateNumericArguments(node, cell);
					case 3:
						return EvaluateTextFunction(node, cell);
					case 4:
						return SearchRange(node, cell);
					case 5:
						return ArcCosine(node, cell);
					case 6:
						return ComputeAcosh(node, cell);
					case 7:
					case 8:
						// Evaluate2 is the shared target for many indices spread through the
						// switch (7, 8, 22 to 31, 48, 51, 62 to 69 and others). It receives only
						// node and cell, so it must tell those functions apart from node itself.
						return Evaluate2(node, cell);
					case 9:
						return EvaluateCount(node, cell);
					case 10:
						return ArcSine(node, cell);
					case 11:
						return ComputeAsinh(node, cell);
					case 12:
						return ComputeAtan(node, cell);
					case 13:
						return ComputeAtan2(node, cell);
					case 14:
						return ComputeAtanh(node, cell);
					case 15:
						// EvaluateFunction is reached from several indices with different flag
						// sets. Here all four flags are false; indices 92, 133, 179, 213, 280,
						// 303, 333 and 335 pass true, true, true, false; and indices 290, 294, 334
						// and 336 pass false, false, true, false.
						return EvaluateFunction(node, cell, false, false, false, false);
					case 16:
					case 17:
						// Indices 16 and 17 share Average, and 18 and 19 share
						// EvaluateNumericList, which index 299 also uses.
						return Average(node, cell);
					case 18:
					case 19:
						return EvaluateNumericList(node, cell);
					case 20:
					case 21:
						// Indices 20 and 21 share ParseNamedPairs; the similar pairs 60 and 61 use
						// ParseKeyValueList, and 300 and 301 use ParseKeyValueArguments.
						return ParseNamedPairs(node, cell);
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
						return Evaluate2(node, cell);
					case 32:
						return EvaluateFiveValueRangeFunction(node, cell);
					case 33:
						return EvaluateFiveValueLookupFunction(node, cell);
					case 34:
						return EvaluateArrayFourValueFunction(node, cell);
					case 35:
						return EvaluateTextCode(node, cell);
					case 36:
						return EvaluateCeilingQuotient(node, cell);
					case 37:
						return EvaluateChar(node, cell);
					case 38:
						return EvaluateTwoArgsWithDoubleResult(node, cell);
					case 39:
						return EvaluateTwoArgsWithDoubleResultAlt(node, cell);
					case 40:
						// EvaluateArrayArguments2 is called with 2 for indices 40 and 207 and with
						// 1 for indices 199 and 205; that number is the only thing distinguishing
						// those entries.
						return EvaluateArrayArguments2(node, cell, 2);
					case 41:
						return EvaluateArgumentAt(node, cell);
					case 42:
						return EvaluateAndConvert(node, cell);
					case 43:
						return EvaluateAsNumber(node, cell);
					case 44:
					case 45:
						return EvaluateOffset(node, cell);
					case 46:
					case 47:
						return EvaluateSingleArgument2(node, cell);
					case 48:
						return Evaluate2(node, cell);
					case 49:
						return EvaluateTextFunction2(node, cell);
					case 50:
						return ConcatenateText(node, cell);
					case 51:
						return Evaluate2(node, cell);
					case 52:
						return EvaluateTextWithNumber(node, cell);
					case 53:
						return EvaluateLookup(node, cell);
					case 54:
						return Cosine(node, cell);
					case 55:
						return HyperbolicCosine(node, cell);
					case 56:
						return EvaluateAggregate2(node, cell);
					case 57:
						return SumOperands(node, cell);
					case 58:
						return EvaluateLogical(node, cell);
					case 59:
						return EvaluateBinaryArguments(node, cell);
					case 60:
					case 61:
						return ParseKeyValueList(node, cell);
					case 62:
					case 63:
					case 64:
					case 65:
					case 66:
					case 67:
					case 68:
					case 69:
						return Evaluate2(node, cell);
					case 70:
						// EvaluateArrayArguments takes 2 for indices 70, 295 and 304 to 306, and 1
						// for 206, 240, 321 and 353. Indices 344 and 345 use the overload without
						// a count.
						return EvaluateArrayArguments(node, cell, 2);
					case 71:
						return Evaluate2(node, cell);
					case 72:
						// EvaluateArrayFunction gets true only for index 72 and false for indices
						// 73 through 83. Indices 342 and 343 use the overload without a flag.
						return EvaluateArrayFunction(node, cell, true);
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
						return EvaluateArrayFunction(node, cell, false);
					case 84:
						return EvaluateDateValue(node, cell);
					case 85:
						return EvaluateDateDif(node, cell);
					case 86:
						return BuildArgumentArray(node, cell);
					case 87:
						// ExpandArrayArguments is given 0 for index 87, 1 for 210, 2 for 346, 3
						// for 328, 4 for 329 and 5 for 330, so each of those entries differs only
						// by that number.
						return ExpandArrayArguments(node, cell, 0);
					case 88:
						return EvaluateRound2(node, cell);
					case 89:
						return EvaluateDistribution(node, cell);
					case 90:
					case 91:
						return Evaluate2(node, cell);
					case 92:
						return EvaluateFunction(node, cell, true, true, true, false);
					case 93:
						return EvaluateStatisticArguments(node, cell);
					case 94:
						return Evaluate2(node, cell);
					case 95:
					case 96:
						return EvaluateText2(node, cell);
					case 97:
					case 98:
					case 99:
						return Evaluate2(node, cell);
					case 100:
						// Index 100 passes the node's own name to EvaluateEdate, while index 341
						// passes a separately produced string. The handler can therefore behave
						// differently for the two entries even though the rest of the call is
						// identical.
						return EvaluateEdate(node, cell, node.GetFunctionName());
					case 101:
						return Evaluate2(node, cell);
					case 102:
						return EvaluateDateArguments(node, cell);
					case 103:
					case 104:
						return Evaluate2(node, cell);
					case 105:
						return EvaluateTypeConversion(node, cell);
					case 106:
						return EvaluateOperandPair(node, cell);
					case 107:
						return ComputeExp(node, cell);
					case 108:
						return EvaluateArrayThreeValueFunction(node, cell);
					case 109:
					case 110:
					case 111:
						return Evaluate2(node, cell);
					case 112:
						// Index 112 returns boxed false directly, so none of its arguments are
						// evaluated.
						return (object)false;
					case 113:
						return EvaluateThreeArgsWithDoubleResult(node, cell);
					case 114:
						return EvaluateCovariance(node, cell);
					case 115:
						// Indices 115 and 116 share EvaluateFind and differ only by this flag. The
						// same false/true pattern is used for EvaluateLeft (182, 183), EvaluateMid
						// (201, 202), EvaluateReplace (264, 265) and EvaluateRight (267, 268).
						return EvaluateFind(node, cell, false);
					case 116:
						return EvaluateFind(node, cell, true);
					case 117:
						return EvaluateThreeArgsWithDoubleResultAlt(node, cell);
					case 118:
					case 119:
						return Evaluate2(node, cell);
					case 120:
						return EvaluateRoundNumber(node, cell);
					case 121:
						return EvaluateMultipleRounding(node, cell);
					case 122:
						return EvaluateScaledProduct(node, cell);
					case 123:
						return EvaluateFiveValueFunction(node, cell);
					case 124:
						return EvaluateWithArray(node, cell);
					case 125:
						return EvaluateFourValueFunction(node, cell);
					case 126:
						return EvaluateThreeValueFunction(node, cell);
					case 127:
						return Evaluate2(node, cell);
					case 128:
						// EvaluateMedian is also the target for indices 181 and 211.
						return EvaluateMedian(node, cell);
					case 129:
						return EvaluateFunctionCall(node, cell);
					case 130:
						return EvaluateGeometricMean(node, cell);
					case 131:
						return Evaluate2(node, cell);
					case 132:
						return EvaluateLogTable(node, cell);
					case 133:
						return EvaluateFunction(node, cell, true, true, true, false);
					case 134:
					case 135:
					case 136:
						// EvaluateNamedFunction receives 1 for indices 134 to 136, 141 to 145 and
						// 147 to 154, and 2 for indices 146 and 155.
						return EvaluateNamedFunction(node, cell, 1);
					case 137:
						// Index 137 hands evaluation to ExpressionRunner.Run and passes this, so
						// the runner has the evaluator instance along with the node and cell.
						return ExpressionRunner.Run(this, node, cell);
					case 138:
						return EvaluateText(node, cell);
					case 139:
						return Evaluate2(node, cell);
					case 140:
						return EvaluateIfArray(node, cell);
					case 141:
					case 142:
					case 143:
					case 144:
					case 145:
						return EvaluateNamedFunction(node, cell, 1);
					case 146:
						return EvaluateNamedFunction(node, cell, 2);
					case 147:
					case 148:
					case 149:
					case 150:
					case 151:
					case 152:
					case 153:
					case 154:
						return EvaluateNamedFunction(node, cell, 1);
					case 155:
						return EvaluateNamedFunction(node, cell, 2);
					case 156:
					case 157:
						// Indices 156 and 157 both pass 255, so nothing in the call separates them
						// apart from node.
						return EvaluateStringArguments(node, cell, 255);
					case 158:
						return EvaluateInformation(node, cell);
					case 159:
						return EvaluateTypedArgument(node, cell);
					case 160:
						return EvaluateUnary2(node, cell);
					case 161:
						return EvaluateArrayOperands(node, cell, 2);
					case 162:
						return Evaluate2(node, cell);
					case 163:
						return EvaluateDoubleArguments(node, cell);
					// EvaluateTypeConversion is shared by indices 105, 166, 171, 172, 175, 178,
					// 214 and 327.
					case 164:
						return EvaluateArrayStatistic(node, cell);
					case 165:
						return EvaluateIsNonScalar(node, cell);
					case 166:
						return EvaluateTypeConversion(node, cell);
					case 167:
						return EvaluateArrayMask(node, cell);
					case 168:
					case 169:
						// Indices 168 and 169 share EvaluateFirstNonError with identical
						// arguments.
						return EvaluateFirstNonError(node, cell);
					case 170:
						return EvaluateIsNotAvailable(node, cell);
					case 171:
					case 172:
						return EvaluateTypeConversion(node, cell);
					case 173:
						return EvaluateIsNumeric(node, cell);
					case 174:
						return EvaluateIsBlank(node, cell);
					case 175:
						return EvaluateTypeConversion(node, cell);
					case 176:
						return Evaluate2(node, cell);
					case 177:
						return EvaluateTypeCheck(node, cell);
					case 178:
						return EvaluateTypeConversion(node, cell);
					case 179:
						return EvaluateFunction(node, cell, true, true, true, false);
					case 180:
						// EvaluateNode gets false for index 180 and true for index 283.
						return EvaluateNode(node, cell, false);
					case 181:
						return EvaluateMedian(node, cell);
					case 182:
						return EvaluateLeft(node, cell, false);
					case 183:
						return EvaluateLeft(node, cell, true);
					case 184:
						return EvaluateArrayValues(node, cell, false);
					case 185:
						return EvaluateArrayValues(node, cell, true);
					case 186:
						return EvaluateMatrixArgs(node, cell);
					case 187:
						return ComputeLog(node, cell);
					case 188:
						return Evaluate2(node, cell);
					case 189:
						return ComputeLog10(node, cell);
					case 190:
						return EvaluateLogExpArray(node, cell);
					case 191:
					case 192:
						return Evaluate2(node, cell);
					case 193:
						return EvaluateArrayFunction2(node, cell);
					case 194:
						return EvaluateText(node, cell, false);
					case 195:
						return EvaluateDelegated(node, cell);
					case 196:
						return EvaluateMax(node, cell);
					case 197:
						return EvaluateConverted(node, cell);
					case 198:
						return EvaluateMatrixResult(node, cell);
					case 199:
						return EvaluateArrayArguments2(node, cell, 1);
					case 200:
						return Evaluate2(node, cell);
					case 201:
						return EvaluateMid(node, cell, false);
					case 202:
						return EvaluateMid(node, cell, true);
					case 203:
						return EvaluateMin(node, cell);
					case 204:
						return EvaluateConvertedMin(node, cell);
					case 205:
						return EvaluateArrayArguments2(node, cell, 1);
					case 206:
						return EvaluateArrayArguments(node, cell, 1);
					case 207:
						return EvaluateArrayArguments2(node, cell, 2);
					case 208:
						return EvaluateMod(node, cell);
					case 209:
						return EvaluateArgument(node, cell);
					case 210:
						return ExpandArrayArguments(node, cell, 1);
					case 211:
						return EvaluateMedian(node, cell);
					case 212:
						return EvaluateMultipleRound(node, cell);
					case 213:
						return EvaluateFunction(node, cell, true, true, true, false);
					case 214:
						return EvaluateTypeConversion(node, cell);
					case 215:
						// Index 215 returns the NA error value without evaluating any arguments.
						return (object)ErrorValue2.NA;
					case 216:
						return Evaluate2(node, cell);
					case 217:
						return EvaluateDateRange(node, cell);
					case 218:
						return EvaluateSingleArgument(node, cell);
					case 219:
						// DateTime.Now is read on each evaluation, so the value includes the time
						// of day and changes between recalculations. Index 326 returns
						// DateTime.Today instead, which is the same date at 00:00:00.
						return (object)DateTime.Now;
					case 220:
						return Evaluate2(node, cell);
					case 221:
						return EvaluateWithBounds(node, cell);
					case 222:
						return EvaluateUnaryFunction(node, cell);
					case 223:
						return EvaluateRateFunction(node, cell);
					case 224:
						return EvaluateSingleArgFunction(node, cell);
					case 225:
						return EvaluateFiveValuesSimple(node, cell);
					case 226:
						return EvaluateDiscountedSum(node, cell);
					case 227:
					case 228:
						return ParsePercentValue(node, cell);
					case 229:
					case 230:
					case 231:
					case 232:
					case 233:
					case 234:
					case 235:
					case 236:
						return Evaluate2(node, cell);
					case 237:
						return EvaluateLogicalAnd(node, cell);
					case 238:
						return EvaluateLogicalOr(node, cell);
					case 239:
						return EvaluateArrayEquality(node, cell);
					case 240:
						return EvaluateArrayArguments(node, cell, 1);
					case 241:
						return EvaluateComparison(node, cell);
					case 242:
						return Evaluate2(node, cell);
					case 243:
						// The constant equals the double value of Math.PI and is returned boxed,
						// with no argument evaluated.
						return (object)3.141592653589793;
					case 244:
						return EvaluateFinancialPeriods(node, cell);
					case 245:
						return EvaluateBinaryOperands(node, cell);
					case 246:
					case 247:
					case 248:
						return Evaluate2(node, cell);
					case 249:
						return EvaluateDistributionArgs(node, cell);
					case 250:
						return EvaluateProduct(node, cell);
					case 251:
						return ConvertToProperCase(node, cell);
					case 252:
						return EvaluateFiveValuesChecked(node, cell);
					case 253:
						return EvaluateFinance(node, cell);
					case 254:
						return EvaluateFiveValues(node, cell);
					case 255:
						return Evaluate2(node, cell);
					case 256:
						return EvaluateBinaryOperator(node, cell);
					case 257:
						return Evaluate2(node, cell);
					case 258:
						// random is an instance field, so all evaluations through this evaluator
						// draw from one sequence. NextDouble gives a new value in the range from
						// 0.0 up to but not including 1.0 each time.
						return (object)random.NextDouble();
					case 259:
						return Evaluate2(node, cell);
					case 260:
						return EvaluateRank(node, cell);
					case 261:
						return EvaluateStatistic(node, cell);
					case 262:
						return Evaluate2(node, cell);
					case 263:
						return BuildLabeledMatrix(node, cell);
					case 264:
						return EvaluateReplace(node, cell, false);
					case 265:
						return EvaluateReplace(node, cell, true);
					case 266:
						return RepeatText(node, cell);
					case 267:
						return EvaluateRight(node, cell, false);
					case 268:
						return EvaluateRight(node, cell, true);
					case 269:
						return Evaluate2(node, cell);
					case 270:
						// EvaluateArrayOrScalar is given 0 for index 270, -1 for 271 and 1 for
						// 272.
						return EvaluateArrayOrScalar(node, cell, 0);
					case 271:
						return EvaluateArrayOrScalar(node, cell, -1);
					case 272:
						return EvaluateArrayOrScalar(node, cell, 1);
					case 273:
						return EvaluateArrayPair(node, cell);
					case 274:
						// EvaluateLookup has three entries: index 53 uses the overload without a
						// flag, 274 passes false and 275 passes true.
						return EvaluateLookup(node, cell, false);
					case 275:
						return EvaluateLookup(node, cell, true);
					case 276:
						return EvaluateTrendFunction(node, cell);
					case 277:
						return ComputeSign(node, cell);
					case 278:
						return Sine(node, cell);
					case 279:
						return HyperbolicSine(node, cell);
					case 280:
						return EvaluateFunction(node, cell, true, true, true, false);
					case 281:
						return EvaluateLinearRatio(node, cell);
					case 282:
						return EvaluateArrayOperands(node, cell, 2);
					case 283:
						return EvaluateNode(node, cell, true);
					case 284:
						return ComputeSqrt(node, cell);
					case 285:
					case 286:
						return Evaluate2(node, cell);
					case 287:
					case 288:
					case 289:
						// Indices 287 to 289 share SampleStandardDeviation and 291 to 293 share
						// PopulationStandardDeviation, each with identical arguments within its
						// group.
						return SampleStandardDeviation(node, cell);
					case 290:
						return EvaluateFunction(node, cell, false, false, true, false);
					case 291:
					case 292:
					case 293:
						return PopulationStandardDeviation(node, cell);
					case 294:
						return EvaluateFunction(node, cell, false, false, true, false);
					case 295:
						return EvaluateArrayArguments(node, cell, 2);
					case 296:
						return EvaluateSubstitute(node, cell);
					case 297:
						return EvaluateTrigonometric(node, cell);
					case 298:
						return SumValues(node, cell);
					case 299:
						return EvaluateNumericList(node, cell);
					case 300:
					case 301:
						return ParseKeyValueArguments(node, cell);
					case 302:
						return EvaluateMean(node, cell);
					case 303:
						return EvaluateFunction(node, cell, true, true, true, false);
					case 304:
					case 305:
					case 306:
						return EvaluateArrayArguments(node, cell, 2);
					case 307:
						return EvaluateDistributionStatistic(node, cell);
					case 308:
						return EvaluateFirstArgument(node, cell);
					case 309:
					case 310:
					case 311:
						return Evaluate2(node, cell);
					case 312:
						return ComputeTan(node, cell);
					case 313:
						return ComputeTanh(node, cell);
					case 314:
						return EvaluateThreeValueCountFunction(node, cell);
					case 315:
						return EvaluateScalar(node, cell);
					case 316:
						return EvaluateTime(node, cell);
					case 317:
						return ConvertScalarValue(node, cell);
					case 318:
						return EvaluateTwoValueFunction(node, cell);
					case 319:
						return EvaluateArrayResult(node, cell);
					case 320:
						return ResolveTextArray(node, cell);
					case 321:
						return EvaluateArrayArguments(node, cell, 1);
					case 322:
						return EvaluateTable(node, cell);
					case 323:
						// Index 323 returns boxed true without evaluating arguments, the
						// counterpart of index 112.
						return (object)true;
					case 324:
						return EvaluateRound(node, cell);
					case 325:
						return EvaluateIndexedArgs(node, cell);
					case 326:
						return (object)DateTime.Today;
					case 327:
						return EvaluateTypeConversion(node, cell);
					case 328:
						return ExpandArrayArguments(node, cell, 3);
					case 329:
						return ExpandArrayArguments(node, cell, 4);
					case 330:
						return ExpandArrayArguments(node, cell, 5);
					case 331:
						return EvaluateText(node, cell, true);
					case 332:
						return ResolveNumericArg(node, cell);
					case 333:
						return EvaluateFunction(node, cell, true, true, true, false);
					case 334:
						return EvaluateFunction(node, cell, false, false, true, false);
					case 335:
						return EvaluateFunction(node, cell, true, true, true, false);
					case 336:
						return EvaluateFunction(node, cell, false, false, true, false);
					case 337:
						return EvaluateFinancial(node, cell);
					case 338:
						return FormulaHelper.Evaluate(this, node, cell);
					case 339:
						return EvaluateWeekday(node, cell);
					case 340:
						return EvaluateDateDifference(node, cell);
					case 341:
						// The string passed here is produced with the same key as the table
						// strings, rather than taken from the node as for index 100.
						return EvaluateEdate(node, cell, RecordTableEnumerator.b("", key));
					case 342:
					case 343:
						return EvaluateArrayFunction(node, cell);
					case 344:
					case 345:
						return EvaluateArrayArguments(node, cell);
					case 346:
						return ExpandArrayArguments(node, cell, 2);
					case 347:
					case 348:
					case 349:
						return Evaluate2(node, cell);
					case 350:
					case 351:
						// Indices 350 and 351 share EvaluateYearFraction with identical arguments.
						return EvaluateYearFraction(node, cell);
					case 352:
						return Evaluate2(node, cell);
					case 353:
						return EvaluateArrayArguments(node, cell, 1);
				}
			}
		}

		// Reached when name is null, is not in the table, or no case above returned. Without an
		// external calculator in state there is nothing else to try, so an unrecognized function
		// yields the Name error value.
		if (state == null)
		{
			return (object)ErrorValue2.Name;
		}

		// arguments is filled by RenderArguments. parameters is a positional list, and
		// state.Calculate sees its entries in this order: Context, the workbook's parent, the
		// cell, customParameters, messages. Reordering these Adds changes what each slot holds.
		ArrayList arguments = new ArrayList();
		ArrayList parameters = new ArrayList();
		parameters.Add((object)Context);
		// Workbook2 is called on cell here, so this path needs a non-null cell even though the
		// range branch further down checks cell for null.
		parameters.Add((object)cell.Workbook2().GetParent());
		parameters.Add((object)cell);
		ArrayList customParameters = new ArrayList();
		// messages goes to RenderArguments first and only then becomes the fifth parameter, so
		// Calculate sees whatever RenderArguments left in it.
		CellBuffer messages = new CellBuffer(false);
		RenderArguments(node, cell, arguments, customParameters, messages);
		// customParameters and messages are added after RenderArguments has run, which puts them
		// at zero-based positions 3 and 4, after the three context entries.
		parameters.Add((object)customParameters);
		parameters.Add((object)messages);
		// The external calculator gets the name again from node, along with the filled argument
		// list and the context list. Its return value is then normalized by the type checks below,
		// which are tried in order.
		object result = state.Calculate(node.GetFunctionName(), arguments, parameters);

		// A null result is returned unchanged rather than turned into an error value.
		if (result == null)
		{
			return result;
		}
		// A string result is tested with ErrorConverter.Parse. If the text reads as an error, the
		// ErrorValue2 is returned; otherwise the original string is kept, so plain text results
		// pass through untouched.
		if (result is string)
		{
			bool isError = false;
			ErrorValue2 error = ErrorConverter.Parse((string)result, out isError);
			if (!isError)
			{
				return result;
			}
			return (object)error;
		}
		// Integers are widened to double, so a result of 5 comes back as 5.0, the same
		// boxed-double form returned for indices 243 and 258.
		if (result is int)
		{
			return (object)(double)(int)result;
		}
		// The jagged test must come first within this branch. Through array covariance an
		// object[][] is also an object[], so without that test a two-dimensional result would be
		// wrapped again.
		if (result is object[])
		{
			if (result is object[][])
			{
				return result;
			}
			// A flat array such as {1, 2, 3} becomes the single element of a new one-element
			// array, giving an outer array of length 1 whose item 0 is the original array.
			object[] row = new object[1];
			row[0] = result;
			return row;
		}
		// Any other non-range result, such as a bool, double, DateTime or error value, is returned
		// as is.
		if (!(result is CellRange2))
		{
			return result;
		}

		// A range result is not returned as a reference. Its corner coordinates are read from
		// Bounds and passed to EvaluateOperand with the range's own workbook, so cells are read
		// from that workbook rather than from the calling cell's.
		CellRange2 range = (CellRange2)result;
		CellRange7 bounds = range.Bounds();
		// isFormula stays false when cell is null and otherwise reflects whether the calling cell
		// holds a formula. It is forwarded to EvaluateOperand together with a final true flag.
		bool isFormula = false;
		if (cell != null)
		{
			isFormula = cell.IsFormula();
		}
		return EvaluateOperand(node, range.Workbook(), cell, bounds.StartRow, bounds.StartColumn, bounds.EndRow, bounds.EndColumn, isFormula, true);
	}
}
