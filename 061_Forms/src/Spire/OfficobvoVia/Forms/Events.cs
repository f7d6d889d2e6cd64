using System;


/// <summary>
/// Internal, and declared outside the namespace, so it is reachable only within this assembly.
/// </summary>
internal delegate void GenericEventHandler(object sender, EventArgs args);

/// <summary>
/// The second argument is a PointHolder rather than EventArgs, so handlers of this delegate take
/// that type directly.
/// </summary>
internal delegate void StatusEventHandler(object sender, PointHolder point);

namespace Spire.OfficobvoVia.Forms
{
    /// <summary>
    /// Represents the method that will handle the PageNumberChanged event of the viewer
    /// </summary>
    public delegate void PageNumberChangedEventHandler(object sender, EventArgs args);

    /// <summary>
    /// Represents the method that will handle the zoom changed event of the viewer
    /// </summary>
    public delegate void ZoomChangedEventHandler(object sender, int zoomFactor);

    /// <summary>
    /// Represents the method that will handle the documentopened event
    /// </summary>
    public delegate void DocumentOpenedEventHandler(object sender, EventArgs args);

    /// <summary>
    /// Represents the method that will handle the documentclosed event
    /// </summary>
    public delegate void DocumentClosedEventHandler(object sender, EventArgs args);
}
