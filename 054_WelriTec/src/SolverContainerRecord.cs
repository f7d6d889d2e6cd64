/// <summary>
/// A shape container that gives its base the msofbtSolverContainer record type and the given
/// document.
/// </summary>
internal class SolverContainerRecord : ShapeContainer {
    internal SolverContainerRecord(WelriTec.Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtSolverContainer, document) {
    }
}
