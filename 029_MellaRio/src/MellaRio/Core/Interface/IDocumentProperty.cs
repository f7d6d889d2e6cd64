// Interface held by no folder: one document property (a summary-information value or a custom property), as
// the custom property collections set it (Text, Boolean, DateTime, Int32, Double) and read its Name.
using System;

namespace MellaRio.Core.Interface
{
    public interface IDocumentProperty
    {
        string Name { get; }

        string Text { get; set; }

        bool Boolean { get; set; }

        DateTime DateTime { get; set; }

        int Int32 { get; set; }

        double Double { get; set; }
    }
}
