// The public colour point of a colour scale (MellaRio.ColorScale.Criteria), standing over an IColorConditionValue as
// ConditionValue stands over its IConditionValue: the type, value and colour of one point.
using MellaRio.Core;

namespace MellaRio
{
    public class ColorConditionValue : ConditionValue
    {
        private IColorConditionValue colorValue;

        internal ColorConditionValue(IColorConditionValue colorValue)
            : base(colorValue)
        {
            this.colorValue = colorValue;
        }

        public System.Drawing.Color FormatColor
        {
            get { return this.colorValue.FormatColor; }
            set { this.colorValue.FormatColor = value; }
        }
    }
}
