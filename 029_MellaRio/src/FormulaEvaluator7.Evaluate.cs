using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator7
{
    private object Evaluate(DocumentNode node, Cell cell)
    {
        int stringKey = 10;
        string name = node.Name();
        if (name != null)
        {
            if (LookupTables.LookupTable055 == null)
            {
                string[] functionNames = new string[]
                {
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey),
                    RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey), RecordTableEnumerator.Decrypt("", stringKey)
                };
                Dictionary<string, int> indices = new Dictionary<string, int>(354);
                for (int i = 0; i < functionNames.Length; i++)
                {
                    indices.Add(functionNames[i], i);
                }
                LookupTables.LookupTable055 = indices;
            }

            int index;
            if (LookupTables.LookupTable055.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0: return EvaluateAbs(node, cell);
                    case 1:
                    case 2: return EvaluateOptionalArgsCall(node, cell);
                    case 3: return EvaluateAddress(node, cell);
                    case 4: return EvaluateRangeAggregate(node, cell);
                    case 5: return EvaluateAcos(node, cell);
                    case 6: return EvaluateAcosh(node, cell);
                    case 7:
                    case 8: return EvaluateFunction(node, cell);
                    case 9: return CountArguments(node, cell);
                    case 10: return EvaluateAsin(node, cell);
                    case 11: return EvaluateAsinh(node, cell);
                    case 12: return EvaluateAtan(node, cell);
                    case 13: return EvaluateAtan2(node, cell);
                    case 14: return EvaluateAtanh(node, cell);
                    case 15: return InvokeNamedFunction(node, cell, false, false, false, false);
                    case 16:
                    case 17: return EvaluateAverage(node, cell);
                    case 18:
                    case 19: return EvaluateCriteriaFunction(node, cell);
                    case 20:
                    case 21: return EvaluatePairsWithDefault(node, cell);
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31: return EvaluateFunction(node, cell);
                    case 32: return EvaluateFiveValuesAlternate(node, cell);
                    case 33: return EvaluateFiveValuesOrdered(node, cell);
                    case 34: return EvaluateFourValuesFromArray(node, cell);
                    case 35: return EvaluateToken2(node, cell);
                    case 36: return EvaluateCeiling(node, cell);
                    case 37: return ConvertOperand(node, cell);
                    case 38: return EvaluateTwoValuesFromArray(node, cell);
                    case 39: return EvaluateTwoArguments(node, cell);
                    case 40: return EvaluateArrayArguments(node, cell, 2);
                    case 41: return EvaluateArgument(node, cell);
                    case 42: return EvaluateToBoolean(node, cell);
                    case 43: return ToNumber(node, cell);
                    case 44:
                    case 45: return GetRowOrColumnIndex(node, cell);
                    case 46:
                    case 47: return CountArgumentItems(node, cell);
                    case 48: return EvaluateFunction(node, cell);
                    case 49: return EvaluateTextCall(node, cell);
                    case 50: return ConcatenateArguments(node, cell);
                    case 51: return EvaluateFunction(node, cell);
                    case 52: return EvaluateTwoArgTextCall(node, cell);
                    case 53: return EvaluateCovariance(node, cell);
                    case 54: return EvaluateCos(node, cell);
                    case 55: return EvaluateCosh(node, cell);
                    case 56: return SumArguments(node, cell);
                    case 57: return SumNumericArguments(node, cell);
                    case 58: return CoerceFirstArgumentToNumber(node, cell);
                    case 59: return EvaluateLookupArguments(node, cell);
                    case 60:
                    case 61: return EvaluateRepeatedPairs(node, cell);
                    case 62:
                    case 63:
                    case 64:
                    case 65:
                    case 66:
                    case 67:
                    case 68:
                    case 69: return EvaluateFunction(node, cell);
                    case 70: return EvaluateVectorArgs(node, cell, 2);
                    case 71: return EvaluateFunction(node, cell);
                    case 72: return EvaluateCriteriaFunction(node, cell, true);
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
                    case 83: return EvaluateCriteriaFunction(node, cell, false);
                    case 84: return EvaluateDateSerial(node, cell);
                    case 85: return EvaluateDateDifference(node, cell);
                    case 86: return EvaluateArrayArguments(node, cell);
                    case 87: return EvaluateArrayArguments2(node, cell, 0);
                    case 88: return EvaluateFinancialArguments(node, cell);
                    case 89: return EvaluateFourValueCall(node, cell);
                    case 90:
                    case 91: return EvaluateFunction(node, cell);
                    case 92: return InvokeNamedFunction(node, cell, true, true, true, false);
                    case 93: return EvaluateStatisticArgs(node, cell);
                    case 94: return EvaluateFunction(node, cell);
                    case 95:
                    case 96: return EvaluateTextFormat2(node, cell);
                    case 97:
                    case 98: return EvaluateFunction(node, cell);
                    case 99: return EvaluateFunction(node, cell);
                    case 100: return EvaluateEdate(node, cell, node.Name());
                    case 101: return EvaluateFunction(node, cell);
                    case 102: return EvaluateDateOperand(node, cell);
                    case 103:
                    case 104: return EvaluateFunction(node, cell);
                    case 105: return ConvertToTypedValue(node, cell);
                    case 106: return EvaluateBinaryOperands(node, cell);
                    case 107: return EvaluateExp(node, cell);
                    case 108: return EvaluateThreeValuesFromArray(node, cell);
                    case 109: return EvaluateFunction(node, cell);
                    case 110: return EvaluateFunction(node, cell);
                    case 111: return EvaluateFunction(node, cell);
                    case 112: return false;
                    case 113: return EvaluateThreeArguments(node, cell);
                    case 114: return EvaluateProductArray(node, cell);
                    case 115: return EvaluateSearchText(node, cell, false);
                    case 116: return EvaluateSearchText(node, cell, true);
                    case 117: return EvaluateTripleRange(node, cell);
                    case 118:
                    case 119: return EvaluateFunction(node, cell);
                    case 120: return EvaluateTextFormat(node, cell);
                    case 121: return EvaluateMultiple(node, cell);
                    case 122: return EvaluateLikelihood(node, cell);
                    case 123: return EvaluateFiveValues(node, cell);
                    case 124: return EvaluateScalarWithArray(node, cell);
                    case 125: return EvaluateFourValuesWithFlag(node, cell);
                    case 126: return EvaluateThreeValues(node, cell);
                    case 127: return EvaluateFunction(node, cell);
                    case 128: return EvaluateMedian(node, cell);
                    // the pivot-data call (data field, pivot table cell, field/item pairs): the sheet pivot list PivotTableList has no (row, column, field, pairs) lookup and no folder holds one (CallMember, FormulaEvaluator7.EvaluateOperand)
#if MELLARIO_UNSETTLED_PIVOTDATA
                    case 129: return CallMember(node, cell);
#endif
                    case 130: return EvaluateGeometricMean(node, cell);
                    case 131: return EvaluateFunction(node, cell);
                    case 132: return EvaluateLogTransform(node, cell);
                    case 133: return InvokeNamedFunction(node, cell, true, true, true, false);
                    case 134:
                    case 135:
                    case 136: return EvaluateFunction(node, cell, 1);
                    case 137: return FormulaEvaluator4.EvaluateFunction(this, node, cell);
                    case 138: return ResolveScalar(node, cell);
                    case 139: return EvaluateFunction(node, cell);
                    case 140: return EvaluateArrayFunction(node, cell);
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
                    case 157: return EvaluateStringListCall(node, cell, 255);
                    case 158: return ResolveRangeArgument(node, cell);
                    case 159: return EvaluateLogicalArgument(node, cell);
                    case 160: return EvaluateFirstOperand(node, cell);
                    case 161: return EvaluateVectorPair(node, cell, 2);
                    case 162: return EvaluateFunction(node, cell);
                    case 163: return EvaluateOperands(node, cell);
                    case 164: return ApplyArrayFunction(node, cell);
                    case 165: return IsTruthyValue(node, cell);
                    case 166: return ConvertToTypedValue(node, cell);
                    case 167: return BuildBooleanMask(node, cell);
                    case 168:
                    case 169: return ResolveSingleValue(node, cell);
                    case 170: return IsSpecialValue(node, cell);
                    case 171:
                    case 172: return ConvertToTypedValue(node, cell);
                    case 173: return IsNumericArgument(node, cell);
                    case 174: return IsBlankArgument(node, cell);
                    case 175: return ConvertToTypedValue(node, cell);
                    case 176: return EvaluateFunction(node, cell);
                    case 177: return IsCellReference(node, cell);
                    case 178: return ConvertToTypedValue(node, cell);
                    case 179: return InvokeNamedFunction(node, cell, true, true, true, false);
                    case 180: return EvaluateNode(node, cell, false);
                    case 181: return EvaluateMedian(node, cell);
                    case 182: return EvaluateLeft(node, cell, false);
                    case 183: return EvaluateLeft(node, cell, true);
                    case 184: return EvaluateArrayArgument(node, cell, false);
                    case 185: return EvaluateArrayArgument(node, cell, true);
                    case 186: return EvaluateTransposedMatrix(node, cell);
                    case 187: return EvaluateLn(node, cell);
                    case 188: return EvaluateFunction(node, cell);
                    case 189: return EvaluateLog10(node, cell);
                    case 190: return EvaluateExpLogArray(node, cell);
                    case 191:
                    case 192: return EvaluateFunction(node, cell);
                    case 193: return EvaluateRangeFunction(node, cell);
                    case 194: return ApplyTextCase(node, cell, false);
                    case 195: return EvaluateByReference(node, cell);
                    case 196: return Max(node, cell);
                    case 197: return MaxConverted(node, cell);
                    case 198: return EvaluateMatrixResult(node, cell);
                    case 199: return EvaluateArrayArguments(node, cell, 1);
                    case 200: return EvaluateFunction(node, cell);
                    case 201: return EvaluateMid(node, cell, false);
                    case 202: return EvaluateMid(node, cell, true);
                    case 203: return Min(node, cell);
                    case 204: return MinConverted(node, cell);
                    case 205: return EvaluateArrayArguments(node, cell, 1);
                    case 206: return EvaluateVectorArgs(node, cell, 1);
                    case 207: return EvaluateArrayArguments(node, cell, 2);
                    case 208: return EvaluateMod(node, cell);
                    case 209: return EvaluateOperand(node, cell);
                    case 210: return EvaluateArrayArguments2(node, cell, 1);
                    case 211: return EvaluateMedian(node, cell);
                    case 212: return EvaluateMultipleRound(node, cell);
                    case 213: return InvokeNamedFunction(node, cell, true, true, true, false);
                    case 214: return ConvertToTypedValue(node, cell);
                    case 215: return ErrorValue2.NotAvailable;
                    case 216: return EvaluateFunction(node, cell);
                    case 217: return EvaluateDateRange(node, cell);
                    case 218: return EvaluateTypeChecked(node, cell);
                    case 219: return DateTime.Now;
                    case 220: return EvaluateFunction(node, cell);
                    case 221: return EvaluateThreeNumericArguments(node, cell);
                    case 222: return EvaluateSingleNumberAlternate(node, cell);
                    case 223: return EvaluateRateArguments(node, cell);
                    case 224: return EvaluateSingleNumber(node, cell);
                    case 225: return CallWithFiveNumbers(node, cell);
                    case 226: return EvaluateDiscountedSum(node, cell);
                    case 227:
                    case 228: return ParsePercentage(node, cell);
                    case 229:
                    case 230:
                    case 231:
                    case 232: return EvaluateFunction(node, cell);
                    case 233:
                    case 234:
                    case 235:
                    case 236: return EvaluateFunction(node, cell);
                    case 237: return EvaluateOffset(node, cell);
                    case 238: return EvaluateOr(node, cell);
                    case 239: return EvaluateDotProduct(node, cell);
                    case 240: return EvaluateVectorArgs(node, cell, 1);
                    case 241: return EvaluateEquality(node, cell);
                    case 242: return EvaluateFunction(node, cell);
                    case 243: return Math.PI;
                    case 244: return EvaluateNumericComparison(node, cell);
                    case 245: return AddOperands(node, cell);
                    case 246:
                    case 247:
                    case 248: return EvaluateFunction(node, cell);
                    case 249: return EvaluateStatisticArgs2(node, cell);
                    case 250: return EvaluateProduct(node, cell);
                    case 251: return ToggleTextCase(node, cell);
                    case 252: return EvaluateFivePointSeriesAlternate(node, cell);
                    case 253: return EvaluateAggregate(node, cell);
                    case 254: return EvaluateFivePointSeries(node, cell);
                    case 255: return EvaluateFunction(node, cell);
                    case 256: return EvaluateBinaryOperation2(node, cell);
                    case 257: return EvaluateFunction(node, cell);
                    case 258: return RandomSource.NextDouble();
                    case 259: return EvaluateFunction(node, cell);
                    case 260: return EvaluateRank(node, cell);
                    case 261: return EvaluateDistribution(node, cell);
                    case 262: return EvaluateFunction(node, cell);
                    case 263: return EvaluateMatrixFormula(node, cell);
                    case 264: return EvaluateReplace(node, cell, false);
                    case 265: return EvaluateReplace(node, cell, true);
                    case 266: return ConcatenateText(node, cell);
                    case 267: return EvaluateRight(node, cell, false);
                    case 268: return EvaluateRight(node, cell, true);
                    case 269: return EvaluateFunction(node, cell);
                    case 270: return EvaluateFunctionCall(node, cell, 0);
                    case 271: return EvaluateFunctionCall(node, cell, -1);
                    case 272: return EvaluateFunctionCall(node, cell, 1);
                    case 273: return EvaluateSumOfSquares(node, cell);
                    case 274: return EvaluateLookup(node, cell, false);
                    case 275: return EvaluateLookup(node, cell, true);
                    case 276: return EvaluateMatrixFunction(node, cell);
                    case 277: return EvaluateSign(node, cell);
                    case 278: return EvaluateSin(node, cell);
                    case 279: return EvaluateSinh(node, cell);
                    case 280: return InvokeNamedFunction(node, cell, true, true, true, false);
                    case 281: return EvaluateTernaryArithmetic(node, cell);
                    case 282: return EvaluateVectorPair(node, cell, 2);
                    case 283: return EvaluateNode(node, cell, true);
                    case 284: return EvaluateSqrt(node, cell);
                    case 285: return EvaluateFunction(node, cell);
                    case 286: return EvaluateFunction(node, cell);
                    case 287:
                    case 288:
                    case 289: return ComputeSampleStdDev(node, cell);
                    case 290: return InvokeNamedFunction(node, cell, false, false, true, false);
                    case 291:
                    case 292:
                    case 293: return ComputePopulationStdDev(node, cell);
                    case 294: return InvokeNamedFunction(node, cell, false, false, true, false);
                    case 295: return EvaluateVectorArgs(node, cell, 2);
                    case 296: return EvaluateSubstitute(node, cell);
                    case 297: return EvaluateArrayFunction2(node, cell);
                    case 298: return EvaluateAggregate2(node, cell);
                    case 299: return EvaluateCriteriaFunction(node, cell);
                    case 300:
                    case 301: return EvaluatePairedArguments(node, cell);
                    case 302: return CombineMatrices(node, cell);
                    case 303: return InvokeNamedFunction(node, cell, true, true, true, false);
                    case 304:
                    case 305:
                    case 306: return EvaluateVectorArgs(node, cell, 2);
                    case 307: return EvaluateProgression(node, cell);
                    case 308: return EvaluateTextOrEmpty(node, cell);
                    case 309:
                    case 310:
                    case 311: return EvaluateFunction(node, cell);
                    case 312: return EvaluateTan(node, cell);
                    case 313: return EvaluateTanh(node, cell);
                    case 314: return EvaluateThreeValuesWithInt(node, cell);
                    case 315: return CoerceValue(node, cell);
                    case 316: return EvaluateTime(node, cell);
                    case 317: return EvaluateDateFraction(node, cell);
                    case 318: return EvaluateTwoValuesPair(node, cell);
                    case 319: return ConvertArrayResult(node, cell);
                    case 320: return ResolveArrayValue(node, cell);
                    case 321: return EvaluateVectorArgs(node, cell, 1);
                    case 322: return EvaluateMatrixNode(node, cell);
                    case 323: return true;
                    case 324: return EvaluateRound(node, cell);
                    case 325: return EvaluateIndexedRange(node, cell);
                    case 326: return DateTime.Today;
                    case 327: return ConvertToTypedValue(node, cell);
                    case 328: return EvaluateArrayArguments2(node, cell, 3);
                    case 329: return EvaluateArrayArguments2(node, cell, 4);
                    case 330: return EvaluateArrayArguments2(node, cell, 5);
                    case 331: return ApplyTextCase(node, cell, true);
                    case 332: return ParseNumberCell(node, cell);
                    case 333: return InvokeNamedFunction(node, cell, true, true, true, false);
                    case 334: return InvokeNamedFunction(node, cell, false, false, true, false);
                    case 335: return InvokeNamedFunction(node, cell, true, true, true, false);
                    case 336: return InvokeNamedFunction(node, cell, false, false, true, false);
                    case 337: return EvaluateFiveValueCall(node, cell);
                    case 338: return FormulaEvaluator5.EvaluateFunction(this, node, cell);
                    case 339: return EvaluateWeekday(node, cell);
                    case 340: return EvaluateRound2(node, cell);
                    case 341: return EvaluateEdate(node, cell, RecordTableEnumerator.Decrypt("", stringKey));
                    case 342:
                    case 343: return BuildNumericArray(node, cell);
                    case 344:
                    case 345: return ComputeArrayResult(node, cell);
                    case 346: return EvaluateArrayArguments2(node, cell, 2);
                    case 347:
                    case 348:
                    case 349: return EvaluateFunction(node, cell);
                    case 350:
                    case 351: return EvaluateYearFraction(node, cell);
                    case 352: return EvaluateFunction(node, cell);
                    case 353: return EvaluateVectorArgs(node, cell, 1);
                    default: break;
                }
            }
        }

        if (currentFilter == null)
        {
            return ErrorValue2.Name;
        }

        ArrayList arguments = new ArrayList();
        ArrayList context = new ArrayList();
        context.Add(Context);
        context.Add(cell.Context().Document());
        context.Add(cell);
        ArrayList references = new ArrayList();
        RecordList6 records = new RecordList6(false);
        CollectArguments(node, cell, arguments, references, records);
        context.Add(references);
        context.Add(records);
        object result = currentFilter.Format(node.Name(), arguments, context);

        if (result == null)
        {
            return null;
        }
        if (result is string)
        {
            bool isError = false;
            ErrorValue2 error = CodeConverter.ParseToken((string)result, out isError);
            if (!isError)
            {
                return result;
            }
            return error;
        }
        if (result is int)
        {
            return (double)(int)result;
        }
        if (result is object[])
        {
            if (result is object[][])
            {
                return result;
            }
            return new object[] { result };
        }
        if (!(result is CellRange6))
        {
            return result;
        }

        CellRange6 range = (CellRange6)result;
        RangeBounds bounds = range.Bounds;
        Worksheet2 sheet = range.SheetData();
        bool isArray = cell != null && cell.IsArray();
        return EvaluateExpression(node, sheet, cell, bounds.FirstX, bounds.LastX, bounds.FirstY, bounds.LastY, isArray, true);
    }
}
