// Fields held by no folder: FormulaUtil's state and static tables, and the static constructor that fills the tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using MellaRio.Core.Parser.Biff_Records.Formula;
using ParseFunctionInfo = DepthAttribute; // the function table's argument info: DepthAttribute (token type, depth per argument)

namespace MellaRio.Core.Spreadsheet
{
    public partial class FormulaUtil
    {
        // Instance state: number format, workbook, operator priorities (bayw by level, bayx operator -> level,
        // bayy the operators of each level and above), the array row and operand separators, and the parser.
        private NumberFormatInfo bayt;
        private XlsWorkbook bayu;
        private string[][] bayw;
        private SortedList bayx;
        private SortedList[] bayy;
        private string bayz;
        private string baza;
        internal FormulaParser Parser;

        // Function tables: argument info, names both ways and fixed argument counts by function.
        internal static Dictionary<ExcelFunction, Dictionary<Type, ParseFunctionInfo>> bayi = new Dictionary<ExcelFunction, Dictionary<Type, ParseFunctionInfo>>();
        internal static Dictionary<ExcelFunction, string> FunctionIdToAlias = new Dictionary<ExcelFunction, string>();
        internal static Dictionary<string, ExcelFunction> FunctionAliasToId = new Dictionary<string, ExcelFunction>();
        internal static Dictionary<ExcelFunction, int> FunctionIdToParamCount = new Dictionary<ExcelFunction, int>();

        // Error values by name and code (RegisterFunctionType fills them from RecordCodeAttribute2).
        internal static Dictionary<string, ConstructorInfo> ErrorNameToConstructor = new Dictionary<string, ConstructorInfo>();
        private static Dictionary<int, string> ErrorCodeToText = new Dictionary<int, string>();
        private static Dictionary<string, int> bayk = new Dictionary<string, int>();

        // Token factories and a default token of each code (RegisterTokenClass fills them).
        private static Dictionary<FormulaToken, PtgFactory> bayl = new Dictionary<FormulaToken, PtgFactory>();
        private static Dictionary<FormulaToken, Ptg> baym = new Dictionary<FormulaToken, Ptg>();

        private static EventHandler<EvaluateEventArgs> evaluateHandler;

        // Reserved names added to the operator list; their text is held by no folder.
        private static readonly string[] BuiltInNames = new string[0];

        // Name tokens (tName) and extern name tokens (tNameX) of the three token classes.
        private static readonly FormulaToken[] bayq = new FormulaToken[] { FormulaToken.tName1, FormulaToken.tName2, FormulaToken.tName3 };
        private static readonly FormulaToken[] bayp = new FormulaToken[] { FormulaToken.tNameX1, FormulaToken.tNameX2, FormulaToken.tNameX3 };

        internal static FormulaToken[] NameTokenCodes
        {
            get { return bayq; }
        }

        internal static FormulaToken[] NameReferenceCodes
        {
            get { return bayp; }
        }

        // Volatile functions: the parser puts a tAttrVolatile before them (BIFF8 formula tokens).
        internal static readonly ExcelFunction[] bayo = new ExcelFunction[]
        {
            ExcelFunction.RAND, ExcelFunction.NOW, ExcelFunction.OFFSET, ExcelFunction.CELL, ExcelFunction.INDIRECT,
            ExcelFunction.TODAY, ExcelFunction.INFO, ExcelFunction.RANDBETWEEN
        };

        // Functions a version before 2013 (bayr) or before 2016 (bays) cannot hold: no folder lists them.
        private static readonly ExcelFunction[] bayr = new ExcelFunction[0];
        private static readonly ExcelFunction[] bays = new ExcelFunction[0];

        // An extern name: optional path, the bracketed book, the sheet (or the book without brackets), '!', the name.
        private static readonly Regex bayn = new Regex(@"(?<path>(?:[^\[\]!]*[\\/])?)(?<extern>\[[^\]]+\])?(?<table>[^\[\]!]*)!(?<cell>[^!]+)");

        // Break strings of a left binary operand and the token class table (class by depth level, token family and
        // array state): their contents are held by no folder, so they stay unset.
        private static SortedList bayh;
        private static int[][][] bayg;

        // Formula brackets (pairs at the same index) and the quotes inside which brackets do not count.
        private static readonly char[] OpenBrackets = new char[] { '(', '{', '[', '\'', '"' };
        private static readonly char[] CloseBrackets = new char[] { ')', '}', ']', '\'', '"' };
        private static readonly char[] StringBrackets = new char[] { '\'', '"' };

        private static readonly string[] UnaryOperations = new string[] { "+", "-" };
        private static readonly string[] PlusMinusArray = new string[] { "+", "-" };

        // The function table registers under each ExcelFunction member's name (LoadFunctionMetadata): the table in
        // FormulaUtil.RegisterFunctionSignatures gives every function the same blank name, so its second entry would stop the type's start.
        static FormulaUtil()
        {
            RegisterPtgTypes();
            InitializeFunctionTypes();
            LoadFunctionMetadata();
        }
    }
}
