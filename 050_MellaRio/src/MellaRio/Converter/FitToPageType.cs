using System;

namespace MellaRio.Converter
{
    /// <summary>
    /// Specifies the options to fit to page.
    /// </summary>
    public enum FitToPageType
    {
        /// <summary>
        /// The sheet will be printed at 100%. This may result in more than one page.
        /// </summary>
        None,
        /// <summary>
        /// The sheet will be printed on one page. The aspect ratio of the width and length of the printed sheet will stay the same.
        /// </summary>
        NoScale,
        /// <summary>
        /// The sheet will be printed with the same width and length ratio on as few pages as possible.
        /// </summary>
        ScaleWithSameFactor,
        /// <summary>
        /// The sheet will be printed on as few pages as possible. Either the width ratio or the length ratio can be maintained. 
        ///</summary>
        ScaleWidthDifferentFactor
    }
}
