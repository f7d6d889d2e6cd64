// Written from its callers for the converter ZalviTraer (013): the event type of ZalviTraer.SheetAfterDrawn.
// The name its callers give it, SheetFinishedEventHandler, is held by 050's licence helper / hidden-string host class.
using System;
using System.Collections.Generic;

namespace MellaRio.Converter
{
    public delegate void SheetAfterDrawnEventHandler(object sender, SheetFinishedEventArgs args);

    // The lookup of the header/footer font-style codes (A, P, P+ ...) ZalviTraer.RichText makes once on first use.
    internal static class ConverterLookup
    {
        internal static Dictionary<string, int> NameIndex;
    }
}
