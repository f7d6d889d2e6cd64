// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Drawing;
using System.Threading;
using System;

namespace MellaRio.Core
{
    public interface IGradient
    {
        System.Drawing.Color BackColor { get; set; }
        MellaRio.OColor BackColorObject { get; }
        MellaRio.ExcelColors BackKnownColor { get; set; }
        System.Drawing.Color ForeColor { get; set; }
        MellaRio.OColor ForeColorObject { get; }
        MellaRio.ExcelColors ForeKnownColor { get; set; }
        MellaRio.GradientStyleType GradientStyle { get; set; }
        MellaRio.GradientVariantsType GradientVariant { get; set; }
        int CompareTo(IGradient gradient);
        void TwoColorGradient();
        void TwoColorGradient(MellaRio.GradientStyleType style, MellaRio.GradientVariantsType variant);
    }
}
