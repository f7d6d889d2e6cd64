/*
 * Routes a formula function node to the method that evaluates it, chosen by the node's label, and
 * falls back to a caller-supplied custom-function hook when the label is not in the built-in
 * table. On first use a static table mapping each label string to an integer from 0 to 347 is
 * built and kept in ColorIndexTable.FunctionIndexes. The switch in Dispatch turns that integer
 * into a call on one of the class's evaluation methods; many methods are shared by several indexes
 * and told apart only by an extra flag or count. Labels that are null or not in the table go to
 * loadOptions.CallCustomFunction, and its raw result is normalized: error text becomes
 * ErrorValue3, int becomes double, a flat array is nested once, and an AreaReference is evaluated
 * as a cell range. One Random shared by all instances serves the random-number index and is locked
 * around each draw.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator3 {
    /// <summary>
    /// One generator shared by every FormulaEvaluator3 instance and every thread that evaluates
    /// formulas, created once when the type initializes. Instance methods of System.Random are not
    /// thread-safe, which is why case 256 locks on this object before each draw.
    /// </summary>
    private static readonly Random randomGenerator = new Random();

    /// <summary>
    /// Evaluates one function-call node. The node's label is looked up in the shared label-to-index
    /// table, and the matching case passes node and context to the evaluator for that index,
    /// returning its result unchanged. A null label or a label not in the table skips the switch
    /// and goes to the custom-function path after it, which yields ErrorValue3.Name when no
    /// loadOptions hook is set. Exceptions thrown by a handler, by the table build or by the hook
    /// are not caught here and reach the caller.
    /// </summary>
    private object Dispatch(SpreadsheetNode node, EvaluationContext2 context) {
        // This one local feeds every CellsColor.b call in the method: all 348 table keys and the
        // third argument of case 335. Any change to it therefore applies to all of them at once.
        int seed = 10;
        // Receives the table value from TryGetValue and is read only inside the branch where that
        // lookup succeeded.
        int index;
        // The label is read once for the table lookup. The custom-function call and case 100 call
        // Label() again instead of reusing this local.
        string name = node.Label();
        // A null label cannot be a dictionary key, because Dictionary.TryGetValue throws
        // ArgumentNullException for a null key. Such nodes skip both the table build and the
        // lookup and go straight to the custom-function path below.
        if (name != null) {
            // The table lives in a static field and is built by the first call that finds it null.
            // Every later call, from any FormulaEvaluator3 instance, reuses the same dictionary,
            // so the build cost is paid once per process unless the field is reset to null.
            if (ColorIndexTable.FunctionIndexes == null) {
                // The capacity of 348 equals the number of Add calls that follow (indexes 0
                // through 347), so the dictionary never has to resize while it is filled.
                Dictionary<string, int> indexes = new Dictionary<string, int>(348);
                // Each entry pairs the string returned by CellsColor.b with the next index in
                // sequence, and that index is the case label the switch below matches. Entry n
                // here must stay in step with case n: inserting, removing or reordering an Add
                // shifts every later label to a different handler. Dictionary.Add throws
                // ArgumentException when a key is already present, so all keys produced for the
                // 348 entries must differ or the build stops at the first repeat.
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 0);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 1);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 2);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 3);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 4);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 5);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 6);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 7);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 8);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 9);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 10);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 11);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 12);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 13);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 14);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 15);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 16);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 17);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 18);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 19);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 20);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 21);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 22);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 23);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 24);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 25);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 26);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 27);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 28);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 29);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 30);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 31);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 32);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 33);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 34);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 35);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 36);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 37);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 38);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 39);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 40);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 41);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 42);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 43);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 44);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 45);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 46);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 47);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 48);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 49);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 50);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 51);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 52);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 53);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 54);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 55);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 56);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 57);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 58);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 59);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 60);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 61);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 62);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 63);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 64);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 65);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 66);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 67);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 68);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 69);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 70);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 71);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 72);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 73);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 74);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 75);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 76);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 77);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 78);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 79);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 80);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 81);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 82);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 83);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 84);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 85);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 86);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 87);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 88);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 89);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 90);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 91);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 92);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 93);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 94);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 95);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 96);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 97);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 98);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 99);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 100);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 101);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 102);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 103);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 104);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 105);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 106);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 107);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 108);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 109);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 110);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 111);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 112);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 113);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 114);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 115);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 116);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 117);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 118);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 119);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 120);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 121);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 122);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 123);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 124);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 125);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 126);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 127);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 128);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 129);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 130);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 131);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 132);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 133);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 134);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 135);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 136);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 137);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 138);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 139);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 140);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 141);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 142);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 143);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 144);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 145);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 146);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 147);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 148);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 149);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 150);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 151);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 152);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 153);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 154);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 155);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 156);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 157);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 158);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 159);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 160);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 161);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 162);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 163);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 164);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 165);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 166);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 167);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 168);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 169);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 170);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 171);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 172);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 173);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 174);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 175);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 176);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 177);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 178);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 179);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 180);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 181);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 182);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 183);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 184);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 185);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 186);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 187);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 188);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 189);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 190);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 191);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 192);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 193);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 194);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 195);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 196);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 197);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 198);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 199);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 200);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 201);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 202);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 203);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 204);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 205);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 206);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 207);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 208);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 209);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 210);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 211);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 212);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 213);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 214);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 215);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 216);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 217);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 218);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 219);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 220);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 221);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 222);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 223);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 224);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 225);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 226);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 227);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 228);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 229);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 230);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 231);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 232);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 233);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 234);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 235);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 236);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 237);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 238);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 239);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 240);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 241);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 242);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 243);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 244);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 245);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 246);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 247);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 248);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 249);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 250);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 251);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 252);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 253);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 254);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 255);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 256);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 257);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 258);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 259);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 260);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 261);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 262);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 263);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 264);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 265);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 266);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 267);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 268);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 269);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 270);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 271);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 272);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 273);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 274);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 275);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 276);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 277);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 278);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 279);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 280);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 281);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 282);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 283);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 284);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 285);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 286);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 287);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 288);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 289);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 290);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 291);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 292);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 293);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 294);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 295);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 296);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 297);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 298);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 299);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 300);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 301);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 302);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 303);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 304);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 305);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 306);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 307);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 308);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 309);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 310);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 311);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 312);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 313);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 314);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 315);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 316);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 317);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 318);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 319);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 320);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 321);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 322);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 323);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 324);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 325);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 326);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 327);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 328);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 329);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 330);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 331);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 332);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 333);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 334);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 335);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 336);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 337);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 338);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 339);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 340);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 341);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 342);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 343);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 344);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 345);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 346);
                indexes.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed), 347);
                // The field is assigned only after all 348 Adds have run, so a reader going
                // through this field never gets a dictionary that is still being filled. If any
                // Add throws, the field stays null and the next call starts the build again from
                // an empty dictionary.
                ColorIndexTable.FunctionIndexes = indexes;
            }
            // Dictionary<string, int> created without a comparer uses ordinal, case-sensitive
            // string equality, so the label must match a key character for character. A miss is
            // not an error here: control falls out of this if and continues with the
            // custom-function path.
            if (ColorIndexTable.FunctionIndexes.TryGetValue(name, out index)) {
                // Every index from 0 to 347 has a case, and each case returns. Control therefore
                // gets past the switch only when the label is null, absent from the table, or
                // mapped to a value outside that range. Where one method serves several indexes,
                // the extra argument (a flag, count or mode value), if any, is the only thing this
                // code passes differently.
                switch (index) {
                // Case labels match the value each key received during the table build. An index
                // with its own handler, like this one, gets only node and context, so everything
                // the handler computes comes from those two objects.
                case 0:
                    return Abs(node, context);
                // Indexes 1 and 2 make the same call with identical arguments. Any difference in
                // their results can only come from what the handler reads from node or context,
                // for example the node's label.
                case 1: case 2:
                    return EvaluateSevenArgFunction(node, context);
                case 3:
                    return FormatText(node, context);
                case 4:
                    // This two-argument call goes to a different overload of EvaluateArrayValues
                    // than indexes 184 and 185, which add a bool.
                    return EvaluateArrayValues(node, context);
                case 5:
                    return EvaluateAcos(node, context);
                case 6:
                    return Acosh(node, context);
                // EvaluateFunction2 is the handler that most indexes in this switch share. It is
                // called here with no extra argument; a few later cases pass 1 or 2 as a third
                // argument to an overload of it.
                case 7: case 8:
                    return EvaluateFunction2(node, context);
                case 9:
                    return GetRangeSizeOrOne(node, context);
                case 10:
                    return EvaluateAsin(node, context);
                case 11:
                    return Asinh(node, context);
                case 12:
                    return Atan(node, context);
                case 13:
                    return Atan2(node, context);
                case 14:
                    return Atanh(node, context);
                case 15:
                    // The four booleans select behaviour inside EvaluateArrayFunction, and only
                    // three patterns occur in this switch. This index passes all false. Indexes
                    // 92, 133, 179, 213, 278, 297, 327 and 329 pass true, true, true, false.
                    // Indexes 286, 288, 328 and 330 pass false, false, true, false.
                    return EvaluateArrayFunction(node, context, false, false, false, false);
                // Indexes 16 and 17 share EvaluateAverage with identical arguments, as 20 and 21
                // share EvaluateOptionPairs just below.
                case 16: case 17:
                    return EvaluateAverage(node, context);
                // EvaluateCellReferences is reached from 18, 19, 59 and 293, always with node and
                // context only.
                case 18: case 19:
                    return EvaluateCellReferences(node, context);
                case 20: case 21:
                    return EvaluateOptionPairs(node, context);
                // Ten consecutive indexes, 22 through 31, all take the plain two-argument
                // EvaluateFunction2 call.
                case 22: case 23: case 24: case 25: case 26:
                case 27: case 28: case 29: case 30: case 31:
                    return EvaluateFunction2(node, context);
                case 32:
                    return EvaluateFiveValues(node, context);
                case 33:
                    return EvaluateFiveValuesBoolean(node, context);
                case 34:
                    return EvaluateArrayFour(node, context);
                case 35:
                    return RenderFormula(node, context);
                case 36:
                    return EvaluateCeiling(node, context);
                case 37:
                    return CoerceValue(node, context);
                case 38:
                    return EvaluatePairRatio(node, context);
                case 39:
                    return EvaluatePairCovariance(node, context);
                case 40:
                    // EvaluateArrayArguments receives a count of 2 here and at 207, a count of 1
                    // at 199 and 205, and no count at 86. These calls may therefore go to two
                    // different overloads.
                    return EvaluateArrayArguments(node, context, 2);
                case 41:
                    return ResolveOperand(node, context);
                case 42:
                    return EvaluateUnaryNumeric(node, context);
                case 43:
                    return EvaluateTextToNumber(node, context);
                // Indexes 44 and 45 share EvaluateRoundingFunction, and 46 and 47 share
                // EvaluateAggregate, each pair with identical arguments.
                case 44: case 45:
                    return EvaluateRoundingFunction(node, context);
                case 46: case 47:
                    return EvaluateAggregate(node, context);
                case 48:
                    return EvaluateFunction2(node, context);
                case 49:
                    return EvaluateTwoArgFunction(node, context);
                case 50:
                    return EvaluateNumericFunction(node, context);
                case 51:
                    return EvaluateFunction2(node, context);
                case 52:
                    return EvaluateStringFunction(node, context);
                case 53:
                    return EvaluateArrayPair(node, context);
                case 54:
                    return EvaluateCos(node, context);
                case 55:
                    return EvaluateCosh(node, context);
                case 56:
                    return EvaluateSeriesFunction(node, context);
                case 57:
                    return EvaluateMatrixFunction(node, context);
                case 58:
                    return EvaluateSearchFunction(node, context);
                case 59:
                    return EvaluateCellReferences(node, context);
                // Indexes 60 and 61 share EvaluateKeyValueArgs. Indexes 62 through 69 form another
                // run of eight that all use the plain EvaluateFunction2 call.
                case 60: case 61:
                    return EvaluateKeyValueArgs(node, context);
                case 62: case 63: case 64: case 65:
                case 66: case 67: case 68: case 69:
                    return EvaluateFunction2(node, context);
                case 70:
                    // Index 70 passes 2 to EvaluateFunction2. The same value is passed at 161,
                    // 280, 289 and 298 to 300, while 1 is passed at 206, 238, 315 and 347.
                    return EvaluateFunction2(node, context, 2);
                case 71:
                    return EvaluateFunction2(node, context);
                case 72:
                    // EvaluateFunction takes a bool at 72 (true) and at 73 to 83 (false), an int
                    // at 134 to 155 (1, or 2 at 146 and 155), and no extra argument at 129. Those
                    // calls can go to up to three different overloads.
                    return EvaluateFunction(node, context, true);
                case 73: case 74: case 75: case 76: case 77: case 78:
                case 79: case 80: case 81: case 82: case 83:
                    return EvaluateFunction(node, context, false);
                case 84:
                    return ParseDateArgument(node, context);
                case 85:
                    return EvaluateDateDifference2(node, context);
                case 86:
                    return EvaluateArrayArguments(node, context);
                case 87:
                    // EvaluateArrayElements gets a different small integer per index: 0 here, 1 at
                    // 210, 2 at 340, and 3, 4 and 5 at 322, 323 and 324.
                    return EvaluateArrayElements(node, context, 0);
                case 88:
                    return EvaluateRoundedNumber(node, context);
                case 89:
                    return EvaluateFourValueFunction(node, context);
                case 90: case 91:
                    return EvaluateFunction2(node, context);
                case 92:
                    return EvaluateArrayFunction(node, context, true, true, true, false);
                case 93:
                    return EvaluateCompound(node, context);
                case 94:
                    return EvaluateFunction2(node, context);
                case 95: case 96:
                    return EvaluateTextFormat(node, context);
                case 97: case 98:
                    return EvaluateFunction2(node, context);
                case 99:
                    return EvaluateFunction2(node, context);
                case 100:
                    // EvaluateEdate takes a string as its third argument. This index passes the
                    // node's own label, while 335 passes a string returned by CellsColor.b, so the
                    // two indexes differ in that argument alone.
                    return EvaluateEdate(node, context, node.Label());
                case 101:
                    return EvaluateFunction2(node, context);
                case 102:
                    return EvaluateDateOffset(node, context);
                case 103: case 104:
                    return EvaluateFunction2(node, context);
                case 105:
                    // ResolveColorIndexOrValue serves indexes 105, 166, 167, 172, 175, 178, 214
                    // and 321, always with the same two arguments.
                    return ResolveColorIndexOrValue(node, context);
                case 106:
                    return EvaluateCondition(node, context);
                case 107:
                    return Exp(node, context);
                case 108:
                    return EvaluateArrayThree(node, context);
                case 109:
                    return EvaluateFunction2(node, context);
                case 110:
                    return EvaluateFunction2(node, context);
                case 111:
                    return EvaluateFunction2(node, context);
                // Index 112 reads neither node nor context and returns a boxed false. None of the
                // node's arguments are evaluated for it; the same holds for the constant results
                // at 215, 219, 241, 317 and 320.
                case 112:
                    return false;
                case 113:
                    return EvaluateTripleStatistic(node, context);
                case 114:
                    return EvaluatePair2(node, context);
                case 115:
                    // EvaluateFind is shared by 115 and 116, which differ only in the bool. The
                    // same false-then-true pairing appears for EvaluateNode (180, 281),
                    // EvaluateLeft (182, 183), EvaluateArrayValues (184, 185),
                    // EvaluateTextFunction (194, 325), EvaluateMid (201, 202), EvaluateReplace
                    // (262, 263), EvaluateRight (265, 266) and EvaluateLookup (272, 273).
                    return EvaluateFind(node, context, false);
                case 116:
                    return EvaluateFind(node, context, true);
                case 117:
                    return EvaluateTripleRatio(node, context);
                case 118: case 119:
                    return EvaluateFunction2(node, context);
                case 120:
                    return EvaluateFormattedNumber(node, context);
                case 121:
                    return EvaluateModulo(node, context);
                case 122:
                    return EvaluateDistribution(node, context);
                case 123:
                    return EvaluateWeightedFive(node, context);
                case 124:
                    return EvaluateBinaryOperation(node, context);
                case 125:
                    return EvaluateBooleanFour(node, context);
                case 126:
                    return EvaluateThreeValues(node, context);
                case 127:
                    // EvaluateMedian is reached from 127, 128, 181 and 211 with identical
                    // arguments.
                    return EvaluateMedian(node, context);
                case 128:
                    return EvaluateMedian(node, context);
                case 129:
                    return EvaluateFunction(node, context);
                case 130:
                    return EvaluateGeometricMean(node, context);
                case 131:
                    return EvaluateFunction2(node, context);
                case 132:
                    return EvaluateExponential(node, context);
                case 133:
                    return EvaluateArrayFunction(node, context, true, true, true, false);
                case 134: case 135: case 136:
                    return EvaluateFunction(node, context, 1);
                case 137:
                    // Indexes 137 and 332 are handled by static helpers outside this method. Each
                    // is given the evaluator itself (this) along with node and context.
                    return HLookupFunction.Evaluate(this, node, context);
                case 138:
                    return EvaluateTextOrDefault(node, context);
                case 139:
                    return EvaluateFunction2(node, context);
                case 140:
                    return EvaluateArrayArgument(node, context);
                case 141: case 142: case 143: case 144: case 145:
                    return EvaluateFunction(node, context, 1);
                case 146:
                    return EvaluateFunction(node, context, 2);
                case 147: case 148: case 149: case 150:
                case 151: case 152: case 153: case 154:
                    return EvaluateFunction(node, context, 1);
                case 155:
                    return EvaluateFunction(node, context, 2);
                case 156: case 157:
                    // Indexes 156 and 157 both pass the same count of 255 to
                    // EvaluateStringArrayFunction, so nothing in this call distinguishes them.
                    return EvaluateStringArrayFunction(node, context, 255);
                case 158:
                    return EvaluateRangeArguments(node, context);
                case 159:
                    return EvaluateLogicalArgument(node, context);
                case 160:
                    return EvaluateFirstArgument(node, context);
                case 161:
                    return EvaluateFunction2(node, context, 2);
                case 162:
                    return EvaluateFunction2(node, context);
                case 163:
                    return EvaluateSixNumbers(node, context);
                case 164:
                    return CollectNumbersFromArrays(node, context);
                case 165:
                    return IsArrayOrErrorValue(node, context);
                case 166: case 167:
                    return ResolveColorIndexOrValue(node, context);
                case 168:
                    return ExtractTableValue(node, context);
                case 169: case 170:
                    // Indexes 169 and 170 share SelectResultByErrorCode. The neighbouring single
                    // indexes 165, 171, 173, 174 and 177 each have a handler of their own.
                    return SelectResultByErrorCode(node, context);
                case 171:
                    return IsSpecificErrorCode(node, context);
                case 172:
                    return ResolveColorIndexOrValue(node, context);
                case 173:
                    return IsNumericTypeValue(node, context);
                case 174:
                    return IsBlankArgument(node, context);
                case 175:
                    return ResolveColorIndexOrValue(node, context);
                case 176:
                    return EvaluateFunction2(node, context);
                case 177:
                    return IsValidCellReference(node, context);
                case 178:
                    return ResolveColorIndexOrValue(node, context);
                case 179:
                    return EvaluateArrayFunction(node, context, true, true, true, false);
                case 180:
                    return EvaluateNode(node, context, false);
                case 181:
                    return EvaluateMedian(node, context);
                case 182:
                    return EvaluateLeft(node, context, false);
                case 183:
                    return EvaluateLeft(node, context, true);
                case 184:
                    return EvaluateArrayValues(node, context, false);
                case 185:
                    return EvaluateArrayValues(node, context, true);
                case 186:
                    return EvaluateGroupedArray(node, context);
                case 187:
                    return Ln(node, context);
                case 188:
                    return EvaluateFunction2(node, context);
                case 189:
                    return Log10(node, context);
                case 190:
                    return EvaluateElementwiseMath(node, context);
                case 191: case 192:
                    return EvaluateFunction2(node, context);
                case 193:
                    return EvaluateIndexFunction(node, context);
                case 194:
                    return EvaluateTextFunction(node, context, false);
                case 195:
                    return EvaluateWithHelper(node, context);
                case 196:
                    return EvaluateValue(node, context);
                case 197:
                    return EvaluateValueStrict(node, context);
                case 198:
                    return EvaluateMatrixValue(node, context);
                case 199:
                    return EvaluateArrayArguments(node, context, 1);
                case 200:
                    return EvaluateFunction2(node, context);
                case 201:
                    return EvaluateMid(node, context, false);
                case 202:
                    return EvaluateMid(node, context, true);
                case 203:
                    return EvaluateValueWithRange(node, context);
                case 204:
                    return EvaluateValueBuffered(node, context);
                case 205:
                    return EvaluateArrayArguments(node, context, 1);
                case 206:
                    return EvaluateFunction2(node, context, 1);
                case 207:
                    return EvaluateArrayArguments(node, context, 2);
                case 208:
                    return EvaluateMod(node, context);
                case 209:
                    return EvaluateSingleArgument(node, context);
                case 210:
                    return EvaluateArrayElements(node, context, 1);
                case 211:
                    return EvaluateMedian(node, context);
                case 212:
                    return EvaluateMRound(node, context);
                case 213:
                    return EvaluateArrayFunction(node, context, true, true, true, false);
                case 214:
                    return ResolveColorIndexOrValue(node, context);
                case 215:
                    // Index 215 returns the shared ErrorValue3.NotAvailable value directly,
                    // without looking at the node.
                    return ErrorValue3.NotAvailable;
                case 216:
                    return EvaluateFunction2(node, context);
                case 217:
                    return EvaluateWorkdays(node, context);
                case 218:
                    return EvaluateLogicalValue(node, context);
                case 219:
                    // DateTime.Now is read at the moment of evaluation, so evaluating the same
                    // node twice gives different values. The result is a boxed local DateTime that
                    // keeps the time of day, unlike case 320.
                    return DateTime.Now;
                case 220:
                    return EvaluateFunction2(node, context);
                case 221:
                    return EvaluateThreeNumberDistribution(node, context);
                case 222:
                    return EvaluateSingleStatistic(node, context);
                case 223:
                    return EvaluateFourArgumentDistribution(node, context);
                case 224:
                    return EvaluateSingleDistribution(node, context);
                case 225:
                    return EvaluateFiveValueTransform(node, context);
                case 226:
                    return EvaluateNetPresentValue(node, context);
                // Indexes 227 through 234 all use the plain two-argument EvaluateFunction2 call.
                // They are split over two case groups, but every one of them makes the same call.
                case 227: case 228: case 229: case 230:
                    return EvaluateFunction2(node, context);
                case 231: case 232: case 233: case 234:
                    return EvaluateFunction2(node, context);
                case 235:
                    return EvaluateReference(node, context);
                case 236:
                    return EvaluateCondition3(node, context);
                case 237:
                    return EvaluateArrayPairResult(node, context);
                case 238:
                    return EvaluateFunction2(node, context, 1);
                case 239:
                    return EvaluateEquality(node, context);
                case 240:
                    return EvaluateFunction2(node, context);
                case 241:
                    // The literal is the double closest to pi, the same value as Math.PI. It is
                    // returned boxed without reading the node.
                    return 3.141592653589793;
                case 242:
                    return EvaluateIntegerDistribution(node, context);
                case 243:
                    return EvaluatePair(node, context);
                case 244: case 245: case 246:
                    return EvaluateFunction2(node, context);
                case 247:
                    return EvaluateOptionalArguments(node, context);
                case 248:
                    return ProductOfArguments(node, context);
                case 249:
                    return EvaluateProper(node, context);
                case 250:
                    return EvaluateFiveValueRatio(node, context);
                case 251:
                    return EvaluateStatistics(node, context);
                case 252:
                    return EvaluateFiveValueFunction(node, context);
                case 253:
                    return EvaluateFunction2(node, context);
                case 254:
                    return BinaryComparison(node, context);
                case 255:
                    return EvaluateFunction2(node, context);
                case 256:
                    // The lock makes NextDouble calls from different threads run one at a time.
                    // Returning from inside the lock body still releases the lock. Each call
                    // yields a new double from 0 inclusive up to 1 exclusive.
                    lock (randomGenerator) {
                        return randomGenerator.NextDouble();
                    }
                case 257:
                    return EvaluateFunction2(node, context);
                case 258:
                    return RankOfValue(node, context);
                case 259:
                    return ComputeDistribution(node, context);
                case 260:
                    return EvaluateFunction2(node, context);
                case 261:
                    return ExpandArrayTable(node, context);
                case 262:
                    return EvaluateReplace(node, context, false);
                case 263:
                    return EvaluateReplace(node, context, true);
                case 264:
                    return EvaluateRepeat(node, context);
                case 265:
                    return EvaluateRight(node, context, false);
                case 266:
                    return EvaluateRight(node, context, true);
                case 267:
                    return EvaluateFunction2(node, context);
                case 268:
                    // EvaluateConditional receives 0 at 268, -1 at 269 and 1 at 270, and that
                    // value is the only thing that differs between the three indexes.
                    return EvaluateConditional(node, context, 0);
                case 269:
                    return EvaluateConditional(node, context, -1);
                case 270:
                    return EvaluateConditional(node, context, 1);
                case 271:
                    return SumSquaredDifferences(node, context);
                case 272:
                    return EvaluateLookup(node, context, false);
                case 273:
                    return EvaluateLookup(node, context, true);
                case 274:
                    return EvaluateWithArray(node, context);
                case 275:
                    return Sign(node, context);
                case 276:
                    return EvaluateSin(node, context);
                case 277:
                    return EvaluateSinh(node, context);
                case 278:
                    return EvaluateArrayFunction(node, context, true, true, true, false);
                case 279:
                    return EvaluateTriple(node, context);
                case 280:
                    return EvaluateFunction2(node, context, 2);
                case 281:
                    return EvaluateNode(node, context, true);
                case 282:
                    return Sqrt(node, context);
                case 283:
                    return EvaluateFunction2(node, context);
                case 284:
                    return EvaluateFunction2(node, context);
                case 285:
                    return EvaluateSampleStdDev(node, context);
                case 286:
                    return EvaluateArrayFunction(node, context, false, false, true, false);
                case 287:
                    return EvaluatePopulationStdDev(node, context);
                case 288:
                    return EvaluateArrayFunction(node, context, false, false, true, false);
                case 289:
                    return EvaluateFunction2(node, context, 2);
                case 290:
                    return EvaluateText(node, context);
                case 291:
                    return CollectValues(node, context);
                case 292:
                    return EvaluateConditionalSum(node, context);
                case 293:
                    return EvaluateCellReferences(node, context);
                // Indexes 294 and 295 share EvaluatePairedArguments, and 298 to 300 all pass 2 to
                // EvaluateFunction2.
                case 294: case 295:
                    return EvaluatePairedArguments(node, context);
                case 296:
                    return BuildFeatureTensor(node, context);
                case 297:
                    return EvaluateArrayFunction(node, context, true, true, true, false);
                case 298: case 299: case 300:
                    return EvaluateFunction2(node, context, 2);
                case 301:
                    return EvaluateQuad(node, context);
                case 302:
                    return EvaluateFirstArgument2(node, context);
                case 303: case 304: case 305:
                    return EvaluateFunction2(node, context);
                case 306:
                    return Tan(node, context);
                case 307:
                    return Tanh(node, context);
                case 308:
                    return EvaluateThreeValuesBoolean(node, context);
                case 309:
                    return ConvertCellValue(node, context);
                case 310:
                    return EvaluateTimeFraction(node, context);
                case 311:
                    return EvaluateDateValue(node, context);
                case 312:
                    return EvaluatePairStatistic(node, context);
                case 313:
                    return EvaluateArrayOperand(node, context);
                case 314:
                    return TrimArrayValues(node, context);
                case 315:
                    return EvaluateFunction2(node, context, 1);
                case 316:
                    return EvaluateLinear(node, context);
                case 317:
                    return true;
                case 318:
                    return EvaluateRounding(node, context);
                case 319:
                    return EvaluateIndexedLookup(node, context);
                case 320:
                    // DateTime.Today is the current local date with its time part at midnight: a
                    // call made at 14:35 returns the same day at 00:00.
                    return DateTime.Today;
                case 321:
                    return ResolveColorIndexOrValue(node, context);
                case 322:
                    return EvaluateArrayElements(node, context, 3);
                case 323:
                    return EvaluateArrayElements(node, context, 4);
                case 324:
                    return EvaluateArrayElements(node, context, 5);
                case 325:
                    return EvaluateTextFunction(node, context, true);
                case 326:
                    return CoerceToNumber(node, context);
                case 327:
                    return EvaluateArrayFunction(node, context, true, true, true, false);
                case 328:
                    return EvaluateArrayFunction(node, context, false, false, true, false);
                case 329:
                    return EvaluateArrayFunction(node, context, true, true, true, false);
                case 330:
                    return EvaluateArrayFunction(node, context, false, false, true, false);
                case 331:
                    return EvaluateFivePlusFunction(node, context);
                case 332:
                    return ExpressionHelper.Evaluate(this, node, context);
                case 333:
                    return EvaluateTimeArray(node, context);
                case 334:
                    return EvaluateDateDifference(node, context);
                case 335:
                    // Unlike case 100, this third argument does not come from the node. It is the
                    // string CellsColor.b returns for the method's seed.
                    return EvaluateEdate(node, context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", seed));
                case 336: case 337:
                    // Pairs 336/337 and 338/339 each share one handler with identical arguments,
                    // as do 341 to 343 with EvaluateFunction2.
                    return BuildNumericMatrix(node, context);
                case 338: case 339:
                    return ApplyArrayFunction(node, context);
                case 340:
                    return EvaluateArrayElements(node, context, 2);
                case 341: case 342: case 343:
                    return EvaluateFunction2(node, context);
                case 344: case 345:
                    // Indexes 344 and 345 both go to EvaluateYearFrac. Indexes 346 and 347 both go
                    // to EvaluateFunction2, and 347 adds the argument 1.
                    return EvaluateYearFrac(node, context);
                case 346:
                    return EvaluateFunction2(node, context);
                case 347:
                    return EvaluateFunction2(node, context, 1);
                }
            }
        }
        // Reaching this line means the table did not handle the node. With no loadOptions hook
        // there is nothing else that can resolve the name, so the node evaluates to
        // ErrorValue3.Name.
        if (loadOptions == null) {
            return ErrorValue3.Name;
        }
        // Receives the values CollectCellValues extracts from the node's arguments. It becomes the
        // second argument of CallCustomFunction, kept apart from the context list built next.
        ArrayList arguments = new ArrayList();
        // The context list for the hook holds, in order: Context2, the workbook of the current
        // worksheet, the evaluation context, then the references list and the unique-item list. An
        // ArrayList carries no names, so its entries can be told apart only by position or type,
        // and reordering or inserting an Add changes what each slot holds.
        ArrayList parameters = new ArrayList();
        parameters.Add(Context2);
        // The workbook is reached through the current context's worksheet, so this line needs a
        // non-null context.
        parameters.Add(context.GetWorksheet().GetWorkbook());
        parameters.Add(context);
        // Both collections start empty for each call. Whatever the hook finds in them was put
        // there by CollectCellValues for this node alone.
        ArrayList references = new ArrayList();
        UniqueItemList items = new UniqueItemList();
        // One pass over the node fills all three collections: the argument values, the references
        // and the unique items.
        CollectCellValues(node, context, arguments, references, items);
        parameters.Add(references);
        parameters.Add(items);
        // The hook receives the label read again from the node, the collected values and the
        // context list. It may return null, a string, an int, an array, an AreaReference or any
        // other object, and the checks that follow normalize each kind in this order.
        object result = loadOptions.CallCustomFunction(node.Label(), arguments, parameters);
        // A null result is passed back to the caller unchanged.
        if (result == null) {
            return result;
        }
        // String results are checked for error text. When ParseErrorValue recognizes the string it
        // sets isError, and the returned ErrorValue3 replaces the string. Any other string, such
        // as plain text from the hook, is returned as it is.
        if (result is string) {
            // The variable is initialized even though it is passed as out, which requires
            // ParseErrorValue to assign it before returning.
            bool isError = false;
            ErrorValue3 error = AddressEncoder.ParseErrorValue((string)result, out isError);
            if (!isError) {
                return result;
            }
            return error;
        }
        // Only a boxed int is widened: a hook returning 5 yields 5.0. Other numeric types such as
        // long or float match none of the checks below and leave unchanged through the
        // pass-through return.
        if (result is int) {
            return (double)(int)result;
        }
        // Because of array covariance, an object[][] is also an object[], so the jagged case has
        // to be tested first inside this branch; it is returned unchanged. A flat array such as
        // {1, 2, 3} becomes the single element of a new one-element object[], giving { {1, 2, 3}
        // }.
        if (result is object[]) {
            if (result is object[][]) {
                return result;
            }
            object[] wrapped = new object[1];
            wrapped[0] = result;
            return wrapped;
        }
        // Any other result that is not an AreaReference, for example a double, a bool or an
        // ErrorValue3, is returned untouched.
        if (!(result is AreaReference)) {
            return result;
        }
        // An AreaReference is not returned as is. Its range bounds and workbook are read out and
        // passed to Evaluate, so the caller receives whatever that overload produces for the area.
        AreaReference area = (AreaReference)result;
        CellRange5 range = area.GetRange();
        WorkbookContext workbook = area.GetWorkbook();
        // Evaluate takes the bounds as first column, last column, first row, last row. The locals
        // are read in that same order, so a swap here would swap the area's axes.
        int firstColumn = range.firstColumn;
        int lastColumn = range.lastColumn;
        int firstRow = range.firstRow;
        int lastRow = range.lastRow;
        // Array mode follows the calling context. With no context, the area is evaluated with
        // isArray false.
        bool isArray = context != null ? context.IsArrayContext() : false;
        // The last argument is always true at this call, whichever context or area the hook
        // returned.
        return Evaluate(node, workbook, context, firstColumn, lastColumn, firstRow, lastRow, isArray, true);
    }
}
