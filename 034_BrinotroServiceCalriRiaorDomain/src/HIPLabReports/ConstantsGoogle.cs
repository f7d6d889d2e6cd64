/*
 * Holds the captions of a laboratory test report with all spaces removed, such as
 * "SamplingPressure(barg)", plus three regular expressions that pull dates, numbers and cylinder
 * numbers out of text. The captions keep their units, brackets and symbols such as ° in the text.
 * LabNo and LaboratoryNo are two wordings of the lab number caption.
 */
namespace Brinotro.Service.CalriRiaor.Domain.HIPLabReports
{
    public static class ConstantsGoogle
    {
        public const string TestReport = "TestReport";

        public const string LabNo = "LabNo.";

        public const string LaboratoryNo = "LaboratoryNo.";

        public const string Type = "Type(No.)ofSample";

        public const string DateSampleReceived = "DateSampleReceived";

        public const string DateReport = "DateReport";

        public const string PurchaseOrderNo = "PurchaseOrderNo";

        public const string DateofPO = "DateofPO";

        public const string SamplingPointID = "SamplingPointID(Location)";

        public const string SamplingDate = "SamplingDate";

        public const string SamplingPressure = "SamplingPressure(barg)";

        public const string SamplingTime = "SamplingTime(hours)";

        public const string SamplingTemperature = "SamplingTemperature(°C)";

        public const string CylinderNumber = "CylinderNumber";

        public const string Sampler = "Sampler";

        public const string RecombinedTotalFluidComposition = "RecombinedTotalFluidComposition";

        /// <summary>
        /// Four column captions run together with no separator and read as one string.
        /// </summary>
        public const string MoleAndMassHeader = "Mole%Mass%Mole%Mass%";
        
        public const string Mole = "Mole";

        public const string Mass = "Mass";

        public const string Molecularweight = "Molecularweight";

        public const string Density = "Density@15°C";

        public const string APIGravity = "APIGravity@60°F";

        public const string StockTankDryOil = "StockTankDryOil";

        public const string TotalDryFluid = "TotalDryFluid";

        public const string CO2 = "CO2(CarbonDioxide)";

        public const string TotalDryFluidC6Plus = "TotalDryFluidC6+";

        public const string N2 = "N2(Nitrogen)";

        public const string C1 = "C1(Methane)";

        public const string C2 = "C2(Ethane)";

        public const string C3 = "C3(Propane)";

        public const string IC4 = "i-C4(Iso-Butane)";

        public const string NC4 = "n-C4(n-Butane)";

        public const string IC5 = "i-C5(Iso-Pentane)";

        public const string NC5 = "n-C5(n-Pentane)";

        public const string NeoC5 = "neo-C5(neo-Pentane)";

        public const string C6 = "C6(Hexane)";

        public const string C7 = "C7(Heptane)";

        public const string C8 = "C8(Octane)";

        public const string C9 = "C9(Nonane)";

        public const string C10 = "C10(Decane)";
        
        public const string C11 = "C11(Undecane)";

        public const string C12Plus = "C12+(DodecanePlus)";

        public const string Totals = "Totals";

        public const string MassFractionDryGasPhase = "MassFractionDryGasPhase";

        public const string MassFractionDryOilPhase = "MassFractionDryOilPhase";

        public const string FluidGrossCV = "FluidGrossCV@15°C";

        public const string Result = "Result";

        public const string WaterContentByKarlFisher = "WatercontentbyKarlFisher";

        public const string PPM_WT = "ppm(wt)";

        public const string PPM_V = "ppm(v)";

        public const string MercuryContent = "MercuryContent";

        public const string NG_ML = "ng/mL";

        public const string SayboltColor = "SayboltColor";

        /// <summary>
        /// Captures two digits, a dot, two digits, a dot and four digits, as in "11.22.3333"; the
        /// pattern is unanchored, so it also finds such a run inside longer text, and group 1 holds
        /// the whole match.
        /// </summary>
        public const string DateWithDotRegex = @"(\d{2}\.\d{2}\.\d{4})";

        /// <summary>
        /// Captures an optional minus sign, digits and an optional fraction: "-12.5" matches whole
        /// and "7" matches, but in ".5" only "5" is found because a leading digit is required;
        /// group 2 holds the fraction with its dot.
        /// </summary>
        public const string NumberRegex = @"(-?\d+(\.\d+)?)";

        /// <summary>
        /// Captures four digits, a hyphen, one ASCII letter, a hyphen and four digits, as in
        /// "1234-A-5678"; letters outside a-z and A-Z do not match.
        /// </summary>
        public const string CylinderNumberRegex = @"(\d{4}-[a-zA-Z]-\d{4})";
    }
}
