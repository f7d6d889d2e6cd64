/*
 * Carries the range and the parsed formula token array for an Evaluate event. Both are set once by
 * the internal constructor and afterwards are only read through properties.
 */
using System;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Encapsulates the information necessary for the Evaluate event.
    /// </summary>
    public class EvaluateEventArgs : EventArgs
    {
        #region Fields
        private IXLSRange range;

        private float[] auxInfo;

        private float maxDigitWidth;

        private long[] fontDescriptors;

        private float[] lineSplitWidths;

        private float[] formulaLineSplitWidths;

        private string preformattedValue;

        private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] aptg;

        /// <summary>
        /// Leaves the range and the token array null; within this class it is used only by Empty.
        /// </summary>
        private EvaluateEventArgs()
        {
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Stores both references as given, with no null checks.
        /// </summary>
        internal EvaluateEventArgs(IXLSRange range, MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] aptg)
        {
            this.range = range;
            this.aptg = aptg;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Range to which is the the event applied.
        /// </summary>
        public IXLSRange Range
        {
            get
            {
                return this.range;
            }
        }

        /// <summary>
        /// Exposes the token array passed to the constructor to the assembly; code outside the
        /// assembly sees only Range.
        /// </summary>
        internal MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] PtgArray
        {
            get
            {
                return this.aptg;
            }
        }

        /// <summary>
        /// EvaluateEventArgs.Empty property
        /// </summary>
        public static new EvaluateEventArgs Empty
        {
            get
            {
                // Hides EventArgs.Empty, and every read builds a fresh instance whose Range and
                // PtgArray are null, so two reads never return the same object.
                return new EvaluateEventArgs();
            }
        }
        #endregion
    }
}
