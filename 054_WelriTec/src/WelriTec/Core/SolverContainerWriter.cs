/*
 * Builds an Escher container tagged as the solver container for the given document.
 */
using WelriTec.Documents;
using WelriTec.Core.Escher;

namespace WelriTec.Core
{
	internal class SolverContainerWriter : EscherContainerBase
	{
		internal SolverContainerWriter(Document document)
			: base(MSOFBT.msofbtSolverContainer, document)
		{
		}
	}
}
