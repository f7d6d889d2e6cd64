/*
 * Names the three stream sections and the component labels of a gas chromatography analysis as
 * string constants, with a matching Section enum.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasChromatographyAnalysis
{
    public static class Constants
    {
        /// <summary>
        /// nameof yields the identifier itself, so Stream1 is "Stream1", the same text as
        /// Section.Stream1.ToString().
        /// </summary>
        public const string Stream1 = nameof(Stream1);
        public const string Stream2 = nameof(Stream2);
        public const string Stream3 = nameof(Stream3);

        public const string Methane = nameof(Methane);
        public const string Ethane = nameof(Ethane);
        public const string Propane = nameof(Propane);
        /// <summary>
        /// Hyphenated labels must be literals because nameof cannot produce a hyphen. Their casing
        /// differs, as in I-Butane against i-Pentane, and is kept exactly as written.
        /// </summary>
        public const string IButane = "I-Butane";
        public const string NButane = "N-Butane";
        public const string NeoPentane = "Neo-Pentane";
        public const string IPentane = "i-Pentane";
        public const string NPentane = "n-Pentane";
        public const string Hexane = nameof(Hexane);
        public const string Heptane = nameof(Heptane);
        public const string Octane = nameof(Octane);
        public const string Nonane = nameof(Nonane);
        public const string Decane = nameof(Decane);
        public const string Nitrogen = nameof(Nitrogen);
        public const string CarbonDioxide = nameof(CarbonDioxide);
        public const string Total = nameof(Total);
    }

    public enum Section
    {
        /// <summary>
        /// Undefined is the first member, so default(Section) is Undefined.
        /// </summary>
        Undefined,
        Stream1,
        Stream2,
        Stream3
    }
}
