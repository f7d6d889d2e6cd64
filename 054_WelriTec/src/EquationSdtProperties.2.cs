/// <summary>
/// Marks these content control properties as an equation: the type getter always returns
/// SdtType.Equation.
/// </summary>
internal class EquationSdtProperties : WelriTec.Documents.SdtControlProperties {
    [System.Runtime.CompilerServices.SpecialName]
    internal override WelriTec.Documents.SdtType __n5feceb66ffc86f38d952786c() {
        return WelriTec.Documents.SdtType.Equation;
    }
    public EquationSdtProperties() {
    }
}
