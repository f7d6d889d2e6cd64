/*
 * Certification levels: forbid changes is 1, form fill 2, comments 3.
 */
namespace LanvoDex.Security
{
	public enum PdfCertificationFlags
	{
		ForbidChanges = 1,
		AllowFormFill,
		AllowComments
	}
}
