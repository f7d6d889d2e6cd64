internal class SolverContainerRecord : ShapeGroup2 {
    internal SolverContainerRecord(WelriTec.Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtSolverContainer, document) {
    }
}
