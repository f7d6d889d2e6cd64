// Written from its callers (bookmark widgets, go-to actions): the view a PdfDestination shows.
namespace LanvoDex.General
{
    /// <summary>
    /// How the page of a destination is shown.
    /// </summary>
    public enum PdfDestinationMode
    {
        /// <summary>The page is shown at the location and zoom of the destination (XYZ).</summary>
        Location,
        /// <summary>The whole page fits the window (Fit).</summary>
        FitToPage,
        /// <summary>The page width fits the window, its top at the location (FitH).</summary>
        FitH
    }
}
