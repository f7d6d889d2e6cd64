/// <summary>
/// Container tagged as msofbtSolverContainer; everything else comes from ContainerRecord.
/// </summary>
internal class SolverContainerRecord : ContainerRecord {
	internal SolverContainerRecord(WelriTec.Document document)
		: base(WelriTec.Core.Escher.MSOFBT.msofbtSolverContainer, document)
	{
	}
}
