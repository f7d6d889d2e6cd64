using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3 {
    private object Evaluate(DocumentNode node, Cell cell) {
        int x = 1;
        string r;
        int index;
        if ((r = node.Name()) != null) {
            if (LookupTables.LookupTable079 == null) {
                Dictionary<string, int> fn = new Dictionary<string, int>(348);
                fn.Add(RecordTableEnumerator.GetString("", x), 0);
                fn.Add(RecordTableEnumerator.GetString("", x), 1);
                fn.Add(RecordTableEnumerator.GetString("", x), 2);
                fn.Add(RecordTableEnumerator.GetString("", x), 3);
                fn.Add(RecordTableEnumerator.GetString("", x), 4);
                fn.Add(RecordTableEnumerator.GetString("", x), 5);
                fn.Add(RecordTableEnumerator.GetString("", x), 6);
                fn.Add(RecordTableEnumerator.GetString("", x), 7);
                fn.Add(RecordTableEnumerator.GetString("", x), 8);
                fn.Add(RecordTableEnumerator.GetString("", x), 9);
                fn.Add(RecordTableEnumerator.GetString("", x), 10);
                fn.Add(RecordTableEnumerator.GetString("", x), 11);
                fn.Add(RecordTableEnumerator.GetString("", x), 12);
                fn.Add(RecordTableEnumerator.GetString("", x), 13);
                fn.Add(RecordTableEnumerator.GetString("", x), 14);
                fn.Add(RecordTableEnumerator.GetString("", x), 15);
                fn.Add(RecordTableEnumerator.GetString("", x), 16);
                fn.Add(RecordTableEnumerator.GetString("", x), 17);
                fn.Add(RecordTableEnumerator.GetString("", x), 18);
                fn.Add(RecordTableEnumerator.GetString("", x), 19);
                fn.Add(RecordTableEnumerator.GetString("", x), 20);
                fn.Add(RecordTableEnumerator.GetString("", x), 21);
                fn.Add(RecordTableEnumerator.GetString("", x), 22);
                fn.Add(RecordTableEnumerator.GetString("", x), 23);
                fn.Add(RecordTableEnumerator.GetString("", x), 24);
                fn.Add(RecordTableEnumerator.GetString("", x), 25);
                fn.Add(RecordTableEnumerator.GetString("", x), 26);
                fn.Add(RecordTableEnumerator.GetString("", x), 27);
                fn.Add(RecordTableEnumerator.GetString("", x), 28);
                fn.Add(RecordTableEnumerator.GetString("", x), 29);
                fn.Add(RecordTableEnumerator.GetString("", x), 30);
                fn.Add(RecordTableEnumerator.GetString("", x), 31);
                fn.Add(RecordTableEnumerator.GetString("", x), 32);
                fn.Add(RecordTableEnumerator.GetString("", x), 33);
                fn.Add(RecordTableEnumerator.GetString("", x), 34);
                fn.Add(RecordTableEnumerator.GetString("", x), 35);
                fn.Add(RecordTableEnumerator.GetString("", x), 36);
                fn.Add(RecordTableEnumerator.GetString("", x), 37);
                fn.Add(RecordTableEnumerator.GetString("", x), 38);
                fn.Add(RecordTableEnumerator.GetString("", x), 39);
                fn.Add(RecordTableEnumerator.GetString("", x), 40);
                fn.Add(RecordTableEnumerator.GetString("", x), 41);
                fn.Add(RecordTableEnumerator.GetString("", x), 42);
                fn.Add(RecordTableEnumerator.GetString("", x), 43);
                fn.Add(RecordTableEnumerator.GetString("", x), 44);
                fn.Add(RecordTableEnumerator.GetString("", x), 45);
                fn.Add(RecordTableEnumerator.GetString("", x), 46);
                fn.Add(RecordTableEnumerator.GetString("", x), 47);
                fn.Add(RecordTableEnumerator.GetString("", x), 48);
                fn.Add(RecordTableEnumerator.GetString("", x), 49);
                fn.Add(RecordTableEnumerator.GetString("", x), 50);
                fn.Add(RecordTableEnumerator.GetString("", x), 51);
                fn.Add(RecordTableEnumerator.GetString("", x), 52);
                fn.Add(RecordTableEnumerator.GetString("", x), 53);
                fn.Add(RecordTableEnumerator.GetString("", x), 54);
                fn.Add(RecordTableEnumerator.GetString("", x), 55);
                fn.Add(RecordTableEnumerator.GetString("", x), 56);
                fn.Add(RecordTableEnumerator.GetString("", x), 57);
                fn.Add(RecordTableEnumerator.GetString("", x), 58);
                fn.Add(RecordTableEnumerator.GetString("", x), 59);
                fn.Add(RecordTableEnumerator.GetString("", x), 60);
                fn.Add(RecordTableEnumerator.GetString("", x), 61);
                fn.Add(RecordTableEnumerator.GetString("", x), 62);
                fn.Add(RecordTableEnumerator.GetString("", x), 63);
                fn.Add(RecordTableEnumerator.GetString("", x), 64);
                fn.Add(RecordTableEnumerator.GetString("", x), 65);
                fn.Add(RecordTableEnumerator.GetString("", x), 66);
                fn.Add(RecordTableEnumerator.GetString("", x), 67);
                fn.Add(RecordTableEnumerator.GetString("", x), 68);
                fn.Add(RecordTableEnumerator.GetString("", x), 69);
                fn.Add(RecordTableEnumerator.GetString("", x), 70);
                fn.Add(RecordTableEnumerator.GetString("", x), 71);
                fn.Add(RecordTableEnumerator.GetString("", x), 72);
                fn.Add(RecordTableEnumerator.GetString("", x), 73);
                fn.Add(RecordTableEnumerator.GetString("", x), 74);
                fn.Add(RecordTableEnumerator.GetString("", x), 75);
                fn.Add(RecordTableEnumerator.GetString("", x), 76);
                fn.Add(RecordTableEnumerator.GetString("", x), 77);
                fn.Add(RecordTableEnumerator.GetString("", x), 78);
                fn.Add(RecordTableEnumerator.GetString("", x), 79);
                fn.Add(RecordTableEnumerator.GetString("", x), 80);
                fn.Add(RecordTableEnumerator.GetString("", x), 81);
                fn.Add(RecordTableEnumerator.GetString("", x), 82);
                fn.Add(RecordTableEnumerator.GetString("", x), 83);
                fn.Add(RecordTableEnumerator.GetString("", x), 84);
                fn.Add(RecordTableEnumerator.GetString("", x), 85);
                fn.Add(RecordTableEnumerator.GetString("", x), 86);
                fn.Add(RecordTableEnumerator.GetString("", x), 87);
                fn.Add(RecordTableEnumerator.GetString("", x), 88);
                fn.Add(RecordTableEnumerator.GetString("", x), 89);
                fn.Add(RecordTableEnumerator.GetString("", x), 90);
                fn.Add(RecordTableEnumerator.GetString("", x), 91);
                fn.Add(RecordTableEnumerator.GetString("", x), 92);
                fn.Add(RecordTableEnumerator.GetString("", x), 93);
                fn.Add(RecordTableEnumerator.GetString("", x), 94);
                fn.Add(RecordTableEnumerator.GetString("", x), 95);
                fn.Add(RecordTableEnumerator.GetString("", x), 96);
                fn.Add(RecordTableEnumerator.GetString("", x), 97);
                fn.Add(RecordTableEnumerator.GetString("", x), 98);
                fn.Add(RecordTableEnumerator.GetString("", x), 99);
                fn.Add(RecordTableEnumerator.GetString("", x), 100);
                fn.Add(RecordTableEnumerator.GetString("", x), 101);
                fn.Add(RecordTableEnumerator.GetString("", x), 102);
                fn.Add(RecordTableEnumerator.GetString("", x), 103);
                fn.Add(RecordTableEnumerator.GetString("", x), 104);
                fn.Add(RecordTableEnumerator.GetString("", x), 105);
                fn.Add(RecordTableEnumerator.GetString("", x), 106);
                fn.Add(RecordTableEnumerator.GetString("", x), 107);
                fn.Add(RecordTableEnumerator.GetString("", x), 108);
                fn.Add(RecordTableEnumerator.GetString("", x), 109);
                fn.Add(RecordTableEnumerator.GetString("", x), 110);
                fn.Add(RecordTableEnumerator.GetString("", x), 111);
                fn.Add(RecordTableEnumerator.GetString("", x), 112);
                fn.Add(RecordTableEnumerator.GetString("", x), 113);
                fn.Add(RecordTableEnumerator.GetString("", x), 114);
                fn.Add(RecordTableEnumerator.GetString("", x), 115);
                fn.Add(RecordTableEnumerator.GetString("", x), 116);
                fn.Add(RecordTableEnumerator.GetString("", x), 117);
                fn.Add(RecordTableEnumerator.GetString("", x), 118);
                fn.Add(RecordTableEnumerator.GetString("", x), 119);
                fn.Add(RecordTableEnumerator.GetString("", x), 120);
                fn.Add(RecordTableEnumerator.GetString("", x), 121);
                fn.Add(RecordTableEnumerator.GetString("", x), 122);
                fn.Add(RecordTableEnumerator.GetString("", x), 123);
                fn.Add(RecordTableEnumerator.GetString("", x), 124);
                fn.Add(RecordTableEnumerator.GetString("", x), 125);
                fn.Add(RecordTableEnumerator.GetString("", x), 126);
                fn.Add(RecordTableEnumerator.GetString("", x), 127);
                fn.Add(RecordTableEnumerator.GetString("", x), 128);
                fn.Add(RecordTableEnumerator.GetString("", x), 129);
                fn.Add(RecordTableEnumerator.GetString("", x), 130);
                fn.Add(RecordTableEnumerator.GetString("", x), 131);
                fn.Add(RecordTableEnumerator.GetString("", x), 132);
                fn.Add(RecordTableEnumerator.GetString("", x), 133);
                fn.Add(RecordTableEnumerator.GetString("", x), 134);
                fn.Add(RecordTableEnumerator.GetString("", x), 135);
                fn.Add(RecordTableEnumerator.GetString("", x), 136);
                fn.Add(RecordTableEnumerator.GetString("", x), 137);
                fn.Add(RecordTableEnumerator.GetString("", x), 138);
                fn.Add(RecordTableEnumerator.GetString("", x), 139);
                fn.Add(RecordTableEnumerator.GetString("", x), 140);
                fn.Add(RecordTableEnumerator.GetString("", x), 141);
                fn.Add(RecordTableEnumerator.GetString("", x), 142);
                fn.Add(RecordTableEnumerator.GetString("", x), 143);
                fn.Add(RecordTableEnumerator.GetString("", x), 144);
                fn.Add(RecordTableEnumerator.GetString("", x), 145);
                fn.Add(RecordTableEnumerator.GetString("", x), 146);
                fn.Add(RecordTableEnumerator.GetString("", x), 147);
                fn.Add(RecordTableEnumerator.GetString("", x), 148);
                fn.Add(RecordTableEnumerator.GetString("", x), 149);
                fn.Add(RecordTableEnumerator.GetString("", x), 150);
                fn.Add(RecordTableEnumerator.GetString("", x), 151);
                fn.Add(RecordTableEnumerator.GetString("", x), 152);
                fn.Add(RecordTableEnumerator.GetString("", x), 153);
                fn.Add(RecordTableEnumerator.GetString("", x), 154);
                fn.Add(RecordTableEnumerator.GetString("", x), 155);
                fn.Add(RecordTableEnumerator.GetString("", x), 156);
                fn.Add(RecordTableEnumerator.GetString("", x), 157);
                fn.Add(RecordTableEnumerator.GetString("", x), 158);
                fn.Add(RecordTableEnumerator.GetString("", x), 159);
                fn.Add(RecordTableEnumerator.GetString("", x), 160);
                fn.Add(RecordTableEnumerator.GetString("", x), 161);
                fn.Add(RecordTableEnumerator.GetString("", x), 162);
                fn.Add(RecordTableEnumerator.GetString("", x), 163);
                fn.Add(RecordTableEnumerator.GetString("", x), 164);
                fn.Add(RecordTableEnumerator.GetString("", x), 165);
                fn.Add(RecordTableEnumerator.GetString("", x), 166);
                fn.Add(RecordTableEnumerator.GetString("", x), 167);
                fn.Add(RecordTableEnumerator.GetString("", x), 168);
                fn.Add(RecordTableEnumerator.GetString("", x), 169);
                fn.Add(RecordTableEnumerator.GetString("", x), 170);
                fn.Add(RecordTableEnumerator.GetString("", x), 171);
                fn.Add(RecordTableEnumerator.GetString("", x), 172);
                fn.Add(RecordTableEnumerator.GetString("", x), 173);
                fn.Add(RecordTableEnumerator.GetString("", x), 174);
                fn.Add(RecordTableEnumerator.GetString("", x), 175);
                fn.Add(RecordTableEnumerator.GetString("", x), 176);
                fn.Add(RecordTableEnumerator.GetString("", x), 177);
                fn.Add(RecordTableEnumerator.GetString("", x), 178);
                fn.Add(RecordTableEnumerator.GetString("", x), 179);
                fn.Add(RecordTableEnumerator.GetString("", x), 180);
                fn.Add(RecordTableEnumerator.GetString("", x), 181);
                fn.Add(RecordTableEnumerator.GetString("", x), 182);
                fn.Add(RecordTableEnumerator.GetString("", x), 183);
                fn.Add(RecordTableEnumerator.GetString("", x), 184);
                fn.Add(RecordTableEnumerator.GetString("", x), 185);
                fn.Add(RecordTableEnumerator.GetString("", x), 186);
                fn.Add(RecordTableEnumerator.GetString("", x), 187);
                fn.Add(RecordTableEnumerator.GetString("", x), 188);
                fn.Add(RecordTableEnumerator.GetString("", x), 189);
                fn.Add(RecordTableEnumerator.GetString("", x), 190);
                fn.Add(RecordTableEnumerator.GetString("", x), 191);
                fn.Add(RecordTableEnumerator.GetString("", x), 192);
                fn.Add(RecordTableEnumerator.GetString("", x), 193);
                fn.Add(RecordTableEnumerator.GetString("", x), 194);
                fn.Add(RecordTableEnumerator.GetString("", x), 195);
                fn.Add(RecordTableEnumerator.GetString("", x), 196);
                fn.Add(RecordTableEnumerator.GetString("", x), 197);
                fn.Add(RecordTableEnumerator.GetString("", x), 198);
                fn.Add(RecordTableEnumerator.GetString("", x), 199);
                fn.Add(RecordTableEnumerator.GetString("", x), 200);
                fn.Add(RecordTableEnumerator.GetString("", x), 201);
                fn.Add(RecordTableEnumerator.GetString("", x), 202);
                fn.Add(RecordTableEnumerator.GetString("", x), 203);
                fn.Add(RecordTableEnumerator.GetString("", x), 204);
                fn.Add(RecordTableEnumerator.GetString("", x), 205);
                fn.Add(RecordTableEnumerator.GetString("", x), 206);
                fn.Add(RecordTableEnumerator.GetString("", x), 207);
                fn.Add(RecordTableEnumerator.GetString("", x), 208);
                fn.Add(RecordTableEnumerator.GetString("", x), 209);
                fn.Add(RecordTableEnumerator.GetString("", x), 210);
                fn.Add(RecordTableEnumerator.GetString("", x), 211);
                fn.Add(RecordTableEnumerator.GetString("", x), 212);
                fn.Add(RecordTableEnumerator.GetString("", x), 213);
                fn.Add(RecordTableEnumerator.GetString("", x), 214);
                fn.Add(RecordTableEnumerator.GetString("", x), 215);
                fn.Add(RecordTableEnumerator.GetString("", x), 216);
                fn.Add(RecordTableEnumerator.GetString("", x), 217);
                fn.Add(RecordTableEnumerator.GetString("", x), 218);
                fn.Add(RecordTableEnumerator.GetString("", x), 219);
                fn.Add(RecordTableEnumerator.GetString("", x), 220);
                fn.Add(RecordTableEnumerator.GetString("", x), 221);
                fn.Add(RecordTableEnumerator.GetString("", x), 222);
                fn.Add(RecordTableEnumerator.GetString("", x), 223);
                fn.Add(RecordTableEnumerator.GetString("", x), 224);
                fn.Add(RecordTableEnumerator.GetString("", x), 225);
                fn.Add(RecordTableEnumerator.GetString("", x), 226);
                fn.Add(RecordTableEnumerator.GetString("", x), 227);
                fn.Add(RecordTableEnumerator.GetString("", x), 228);
                fn.Add(RecordTableEnumerator.GetString("", x), 229);
                fn.Add(RecordTableEnumerator.GetString("", x), 230);
                fn.Add(RecordTableEnumerator.GetString("", x), 231);
                fn.Add(RecordTableEnumerator.GetString("", x), 232);
                fn.Add(RecordTableEnumerator.GetString("", x), 233);
                fn.Add(RecordTableEnumerator.GetString("", x), 234);
                fn.Add(RecordTableEnumerator.GetString("", x), 235);
                fn.Add(RecordTableEnumerator.GetString("", x), 236);
                fn.Add(RecordTableEnumerator.GetString("", x), 237);
                fn.Add(RecordTableEnumerator.GetString("", x), 238);
                fn.Add(RecordTableEnumerator.GetString("", x), 239);
                fn.Add(RecordTableEnumerator.GetString("", x), 240);
                fn.Add(RecordTableEnumerator.GetString("", x), 241);
                fn.Add(RecordTableEnumerator.GetString("", x), 242);
                fn.Add(RecordTableEnumerator.GetString("", x), 243);
                fn.Add(RecordTableEnumerator.GetString("", x), 244);
                fn.Add(RecordTableEnumerator.GetString("", x), 245);
                fn.Add(RecordTableEnumerator.GetString("", x), 246);
                fn.Add(RecordTableEnumerator.GetString("", x), 247);
                fn.Add(RecordTableEnumerator.GetString("", x), 248);
                fn.Add(RecordTableEnumerator.GetString("", x), 249);
                fn.Add(RecordTableEnumerator.GetString("", x), 250);
                fn.Add(RecordTableEnumerator.GetString("", x), 251);
                fn.Add(RecordTableEnumerator.GetString("", x), 252);
                fn.Add(RecordTableEnumerator.GetString("", x), 253);
                fn.Add(RecordTableEnumerator.GetString("", x), 254);
                fn.Add(RecordTableEnumerator.GetString("", x), 255);
                fn.Add(RecordTableEnumerator.GetString("", x), 256);
                fn.Add(RecordTableEnumerator.GetString("", x), 257);
                fn.Add(RecordTableEnumerator.GetString("", x), 258);
                fn.Add(RecordTableEnumerator.GetString("", x), 259);
                fn.Add(RecordTableEnumerator.GetString("", x), 260);
                fn.Add(RecordTableEnumerator.GetString("", x), 261);
                fn.Add(RecordTableEnumerator.GetString("", x), 262);
                fn.Add(RecordTableEnumerator.GetString("", x), 263);
                fn.Add(RecordTableEnumerator.GetString("", x), 264);
                fn.Add(RecordTableEnumerator.GetString("", x), 265);
                fn.Add(RecordTableEnumerator.GetString("", x), 266);
                fn.Add(RecordTableEnumerator.GetString("", x), 267);
                fn.Add(RecordTableEnumerator.GetString("", x), 268);
                fn.Add(RecordTableEnumerator.GetString("", x), 269);
                fn.Add(RecordTableEnumerator.GetString("", x), 270);
                fn.Add(RecordTableEnumerator.GetString("", x), 271);
                fn.Add(RecordTableEnumerator.GetString("", x), 272);
                fn.Add(RecordTableEnumerator.GetString("", x), 273);
                fn.Add(RecordTableEnumerator.GetString("", x), 274);
                fn.Add(RecordTableEnumerator.GetString("", x), 275);
                fn.Add(RecordTableEnumerator.GetString("", x), 276);
                fn.Add(RecordTableEnumerator.GetString("", x), 277);
                fn.Add(RecordTableEnumerator.GetString("", x), 278);
                fn.Add(RecordTableEnumerator.GetString("", x), 279);
                fn.Add(RecordTableEnumerator.GetString("", x), 280);
                fn.Add(RecordTableEnumerator.GetString("", x), 281);
                fn.Add(RecordTableEnumerator.GetString("", x), 282);
                fn.Add(RecordTableEnumerator.GetString("", x), 283);
                fn.Add(RecordTableEnumerator.GetString("", x), 284);
                fn.Add(RecordTableEnumerator.GetString("", x), 285);
                fn.Add(RecordTableEnumerator.GetString("", x), 286);
                fn.Add(RecordTableEnumerator.GetString("", x), 287);
                fn.Add(RecordTableEnumerator.GetString("", x), 288);
                fn.Add(RecordTableEnumerator.GetString("", x), 289);
                fn.Add(RecordTableEnumerator.GetString("", x), 290);
                fn.Add(RecordTableEnumerator.GetString("", x), 291);
                fn.Add(RecordTableEnumerator.GetString("", x), 292);
                fn.Add(RecordTableEnumerator.GetString("", x), 293);
                fn.Add(RecordTableEnumerator.GetString("", x), 294);
                fn.Add(RecordTableEnumerator.GetString("", x), 295);
                fn.Add(RecordTableEnumerator.GetString("", x), 296);
                fn.Add(RecordTableEnumerator.GetString("", x), 297);
                fn.Add(RecordTableEnumerator.GetString("", x), 298);
                fn.Add(RecordTableEnumerator.GetString("", x), 299);
                fn.Add(RecordTableEnumerator.GetString("", x), 300);
                fn.Add(RecordTableEnumerator.GetString("", x), 301);
                fn.Add(RecordTableEnumerator.GetString("", x), 302);
                fn.Add(RecordTableEnumerator.GetString("", x), 303);
                fn.Add(RecordTableEnumerator.GetString("", x), 304);
                fn.Add(RecordTableEnumerator.GetString("", x), 305);
                fn.Add(RecordTableEnumerator.GetString("", x), 306);
                fn.Add(RecordTableEnumerator.GetString("", x), 307);
                fn.Add(RecordTableEnumerator.GetString("", x), 308);
                fn.Add(RecordTableEnumerator.GetString("", x), 309);
                fn.Add(RecordTableEnumerator.GetString("", x), 310);
                fn.Add(RecordTableEnumerator.GetString("", x), 311);
                fn.Add(RecordTableEnumerator.GetString("", x), 312);
                fn.Add(RecordTableEnumerator.GetString("", x), 313);
                fn.Add(RecordTableEnumerator.GetString("", x), 314);
                fn.Add(RecordTableEnumerator.GetString("", x), 315);
                fn.Add(RecordTableEnumerator.GetString("", x), 316);
                fn.Add(RecordTableEnumerator.GetString("", x), 317);
                fn.Add(RecordTableEnumerator.GetString("", x), 318);
                fn.Add(RecordTableEnumerator.GetString("", x), 319);
                fn.Add(RecordTableEnumerator.GetString("", x), 320);
                fn.Add(RecordTableEnumerator.GetString("", x), 321);
                fn.Add(RecordTableEnumerator.GetString("", x), 322);
                fn.Add(RecordTableEnumerator.GetString("", x), 323);
                fn.Add(RecordTableEnumerator.GetString("", x), 324);
                fn.Add(RecordTableEnumerator.GetString("", x), 325);
                fn.Add(RecordTableEnumerator.GetString("", x), 326);
                fn.Add(RecordTableEnumerator.GetString("", x), 327);
                fn.Add(RecordTableEnumerator.GetString("", x), 328);
                fn.Add(RecordTableEnumerator.GetString("", x), 329);
                fn.Add(RecordTableEnumerator.GetString("", x), 330);
                fn.Add(RecordTableEnumerator.GetString("", x), 331);
                fn.Add(RecordTableEnumerator.GetString("", x), 332);
                fn.Add(RecordTableEnumerator.GetString("", x), 333);
                fn.Add(RecordTableEnumerator.GetString("", x), 334);
                fn.Add(RecordTableEnumerator.GetString("", x), 335);
                fn.Add(RecordTableEnumerator.GetString("", x), 336);
                fn.Add(RecordTableEnumerator.GetString("", x), 337);
                fn.Add(RecordTableEnumerator.GetString("", x), 338);
                fn.Add(RecordTableEnumerator.GetString("", x), 339);
                fn.Add(RecordTableEnumerator.GetString("", x), 340);
                fn.Add(RecordTableEnumerator.GetString("", x), 341);
                fn.Add(RecordTableEnumerator.GetString("", x), 342);
                fn.Add(RecordTableEnumerator.GetString("", x), 343);
                fn.Add(RecordTableEnumerator.GetString("", x), 344);
                fn.Add(RecordTableEnumerator.GetString("", x), 345);
                fn.Add(RecordTableEnumerator.GetString("", x), 346);
                fn.Add(RecordTableEnumerator.GetString("", x), 347);
                LookupTables.LookupTable079 = fn;
            }
            if (LookupTables.LookupTable079.TryGetValue(r, out index)) {
                switch (index) {
                    case 0: return EvalAbs(node, cell);
                    case 1:
                    case 2: return EvaluateRateFunction(node, cell);
                    case 3: return EvalFormatText(node, cell);
                    case 4: return FirstMatchingValue(node, cell);
                    case 5: return ArcCosine(node, cell);
                    case 6: return EvalAcosh(node, cell);
                    case 7:
                    case 8: return EvaluateFunction3(node, cell);
                    case 9: return CountOrOne(node, cell);
                    case 10: return ArcSine(node, cell);
                    case 11: return EvalAsinh(node, cell);
                    case 12: return EvalAtan(node, cell);
                    case 13: return EvalAtan2(node, cell);
                    case 14: return EvalAtanh(node, cell);
                    case 15: return EvaluateFunction(node, cell, false, false, false, false);
                    case 16:
                    case 17: return Average(node, cell);
                    case 18:
                    case 19: return EvaluateReference2(node, cell);
                    case 20:
                    case 21: return EvaluateKeyValueListArguments(node, cell);
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31: return EvaluateFunction3(node, cell);
                    case 32: return EvaluateVariadicFive(node, cell);
                    case 33: return EvaluateFixedFive(node, cell);
                    case 34: return EvaluateArrayFunction(node, cell);
                    case 35: return EvaluateOperand2(node, cell);
                    case 36: return EvaluateNumber(node, cell);
                    case 37: return CoerceToText(node, cell);
                    case 38: return EvaluateSecondStatistic(node, cell);
                    case 39: return EvaluateThirdStatistic(node, cell);
                    case 40: return EvaluateArgumentArrays(node, cell, 2);
                    case 41: return EvaluateArgument(node, cell);
                    case 42: return EvaluateUnaryFunction(node, cell);
                    case 43: return ToNumberOrError(node, cell);
                    case 44:
                    case 45: return ResolveReference(node, cell);
                    case 46:
                    case 47: return ResolveOperand2(node, cell);
                    case 48: return EvaluateFunction3(node, cell);
                    case 49: return EvaluateLabelledValue(node, cell);
                    case 50: return ConcatenateOperands(node, cell);
                    case 51: return EvaluateFunction3(node, cell);
                    case 52: return EvaluateTextValue2(node, cell);
                    case 53: return EvaluateLookupPair(node, cell);
                    case 54: return Cosine(node, cell);
                    case 55: return HyperbolicCosine(node, cell);
                    case 56: return EvaluateSumAndCount(node, cell);
                    case 57: return EvaluateNumericAggregate(node, cell);
                    case 58: return EvaluateTextToNumber(node, cell);
                    case 59: return EvaluateReference2(node, cell);
                    case 60:
                    case 61: return EvaluatePairedArguments(node, cell);
                    case 62:
                    case 63:
                    case 64:
                    case 65:
                    case 66:
                    case 67:
                    case 68:
                    case 69: return EvaluateFunction3(node, cell);
                    case 70: return EvaluateFunction2(node, cell, 2);
                    case 71: return EvaluateFunction3(node, cell);
                    case 72: return EvaluateArray(node, cell, true);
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
                    case 83: return EvaluateArray(node, cell, false);
                    case 84: return EvaluateFloorDate(node, cell);
                    case 85: return EvaluateDateDif(node, cell);
                    case 86: return EvaluateArguments2(node, cell);
                    case 87: return EvaluateArrayWithMode(node, cell, 0);
                    case 88: return EvaluateRounding2(node, cell);
                    case 89: return EvaluateSpreadValue(node, cell);
                    case 90:
                    case 91: return EvaluateFunction3(node, cell);
                    case 92: return EvaluateFunction(node, cell, true, true, true, false);
                    case 93: return EvaluateMultiArgument(node, cell);
                    case 94: return EvaluateFunction3(node, cell);
                    case 95:
                    case 96: return EvaluateRoundedText(node, cell);
                    case 97:
                    case 98: return EvaluateFunction3(node, cell);
                    case 99: return EvaluateFunction3(node, cell);
                    case 100: return EvaluateAddMonths(node, cell, node.Name());
                    case 101: return EvaluateFunction3(node, cell);
                    case 102: return EvaluateDateOffset(node, cell);
                    case 103:
                    case 104: return EvaluateFunction3(node, cell);
                    case 105: return EvaluateTypeName(node, cell);
                    case 106: return EvaluateCriteria(node, cell);
                    case 107: return EvalExp(node, cell);
                    case 108: return EvaluateArrayWithFlag(node, cell);
                    case 109: return EvaluateFunction3(node, cell);
                    case 110: return EvaluateFunction3(node, cell);
                    case 111: return EvaluateFunction3(node, cell);
                    case 112: return false;
                    case 113: return EvaluateFourthStatistic(node, cell);
                    case 114: return EvaluatePairwise(node, cell);
                    case 115: return EvaluateFind(node, cell, false);
                    case 116: return EvaluateFind(node, cell, true);
                    case 117: return EvaluateFifthStatistic(node, cell);
                    case 118:
                    case 119: return EvaluateFunction3(node, cell);
                    case 120: return EvaluateNumberFormat(node, cell);
                    case 121: return EvaluateModulo(node, cell);
                    case 122: return EvaluateTriple2(node, cell);
                    case 123: return EvaluateFiveArguments(node, cell);
                    case 124: return EvaluateSingle(node, cell);
                    case 125: return EvaluateConditional(node, cell);
                    case 126: return EvaluateThreeArguments(node, cell);
                    case 127: return EvaluateMedian(node, cell);
                    case 128: return EvaluateMedian(node, cell);
                    // the pivot-data call (data field, pivot table cell, field/item pairs): the sheet pivot list PivotTableList has no (row, column, field, pairs) lookup and no folder holds one (EvaluateFunction2, FormulaEvaluator3.ReadRangeValues)
#if MELLARIO_UNSETTLED_PIVOTDATA
                    case 129: return EvaluateFunction2(node, cell);
#endif
                    case 130: return GeometricMean(node, cell);
                    case 131: return EvaluateFunction3(node, cell);
                    case 132: return ComputeExponentialTrend(node, cell);
                    case 133: return EvaluateFunction(node, cell, true, true, true, false);
                    case 134:
                    case 135:
                    case 136: return EvaluateFunction(node, cell, 1);
                    case 137: return HLookupFunction.EvaluateFunction(this, node, cell);
                    case 138: return EvaluateLastText(node, cell);
                    case 139: return EvaluateFunction3(node, cell);
                    case 140: return EvaluateIf(node, cell);
                    case 141:
                    case 142:
                    case 143:
                    case 144:
                    case 145: return EvaluateFunction(node, cell, 1);
                    case 146: return EvaluateFunction(node, cell, 2);
                    case 147:
                    case 148:
                    case 149:
                    case 150:
                    case 151:
                    case 152:
                    case 153:
                    case 154: return EvaluateFunction(node, cell, 1);
                    case 155: return EvaluateFunction(node, cell, 2);
                    case 156:
                    case 157: return EvaluateStringList(node, cell, 255);
                    case 158: return EvaluateArguments(node, cell);
                    case 159: return EvaluateScalar(node, cell);
                    case 160: return EvaluateFirstArgument(node, cell);
                    case 161: return EvaluateFunction2(node, cell, 2);
                    case 162: return EvaluateFunction3(node, cell);
                    case 163: return EvaluateNumericSeries(node, cell);
                    case 164: return EvaluateArrayArgument(node, cell);
                    case 165: return IsNumericOrBlank(node, cell);
                    case 166:
                    case 167: return EvaluateTypeName(node, cell);
                    case 168: return IsArrayOfArrays(node, cell);
                    case 169:
                    case 170: return SelectByIndex(node, cell);
                    case 171: return IsErrorCodeTwo(node, cell);
                    case 172: return EvaluateTypeName(node, cell);
                    case 173: return IsNumericValue(node, cell);
                    case 174: return IsBlank(node, cell);
                    case 175: return EvaluateTypeName(node, cell);
                    case 176: return EvaluateFunction3(node, cell);
                    case 177: return IsReferenceArgument(node, cell);
                    case 178: return EvaluateTypeName(node, cell);
                    case 179: return EvaluateFunction(node, cell, true, true, true, false);
                    case 180: return EvaluateArgument(node, cell, false);
                    case 181: return EvaluateMedian(node, cell);
                    case 182: return EvaluateLeft(node, cell, false);
                    case 183: return EvaluateLeft(node, cell, true);
                    case 184: return EvaluateArrayToNumbers(node, cell, false);
                    case 185: return EvaluateArrayToNumbers(node, cell, true);
                    case 186: return ComputeLinearTrend(node, cell);
                    case 187: return EvalLn(node, cell);
                    case 188: return EvaluateFunction3(node, cell);
                    case 189: return EvalLog10(node, cell);
                    case 190: return EvaluateElementwise(node, cell);
                    case 191:
                    case 192: return EvaluateFunction3(node, cell);
                    case 193: return EvaluateLookup(node, cell);
                    case 194: return EvaluateCase(node, cell, false);
                    case 195: return EvaluateViaHelper(node, cell);
                    case 196: return EvaluateMaximum(node, cell);
                    case 197: return ResolveOperand(node, cell);
                    case 198: return EvaluateArrayResult(node, cell);
                    case 199: return EvaluateArgumentArrays(node, cell, 1);
                    case 200: return EvaluateFunction3(node, cell);
                    case 201: return EvaluateMid(node, cell, false);
                    case 202: return EvaluateMid(node, cell, true);
                    case 203: return EvaluateMinimum(node, cell);
                    case 204: return ResolveMinimumOperand(node, cell);
                    case 205: return EvaluateArgumentArrays(node, cell, 1);
                    case 206: return EvaluateFunction2(node, cell, 1);
                    case 207: return EvaluateArgumentArrays(node, cell, 2);
                    case 208: return EvaluateArithmetic(node, cell);
                    case 209: return EvaluateScalarFunction(node, cell);
                    case 210: return EvaluateArrayWithMode(node, cell, 1);
                    case 211: return EvaluateMedian(node, cell);
                    case 212: return EvaluateMultipleRound(node, cell);
                    case 213: return EvaluateFunction(node, cell, true, true, true, false);
                    case 214: return EvaluateTypeName(node, cell);
                    case 215: return (ErrorValue2)2;
                    case 216: return EvaluateFunction3(node, cell);
                    case 217: return EvaluateNetworkDays(node, cell);
                    case 218: return EvaluateLogicalNot(node, cell);
                    case 219: return DateTime.Now;
                    case 220: return EvaluateFunction3(node, cell);
                    case 221: return EvaluateThreeNumberFunction(node, cell);
                    case 222: return EvaluateUnaryNumberOperation(node, cell);
                    case 223: return EvaluateFourNumberFunction(node, cell);
                    case 224: return EvaluateUnaryNumberFunction(node, cell);
                    case 225: return EvaluateFiveValueSum(node, cell);
                    case 226: return EvaluateXnpv(node, cell);
                    case 227:
                    case 228:
                    case 229:
                    case 230: return EvaluateFunction3(node, cell);
                    case 231:
                    case 232:
                    case 233:
                    case 234: return EvaluateFunction3(node, cell);
                    case 235: return EvaluateToken2(node, cell);
                    case 236: return HasTrueValue(node, cell);
                    case 237: return EvaluatePairwiseArrays(node, cell);
                    case 238: return EvaluateFunction2(node, cell, 1);
                    case 239: return EvaluateBinaryOperator(node, cell);
                    case 240: return EvaluateFunction3(node, cell);
                    case 241: return 3.141592653589793;
                    case 242: return EvaluateIntegerFunction(node, cell);
                    case 243: return EvaluatePair(node, cell);
                    case 244:
                    case 245:
                    case 246: return EvaluateFunction3(node, cell);
                    case 247: return EvaluateStatistic(node, cell);
                    case 248: return EvaluateProduct2(node, cell);
                    case 249: return EvaluateProperCase(node, cell);
                    case 250: return EvaluateFiveValueTest(node, cell);
                    case 251: return EvaluateSixArgumentFunction(node, cell);
                    case 252: return EvaluateFiveValueFunction(node, cell);
                    case 253: return EvaluateFunction3(node, cell);
                    case 254: return EvaluateBinaryOperator2(node, cell);
                    case 255: return EvaluateFunction3(node, cell);
                    case 256: return new Random().NextDouble();
                    case 257: return EvaluateFunction3(node, cell);
                    case 258: return EvaluateRank(node, cell);
                    case 259: return EvaluateFinancialFunction(node, cell);
                    case 260: return EvaluateFunction3(node, cell);
                    case 261: return BuildLabeledTable(node, cell);
                    case 262: return EvaluateReplace(node, cell, false);
                    case 263: return EvaluateReplace(node, cell, true);
                    case 264: return EvaluateConcatenate(node, cell);
                    case 265: return EvaluateRight(node, cell, false);
                    case 266: return EvaluateRight(node, cell, true);
                    case 267: return EvaluateFunction3(node, cell);
                    case 268: return EvaluateOperator(node, cell, 0);
                    case 269: return EvaluateOperator(node, cell, -1);
                    case 270: return EvaluateOperator(node, cell, 1);
                    case 271: return EvaluateSumProduct(node, cell);
                    case 272: return EvaluateSearch(node, cell, false);
                    case 273: return EvaluateSearch(node, cell, true);
                    case 274: return EvaluateWithArray(node, cell);
                    case 275: return EvalSign(node, cell);
                    case 276: return Sine(node, cell);
                    case 277: return HyperbolicSine(node, cell);
                    case 278: return EvaluateFunction(node, cell, true, true, true, false);
                    case 279: return EvaluateTriple(node, cell);
                    case 280: return EvaluateFunction2(node, cell, 2);
                    case 281: return EvaluateArgument(node, cell, true);
                    case 282: return EvalSqrt(node, cell);
                    case 283: return EvaluateFunction3(node, cell);
                    case 284: return EvaluateFunction3(node, cell);
                    case 285: return SampleStandardDeviation(node, cell);
                    case 286: return EvaluateFunction(node, cell, false, false, true, false);
                    case 287: return PopulationStandardDeviation(node, cell);
                    case 288: return EvaluateFunction(node, cell, false, false, true, false);
                    case 289: return EvaluateFunction2(node, cell, 2);
                    case 290: return EvaluateTextFunction(node, cell);
                    case 291: return EvaluateArrayFunction2(node, cell);
                    case 292: return SumValues(node, cell);
                    case 293: return EvaluateReference2(node, cell);
                    case 294:
                    case 295: return EvaluateKeyValueArguments(node, cell);
                    case 296: return BuildValueMatrix(node, cell);
                    case 297: return EvaluateFunction(node, cell, true, true, true, false);
                    case 298:
                    case 299:
                    case 300: return EvaluateFunction2(node, cell, 2);
                    case 301: return EvaluateQuad(node, cell);
                    case 302: return EvaluateTextOrValue(node, cell);
                    case 303:
                    case 304:
                    case 305: return EvaluateFunction3(node, cell);
                    case 306: return EvalTan(node, cell);
                    case 307: return EvalTanh(node, cell);
                    case 308: return EvaluateThreeWithTruncation(node, cell);
                    case 309: return ConvertOperand(node, cell);
                    case 310: return EvaluateTime(node, cell);
                    case 311: return EvaluateFractionalPart(node, cell);
                    case 312: return EvaluateFirstStatistic(node, cell);
                    case 313: return NormalizeValues(node, cell);
                    case 314: return ResolveArrayValue(node, cell);
                    case 315: return EvaluateFunction2(node, cell, 1);
                    case 316: return ProjectLinearFit(node, cell);
                    case 317: return true;
                    case 318: return EvaluateRounding(node, cell);
                    case 319: return EvaluateMatrixFunction(node, cell);
                    case 320: return DateTime.Today;
                    case 321: return EvaluateTypeName(node, cell);
                    case 322: return EvaluateArrayWithMode(node, cell, 3);
                    case 323: return EvaluateArrayWithMode(node, cell, 4);
                    case 324: return EvaluateArrayWithMode(node, cell, 5);
                    case 325: return EvaluateCase(node, cell, true);
                    case 326: return EvaluateTextValue(node, cell);
                    case 327: return EvaluateFunction(node, cell, true, true, true, false);
                    case 328: return EvaluateFunction(node, cell, false, false, true, false);
                    case 329: return EvaluateFunction(node, cell, true, true, true, false);
                    case 330: return EvaluateFunction(node, cell, false, false, true, false);
                    case 331: return EvaluateCouponValue(node, cell);
                    case 332: return VLookupFunction.EvaluateNode(this, node, cell);
                    case 333: return EvaluateDateArray(node, cell);
                    case 334: return EvaluateDateDifference(node, cell);
                    case 335: return EvaluateAddMonths(node, cell, RecordTableEnumerator.GetString("", x));
                    case 336:
                    case 337: return ComputeMatrixFunction(node, cell);
                    case 338:
                    case 339: return EvaluateSeriesFunction(node, cell);
                    case 340: return EvaluateArrayWithMode(node, cell, 2);
                    case 341:
                    case 342:
                    case 343: return EvaluateFunction3(node, cell);
                    case 344:
                    case 345: return YearFrac(node, cell);
                    case 346: return EvaluateFunction3(node, cell);
                    case 347: return EvaluateFunction2(node, cell, 1);
                }
            }
        }

        if (Listener == null) {
            return (ErrorValue2)3;
        }

        ArrayList arguments = new ArrayList();
        ArrayList parameters = new ArrayList();
        parameters.Add(Context);
        parameters.Add(cell.Context().Document());
        parameters.Add(cell);
        ArrayList texts = new ArrayList();
        RecordList6 records = new RecordList6();
        CollectFormulaText(node, cell, arguments, texts, records);
        parameters.Add(texts);
        parameters.Add(records);
        object result = Listener.Format(node.Name(), arguments, parameters);
        if (result == null) {
            return result;
        }
        if (result is string) {
            bool isError = false;
            ErrorValue2 error = CodeConverter.ParseToken((string)result, out isError);
            if (isError) {
                return error;
            }
            return result;
        }
        if (result is int) {
            return (double)(int)result;
        }
        if (result is object[]) {
            if (result is object[][]) {
                return result;
            }
            return new object[] { result };
        }
        if (result is CellRange6) {
            CellRange6 range = (CellRange6)result;
            RangeBounds bounds = range.Bounds;
            bool isArray = cell != null && cell.IsArray();
            return EvaluateNode(node, range.SheetData(), cell, bounds.FirstX, bounds.LastX, bounds.FirstY, bounds.LastY, isArray, true);
        }
        return result;
    }
}
