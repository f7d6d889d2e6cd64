/*
 * An Escher shape container record of type msofbtSolverContainer.
 */
using WelriTec;
using WelriTec.Core.Escher;

internal class SolverContainer : ShapeContainer
{
	internal SolverContainer(Document document)
		: base(MSOFBT.msofbtSolverContainer, document)
	{
	}
}
