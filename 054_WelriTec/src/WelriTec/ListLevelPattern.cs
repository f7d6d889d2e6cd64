/*
 * Holds two settable values describing a list level pattern, a level of type sprー and a
 * ListPatternType, with no behaviour of its own.
 */
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Numerics;
using WelriTec.Fields.OMaths;
using WelriTec.Documents;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.Charts;

namespace WelriTec
{
    internal class ListLevelPattern
    {
        #region the field
        /// <summary>
        /// Both fields keep their defaults until set, since the constructor assigns nothing.
        /// </summary>
        sprー fontFamliyConvetor;
        ListPatternType patternType;
        #endregion

        #region the constructor
        public ListLevelPattern()
        {
        }
        #endregion

        #region the method
        /// <summary>
        /// Reads and writes the fontFamliyConvetor field directly, with no checks.
        /// </summary>
        internal sprー Level
        {
            get { return fontFamliyConvetor; }
            set { fontFamliyConvetor = value; }
        }

        internal ListPatternType PatternType
        {
            get { return patternType; }
            set { patternType = value; }
        }
        #endregion
    }
}
