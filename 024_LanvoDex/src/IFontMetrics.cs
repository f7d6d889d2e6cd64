/*
 * Extends IMatrixBase with float accessors for vertical font metrics: ascent, descent, line gap
 * and cap height.
 */
using System.Security.Cryptography;
using System.Web;
using System.Web.SessionState;

internal interface IFontMetrics : IMatrixBase
{
	float Ascent();

	float Descent();

	float LineGap();

	float CapHeight();
}
