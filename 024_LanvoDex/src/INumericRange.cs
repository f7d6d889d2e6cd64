/*
 * Extends ElementPart with a membership test and normalisation for double values.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;

internal interface INumericRange : ElementPart
{
	bool Contains(double value);

	double Normalize(double value);
}
