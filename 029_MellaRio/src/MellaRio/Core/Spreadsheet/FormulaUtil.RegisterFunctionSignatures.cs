/*
 * Fills the formula function table by calling AddFunctionEntry once per spreadsheet function, so
 * the table holds exactly the entries listed here. Each call passes an empty string first, then
 * the ExcelFunction member, then an array of DepthAttribute descriptors, then a trailing integer.
 * A descriptor pairs a token type (RelativeRefPtg, ArrayPtg or AreaPtg) with either a single
 * number or an int array such as {2, 1}; many macro-sheet entries pass an empty array instead.
 * Where a function's argument count is fixed, the trailing integer often equals it (0 for PI, 3
 * for DATE), and many variable-count functions such as SUM get -1.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using ParseFunctionInfo = DepthAttribute; // the function table's argument info: DepthAttribute (token type, depth per argument)

namespace MellaRio.Core.Spreadsheet
{
    public partial class FormulaUtil :XlsObject
    {
        /// <summary>
        /// FunctionTable
        /// </summary>
        private static void RegisterFunctionSignatures()
        {
            // This local is given a newly allocated array before every AddFunctionEntry call, so
            // no two entries are handed the same array instance. If AddFunctionEntry keeps the
            // reference, writing into one shared array would change every entry registered with
            // it. Keep the pattern of a fresh `new` per call when adding entries.
            ParseFunctionInfo[] paramInfos;
            //COUNT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // COUNT takes any number of values and gets -1, the value also used for the other
            // open-ended aggregates that follow (SUM, AVERAGE, MIN, MAX). Its descriptor uses 1 on
            // RelativeRefPtg rather than the 2 used by scalar functions such as SIN.
            AddFunctionEntry("", ExcelFunction.COUNT, paramInfos, -1);
            //IF
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IF accepts two or three arguments, so no single count fits and -1 is used. Unlike
            // COUNT, its lone descriptor carries 2 rather than 1.
            AddFunctionEntry("", ExcelFunction.IF, paramInfos, -1);
            //ISNA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ISNA takes exactly one argument, which matches the trailing 1. Its single descriptor
            // of 2 on RelativeRefPtg is the shape repeated by most one-argument tests and math
            // functions further down.
            AddFunctionEntry("", ExcelFunction.ISNA, paramInfos, 1);
            //ISERROR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as ISNA. ISERR, ISTEXT, ISNUMBER, ISBLANK, ISLOGICAL and ISNONTEXT later
            // in the table use this shape too, so a change to one of the IS-family entries usually
            // means checking the others.
            AddFunctionEntry("", ExcelFunction.ISERROR, paramInfos, 1);
            //SUM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // SUM is open-ended (-1), and like COUNT and AVERAGE its descriptor uses 1. That sets
            // the range-taking aggregates apart from single-value functions, which use 2.
            AddFunctionEntry("", ExcelFunction.SUM, paramInfos, -1);
            //AVERAGE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same registration as SUM: one RelativeRefPtg descriptor with 1, and -1 because
            // AVERAGE takes any number of values.
            AddFunctionEntry("", ExcelFunction.AVERAGE, paramInfos, -1);
            //MIN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(ArrayPtg), 3), new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // MIN is the first entry with two descriptors, so its array has length 2. The ArrayPtg
            // descriptor with 3 comes first and is followed by RelativeRefPtg with 1.
            AddFunctionEntry("", ExcelFunction.MIN, paramInfos, -1);
            //MAX
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(ArrayPtg), 3), new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // MAX matches MIN descriptor for descriptor and in the same order. MAXA and MINA
            // further down list these two types in the opposite order, with RelativeRefPtg first.
            AddFunctionEntry("", ExcelFunction.MAX, paramInfos, -1);
            //ROW
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // ROW takes zero or one reference, so its count varies and -1 is used. It also shares
            // COUNT's descriptor value of 1.
            AddFunctionEntry("", ExcelFunction.ROW, paramInfos, -1);
            //COLUMN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // COLUMN accepts an optional reference just like ROW, and its registration is
            // identical: 1 on RelativeRefPtg and -1.
            AddFunctionEntry("", ExcelFunction.COLUMN, paramInfos, -1);
            //NA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // NA takes no arguments, hence 0. It still passes a one-element descriptor array, as
            // PI, TRUE, FALSE, RAND, NOW and TODAY also do, rather than the empty array used by
            // the macro-sheet entries.
            AddFunctionEntry("", ExcelFunction.NA, paramInfos, 0);
            //NPV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2), new ParseFunctionInfo(typeof(AreaPtg), new int[] { 2, 1 }) };
            // This is the only entry in the table that uses AreaPtg, and it uses the int-array
            // form {2, 1}. Read position by position, 2 lines up with NPV's rate argument and 1
            // with the cash-flow values after it. The count is -1 because NPV takes one rate plus
            // any number of values.
            AddFunctionEntry("", ExcelFunction.NPV, paramInfos, -1);
            //STDEV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // STDEV takes one or more values and is registered like SUM, with 1 and -1. STDEVP,
            // STDEVA and STDEVPA further down repeat this shape.
            AddFunctionEntry("", ExcelFunction.STDEV, paramInfos, -1);
            //DOLLAR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DOLLAR takes a number and an optional decimals argument, so its count varies (-1).
            // It uses the scalar descriptor value 2.
            AddFunctionEntry("", ExcelFunction.DOLLAR, paramInfos, -1);
            //FIXED
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FIXED takes one to three arguments and shares DOLLAR's registration exactly.
            AddFunctionEntry("", ExcelFunction.FIXED, paramInfos, -1);
            //SIN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SIN takes a single scalar argument, giving 2 on RelativeRefPtg and a count of 1.
            // COS, TAN, ATAN, SQRT, EXP, LN, LOG10, ABS, INT and SIGN below reuse exactly these
            // values.
            AddFunctionEntry("", ExcelFunction.SIN, paramInfos, 1);
            //COS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as SIN: one argument, so the count is 1.
            AddFunctionEntry("", ExcelFunction.COS, paramInfos, 1);
            //TAN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as SIN: one argument, so the count is 1.
            AddFunctionEntry("", ExcelFunction.TAN, paramInfos, 1);
            //ATAN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ATAN takes one argument, unlike ATAN2 further down, which is registered with 2.
            AddFunctionEntry("", ExcelFunction.ATAN, paramInfos, 1);
            //PI
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // PI takes no arguments, hence 0. Like NA it still passes a one-element descriptor
            // with 1, not an empty array.
            AddFunctionEntry("", ExcelFunction.PI, paramInfos, 0);
            //SQRT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SQRT takes one argument. SQRTPI further down is registered the same way.
            AddFunctionEntry("", ExcelFunction.SQRT, paramInfos, 1);
            //EXP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // EXP takes one argument (count 1) and uses the scalar descriptor 2.
            AddFunctionEntry("", ExcelFunction.EXP, paramInfos, 1);
            //LN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LN takes exactly one argument, unlike LOG further down, which allows an optional
            // base and is registered with -1.
            AddFunctionEntry("", ExcelFunction.LN, paramInfos, 1);
            //LOG10
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LOG10 takes exactly one argument and is registered like LN.
            AddFunctionEntry("", ExcelFunction.LOG10, paramInfos, 1);
            //ABS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ABS takes one argument, with the same scalar shape as SIN.
            AddFunctionEntry("", ExcelFunction.ABS, paramInfos, 1);
            //INT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // INT takes exactly one argument, unlike TRUNC further down, which allows an optional
            // digit count and is registered with -1.
            AddFunctionEntry("", ExcelFunction.INT, paramInfos, 1);
            //SIGN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SIGN takes a single number, so the count is 1.
            AddFunctionEntry("", ExcelFunction.SIGN, paramInfos, 1);
            //ROUND
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ROUND requires both a number and a digit count, which gives the 2 here. ROUNDUP and
            // ROUNDDOWN further down use the same values.
            AddFunctionEntry("", ExcelFunction.ROUND, paramInfos, 2);
            //HEX2BIN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // HEX2BIN uses a single-number descriptor and a count of 1, while HEX2OCT two entries
            // below uses the {1, 2} array form and -1, so the two hex conversions are not
            // registered alike.
            AddFunctionEntry("", ExcelFunction.HEX2BIN, paramInfos, 1);
            //HEX2DEC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // HEX2DEC takes exactly one argument, so the count is 1.
            AddFunctionEntry("", ExcelFunction.HEX2DEC, paramInfos, 1);
            //HEX2OCT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // HEX2OCT takes a number and an optional places argument. It uses the int-array form
            // {1, 2} with -1, a pair that DEC2BIN, DEC2HEX, DEC2OCT, OCT2BIN and OCT2HEX repeat.
            AddFunctionEntry("", ExcelFunction.HEX2OCT, paramInfos, -1);
            //BIN2DEC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // BIN2DEC, BIN2HEX and BIN2OCT each pass a single 2 with -1. OCT2DEC pairs the same
            // descriptor with 1 instead, so the binary and octal to-decimal entries differ in
            // their counts.
            AddFunctionEntry("", ExcelFunction.BIN2DEC, paramInfos, -1);
            //BIN2HEX
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as BIN2DEC: a single 2 descriptor with -1.
            AddFunctionEntry("", ExcelFunction.BIN2HEX, paramInfos, -1);
            //BIN2OCT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as BIN2DEC: a single 2 descriptor with -1.
            AddFunctionEntry("", ExcelFunction.BIN2OCT, paramInfos, -1);
            //DEC2BIN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // Uses {1, 2} with -1, matching HEX2OCT. DEC2BIN takes a number and an optional places
            // argument.
            AddFunctionEntry("", ExcelFunction.DEC2BIN, paramInfos, -1);
            //DEC2HEX
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // Same {1, 2} and -1 pairing as DEC2BIN.
            AddFunctionEntry("", ExcelFunction.DEC2HEX, paramInfos, -1);
            //DEC2OCT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // Same {1, 2} and -1 pairing as DEC2BIN.
            AddFunctionEntry("", ExcelFunction.DEC2OCT, paramInfos, -1);
            //OCT2BIN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // Same {1, 2} and -1 pairing as DEC2BIN.
            AddFunctionEntry("", ExcelFunction.OCT2BIN, paramInfos, -1);
            //OCT2DEC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // OCT2DEC takes a single argument and, unlike its octal neighbours, is registered with
            // a plain 2 descriptor and a count of 1.
            AddFunctionEntry("", ExcelFunction.OCT2DEC, paramInfos, 1);
            //OCT2HEX
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // Returns to the {1, 2} and -1 form used by the other conversions that accept an
            // optional places argument.
            AddFunctionEntry("", ExcelFunction.OCT2HEX, paramInfos, -1);
            //ODDFPRICE            
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The odd-period bond functions take eight or nine arguments (seven or eight for the
            // last-period pair), so each gets -1 and a single 2 descriptor.
            AddFunctionEntry("", ExcelFunction.ODDFPRICE, paramInfos, -1);
            //ODDFYIELD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as ODDFPRICE.
            AddFunctionEntry("", ExcelFunction.ODDFYIELD, paramInfos, -1);
            //ODDLPRICE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as ODDFPRICE; ODDLPRICE has one fewer required argument but is
            // still open-ended here.
            AddFunctionEntry("", ExcelFunction.ODDLPRICE, paramInfos, -1);
            //ODDLYIELD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as ODDLPRICE.
            AddFunctionEntry("", ExcelFunction.ODDLYIELD, paramInfos, -1);
            //ISEVEN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ISEVEN takes one number, so the count is 1, matching ISODD below.
            AddFunctionEntry("", ExcelFunction.ISEVEN, paramInfos, 1);
            //ISODD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ISODD takes one number, so the count is 1.
            AddFunctionEntry("", ExcelFunction.ISODD, paramInfos, 1);
            //AVERAGEIFS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // AVERAGEIFS takes a range followed by any number of criteria pairs, so its count is
            // -1.
            AddFunctionEntry("", ExcelFunction.AVERAGEIFS, paramInfos, -1);
            // AVERAGEIF           
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // AVERAGEIF takes two or three arguments and uses -1 with a plain 2 descriptor. SUMIF
            // and COUNTIF further down use int-array descriptors instead.
            AddFunctionEntry("", ExcelFunction.AVERAGEIF, paramInfos, -1);
            //CONVERT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CONVERT needs a number plus a from-unit and a to-unit, which gives the count of 3.
            AddFunctionEntry("", ExcelFunction.CONVERT, paramInfos, 3);
            //COMPLEX
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // COMPLEX takes two or three arguments (the suffix is optional), so the count is -1.
            AddFunctionEntry("", ExcelFunction.COMPLEX, paramInfos, -1);
            //COUPDAYBS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The six COUP functions are registered with 4, their full argument count including
            // the optional basis. They share the scalar descriptor 2.
            AddFunctionEntry("", ExcelFunction.COUPDAYBS, paramInfos, 4);
            //COUPDAYS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as COUPDAYBS: 2 and 4.
            AddFunctionEntry("", ExcelFunction.COUPDAYS, paramInfos, 4);
            //COUPDAYSNC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as COUPDAYBS: 2 and 4.
            AddFunctionEntry("", ExcelFunction.COUPDAYSNC, paramInfos, 4);
            //COUPNCD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as COUPDAYBS: 2 and 4.
            AddFunctionEntry("", ExcelFunction.COUPNCD, paramInfos, 4);
            //COUPNUM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as COUPDAYBS: 2 and 4.
            AddFunctionEntry("", ExcelFunction.COUPNUM, paramInfos, 4);
            //COUPPCD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as COUPDAYBS: 2 and 4.
            AddFunctionEntry("", ExcelFunction.COUPPCD, paramInfos, 4);
            //DELTA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // DELTA takes one or two numbers and uses the {1, 2} array with -1, as GESTEP and ERF
            // do.
            AddFunctionEntry("", ExcelFunction.DELTA, paramInfos, -1);
            //DISC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DISC has an optional basis argument, so its count varies and -1 is used.
            AddFunctionEntry("", ExcelFunction.DISC, paramInfos, -1);
            //DOLLARDE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DOLLARDE takes exactly a price and a fraction, giving the count of 2. DOLLARFR below
            // is the same.
            AddFunctionEntry("", ExcelFunction.DOLLARDE, paramInfos, 2);
            //DOLLARFR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as DOLLARDE.
            AddFunctionEntry("", ExcelFunction.DOLLARFR, paramInfos, 2);
            //DURATION
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DURATION has an optional basis argument, so its count varies (-1).
            AddFunctionEntry("", ExcelFunction.DURATION, paramInfos, -1);
            //EDATE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // EDATE takes a start date and a month count, which gives 2. EOMONTH below uses the
            // same values.
            AddFunctionEntry("", ExcelFunction.EDATE, paramInfos, 2);
            //EFFECT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // EFFECT takes exactly a nominal rate and a period count, giving 2.
            AddFunctionEntry("", ExcelFunction.EFFECT, paramInfos, 2);
            //EOMONTH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // EOMONTH takes a start date and a month offset, giving 2.
            AddFunctionEntry("", ExcelFunction.EOMONTH, paramInfos, 2);
            //ERF
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // ERF accepts one or two limits and uses the {1, 2} array with -1. ERFC below takes
            // one argument and uses a single 2 descriptor with 1.
            AddFunctionEntry("", ExcelFunction.ERF, paramInfos, -1);
            //ERFC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ERFC takes exactly one argument, so the count is 1.
            AddFunctionEntry("", ExcelFunction.ERFC, paramInfos, 1);
            //FACTDOUBLE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FACTDOUBLE takes a single number, giving 1.
            AddFunctionEntry("", ExcelFunction.FACTDOUBLE, paramInfos, 1);
            //GESTEP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // GESTEP has an optional step argument and shares DELTA's {1, 2} and -1 registration.
            AddFunctionEntry("", ExcelFunction.GESTEP, paramInfos, -1);
            //IFERROR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IFERROR takes exactly a value and a fallback, giving 2.
            AddFunctionEntry("", ExcelFunction.IFERROR, paramInfos, 2);
            //IMABS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IMABS and the following IM functions up to IMLOG2 each take one complex number,
            // giving 1 with the scalar descriptor 2.
            AddFunctionEntry("", ExcelFunction.IMABS, paramInfos, 1);
            //IMAGINARY
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // One argument, so 1, in the same form as IMABS.
            AddFunctionEntry("", ExcelFunction.IMAGINARY, paramInfos, 1);
            //IMARGUMENT 
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // One argument, so 1, in the same form as IMABS.
            AddFunctionEntry("", ExcelFunction.IMARGUMENT, paramInfos, 1);
            //IMCONJUGATE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // One argument, so 1, in the same form as IMABS.
            AddFunctionEntry("", ExcelFunction.IMCONJUGATE, paramInfos, 1);
            //IMCOS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // One argument, so 1, in the same form as IMABS.
            AddFunctionEntry("", ExcelFunction.IMCOS, paramInfos, 1);
            //IMEXP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // One argument, so 1, in the same form as IMABS.
            AddFunctionEntry("", ExcelFunction.IMEXP, paramInfos, 1);
            //IMLN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // One argument, so 1, in the same form as IMABS.
            AddFunctionEntry("", ExcelFunction.IMLN, paramInfos, 1);
            //IMLOG10
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // One argument, so 1, in the same form as IMABS.
            AddFunctionEntry("", ExcelFunction.IMLOG10, paramInfos, 1);
            //IMLOG2
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // One argument, so 1, in the same form as IMABS.
            AddFunctionEntry("", ExcelFunction.IMLOG2, paramInfos, 1);
            //IMPOWER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IMPOWER takes a complex number and a power, giving 2.
            AddFunctionEntry("", ExcelFunction.IMPOWER, paramInfos, 2);
            //IMPRODUCT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IMPRODUCT multiplies any number of complex values, so its count is -1; IMSUM below
            // is the same.
            AddFunctionEntry("", ExcelFunction.IMPRODUCT, paramInfos, -1);
            //IMREAL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IMREAL takes one complex number, giving 1.
            AddFunctionEntry("", ExcelFunction.IMREAL, paramInfos, 1);
            //IMSIN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IMSIN takes one complex number, giving 1.
            AddFunctionEntry("", ExcelFunction.IMSIN, paramInfos, 1);
            //IMSQRT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IMSQRT takes one complex number, giving 1.
            AddFunctionEntry("", ExcelFunction.IMSQRT, paramInfos, 1);
            //IMSUB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IMSUB subtracts exactly two complex numbers, giving 2; IMDIV below has the same
            // two-operand form.
            AddFunctionEntry("", ExcelFunction.IMSUB, paramInfos, 2);
            //IMSUM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IMSUM adds any number of complex values, so its count is -1.
            AddFunctionEntry("", ExcelFunction.IMSUM, paramInfos, -1);
            //IMDIV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IMDIV divides exactly two complex numbers, giving 2.
            AddFunctionEntry("", ExcelFunction.IMDIV, paramInfos, 2);
            //LCM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LCM takes any number of integers (-1); GCD below is registered the same way.
            AddFunctionEntry("", ExcelFunction.LCM, paramInfos, -1);
            //SUMIFS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SUMIFS takes a sum range plus repeated range/criteria pairs, so its count is -1 and
            // it uses a plain 2 descriptor, unlike SUMIF's {1, 2, 1}.
            AddFunctionEntry("", ExcelFunction.SUMIFS, paramInfos, -1);
            //GCD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // GCD takes any number of integers, so its count is -1.
            AddFunctionEntry("", ExcelFunction.GCD, paramInfos, -1);
            //COUNTIFS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // COUNTIFS takes repeated range/criteria pairs, so the count is -1. Its descriptor is
            // a plain 2, unlike COUNTIF's {1, 2}.
            AddFunctionEntry("", ExcelFunction.COUNTIFS, paramInfos, -1);
            //ACCRINT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ACCRINT has optional trailing arguments, so its count varies (-1).
            AddFunctionEntry("", ExcelFunction.ACCRINT, paramInfos, -1);
            //ACCRINTM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ACCRINTM has an optional basis argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.ACCRINTM, paramInfos, -1);
            //AGGREGATE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // AGGREGATE lists RelativeRefPtg with 1 followed by ArrayPtg with 3. This is the order
            // also used by INDEX, TREND, PRODUCT and MEDIAN, the reverse of MIN and MAX.
            AddFunctionEntry("", ExcelFunction.AGGREGATE, paramInfos, -1);
            //AMORDEGRC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // AMORDEGRC has an optional basis argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.AMORDEGRC, paramInfos, -1);
            //AMORLINC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as AMORDEGRC.
            AddFunctionEntry("", ExcelFunction.AMORLINC, paramInfos, -1);
            // BAHTTEXT with one arguments
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // BAHTTEXT takes a single number, matching the trailing 1 and its own comment.
            AddFunctionEntry("", ExcelFunction.BAHTTEXT, paramInfos, 1);
            //BESSELI
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Each Bessel function takes a value x and an order n, giving 2 with the scalar
            // descriptor.
            AddFunctionEntry("", ExcelFunction.BESSELI, paramInfos, 2);
            //BESSELJ
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as BESSELI.
            AddFunctionEntry("", ExcelFunction.BESSELJ, paramInfos, 2);
            //BESSELK
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as BESSELI.
            AddFunctionEntry("", ExcelFunction.BESSELK, paramInfos, 2);
            //BESSELY
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as BESSELI.
            AddFunctionEntry("", ExcelFunction.BESSELY, paramInfos, 2);
            //CUBEKPIMEMBER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The cube functions with optional arguments get -1. CUBESETCOUNT and
            // CUBEMEMBERPROPERTY below have fixed counts and are registered with 1 and 3.
            AddFunctionEntry("", ExcelFunction.CUBEKPIMEMBER, paramInfos, -1);
            //CUBEMEMBER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CUBEMEMBER has an optional caption argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.CUBEMEMBER, paramInfos, -1);
            //CUBERANKEDMEMBER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CUBERANKEDMEMBER has an optional caption argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.CUBERANKEDMEMBER, paramInfos, -1);
            //CUBESET
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CUBESET takes two to five arguments, so its count is -1.
            AddFunctionEntry("", ExcelFunction.CUBESET, paramInfos, -1);
            //CUBESETCOUNT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CUBESETCOUNT takes only a set, giving 1.
            AddFunctionEntry("", ExcelFunction.CUBESETCOUNT, paramInfos, 1);
            //CUBEMEMBERPROPERTY
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CUBEMEMBERPROPERTY takes exactly a connection, a member expression and a property,
            // giving 3.
            AddFunctionEntry("", ExcelFunction.CUBEMEMBERPROPERTY, paramInfos, 3);
            //CUMIPMT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CUMIPMT has six required arguments and no optional ones, hence 6, the largest count
            // in this table; CUMPRINC below matches.
            AddFunctionEntry("", ExcelFunction.CUMIPMT, paramInfos, 6);
            //CUMPRINC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as CUMIPMT: 2 and 6.
            AddFunctionEntry("", ExcelFunction.CUMPRINC, paramInfos, 6);
            //FVSCHEDULE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FVSCHEDULE takes exactly a principal and a rate schedule, giving 2.
            AddFunctionEntry("", ExcelFunction.FVSCHEDULE, paramInfos, 2);
            //INTRATE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // INTRATE has an optional basis argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.INTRATE, paramInfos, -1);
            //CUBEVALUE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CUBEVALUE takes a connection followed by any number of member expressions, so its
            // count is -1.
            AddFunctionEntry("", ExcelFunction.CUBEVALUE, paramInfos, -1);
            //MDURATION
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // MDURATION has an optional basis argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.MDURATION, paramInfos, -1);
            //MROUND
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // MROUND takes exactly a number and a multiple, giving 2.
            AddFunctionEntry("", ExcelFunction.MROUND, paramInfos, 2);
            //MULTINOMIAL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // MULTINOMIAL takes any number of values, so its count is -1.
            AddFunctionEntry("", ExcelFunction.MULTINOMIAL, paramInfos, -1);
            //NETWORKDAYS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NETWORKDAYS has an optional holidays argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.NETWORKDAYS, paramInfos, -1);
            //NOMINAL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NOMINAL takes exactly an effective rate and a period count, giving 2.
            AddFunctionEntry("", ExcelFunction.NOMINAL, paramInfos, 2);
            //PRICE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // PRICE, PRICEDISC and PRICEMAT each end with an optional basis argument, so each gets
            // -1.
            AddFunctionEntry("", ExcelFunction.PRICE, paramInfos, -1);
            //PRICEDISC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as PRICE: optional basis, so -1.
            AddFunctionEntry("", ExcelFunction.PRICEDISC, paramInfos, -1);
            //PRICEMAT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as PRICE: optional basis, so -1.
            AddFunctionEntry("", ExcelFunction.PRICEMAT, paramInfos, -1);
            //QUOTIENT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // QUOTIENT takes exactly a numerator and a denominator, giving 2.
            AddFunctionEntry("", ExcelFunction.QUOTIENT, paramInfos, 2);
            //RANDBETWEEN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // RANDBETWEEN takes exactly a lower and an upper bound, giving 2.
            AddFunctionEntry("", ExcelFunction.RANDBETWEEN, paramInfos, 2);
            //RECEIVED
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // RECEIVED has an optional basis argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.RECEIVED, paramInfos, -1);
            //SERIESSUM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SERIESSUM takes exactly x, n, m and the coefficients, giving 4.
            AddFunctionEntry("", ExcelFunction.SERIESSUM, paramInfos, 4);
            //SQRTPI
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SQRTPI takes one number, giving 1.
            AddFunctionEntry("", ExcelFunction.SQRTPI, paramInfos, 1);
            //TBILLEQ
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The three TBILL functions take exactly settlement, maturity and a third value,
            // giving 3 each.
            AddFunctionEntry("", ExcelFunction.TBILLEQ, paramInfos, 3);
            //TBILLPRICE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as TBILLEQ.
            AddFunctionEntry("", ExcelFunction.TBILLPRICE, paramInfos, 3);
            //TBILLYIELD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as TBILLEQ.
            AddFunctionEntry("", ExcelFunction.TBILLYIELD, paramInfos, 3);
            //WEEKNUM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // WEEKNUM has an optional return-type argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.WEEKNUM, paramInfos, -1);
            //WORKDAY
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // WORKDAY has an optional holidays argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.WORKDAY, paramInfos, -1);
            // XIRR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // XIRR has an optional guess argument, so its count is -1, while XNPV below has a
            // fixed count of 3.
            AddFunctionEntry("", ExcelFunction.XIRR, paramInfos, -1);
            //XNPV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // XNPV takes exactly a rate, the values and the dates, giving 3.
            AddFunctionEntry("", ExcelFunction.XNPV, paramInfos, 3);
            //YEARFRAC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // YEARFRAC has an optional basis argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.YEARFRAC, paramInfos, -1);
            //YIELD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // YIELD, YIELDDISC and YIELDMAT each end with an optional basis argument, so each gets
            // -1.
            AddFunctionEntry("", ExcelFunction.YIELD, paramInfos, -1);
            //YIELDDISC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as YIELD.
            AddFunctionEntry("", ExcelFunction.YIELDDISC, paramInfos, -1);
            //YIELDMAT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as YIELD.
            AddFunctionEntry("", ExcelFunction.YIELDMAT, paramInfos, -1);
            //WORKDAY.INTL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The enum member name drops the dot shown in the comment. It takes two to four
            // arguments, so its count is -1.
            AddFunctionEntry("", ExcelFunction.WORKDAYINTL, paramInfos, -1);
            //BETA.INV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The dotted statistics names map to underscore members (BETA_INV here). BETA.INV has
            // optional bounds, so its count is -1.
            AddFunctionEntry("", ExcelFunction.BETA_INV, paramInfos, -1);
            //BINOM.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // BINOM.DIST takes four required arguments, giving 4. BINOMDIST further down is
            // registered with the same values.
            AddFunctionEntry("", ExcelFunction.BINOM_DIST, paramInfos, 4);
            //BINOM.INV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // BINOM.INV takes exactly three arguments, giving 3.
            AddFunctionEntry("", ExcelFunction.BINOM_INV, paramInfos, 3);
            //CEILING.PRECISE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CEILING.PRECISE has an optional significance argument, so its count is -1, unlike
            // CEILING further down, which is registered with 2.
            AddFunctionEntry("", ExcelFunction.CEILING_PRECISE, paramInfos, -1);
            //CHISQ.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CHISQ.DIST takes x, the degrees of freedom and a cumulative flag, giving 3.
            AddFunctionEntry("", ExcelFunction.CHISQ_DIST, paramInfos, 3);
            //CHISQ.DIST.RT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The right-tailed form drops the cumulative flag, so it takes 2 arguments.
            AddFunctionEntry("", ExcelFunction.CHISQ_DIST_RT, paramInfos, 2);
            //CHISQ.INV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CHISQ.INV takes a probability and the degrees of freedom, giving 2.
            AddFunctionEntry("", ExcelFunction.CHISQ_INV, paramInfos, 2);
            //CHISQ.INV.RT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same count as CHISQ.INV: 2.
            AddFunctionEntry("", ExcelFunction.CHISQ_INV_RT, paramInfos, 2);
            //CHISQ.TEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CHISQ.TEST takes an actual range and an expected range, giving 2. It still uses the
            // scalar descriptor 2, while CHITEST further down uses 3.
            AddFunctionEntry("", ExcelFunction.CHISQ_TEST, paramInfos, 2);
            //CONFIDENCE.NORM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CONFIDENCE.NORM takes alpha, a standard deviation and a size, giving 3.
            AddFunctionEntry("", ExcelFunction.CONFIDENCE_NORM, paramInfos, 3);
            //CONFIDENCE.T
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as CONFIDENCE.NORM.
            AddFunctionEntry("", ExcelFunction.CONFIDENCE_T, paramInfos, 3);
            //COVARIANCE.P
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // COVARIANCE.P takes two arrays, giving 2. It uses the descriptor 2, while COVAR
            // further down uses 3.
            AddFunctionEntry("", ExcelFunction.COVARIANCE_P, paramInfos, 2);
            //COVARIANCE.S
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as COVARIANCE.P.
            AddFunctionEntry("", ExcelFunction.COVARIANCE_S, paramInfos, 2);
            //ERF.PRECISE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ERF.PRECISE takes one argument, giving 1.
            AddFunctionEntry("", ExcelFunction.ERF_PRECISE, paramInfos, 1);
            //ERFC.PRECISE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ERFC.PRECISE takes one argument, giving 1.
            AddFunctionEntry("", ExcelFunction.ERFC_PRECISE, paramInfos, 1);
            //F.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // F.DIST takes x, two degree-of-freedom values and a cumulative flag, giving 4.
            AddFunctionEntry("", ExcelFunction.F_DIST, paramInfos, 4);
            //F.DIST.RT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The right-tailed form drops the cumulative flag, so it takes 3 arguments.
            AddFunctionEntry("", ExcelFunction.F_DIST_RT, paramInfos, 3);
            //F.INV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // F.INV takes a probability and two degree-of-freedom values, giving 3.
            AddFunctionEntry("", ExcelFunction.F_INV, paramInfos, 3);
            //F.TEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // F.TEST takes two arrays, giving 2.
            AddFunctionEntry("", ExcelFunction.F_TEST, paramInfos, 2);
            //FLOOR.PRECISE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FLOOR.PRECISE has an optional significance argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.FLOOR_PRECISE, paramInfos, -1);
            //F.INV.RT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // F.INV.RT takes three arguments like F.INV, giving 3.
            AddFunctionEntry("", ExcelFunction.F_INV_RT, paramInfos, 3);
            //GAMMA.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // GAMMA.DIST takes four arguments, giving 4.
            AddFunctionEntry("", ExcelFunction.GAMMA_DIST, paramInfos, 4);
            //GAMMA.INV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // GAMMA.INV takes three arguments, giving 3.
            AddFunctionEntry("", ExcelFunction.GAMMA_INV, paramInfos, 3);
            //GAMMALN.PRECISE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // GAMMALN.PRECISE takes one argument, giving 1.
            AddFunctionEntry("", ExcelFunction.GAMMALN_PRECISE, paramInfos, 1);
            //HYPGEOM.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // HYPGEOM.DIST takes five arguments, including the cumulative flag that HYPGEOMDIST
            // further down lacks, so this entry gets 5 and that one 4.
            AddFunctionEntry("", ExcelFunction.HYPGEOM_DIST, paramInfos, 5);
            //LOGNORM.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LOGNORM.DIST takes four arguments, one more than LOGNORMDIST further down, which is
            // registered with 3.
            AddFunctionEntry("", ExcelFunction.LOGNORM_DIST, paramInfos, 4);
            //LOGNORM.INV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LOGNORM.INV takes three arguments, giving 3.
            AddFunctionEntry("", ExcelFunction.LOGNORM_INV, paramInfos, 3);
            //MODE.MULT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // MODE.MULT and MODE.SNGL take any number of values, so each gets -1.
            AddFunctionEntry("", ExcelFunction.MODE_MULT, paramInfos, -1);
            //MODE.SNGL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as MODE.MULT.
            AddFunctionEntry("", ExcelFunction.MODE_SNGL, paramInfos, -1);
            //NEGBINOM.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NEGBINOM.DIST adds a cumulative flag to NEGBINOMDIST, so this entry gets 4 and that
            // one 3.
            AddFunctionEntry("", ExcelFunction.NEGBINOM_DIST, paramInfos, 4);
            //NETWORKDAYS.INTL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NETWORKDAYS.INTL takes two to four arguments, so its count is -1.
            AddFunctionEntry("", ExcelFunction.NETWORKDAYS_INTL, paramInfos, -1);
            //NORM.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NORM.DIST takes four arguments, giving 4.
            AddFunctionEntry("", ExcelFunction.NORM_DIST, paramInfos, 4);
            //NORM.INV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NORM.INV takes three arguments, giving 3.
            AddFunctionEntry("", ExcelFunction.NORM_INV, paramInfos, 3);
            //NORM.S.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NORM.S.DIST adds a cumulative flag to NORMSDIST, so this entry gets 2 and that one
            // 1.
            AddFunctionEntry("", ExcelFunction.NORM_S_DIST, paramInfos, 2);
            //PERCENTILE.EXC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // PERCENTILE.EXC takes an array and k, giving 2.
            AddFunctionEntry("", ExcelFunction.PERCENTILE_EXC, paramInfos, 2);
            //PERCENTILE.INC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // PERCENTILE.INC takes two arguments like PERCENTILE, but uses a plain 2 descriptor
            // where PERCENTILE uses {1, 2}.
            AddFunctionEntry("", ExcelFunction.PERCENTILE_INC, paramInfos, 2);
            //PERCENTRANK.EXC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // PERCENTRANK.EXC has an optional significance argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.PERCENTRANK_EXC, paramInfos, -1);
            //PERCENTRANK.INC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as PERCENTRANK.EXC.
            AddFunctionEntry("", ExcelFunction.PERCENTRANK_INC, paramInfos, -1);
            //POISSON.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // POISSON.DIST takes three arguments, giving 3.
            AddFunctionEntry("", ExcelFunction.POISSON_DIST, paramInfos, 3);
            //QUARTILE.EXC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // QUARTILE.EXC takes an array and a quartile number, giving 2.
            AddFunctionEntry("", ExcelFunction.QUARTILE_EXC, paramInfos, 2);
            //QUARTILE.INC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // QUARTILE.INC takes the same two arguments, but uses a plain 2 descriptor where
            // QUARTILE uses {1, 2}.
            AddFunctionEntry("", ExcelFunction.QUARTILE_INC, paramInfos, 2);
            //RANK.AVG
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // RANK.AVG has an optional order argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.RANK_AVG, paramInfos, -1);
            //RANK.EQ
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as RANK.AVG. RANK further down uses the {2, 1} array form instead.
            AddFunctionEntry("", ExcelFunction.RANK_EQ, paramInfos, -1);
            //STDEV.P
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // STDEV.P uses a descriptor of 2, while the older STDEVP uses 1; both get -1.
            AddFunctionEntry("", ExcelFunction.STDEV_P, paramInfos, -1);
            //STDEV.S
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as STDEV.P.
            AddFunctionEntry("", ExcelFunction.STDEV_S, paramInfos, -1);
            //T.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // T.DIST takes x, the degrees of freedom and a cumulative flag, giving 3.
            AddFunctionEntry("", ExcelFunction.T_DIST, paramInfos, 3);
            //T.DIST.2T
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The two-tailed form takes only x and the degrees of freedom, giving 2.
            AddFunctionEntry("", ExcelFunction.T_DIST_2T, paramInfos, 2);
            //T.DIST.RT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The right-tailed form takes only x and the degrees of freedom, giving 2.
            AddFunctionEntry("", ExcelFunction.T_DIST_RT, paramInfos, 2);
            //T.INV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // T.INV takes a probability and the degrees of freedom, giving 2.
            AddFunctionEntry("", ExcelFunction.T_INV, paramInfos, 2);
            //VAR.P
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // VAR.P and VAR.S take any number of values, so each gets -1.
            AddFunctionEntry("", ExcelFunction.VAR_P, paramInfos, -1);
            //VAR.S
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as VAR.P.
            AddFunctionEntry("", ExcelFunction.VAR_S, paramInfos, -1);
            //WEIBULL.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // WEIBULL.DIST takes four arguments, giving 4.
            AddFunctionEntry("", ExcelFunction.WEIBULL_DIST, paramInfos, 4);
            //Z.TEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Z.TEST has an optional sigma argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.Z_TEST, paramInfos, -1);
            //LOOKUP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 2, 1, 1 }), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // LOOKUP takes two or three arguments (-1). Its first descriptor is the three-number
            // array {2, 2 then 1, 1} form, written {2, 1, 1}, and it is followed by ArrayPtg with
            // 3.
            AddFunctionEntry("", ExcelFunction.LOOKUP, paramInfos, -1);
            //INDEX
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // INDEX takes two to four arguments, so its count is -1. It has one RelativeRefPtg
            // descriptor with 1 and one ArrayPtg descriptor with 3.
            AddFunctionEntry("", ExcelFunction.INDEX, paramInfos, -1);
            //REPT
            paramInfos = new ParseFunctionInfo[0];
            // Like CHOOSE, DATEDIF, ASC and DBCS, REPT passes an empty descriptor array, even
            // though its count of 2 still matches REPT's text and repeat-count arguments.
            AddFunctionEntry("", ExcelFunction.REPT, paramInfos, 2);
            //MID
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // MID takes text, a start position and a length, giving 3.
            AddFunctionEntry("", ExcelFunction.MID, paramInfos, 3);
            //LEN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LEN takes one argument, giving 1.
            AddFunctionEntry("", ExcelFunction.LEN, paramInfos, 1);
            //VALUE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // VALUE takes one argument, giving 1.
            AddFunctionEntry("", ExcelFunction.VALUE, paramInfos, 1);
            //TRUE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // TRUE takes no arguments, giving 0, yet it still has a one-element descriptor with 1;
            // FALSE below is identical.
            AddFunctionEntry("", ExcelFunction.TRUE, paramInfos, 0);
            //FALSE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as TRUE.
            AddFunctionEntry("", ExcelFunction.FALSE, paramInfos, 0);
            //AND
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // AND takes any number of logical values, so its count is -1; OR below matches.
            AddFunctionEntry("", ExcelFunction.AND, paramInfos, -1);
            //OR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as AND.
            AddFunctionEntry("", ExcelFunction.OR, paramInfos, -1);
            //NOT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NOT takes a single logical value, giving 1.
            AddFunctionEntry("", ExcelFunction.NOT, paramInfos, 1);
            //MOD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // MOD takes exactly a number and a divisor, giving 2.
            AddFunctionEntry("", ExcelFunction.MOD, paramInfos, 2);
            //DCOUNT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Each database function (DCOUNT, DSUM, DAVERAGE, DMIN, DMAX, DSTDEV and later DVAR,
            // DPRODUCT, DSTDEVP, DVARP, DCOUNTA, DGET) takes a database, a field and criteria,
            // giving 3. Each uses the descriptor 1.
            AddFunctionEntry("", ExcelFunction.DCOUNT, paramInfos, 3);
            //DSUM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as DCOUNT: 1 and 3.
            AddFunctionEntry("", ExcelFunction.DSUM, paramInfos, 3);
            //DAVERAGE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as DCOUNT: 1 and 3.
            AddFunctionEntry("", ExcelFunction.DAVERAGE, paramInfos, 3);
            //DMIN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as DCOUNT: 1 and 3.
            AddFunctionEntry("", ExcelFunction.DMIN, paramInfos, 3);
            //DMAX
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as DCOUNT: 1 and 3.
            AddFunctionEntry("", ExcelFunction.DMAX, paramInfos, 3);
            //DSTDEV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as DCOUNT: 1 and 3.
            AddFunctionEntry("", ExcelFunction.DSTDEV, paramInfos, 3);
            //VAR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // VAR uses 1 with -1, like STDEV; the dotted VAR.P and VAR.S use 2.
            AddFunctionEntry("", ExcelFunction.VAR, paramInfos, -1);
            //DVAR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as DCOUNT: 1 and 3.
            AddFunctionEntry("", ExcelFunction.DVAR, paramInfos, 3);
            //TEXT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // TEXT takes exactly a value and a format string, giving 2.
            AddFunctionEntry("", ExcelFunction.TEXT, paramInfos, 2);
            //LINEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // LINEST takes one to four arguments, so its count is -1. It has only the
            // RelativeRefPtg descriptor, while TREND and LOGEST below add an ArrayPtg one.
            AddFunctionEntry("", ExcelFunction.LINEST, paramInfos, -1);
            //TREND
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // TREND pairs RelativeRefPtg 1 with ArrayPtg 3, and its count is -1 because TREND
            // takes one to four arguments.
            AddFunctionEntry("", ExcelFunction.TREND, paramInfos, -1);
            //LOGEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // Same descriptors and count as TREND.
            AddFunctionEntry("", ExcelFunction.LOGEST, paramInfos, -1);
            //GROWTH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // GROWTH takes one to four arguments like TREND, but has only the RelativeRefPtg
            // descriptor.
            AddFunctionEntry("", ExcelFunction.GROWTH, paramInfos, -1);
            //GOTO
            paramInfos = new ParseFunctionInfo[0];
            // From here on, many macro-sheet commands such as GOTO pass an empty descriptor array
            // with a count of 0 or 1.
            AddFunctionEntry("", ExcelFunction.GOTO, paramInfos, 1);
            //HALT
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.HALT, paramInfos, 1);
            //PV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // PV, FV, NPER and PMT take three required arguments plus optional ones, so each gets
            // -1.
            AddFunctionEntry("", ExcelFunction.PV, paramInfos, -1);
            //FV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as PV.
            AddFunctionEntry("", ExcelFunction.FV, paramInfos, -1);
            //NPER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as PV.
            AddFunctionEntry("", ExcelFunction.NPER, paramInfos, -1);
            //PMT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as PV.
            AddFunctionEntry("", ExcelFunction.PMT, paramInfos, -1);
            //RATE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // RATE takes three to six arguments, so its count is -1.
            AddFunctionEntry("", ExcelFunction.RATE, paramInfos, -1);
            //MIRR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(ArrayPtg), 3), new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2, 2 }) };
            // MIRR takes exactly values, a finance rate and a reinvest rate, giving 3. It starts
            // with ArrayPtg 3 and then the three-number array {1, 2, 2}, whose single 1 lines up
            // with the values argument and whose two 2s line up with the rates.
            AddFunctionEntry("", ExcelFunction.MIRR, paramInfos, 3);
            //IRR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(ArrayPtg), 3), new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // IRR has an optional guess argument, so its count is -1. It lists ArrayPtg 3 before
            // RelativeRefPtg 1, the same order as MIN.
            AddFunctionEntry("", ExcelFunction.IRR, paramInfos, -1);
            //RAND
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // RAND takes no arguments, giving 0, with the same one-element descriptor as NOW and
            // TODAY.
            AddFunctionEntry("", ExcelFunction.RAND, paramInfos, 0);
            //MATCH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 2, 1 }), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // MATCH takes two or three arguments (-1). Its {2, 1} array lines up with a scalar
            // lookup value followed by a lookup range, and it also has ArrayPtg 3.
            AddFunctionEntry("", ExcelFunction.MATCH, paramInfos, -1);
            //DATE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DATE takes year, month and day, giving 3.
            AddFunctionEntry("", ExcelFunction.DATE, paramInfos, 3);
            //TIME
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // TIME takes hour, minute and second, giving 3.
            AddFunctionEntry("", ExcelFunction.TIME, paramInfos, 3);
            //DAY
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DAY, MONTH and YEAR each take one serial date, giving 1.
            AddFunctionEntry("", ExcelFunction.DAY, paramInfos, 1);
            //MONTH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as DAY.
            AddFunctionEntry("", ExcelFunction.MONTH, paramInfos, 1);
            //YEAR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as DAY.
            AddFunctionEntry("", ExcelFunction.YEAR, paramInfos, 1);
            //WEEKDAY
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // WEEKDAY has an optional return-type argument, so its count is -1, unlike DAY, MONTH
            // and YEAR.
            AddFunctionEntry("", ExcelFunction.WEEKDAY, paramInfos, -1);
            //HOUR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // HOUR, MINUTE and SECOND each take one time value, giving 1.
            AddFunctionEntry("", ExcelFunction.HOUR, paramInfos, 1);
            //MINUTE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as HOUR.
            AddFunctionEntry("", ExcelFunction.MINUTE, paramInfos, 1);
            //SECOND
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as HOUR.
            AddFunctionEntry("", ExcelFunction.SECOND, paramInfos, 1);
            //NOW
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // NOW takes no arguments, giving 0.
            AddFunctionEntry("", ExcelFunction.NOW, paramInfos, 0);
            //AREAS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // AREAS, ROWS and COLUMNS each take one reference or array, giving 1, and they use the
            // descriptor 1 rather than 2.
            AddFunctionEntry("", ExcelFunction.AREAS, paramInfos, 1);
            //ROWS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as AREAS.
            AddFunctionEntry("", ExcelFunction.ROWS, paramInfos, 1);
            //COLUMNS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as AREAS.
            AddFunctionEntry("", ExcelFunction.COLUMNS, paramInfos, 1);
            //OFFSET
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // OFFSET takes three to five arguments, so its count is -1, and it uses the descriptor
            // 1.
            AddFunctionEntry("", ExcelFunction.OFFSET, paramInfos, -1);
            //ABSREF
            paramInfos = new ParseFunctionInfo[0];
            // ABSREF is registered with 0 even though RELREF below, also with an empty descriptor
            // array, gets 1.
            AddFunctionEntry("", ExcelFunction.ABSREF, paramInfos, 0);
            //RELREF
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.RELREF, paramInfos, 1);
            //ARGUMENT
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.ARGUMENT, paramInfos, 1);
            //SEARCH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SEARCH has an optional start position, so its count is -1; FIND and the byte
            // variants match.
            AddFunctionEntry("", ExcelFunction.SEARCH, paramInfos, -1);
            //TRANSPOSE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(ArrayPtg), 3), new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // TRANSPOSE takes one array, giving 1. It has two descriptors, ArrayPtg 3 first and
            // then RelativeRefPtg 2.
            AddFunctionEntry("", ExcelFunction.TRANSPOSE, paramInfos, 1);
            //ERROR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // ERROR passes a one-element descriptor with 1 and -1, unlike the surrounding macro
            // entries, which use empty arrays.
            AddFunctionEntry("", ExcelFunction.ERROR, paramInfos, -1);
            //STEP
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.STEP, paramInfos, 1);
            //TYPE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // TYPE takes one value, giving 1. It is the only entry that lists RelativeRefPtg 2
            // followed by ArrayPtg 3.
            AddFunctionEntry("", ExcelFunction.TYPE, paramInfos, 1);
            //ECHO
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.ECHO, paramInfos, 1);
            //SETNAME
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.SETNAME, paramInfos, 1);
            //CALLER
            paramInfos = new ParseFunctionInfo[0];
            // CALLER takes no arguments, giving 0, and passes an empty descriptor array.
            AddFunctionEntry("", ExcelFunction.CALLER, paramInfos, 0);
            //DEREF
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.DEREF, paramInfos, 1);
            //WINDOWS
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.WINDOWS, paramInfos, 1);
            //SERIES
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.SERIES, paramInfos, 1);
            //DOCUMENTS
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.DOCUMENTS, paramInfos, 1);
            //ACTIVECELL
            paramInfos = new ParseFunctionInfo[0];
            // ACTIVECELL, SELECTION and RESULT are registered with 0 and an empty descriptor
            // array.
            AddFunctionEntry("", ExcelFunction.ACTIVECELL, paramInfos, 0);
            //SELECTION
            paramInfos = new ParseFunctionInfo[0];
            // Same values as ACTIVECELL.
            AddFunctionEntry("", ExcelFunction.SELECTION, paramInfos, 0);
            //RESULT
            paramInfos = new ParseFunctionInfo[0];
            // Same values as ACTIVECELL.
            AddFunctionEntry("", ExcelFunction.RESULT, paramInfos, 0);
            //ATAN2
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ATAN2 takes exactly x and y coordinates, giving 2.
            AddFunctionEntry("", ExcelFunction.ATAN2, paramInfos, 2);
            //ASIN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ASIN takes one argument, giving 1, like ACOS below.
            AddFunctionEntry("", ExcelFunction.ASIN, paramInfos, 1);
            //ACOS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ACOS takes one argument, giving 1.
            AddFunctionEntry("", ExcelFunction.ACOS, paramInfos, 1);
            //CHOOSE
            paramInfos = new ParseFunctionInfo[0];
            // CHOOSE takes an index followed by any number of values (-1), and it passes an empty
            // descriptor array rather than one built from RelativeRefPtg.
            AddFunctionEntry("", ExcelFunction.CHOOSE, paramInfos, -1);
            //HLOOKUP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 2, 1 }) };
            // HLOOKUP takes three or four arguments (-1). Its {2, 1} array lines up with a scalar
            // lookup value followed by a table range.
            AddFunctionEntry("", ExcelFunction.HLOOKUP, paramInfos, -1);
            //VLOOKUP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 2, 1 }) };
            // Same registration as HLOOKUP.
            AddFunctionEntry("", ExcelFunction.VLOOKUP, paramInfos, -1);
            //LINKS
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 0.
            AddFunctionEntry("", ExcelFunction.LINKS, paramInfos, 0);
            //INPUT
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 0.
            AddFunctionEntry("", ExcelFunction.INPUT, paramInfos, 0);
            //ISREF
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // ISREF takes one argument, giving 1, but its descriptor is 1 rather than the 2 used
            // by the other IS-family entries.
            AddFunctionEntry("", ExcelFunction.ISREF, paramInfos, 1);
            //GETFORMULA
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETFORMULA, paramInfos, 1);
            //GETNAME
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETNAME, paramInfos, 1);
            //SETVALUE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.SETVALUE, paramInfos, 1);
            //LOG
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LOG has an optional base argument, so its count is -1, unlike LN and LOG10.
            AddFunctionEntry("", ExcelFunction.LOG, paramInfos, -1);
            //EXEC
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.EXEC, paramInfos, 1);
            //CHAR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CHAR takes one number, giving 1.
            AddFunctionEntry("", ExcelFunction.CHAR, paramInfos, 1);
            //LOWER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LOWER, UPPER and PROPER each take one text argument, giving 1.
            AddFunctionEntry("", ExcelFunction.LOWER, paramInfos, 1);
            //UPPER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as LOWER.
            AddFunctionEntry("", ExcelFunction.UPPER, paramInfos, 1);
            //PROPER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as LOWER.
            AddFunctionEntry("", ExcelFunction.PROPER, paramInfos, 1);
            //LEFT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LEFT has an optional character count, so its count is -1; RIGHT, LEFTB and RIGHTB
            // match.
            AddFunctionEntry("", ExcelFunction.LEFT, paramInfos, -1);
            //RIGHT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as LEFT.
            AddFunctionEntry("", ExcelFunction.RIGHT, paramInfos, -1);
            //EXACT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // EXACT compares exactly two strings, giving 2.
            AddFunctionEntry("", ExcelFunction.EXACT, paramInfos, 2);
            //TRIM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // TRIM takes one text argument, giving 1.
            AddFunctionEntry("", ExcelFunction.TRIM, paramInfos, 1);
            //REPLACE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // REPLACE takes old text, a start, a length and new text, giving 4; REPLACEB further
            // down matches.
            AddFunctionEntry("", ExcelFunction.REPLACE, paramInfos, 4);
            //SUBSTITUTE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SUBSTITUTE has an optional instance number, so its count is -1.
            AddFunctionEntry("", ExcelFunction.SUBSTITUTE, paramInfos, -1);
            //CODE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CODE takes one text argument, giving 1.
            AddFunctionEntry("", ExcelFunction.CODE, paramInfos, 1);
            //NAMES
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.NAMES, paramInfos, 1);
            //DIRECTORY
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.DIRECTORY, paramInfos, 1);
            //FIND
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FIND has an optional start position, so its count is -1.
            AddFunctionEntry("", ExcelFunction.FIND, paramInfos, -1);
            //CELL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 2, 1 }) };
            // CELL takes an info type and an optional reference, so its count is -1. Its {2, 1}
            // array lines up with a scalar info type followed by a reference.
            AddFunctionEntry("", ExcelFunction.CELL, paramInfos, -1);
            //ISERR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same shape as ISNA: 2 and 1.
            AddFunctionEntry("", ExcelFunction.ISERR, paramInfos, 1);
            //ISTEXT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same shape as ISNA: 2 and 1.
            AddFunctionEntry("", ExcelFunction.ISTEXT, paramInfos, 1);
            //ISNUMBER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same shape as ISNA: 2 and 1.
            AddFunctionEntry("", ExcelFunction.ISNUMBER, paramInfos, 1);
            //ISBLANK
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same shape as ISNA: 2 and 1.
            AddFunctionEntry("", ExcelFunction.ISBLANK, paramInfos, 1);
            //T
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // T takes one value, giving 1, and uses the descriptor 1; N below matches.
            AddFunctionEntry("", ExcelFunction.T, paramInfos, 1);
            //N
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same values as T.
            AddFunctionEntry("", ExcelFunction.N, paramInfos, 1);
            //FOPEN
            paramInfos = new ParseFunctionInfo[0];
            // The FOPEN through FPOS file entries each pass an empty descriptor array with 1.
            AddFunctionEntry("", ExcelFunction.FOPEN, paramInfos, 1);
            //FCLOSE
            paramInfos = new ParseFunctionInfo[0];
            // File macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.FCLOSE, paramInfos, 1);
            //FSIZE
            paramInfos = new ParseFunctionInfo[0];
            // File macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.FSIZE, paramInfos, 1);
            //FREADLN
            paramInfos = new ParseFunctionInfo[0];
            // File macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.FREADLN, paramInfos, 1);
            //FREAD
            paramInfos = new ParseFunctionInfo[0];
            // File macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.FREAD, paramInfos, 1);
            //FWRITELN
            paramInfos = new ParseFunctionInfo[0];
            // File macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.FWRITELN, paramInfos, 1);
            //FWRITE
            paramInfos = new ParseFunctionInfo[0];
            // File macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.FWRITE, paramInfos, 1);
            //FPOS
            paramInfos = new ParseFunctionInfo[0];
            // File macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.FPOS, paramInfos, 1);
            //DATEVALUE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DATEVALUE takes one text date, giving 1, like TIMEVALUE below.
            AddFunctionEntry("", ExcelFunction.DATEVALUE, paramInfos, 1);
            //TIMEVALUE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // TIMEVALUE takes one text time, giving 1.
            AddFunctionEntry("", ExcelFunction.TIMEVALUE, paramInfos, 1);
            //SLN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SLN takes cost, salvage and life, giving 3.
            AddFunctionEntry("", ExcelFunction.SLN, paramInfos, 3);
            //SYD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SYD takes cost, salvage, life and period, giving 4.
            AddFunctionEntry("", ExcelFunction.SYD, paramInfos, 4);
            //DDB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DDB has an optional factor argument, so its count is -1, unlike SLN and SYD.
            AddFunctionEntry("", ExcelFunction.DDB, paramInfos, -1);
            // GETDEF
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETDEF, paramInfos, 1);
            //REFTEXT
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.REFTEXT, paramInfos, 1);
            //TEXTREF
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.TEXTREF, paramInfos, 1);
            //INDIRECT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // INDIRECT has an optional style flag, so its count is -1.
            AddFunctionEntry("", ExcelFunction.INDIRECT, paramInfos, -1);
            //REGISTER
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.REGISTER, paramInfos, 1);
            //CALL 
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.CALL, paramInfos, 1);
            //ADDBAR
            paramInfos = new ParseFunctionInfo[0];
            // The menu and command entries through DELETECOMMAND pass empty descriptor arrays.
            // Each gets 1, except RENAMECOMMAND (2) and SHOWBAR (0).
            AddFunctionEntry("", ExcelFunction.ADDBAR, paramInfos, 1);
            //ADDMENU
            paramInfos = new ParseFunctionInfo[0];
            // Menu macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.ADDMENU, paramInfos, 1);
            // ADDCOMMAND
            paramInfos = new ParseFunctionInfo[0];
            // Menu macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.ADDCOMMAND, paramInfos, 1);
            //ENABLECOMMAND
            paramInfos = new ParseFunctionInfo[0];
            // Menu macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.ENABLECOMMAND, paramInfos, 1);
            //CHECKCOMMAND
            paramInfos = new ParseFunctionInfo[0];
            // Menu macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.CHECKCOMMAND, paramInfos, 1);
            //RENAMECOMMAND
            paramInfos = new ParseFunctionInfo[0];
            // RENAMECOMMAND is the only empty-descriptor entry in this group registered with 2.
            AddFunctionEntry("", ExcelFunction.RENAMECOMMAND, paramInfos, 2);
            //SHOWBAR
            paramInfos = new ParseFunctionInfo[0];
            // SHOWBAR gets 0 while its neighbours get 1.
            AddFunctionEntry("", ExcelFunction.SHOWBAR, paramInfos, 0);
            //DELETEMENU
            paramInfos = new ParseFunctionInfo[0];
            // Menu macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.DELETEMENU, paramInfos, 1);
            //DELETECOMMAND
            paramInfos = new ParseFunctionInfo[0];
            // Menu macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.DELETECOMMAND, paramInfos, 1);
            //GETCHARTITEM
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETCHARTITEM, paramInfos, 1);
            //DIALOGBOX
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.DIALOGBOX, paramInfos, 1);
            // CLEAN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CLEAN takes one text argument, giving 1.
            AddFunctionEntry("", ExcelFunction.CLEAN, paramInfos, 1);
            // MDETERM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // MDETERM takes one matrix, giving 1. Its descriptor is 3, the value shared by the
            // other matrix and paired-array functions.
            AddFunctionEntry("", ExcelFunction.MDETERM, paramInfos, 1);
            //MINVERSE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // MINVERSE takes one matrix, giving 1, and uses the descriptor 3.
            AddFunctionEntry("", ExcelFunction.MINVERSE, paramInfos, 1);
            //MMULT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // MMULT multiplies exactly two matrices, giving 2, and uses the descriptor 3.
            AddFunctionEntry("", ExcelFunction.MMULT, paramInfos, 2);
            //FILES
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.FILES, paramInfos, 1);
            // IPMT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // IPMT takes four to six arguments, so its count is -1; PPMT below matches.
            AddFunctionEntry("", ExcelFunction.IPMT, paramInfos, -1);
            //PPMT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as IPMT.
            AddFunctionEntry("", ExcelFunction.PPMT, paramInfos, -1);
            //COUNTA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // COUNTA takes any number of values, so its count is -1, and it uses the descriptor 1
            // like COUNT.
            AddFunctionEntry("", ExcelFunction.COUNTA, paramInfos, -1);
            //CANCELKEY
            paramInfos = new ParseFunctionInfo[0];
            // CANCELKEY, INITIATE and RESTART are registered with 0; the other entries in this
            // block are registered with 1.
            AddFunctionEntry("", ExcelFunction.CANCELKEY, paramInfos, 0);
            //INITIATE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 0.
            AddFunctionEntry("", ExcelFunction.INITIATE, paramInfos, 0);
            //REQUEST
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.REQUEST, paramInfos, 1);
            //POKE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.POKE, paramInfos, 1);
            //EXECUTE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.EXECUTE, paramInfos, 1);
            //TERMINATE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.TERMINATE, paramInfos, 1);
            //RESTART
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 0.
            AddFunctionEntry("", ExcelFunction.RESTART, paramInfos, 0);
            //HELP
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.HELP, paramInfos, 1);
            //GETBAR
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETBAR, paramInfos, 1);
            //PRODUCT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // PRODUCT takes any number of values (-1), with RelativeRefPtg 1 followed by ArrayPtg
            // 3.
            AddFunctionEntry("", ExcelFunction.PRODUCT, paramInfos, -1);
            // FACT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FACT takes one number, giving 1.
            AddFunctionEntry("", ExcelFunction.FACT, paramInfos, 1);
            //GETCELL
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETCELL, paramInfos, 1);
            //GETWORKSPACE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETWORKSPACE, paramInfos, 1);
            //GETWINDOW
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETWINDOW, paramInfos, 1);
            //GETDOCUMENT
            paramInfos = new ParseFunctionInfo[0];
            // GETDOCUMENT gets 0, whereas GETCELL, GETWORKSPACE and GETWINDOW just above get 1.
            AddFunctionEntry("", ExcelFunction.GETDOCUMENT, paramInfos, 0);
            //DPRODUCT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Database function: descriptor 1 and count 3.
            AddFunctionEntry("", ExcelFunction.DPRODUCT, paramInfos, 3);
            //ISNONTEXT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same shape as ISNA: 2 and 1.
            AddFunctionEntry("", ExcelFunction.ISNONTEXT, paramInfos, 1);
            //GETNOTE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETNOTE, paramInfos, 1);
            //NOTE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.NOTE, paramInfos, 1);
            //STDEVP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // STDEVP is registered like STDEV, with 1 and -1.
            AddFunctionEntry("", ExcelFunction.STDEVP, paramInfos, -1);
            //VARP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // VARP is registered like VAR, with 1 and -1.
            AddFunctionEntry("", ExcelFunction.VARP, paramInfos, -1);
            //DSTDEVP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Database function: descriptor 1 and count 3.
            AddFunctionEntry("", ExcelFunction.DSTDEVP, paramInfos, 3);
            //DVARP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Database function: descriptor 1 and count 3.
            AddFunctionEntry("", ExcelFunction.DVARP, paramInfos, 3);
            //TRUNC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // TRUNC has an optional digit count, so its count is -1.
            AddFunctionEntry("", ExcelFunction.TRUNC, paramInfos, -1);
            //ISLOGICAL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same shape as ISNA: 2 and 1.
            AddFunctionEntry("", ExcelFunction.ISLOGICAL, paramInfos, 1);
            //DCOUNTA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Database function: descriptor 1 and count 3.
            AddFunctionEntry("", ExcelFunction.DCOUNTA, paramInfos, 3);
            //DELETEBAR
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.DELETEBAR, paramInfos, 1);
            //UNREGISTER
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.UNREGISTER, paramInfos, 1);
            //USDOLLAR
            paramInfos = new ParseFunctionInfo[0];
            // USDOLLAR passes an empty descriptor array with 1, while DOLLAR near the top uses a 2
            // descriptor with -1.
            AddFunctionEntry("", ExcelFunction.USDOLLAR, paramInfos, 1);
            //FINDB 
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The byte-based variants that follow are registered exactly like their
            // character-based counterparts FIND, SEARCH, REPLACE, LEFT, RIGHT, MID and LEN.
            AddFunctionEntry("", ExcelFunction.FINDB, paramInfos, -1);
            //SEARCHB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as SEARCH: 2 and -1.
            AddFunctionEntry("", ExcelFunction.SEARCHB, paramInfos, -1);
            //REPLACEB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as REPLACE: 2 and 4.
            AddFunctionEntry("", ExcelFunction.REPLACEB, paramInfos, 4);
            //LEFTB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as LEFT: 2 and -1.
            AddFunctionEntry("", ExcelFunction.LEFTB, paramInfos, -1);
            //RIGHTB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as RIGHT: 2 and -1.
            AddFunctionEntry("", ExcelFunction.RIGHTB, paramInfos, -1);
            //MIDB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as MID: 2 and 3.
            AddFunctionEntry("", ExcelFunction.MIDB, paramInfos, 3);
            //LENB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same registration as LEN: 2 and 1.
            AddFunctionEntry("", ExcelFunction.LENB, paramInfos, 1);
            //ROUNDUP
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as ROUND.
            AddFunctionEntry("", ExcelFunction.ROUNDUP, paramInfos, 2);
            //ROUNDDOWN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as ROUND.
            AddFunctionEntry("", ExcelFunction.ROUNDDOWN, paramInfos, 2);
            //ASC
            paramInfos = new ParseFunctionInfo[0];
            // ASC and DBCS take one text argument, giving 1, but pass empty descriptor arrays,
            // unlike JIS further down, which uses a 2 descriptor.
            AddFunctionEntry("", ExcelFunction.ASC, paramInfos, 1);
            //DBCS
            paramInfos = new ParseFunctionInfo[0];
            // Same registration as ASC.
            AddFunctionEntry("", ExcelFunction.DBCS, paramInfos, 1);
            // RANK
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 2, 1 }) };
            // RANK takes two or three arguments (-1). Its {2, 1} array lines up with a scalar
            // number followed by a reference range.
            AddFunctionEntry("", ExcelFunction.RANK, paramInfos, -1);
            //ADDRESS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // ADDRESS takes two to five arguments, so its count is -1, and it uses the descriptor
            // 1.
            AddFunctionEntry("", ExcelFunction.ADDRESS, paramInfos, -1);
            //DAYS360
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DAYS360 has an optional method flag, so its count is -1.
            AddFunctionEntry("", ExcelFunction.DAYS360, paramInfos, -1);
            //TODAY
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // TODAY takes no arguments, giving 0.
            AddFunctionEntry("", ExcelFunction.TODAY, paramInfos, 0);
            //VDB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // VDB takes five to seven arguments, so its count is -1.
            AddFunctionEntry("", ExcelFunction.VDB, paramInfos, -1);
            //MEDIAN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // MEDIAN takes any number of values (-1), with RelativeRefPtg 1 followed by ArrayPtg
            // 3.
            AddFunctionEntry("", ExcelFunction.MEDIAN, paramInfos, -1);
            //SUMPRODUCT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // SUMPRODUCT takes any number of arrays (-1) and uses the descriptor 3.
            AddFunctionEntry("", ExcelFunction.SUMPRODUCT, paramInfos, -1);
            // SINH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // The hyperbolic functions SINH through ATANH each take one number, giving 1.
            AddFunctionEntry("", ExcelFunction.SINH, paramInfos, 1);
            //COSH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as SINH.
            AddFunctionEntry("", ExcelFunction.COSH, paramInfos, 1);
            //TANH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as SINH.
            AddFunctionEntry("", ExcelFunction.TANH, paramInfos, 1);
            //ASINH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as SINH.
            AddFunctionEntry("", ExcelFunction.ASINH, paramInfos, 1);
            //ACOSH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as SINH.
            AddFunctionEntry("", ExcelFunction.ACOSH, paramInfos, 1);
            //ATANH
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Same values as SINH.
            AddFunctionEntry("", ExcelFunction.ATANH, paramInfos, 1);
            //DGET
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Database function: descriptor 1 and count 3.
            AddFunctionEntry("", ExcelFunction.DGET, paramInfos, 3);
            // CREATEOBJECT
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.CREATEOBJECT, paramInfos, 1);
            //VOLATILE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.VOLATILE, paramInfos, 1);
            //LASTERROR
            paramInfos = new ParseFunctionInfo[0];
            // LASTERROR gets 0, like the other argument-free macro entries.
            AddFunctionEntry("", ExcelFunction.LASTERROR, paramInfos, 0);
            //CUSTOMUNDO
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.CUSTOMUNDO, paramInfos, 1);
            //CUSTOMREPEAT
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.CUSTOMREPEAT, paramInfos, 1);
            // FORMULACONVERT
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.FORMULACONVERT, paramInfos, 1);
            //GETLINKINFO
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETLINKINFO, paramInfos, 1);
            //TEXTBOX
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.TEXTBOX, paramInfos, 1);
            //INFO
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // INFO takes one type-text argument, giving 1, with the scalar descriptor 2.
            AddFunctionEntry("", ExcelFunction.INFO, paramInfos, 1);
            //GROUP
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GROUP, paramInfos, 1);
            //GETOBJECT
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETOBJECT, paramInfos, 1);
            //DB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DB has an optional month argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.DB, paramInfos, -1);
            //PAUSE
            paramInfos = new ParseFunctionInfo[0];
            // PAUSE and RESUME are registered with 0.
            AddFunctionEntry("", ExcelFunction.PAUSE, paramInfos, 0);
            //RESUME
            paramInfos = new ParseFunctionInfo[0];
            // Same values as PAUSE.
            AddFunctionEntry("", ExcelFunction.RESUME, paramInfos, 0);
            //FREQUENCY
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // FREQUENCY takes exactly a data array and a bins array, giving 2, and it uses the
            // descriptor 1.
            AddFunctionEntry("", ExcelFunction.FREQUENCY, paramInfos, 2);
            //ADDTOOLBAR
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.ADDTOOLBAR, paramInfos, 1);
            //DELETETOOLBAR
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.DELETETOOLBAR, paramInfos, 1);
            //USER()
            paramInfos = new ParseFunctionInfo[0];
            // CustomFunction passes an empty descriptor array with -1, the value used elsewhere
            // for functions whose argument count varies.
            AddFunctionEntry("", ExcelFunction.CustomFunction, paramInfos, -1);
            //RESETTOOLBAR
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.RESETTOOLBAR, paramInfos, 1);
            //EVALUATE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.EVALUATE, paramInfos, 1);
            //GETTOOLBAR
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETTOOLBAR, paramInfos, 1);
            //GETTOOL
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETTOOL, paramInfos, 1);
            //SPELLINGCHECK
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.SPELLINGCHECK, paramInfos, 1);
            //ERRORTYPE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ERRORTYPE takes one error value, giving 1, with the scalar descriptor 2.
            AddFunctionEntry("", ExcelFunction.ERRORTYPE, paramInfos, 1);
            //APPTITLE
            paramInfos = new ParseFunctionInfo[0];
            // APPTITLE gets 0 while WINDOWTITLE below gets 1.
            AddFunctionEntry("", ExcelFunction.APPTITLE, paramInfos, 0);
            //WINDOWTITLE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.WINDOWTITLE, paramInfos, 1);
            //SAVETOOLBAR
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 0.
            AddFunctionEntry("", ExcelFunction.SAVETOOLBAR, paramInfos, 0);
            //ENABLETOOL
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.ENABLETOOL, paramInfos, 1);
            //PRESSTOOL
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.PRESSTOOL, paramInfos, 1);
            //REGISTERID
            paramInfos = new ParseFunctionInfo[0];
            // REGISTERID, with an empty descriptor array and 1, is a separate enum member from
            // REGISTER_ID further down, which uses a 2 descriptor and -1.
            AddFunctionEntry("", ExcelFunction.REGISTERID, paramInfos, 1);
            //GETWORKBOOK
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETWORKBOOK, paramInfos, 1);
            //AVEDEV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // AVEDEV takes any number of values (-1), with RelativeRefPtg 1 followed by ArrayPtg
            // 3.
            AddFunctionEntry("", ExcelFunction.AVEDEV, paramInfos, -1);
            //BETA.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // BETA.DIST takes four to six arguments, so its count is -1. BETADIST below is a
            // separate member registered the same way.
            AddFunctionEntry("", ExcelFunction.BETA_DIST, paramInfos, -1);
            //T.TEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // T.TEST takes two arrays, a tails value and a type, giving 4. It uses the descriptor
            // 2, while TTEST further down uses 3.
            AddFunctionEntry("", ExcelFunction.T_TEST, paramInfos, 4);
            //T.INV.2T
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // T.INV.2T takes a probability and the degrees of freedom, giving 2.
            AddFunctionEntry("", ExcelFunction.T_INV_2T, paramInfos, 2);
            //EXPON.DIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // EXPON.DIST takes x, lambda and a cumulative flag, giving 3.
            AddFunctionEntry("", ExcelFunction.EXPON_DIST, paramInfos, 3);
            //BETADIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // BETADIST takes three to five arguments, so its count is -1.
            AddFunctionEntry("", ExcelFunction.BETADIST, paramInfos, -1);
            //EUROCONVERT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // EUROCONVERT is registered with 5, its full argument count including the two optional
            // precision arguments.
            AddFunctionEntry("", ExcelFunction.EUROCONVERT, paramInfos, 5);
            //REGISTER.ID
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // Separate member from REGISTERID above, registered with a 2 descriptor and -1.
            AddFunctionEntry("", ExcelFunction.REGISTER_ID, paramInfos, -1);
            //PHONETIC
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // PHONETIC takes one reference, giving 1, but uses the scalar descriptor 2 rather than
            // 1.
            AddFunctionEntry("", ExcelFunction.PHONETIC, paramInfos, 1);
            //SQL.REQUEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // SQL.REQUEST takes a variable number of arguments, so its count is -1.
            AddFunctionEntry("", ExcelFunction.SQL_REQUEST, paramInfos, -1);
            //JIS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // JIS takes one text argument, giving 1.
            AddFunctionEntry("", ExcelFunction.JIS, paramInfos, 1);
            //GAMMALN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // GAMMALN takes one number, giving 1, matching GAMMALN.PRECISE.
            AddFunctionEntry("", ExcelFunction.GAMMALN, paramInfos, 1);
            //BETAINV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // BETAINV has optional bounds, so its count is -1, like BETA.INV.
            AddFunctionEntry("", ExcelFunction.BETAINV, paramInfos, -1);
            //BINOMDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // BINOMDIST takes four arguments, giving 4, matching BINOM.DIST.
            AddFunctionEntry("", ExcelFunction.BINOMDIST, paramInfos, 4);
            //CHIDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CHIDIST takes x and the degrees of freedom, giving 2.
            AddFunctionEntry("", ExcelFunction.CHIDIST, paramInfos, 2);
            //CHIINV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CHIINV takes a probability and the degrees of freedom, giving 2.
            AddFunctionEntry("", ExcelFunction.CHIINV, paramInfos, 2);
            //COMBIN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // COMBIN takes exactly a number and a chosen count, giving 2.
            AddFunctionEntry("", ExcelFunction.COMBIN, paramInfos, 2);
            //CONFIDENCE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CONFIDENCE takes alpha, a standard deviation and a size, giving 3, matching
            // CONFIDENCE.NORM.
            AddFunctionEntry("", ExcelFunction.CONFIDENCE, paramInfos, 3);
            //CRITBINOM
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CRITBINOM takes trials, a probability and alpha, giving 3.
            AddFunctionEntry("", ExcelFunction.CRITBINOM, paramInfos, 3);
            //EVEN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // EVEN takes one number, giving 1, like ODD further down.
            AddFunctionEntry("", ExcelFunction.EVEN, paramInfos, 1);
            //EXPONDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // EXPONDIST takes three arguments, matching EXPON.DIST.
            AddFunctionEntry("", ExcelFunction.EXPONDIST, paramInfos, 3);
            //FDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FDIST takes x and two degree-of-freedom values, giving 3.
            AddFunctionEntry("", ExcelFunction.FDIST, paramInfos, 3);
            //FINV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FINV takes a probability and two degree-of-freedom values, giving 3.
            AddFunctionEntry("", ExcelFunction.FINV, paramInfos, 3);
            //FISHER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FISHER takes one value, giving 1.
            AddFunctionEntry("", ExcelFunction.FISHER, paramInfos, 1);
            //FISHERINV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FISHERINV takes one value, giving 1.
            AddFunctionEntry("", ExcelFunction.FISHERINV, paramInfos, 1);
            //FLOOR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // FLOOR takes exactly a number and a significance, giving 2, while FLOOR.PRECISE is
            // registered with -1.
            AddFunctionEntry("", ExcelFunction.FLOOR, paramInfos, 2);
            //GAMMADIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // GAMMADIST takes four arguments, matching GAMMA.DIST.
            AddFunctionEntry("", ExcelFunction.GAMMADIST, paramInfos, 4);
            //GAMMAINV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // GAMMAINV takes three arguments, matching GAMMA.INV.
            AddFunctionEntry("", ExcelFunction.GAMMAINV, paramInfos, 3);
            //CEILING
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CEILING takes exactly a number and a significance, giving 2.
            AddFunctionEntry("", ExcelFunction.CEILING, paramInfos, 2);
            //HYPGEOMDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // HYPGEOMDIST takes four arguments, one fewer than HYPGEOM.DIST.
            AddFunctionEntry("", ExcelFunction.HYPGEOMDIST, paramInfos, 4);
            //LOGNORMDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LOGNORMDIST takes x, a mean and a standard deviation, giving 3.
            AddFunctionEntry("", ExcelFunction.LOGNORMDIST, paramInfos, 3);
            //LOGINV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // LOGINV takes three arguments, matching LOGNORM.INV.
            AddFunctionEntry("", ExcelFunction.LOGINV, paramInfos, 3);
            //NEGBINOMDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NEGBINOMDIST takes three arguments, one fewer than NEGBINOM.DIST.
            AddFunctionEntry("", ExcelFunction.NEGBINOMDIST, paramInfos, 3);
            //NORMDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NORMDIST takes four arguments, matching NORM.DIST.
            AddFunctionEntry("", ExcelFunction.NORMDIST, paramInfos, 4);
            //NORMSDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NORMSDIST takes one value, giving 1.
            AddFunctionEntry("", ExcelFunction.NORMSDIST, paramInfos, 1);
            //NORMINV 
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NORMINV takes three arguments, matching NORM.INV.
            AddFunctionEntry("", ExcelFunction.NORMINV, paramInfos, 3);
            //NORMSINV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // NORMSINV takes one probability, giving 1.
            AddFunctionEntry("", ExcelFunction.NORMSINV, paramInfos, 1);
            //STANDARDIZE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // STANDARDIZE takes x, a mean and a standard deviation, giving 3.
            AddFunctionEntry("", ExcelFunction.STANDARDIZE, paramInfos, 3);
            //ODD
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ODD takes one number, giving 1.
            AddFunctionEntry("", ExcelFunction.ODD, paramInfos, 1);
            //PERMUT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // PERMUT takes exactly a number and a chosen count, giving 2.
            AddFunctionEntry("", ExcelFunction.PERMUT, paramInfos, 2);
            //POISSON
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // POISSON takes three arguments, matching POISSON.DIST.
            AddFunctionEntry("", ExcelFunction.POISSON, paramInfos, 3);
            //TDIST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // TDIST takes x, the degrees of freedom and a tails value, giving 3.
            AddFunctionEntry("", ExcelFunction.TDIST, paramInfos, 3);
            //WEIBULL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // WEIBULL takes four arguments, matching WEIBULL.DIST.
            AddFunctionEntry("", ExcelFunction.WEIBULL, paramInfos, 4);
            //SUMXMY2
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // The paired-array functions from SUMXMY2 through SLOPE each take exactly two arrays,
            // giving 2, and each uses the descriptor 3.
            AddFunctionEntry("", ExcelFunction.SUMXMY2, paramInfos, 2);
            //SUMX2MY2
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.SUMX2MY2, paramInfos, 2);
            //SUMX2PY2
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.SUMX2PY2, paramInfos, 2);
            //CHITEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.CHITEST, paramInfos, 2);
            //CORREL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.CORREL, paramInfos, 2);
            //COVAR
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.COVAR, paramInfos, 2);
            //FORECAST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 2, 3, 3 }) };
            // FORECAST takes x, known y values and known x values, giving 3. Its {2, 3, 3} array
            // lines up with one scalar followed by two arrays.
            AddFunctionEntry("", ExcelFunction.FORECAST, paramInfos, 3);
            //FTEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.FTEST, paramInfos, 2);
            //INTERCEPT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.INTERCEPT, paramInfos, 2);
            //PEARSON
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.PEARSON, paramInfos, 2);
            //RSQ
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.RSQ, paramInfos, 2);
            //STEYX
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.STEYX, paramInfos, 2);
            //SLOPE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // Same values as SUMXMY2: 3 and 2.
            AddFunctionEntry("", ExcelFunction.SLOPE, paramInfos, 2);
            //TTEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // TTEST takes two arrays, a tails value and a type, giving 4, and it uses the
            // descriptor 3.
            AddFunctionEntry("", ExcelFunction.TTEST, paramInfos, 4);
            //PROB
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 3, 3, 2 }) };
            // PROB has an optional upper limit, so its count is -1. Its {3, 3, 2} array lines up
            // with two arrays followed by a scalar limit.
            AddFunctionEntry("", ExcelFunction.PROB, paramInfos, -1);
            //DEVSQ
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // DEVSQ, GEOMEAN, HARMEAN and SUMSQ each take any number of values, so each gets -1
            // with the descriptor 1.
            AddFunctionEntry("", ExcelFunction.DEVSQ, paramInfos, -1);
            //GEOMEAN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same registration as DEVSQ.
            AddFunctionEntry("", ExcelFunction.GEOMEAN, paramInfos, -1);
            //HARMEAN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same registration as DEVSQ.
            AddFunctionEntry("", ExcelFunction.HARMEAN, paramInfos, -1);
            //SUMSQ
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same registration as DEVSQ.
            AddFunctionEntry("", ExcelFunction.SUMSQ, paramInfos, -1);
            //KURT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(ArrayPtg), 3), new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // KURT takes any number of values (-1) and lists ArrayPtg 3 before RelativeRefPtg 1,
            // while SKEW below has only the RelativeRefPtg descriptor.
            AddFunctionEntry("", ExcelFunction.KURT, paramInfos, -1);
            //SKEW
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // SKEW takes any number of values, so its count is -1.
            AddFunctionEntry("", ExcelFunction.SKEW, paramInfos, -1);
            //ZTEST
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // ZTEST has an optional sigma argument, so its count is -1. It has descriptors
            // RelativeRefPtg 1 and ArrayPtg 3.
            AddFunctionEntry("", ExcelFunction.ZTEST, paramInfos, -1);
            //LARGE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // LARGE takes exactly an array and k, giving 2. It has descriptors RelativeRefPtg 1
            // and ArrayPtg 3, while SMALL below has only the RelativeRefPtg one.
            AddFunctionEntry("", ExcelFunction.LARGE, paramInfos, 2);
            //SMALL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // SMALL takes an array and k, giving 2.
            AddFunctionEntry("", ExcelFunction.SMALL, paramInfos, 2);
            //QUARTILE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // QUARTILE takes an array and a quartile number, giving 2. It uses the {1, 2} array
            // form, which lines up with a range followed by a scalar.
            AddFunctionEntry("", ExcelFunction.QUARTILE, paramInfos, 2);
            //PERCENTILE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // PERCENTILE uses {1, 2} and 2, the same as QUARTILE.
            AddFunctionEntry("", ExcelFunction.PERCENTILE, paramInfos, 2);
            //PERCENTRANK
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // PERCENTRANK uses {1, 2} but has an optional significance argument, so its count is
            // -1.
            AddFunctionEntry("", ExcelFunction.PERCENTRANK, paramInfos, -1);
            //MODE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // MODE takes any number of values, so its count is -1, and it uses the descriptor 3.
            AddFunctionEntry("", ExcelFunction.MODE, paramInfos, -1);
            //TRIMMEAN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 3) };
            // TRIMMEAN takes exactly an array and a percent, giving 2, and it uses the descriptor
            // 3.
            AddFunctionEntry("", ExcelFunction.TRIMMEAN, paramInfos, 2);
            //TINV
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // TINV takes a probability and the degrees of freedom, giving 2.
            AddFunctionEntry("", ExcelFunction.TINV, paramInfos, 2);
            //MOVIECOMMAND
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.MOVIECOMMAND, paramInfos, 1);
            //GETMOVIE
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETMOVIE, paramInfos, 1);
            //CONCATENATE
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // CONCATENATE takes any number of text values, so its count is -1.
            AddFunctionEntry("", ExcelFunction.CONCATENATE, paramInfos, -1);
            //POWER
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // POWER takes exactly a number and an exponent, giving 2.
            AddFunctionEntry("", ExcelFunction.POWER, paramInfos, 2);
            //PIVOTADDDATA
            paramInfos = new ParseFunctionInfo[0];
            // The pivot-table macro entries each pass an empty descriptor array with 1.
            AddFunctionEntry("", ExcelFunction.PIVOTADDDATA, paramInfos, 1);
            //GETPIVOTTABLE
            paramInfos = new ParseFunctionInfo[0];
            // Pivot macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETPIVOTTABLE, paramInfos, 1);
            //GETPIVOTFIELD
            paramInfos = new ParseFunctionInfo[0];
            // Pivot macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETPIVOTFIELD, paramInfos, 1);
            //GETPIVOTITEM
            paramInfos = new ParseFunctionInfo[0];
            // Pivot macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.GETPIVOTITEM, paramInfos, 1);
            // RADIANS
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // RADIANS takes one angle, giving 1, like DEGREES below.
            AddFunctionEntry("", ExcelFunction.RADIANS, paramInfos, 1);
            //DEGREES
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // DEGREES takes one angle, giving 1.
            AddFunctionEntry("", ExcelFunction.DEGREES, paramInfos, 1);
            //SUBTOTAL
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 2, 1 }) };
            // SUBTOTAL takes a function number followed by any number of references (-1). Its {2,
            // 1} array lines up with that scalar followed by references.
            AddFunctionEntry("", ExcelFunction.SUBTOTAL, paramInfos, -1);
            //SUMIF
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2, 1 }) };
            // SUMIF takes two or three arguments (-1). Its {1, 2, 1} array lines up with range,
            // criteria and sum range, giving 2 only to the criteria position.
            AddFunctionEntry("", ExcelFunction.SUMIF, paramInfos, -1);
            //COUNTIF
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), new int[] { 1, 2 }) };
            // COUNTIF takes exactly a range and criteria, giving 2, with {1, 2} lining up with
            // those two positions.
            AddFunctionEntry("", ExcelFunction.COUNTIF, paramInfos, 2);
            //COUNTBLANK
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // COUNTBLANK takes one range, giving 1, and uses the descriptor 1.
            AddFunctionEntry("", ExcelFunction.COUNTBLANK, paramInfos, 1);
            //SCENARIO.GET
            paramInfos = new ParseFunctionInfo[0];
            // SCENARIOGET is registered with 0 and an empty descriptor array.
            AddFunctionEntry("", ExcelFunction.SCENARIOGET, paramInfos, 0);
            // OPTIONS.LISTS.GET
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 1.
            AddFunctionEntry("", ExcelFunction.OPTIONSLISTSGET, paramInfos, 1);
            //ISPMT
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ISPMT takes rate, period, period count and present value, giving 4.
            AddFunctionEntry("", ExcelFunction.ISPMT, paramInfos, 4);
            //DATEDIF
            paramInfos = new ParseFunctionInfo[0];
            // DATEDIF takes a start date, an end date and a unit, giving 3, but passes an empty
            // descriptor array.
            AddFunctionEntry("", ExcelFunction.DATEDIF, paramInfos, 3);
            //DATESTRING
            paramInfos = new ParseFunctionInfo[0];
            // DATESTRING and NUMBERSTRING pass empty descriptor arrays with 1.
            AddFunctionEntry("", ExcelFunction.DATESTRING, paramInfos, 1);
            //NUMBERSTRING
            paramInfos = new ParseFunctionInfo[0];
            // Same registration as DATESTRING.
            AddFunctionEntry("", ExcelFunction.NUMBERSTRING, paramInfos, 1);
            //ROMAN
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // ROMAN has an optional form argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.ROMAN, paramInfos, -1);
            // OPENDIALOG
            paramInfos = new ParseFunctionInfo[0];
            // OPENDIALOG gets 1 while SAVEDIALOG below gets 0, both with empty descriptor arrays.
            AddFunctionEntry("", ExcelFunction.OPENDIALOG, paramInfos, 1);
            // SAVEDIALOG
            paramInfos = new ParseFunctionInfo[0];
            // Macro entry with an empty descriptor array and 0.
            AddFunctionEntry("", ExcelFunction.SAVEDIALOG, paramInfos, 0);
            //GETPIVOTDATA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // GETPIVOTDATA takes a data field, a pivot reference and any number of field/item
            // pairs (-1), using the descriptor 1.
            AddFunctionEntry("", ExcelFunction.GETPIVOTDATA, paramInfos, -1);
            //HYPERLINK 
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 2) };
            // HYPERLINK has an optional friendly-name argument, so its count is -1.
            AddFunctionEntry("", ExcelFunction.HYPERLINK, paramInfos, -1);
            //AVERAGEA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // AVERAGEA, STDEVPA, VARPA, STDEVA and VARA take any number of values, so each gets -1
            // with the descriptor 1.
            AddFunctionEntry("", ExcelFunction.AVERAGEA, paramInfos, -1);
            //MAXA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // MAXA lists RelativeRefPtg 1 before ArrayPtg 3, the reverse of MAX's order.
            AddFunctionEntry("", ExcelFunction.MAXA, paramInfos, -1);
            //MINA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1), new ParseFunctionInfo(typeof(ArrayPtg), 3) };
            // MINA matches MAXA, RelativeRefPtg first.
            AddFunctionEntry("", ExcelFunction.MINA, paramInfos, -1);
            //STDEVPA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same registration as AVERAGEA.
            AddFunctionEntry("", ExcelFunction.STDEVPA, paramInfos, -1);
            //VARPA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same registration as AVERAGEA.
            AddFunctionEntry("", ExcelFunction.VARPA, paramInfos, -1);
            //STDEVA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same registration as AVERAGEA.
            AddFunctionEntry("", ExcelFunction.STDEVA, paramInfos, -1);
            //VARA
            paramInfos = new ParseFunctionInfo[] { new ParseFunctionInfo(typeof(RelativeRefPtg), 1) };
            // Same registration as AVERAGEA.
            AddFunctionEntry("", ExcelFunction.VARA, paramInfos, -1);
            //NONE
            paramInfos = new ParseFunctionInfo[0];
            // NONE is registered last, with an empty descriptor array and -1.
            AddFunctionEntry("", ExcelFunction.NONE, paramInfos, -1);
        }
    }
}
