using System;

namespace MellaRio.Converter
{
    /// <summary>
    /// Conversion progress event handler.
    /// </summary>
    /// <param name="sender">event sender object.</param>
    /// <param name="args">ProgressEventArgs object.</param>
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);
}
