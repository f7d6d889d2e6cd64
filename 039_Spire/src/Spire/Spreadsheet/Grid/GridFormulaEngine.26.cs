/*
 * Builds the grid formula engine's table of callable functions. The table is first replaced by an
 * empty Hashtable, then filled by one RegisterLibraryFunction call per handler: 69 calls before
 * the KnownFunctionNames list is rebuilt and 117 after it. Each call pairs the string that
 * GeneratedInternalTypeHelper.DecryptString returns with a LibraryFunction delegate that wraps one
 * handler method. UseCommonLibrary is held false for the whole sequence and gets its earlier value
 * back only after the last registration. The method assigns new objects to both the function table
 * and the name list instead of adding to the existing ones, so running it again starts both over.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Custom engine to extend the formula functions available on the grid
    /// </summary>
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// This method is public and virtual, so a derived engine can override it. An override that
        /// calls the base version first receives this whole table and name list and can then
        /// register more. An override that skips the base call gets none of these entries.
        /// </summary>
        public virtual void RegisterFunctions()
        {
            // This single key is passed to every DecryptString call below, so every name lookup
            // gets the same second argument. Changing the value here changes the input of all 186
            // lookups at once.
            int stringKey = 10;
            // A new Hashtable is assigned to the field before any registration runs. Nothing an
            // earlier call of this method put in the old table carries over into the one this
            // field now holds.
            libraryFunctions = new Hashtable();
            // The caller's setting is saved in a local before it is forced to false. Every
            // registration below therefore runs with the flag false, and the saved copy is what
            // the final line writes back.
            bool useCommonLibrary = UseCommonLibrary;
            UseCommonLibrary = false;

            // This is the first run of registrations, and it executes top to bottom. Each call
            // evaluates DecryptString with the shared key, and that runs every time
            // RegisterFunctions is called, not once. It then constructs a new LibraryFunction
            // around a handler method. Every handler named here must match the LibraryFunction
            // delegate signature, or the constructor call does not compile.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateSum));
            // EvaluateAverage is wrapped here and again later in this same run, so two
            // registrations lead to one handler method.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateAverage));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateMax));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateMin));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluatePi));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateSign));
            // This call and the next both wrap Evaluate. Whatever strings they receive, both
            // entries lead to the same method.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Evaluate));
            // Each call builds its own LibraryFunction instance, even when the handler is the same
            // as in the call above. The two entries therefore hold separate delegate objects that
            // target one method.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Evaluate));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateAnyTrue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateAllTrue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateReference));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ResolveCellValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ReturnFalseText));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ReturnTrueText));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(BuildRangeReference));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ExtractCellReference));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ArcCosine));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ArcSine));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ArcTangent));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Cosine));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Sine));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(HyperbolicCosine));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(HyperbolicSine));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(HyperbolicTangent));
            // RoundFormatted is wrapped here and again in the second run of registrations, so both
            // entries share this handler.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(RoundFormatted));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(FloorToMultiple));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(CeilingToMultiple));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(LogarithmWithBase));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(CommonLogarithm));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Exponential));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SquareRoot));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(AbsoluteValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Tangent));
            // RandomNumber is also wrapped a second time in the later run. Both registrations
            // invoke this one method.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(RandomNumber));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SumMatchingRange));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateCriteria));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateCellReference));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(UnquoteArgument));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(GetArgumentLength));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ExtractQuotedSubstring));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ExtractTrailingPart));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ProductOfValues));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(NormalizeNumber));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Modulo));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(RoundToPlaces));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SumRange));
            // This is the second wrapping of EvaluateAverage in this run. It builds a fresh
            // delegate around the same handler as the earlier call.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateAverage));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Truncate));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ExpandRange));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ParseLogical));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(CheckNumeric));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ToBooleanText));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(IsPrefixed));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ClassifyPrefix));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ValidateNotEmpty));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ResolveFormulaValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(TranslateResult));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(FormatCurrency));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(FormatNumber));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ToLowerCase));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ToUpperCase));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(TrimQuotes));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(FormatValue2));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(NormalizeFormulaArgs));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SubstituteText));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ValidatePattern));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ConvertToText));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(FormatValue));
            // This is the last call of the first run. All 69 registrations up to here happen
            // before KnownFunctionNames is given its new collection.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ToUtf8String));

            // A new StringCollection replaces any earlier list instead of the old one being
            // cleared, so names from a previous call are dropped. Registrations above ran while
            // the field still held its earlier value, and those below run after this assignment.
            KnownFunctionNames = new System.Collections.Specialized.StringCollection();
            // AddRange appends the eight literal names in the order written to the empty
            // collection, so afterwards the list holds exactly these eight. StringCollection does
            // not reject duplicates, so a name added twice would appear twice.
            KnownFunctionNames.AddRange(new string[]{
                                                   "PI",
                                                   "CELL",
                                                   "ISNA",
                                                   "WEEKDAY",
                                                   "DB",
                                                   "BIN2DEC",
                                                   "ERROR.TYPE",
                                                   "TIME"});

            // This is the second run of registrations, made after the name list has been replaced.
            // It follows the same pattern, the same shared key and the same disabled
            // UseCommonLibrary setting as the first run.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ResolveAddress));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(DecliningBalanceDepreciation));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeAccruedInterest));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeBondPrice));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeModifiedDuration));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeModifiedInternalRate));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeXirr));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeAmortization));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeGeometricReturn));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeLogRate));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SumDiscountedCashFlows));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeAnnuityRate));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeRateDifference));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeSolvedRate));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SolveRateNewton));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeSimpleRatio));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeArithmeticGradient));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateSeries));
            // This is the second wrapping of RandomNumber, which was first registered in the
            // earlier run. It gets a new delegate instance of its own.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(RandomNumber));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(InverseHyperbolicCosine));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(InverseHyperbolicSine));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(InverseHyperbolicTangent));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateAtan2));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateCombination));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(RadiansToDegrees));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(OddDoubleFactorial));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Factorial));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(NaturalLogarithm));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvenDoubleFactorial));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(DegreesToRadians));
            // This is the second wrapping of RoundFormatted, first registered in the earlier run.
            // Both entries call the same handler.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(RoundFormatted));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(RoundTowardZero));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(RoundAwayFromZero));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SumSquaresOfRange));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SumX2MinusY2));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SumX2PlusY2));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SumXMinusY2));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Date));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(DateValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Day));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Days360));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Hour));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Minute));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Second));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Month));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Now));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Time));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(TimeValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Today));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(WeekdayFromSerial));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ExtractYear));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(AverageAbsoluteDeviation));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Average));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateLogGamma));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(GammaDistributionValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SolveRootValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(GeometricMean));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(HarmonicMean));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(HypergeometricProbability));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(LinearRegressionIntercept));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(BinomialProbability));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ChiSquarePValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ChiSquareCriticalValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ChiSquareGoodnessOfFit));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateIntegral));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateQuantile));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateQuantilePrecise));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(EvaluateQuadrature4));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeMarginOfError));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeCorrelation));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(CountNumericValues));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(CountMatchingValues));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(CountEqualValues));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(LookupCellValue));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Covariance));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ParseBinomialArgs));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SumSquaredDeviations));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ExponentialDistribution));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(BetaProbability));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(NormalQuantile));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(FisherZTransform));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(HyperbolicTangent2));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(LinearForecast));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Kurtosis));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(KthLargest));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(LogNormalEstimate));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ExponentialEstimate));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(MaxOfRange));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Median));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(MinOfRange));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Mode));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(BinomialEstimate));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Correlation));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Percentile));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(PercentRank));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Combinations));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(PoissonDistribution));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ConditionalSum));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Quartile));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(CountIf));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(RSquared));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Skewness));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Slope));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(KthSmallest));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ComputeDifferenceRatio));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(VarianceOfValues));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(VarianceIncludingText));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SampleStandardDeviation));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(SampleStandardDeviationIncludingText));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(StandardErrorOfRegression));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(TrimmedMean));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(Mean));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(MeanIncludingText));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(CorrectedVariance));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(CorrectedVarianceIncludingText));
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(WeibullDistribution));
            // This is the last of the 117 registrations in the second run. The restore that
            // follows runs only if every registration call before it returns normally.
            RegisterLibraryFunction(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", stringKey), new LibraryFunction(ZTestProbability));

            // This puts back the value saved at the start. No try/finally surrounds the
            // registrations, so if any of them throws, this line does not run and UseCommonLibrary
            // stays false.
            UseCommonLibrary = useCommonLibrary;
        }

    }
}
