/*
 * Supplies a Candidate filter that lets every candidate through, whatever its contents.
 */
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;

internal class AcceptAllFilter : FilterBase, IFilter<Candidate>
{
	public override bool Accept(Candidate candidate)
	{
		// No field of the candidate is read, so even a null candidate is accepted.
		return true;
	}
}
