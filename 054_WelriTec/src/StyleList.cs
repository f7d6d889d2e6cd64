/*
 * Holds StyleHolder entries and, once a StyleSheet2 is available, resolves each holder's three
 * stored values into style index links. The list is filled first and ResolveStyleLinks is called
 * afterwards.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Security;


internal class StyleList : ArrayList
{
	public StyleList()
	{
	}

	internal void ResolveStyleLinks(StyleSheet2 sheet)
	{
		foreach (StyleHolder holder in this)
		{
			// Every element must be a StyleHolder whose Style is a Style, or the cast or the
			// assignments below throw.
			WelriTec.Documents.Style style = (object)holder.Style as WelriTec.Documents.Style;
			if (holder.PreviousValue != null)
			{
				style.BasedOnIstd = sheet.__n5feceb66ffc86f38d952786c(holder.PreviousValue, 4095);
			}
			if (holder.CurrentValue != null)
			{
				// The second argument here is the style's own Istd, while the other two links pass
				// 4095.
				style.NextIstd = sheet.__n5feceb66ffc86f38d952786c(holder.CurrentValue, style.Istd);
			}
			if (holder.SavedValue != null)
			{
				style.LinkedIstd = sheet.__n5feceb66ffc86f38d952786c(holder.SavedValue, 4095);
			}
		}
	}
}
