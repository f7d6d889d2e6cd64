/*
 * Extends IMatrixBase with methods that return a float minimum and a float maximum.
 */
using System.Web;
using System.Web.SessionState;

internal interface IFloatRange : IMatrixBase
{
	float Minimum();

	float Maximum();
}
