// Written from its callers (FormulaEvaluator3.EvaluateCouponValue): the worksheet function names FormulaEvaluator3 switches on, a constant
// holder no folder holds. The values are the function names of ECMA-376 Part 1, 18.17.7; DefaultComplexSuffix is COMPLEX's
// default suffix "i".
internal static class FunctionNames
{
    internal const string AverageDeviation = "AVEDEV";
    internal const string SumSquaredDeviations = "DEVSQ";
    internal const string HarmonicMean = "HARMEAN";
    internal const string Kurtosis = "KURT";
    internal const string Multinomial = "MULTINOMIAL";
    internal const string Skewness = "SKEW";
    internal const string StandardDeviation = "STDEV";
    internal const string StandardDeviationPopulation = "STDEVP";
    internal const string SumOfSquares = "SUMSQ";
    internal const string Variance = "VAR";
    internal const string Variance2 = "VAR.S";
    internal const string VariancePopulation = "VARP";
    internal const string VariancePopulation2 = "VAR.P";
    internal const string DefaultComplexSuffix = "i";
    // The bond prices whose redemption argument (fifth or fourth) defaults to 1000 when left out.
    internal const string RedemptionAtFifthArgument = "PRICE";
    internal const string RedemptionAtFourthArgument = "PRICEDISC";
    internal const string OddFirstPeriodPrice = "ODDFPRICE";
    internal const string DiscountedPrice = "PRICEDISC";
    internal const string ComplexProduct = "IMPRODUCT";
    internal const string ComplexSum = "IMSUM";
}
