/*
 * Event data carrying one sprṀ widget, which the constructor requires to be non-null and which is
 * read-only afterwards.
 */
using System;

using LanvoDex.Actions;

internal class WidgetEventArgs : EventArgs
{
	private sprṀ widget;

	internal WidgetEventArgs(sprṀ widget)
	{

		if (widget == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
		}
		this.widget = widget;
	}

	internal sprṀ Widget
	{
		get
		{
			return this.widget;
		}
	}

}
