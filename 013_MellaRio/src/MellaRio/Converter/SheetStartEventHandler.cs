using System;

namespace MellaRio.Converter
{
    /// <summary>
    /// Represents the method that handles the sheet start event during conversion.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="args">Event arguments</param>
    public delegate void SheetStartEventHandler(object sender, SheetStartEventArgs args);
}
