/*
 * Hit-tests a rectangle within a colour context, optionally for fill, and can clone itself.
 */
using System.Drawing;
using System.Security.Permissions;

internal interface IHitTester
{
	[System.Runtime.CompilerServices.SpecialName]
	bool SupportsFill();
	IHitTester Clone();
	Hit Hit(RectangleF bounds, ColorContext context, bool fill);
}
