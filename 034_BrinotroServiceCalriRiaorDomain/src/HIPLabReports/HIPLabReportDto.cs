/*
 * Defines plain data holders for a HIP lab report. ExtractedHIPLabReport keeps each reported value
 * as a string and nests four FluidComposition objects, one for each pairing of dry or wet with
 * mole or mass. Neither class has any behaviour: callers fill the properties and read them back.
 */
namespace Brinotro.Service.CalriRiaor.Domain.HIPLabReports;

public class ExtractedHIPLabReport
{
    /// <summary>
    /// Starts as an empty string rather than null, so it can be read safely before anything assigns
    /// it.
    /// </summary>
    public string FilePath { get; set; } = string.Empty;
    /// <summary>
    /// Nullable, so a report can exist without a linked workspace file id; it stays null until
    /// assigned.
    /// </summary>
    public Guid? HIPLabReportWorkspaceFileId { get; set; }
    public string? Date { get; set; }
    /// <summary>
    /// This and the other string properties without an initializer start as null until a caller
    /// assigns them, even though their types are non-nullable.
    /// </summary>
    public string LabNo { get; set; }
    public string SampleReceivedDate { get; set; }
    public string SampleType { get; set; }
    public string PurchaseOrderNo { get; set; }
    public string PurchaseOrderDate { get; set; }
    public string SamplingPointId { get; set; }
    public string SamplingDate { get; set; }
    public string SamplingPressure { get; set; }
    public string SamplingTime { get; set; }
    public string SamplingTemperature { get; set; }
    public string CylinderNumber { get; set; }
    public string Sampler { get; set; }

    /// <summary>
    /// Each composition is created up front, so setting a component such as DryCompositionMole.CO2
    /// needs no null check on the container; assigning null to one of these properties would undo
    /// that.
    /// </summary>
    public FluidComposition DryCompositionMole { get; set; } = new FluidComposition();
    public FluidComposition DryCompositionMass { get; set; } = new FluidComposition();
    public FluidComposition WetCompositionMole { get; set; } = new FluidComposition();
    public FluidComposition WetCompositionMass { get; set; } = new FluidComposition();
    /// <summary>
    /// Most measured values come in pairs: a value string and a matching Unit string, kept apart
    /// from it.
    /// </summary>
    public string MolecularWeight_StockTankDryOil { get; set; }
    public string MolecularWeight_StockTankDryOilUnit { get; set; }
    public string MolecularWeight_TotalDryFluid { get; set; }
    public string MolecularWeight_TotalDryFluidUnit { get; set; }
    public string MolecularWeight_TotalDryFluidC6Plus { get; set; }
    public string MolecularWeight_TotalDryFluidC6PlusUnit { get; set; }
    public string Density_StockTankDryOil { get; set; }
    public string Density_StockTankDryOilUnit { get; set; }
    public string Density_TotalDryFluid { get; set; }
    public string Density_TotalDryFluidUnit { get; set; }
    public string Density_TotalDryFluidC6Plus { get; set; }
    public string Density_TotalDryFluidC6PlusUnit { get; set; }
    public string APIGravity_StockTankDryOil { get; set; }
    public string APIGravity_StockTankDryOilUnit { get; set; }
    public string APIGravity_TotalDryFluid { get; set; }
    public string APIGravity_TotalDryFluidUnit { get; set; }
    public string APIGravity_TotalDryFluidC6Plus { get; set; }
    public string APIGravity_TotalDryFluidC6PlusUnit { get; set; }
    public string APIGravity_MassFractionDryGasPhase { get; set; }
    public string APIGravity_MassFractionDryGasPhaseUnit { get; set; }
    public string APIGravity_MassFractionDryOilPhase { get; set; }
    public string APIGravity_MassFractionDryOilPhaseUnit { get; set; }
    public string APIGravity_FluidGrossCV { get; set; }
    public string APIGravity_FluidGrossCVUnit { get; set; }
    /// <summary>
    /// These water and mercury values have no Unit partner; their unit appears only in the property
    /// name.
    /// </summary>
    public string WaterContentByKarlFisher_Mass { get; set; }
    public string WaterContentByKarlFisher_ppm_wt { get; set; }
    public string WaterContentByKarlFisher_ppm_v { get; set; }
    public string MecuryContent_ng_ml { get; set; }
    public string SayboltColor { get; set; }
}

/// <summary>
/// Holds one set of component values, every one a string, so any parsing of numbers is left to
/// whoever reads them.
/// </summary>
public class FluidComposition
{
    public string CO2 { get; set; }
    public string N2 { get; set; }
    public string C1 { get; set; }
    public string C2 { get; set; }
    public string C3 { get; set; }
    public string IC4 { get; set; }
    public string NC4 { get; set; }
    public string IC5 { get; set; }
    public string NC5 { get; set; }
    public string NeoC5 { get; set; }
    public string C6 { get; set; }
    public string C7 { get; set; }
    public string C8 { get; set; }
    public string C9 { get; set; }
    public string C10 { get; set; }
    public string C11 { get; set; }
    public string C12Plus { get; set; }
    /// <summary>
    /// Total is stored like any other component and is not computed from them here, so it can
    /// differ from their sum.
    /// </summary>
    public string Total { get; set; }
}
