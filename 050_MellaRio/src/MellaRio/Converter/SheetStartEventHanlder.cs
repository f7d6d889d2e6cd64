using System;

namespace MellaRio.Converter
{
    /// <summary>
    /// Worksheet start conversion event handler.
    /// </summary>
    /// <param name="sender">event sender object.</param>
    /// <param name="args">SheetStartEventArgs object.</param>
    public delegate void SheetStartEventHandler(object sender, SheetStartEventArgs args);
}
