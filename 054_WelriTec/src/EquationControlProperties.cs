/// <summary>
/// Content-control properties whose one behavior is reporting the equation content-control type
/// from GetSdtType.
/// </summary>
internal class EquationControlProperties : WelriTec.Documents.SdtControlProperties
{
  [System.Runtime.CompilerServices.SpecialName]
  internal override WelriTec.Documents.SdtType GetSdtType()
  {
    return WelriTec.Documents.SdtType.Equation;
  }

  public EquationControlProperties()
  {
  }
}
