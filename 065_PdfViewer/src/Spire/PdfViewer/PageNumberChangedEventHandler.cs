using System;

namespace Spire.PdfViewer
{
	/// <summary>
	/// Represents the method that will handle the event raised when the current page number changes.
	/// </summary>
    public delegate void PageNumberChangedEventHandler(object sender, EventArgs args);
}
