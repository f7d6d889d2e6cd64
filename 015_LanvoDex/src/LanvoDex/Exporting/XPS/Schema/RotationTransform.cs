/*
 * Shifts a color's hue by a stored angle: Apply converts the color to HSL, adds the angle as a
 * fraction of a full turn to the hue, and converts back to RGB while keeping the input's alpha.
 * The angle starts as a default Angle and is read and set through the heading accessors, which
 * Clone also uses.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Annotations;
using System.Windows;
using System.Windows.Controls;

using LanvoDex.Widget;
using LanvoDex.Graphics;

namespace LanvoDex.Exporting.XPS.Schema
{
    internal partial class RotationTransform : ColorTransform
    {
        [System.Runtime.CompilerServices.SpecialName()]
        public Angle GetHeading()
        {
            return angle;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public void SetHeading(Angle heading)
        {
            angle = heading;
        }

        public override ColorValue Apply(ColorValue color)
        {
            HslColor doublevector = new HslColor(color);
            // Degrees are divided by 360, so a 90-degree heading adds 0.25 to the hue value.
            doublevector.SetHue(doublevector.GetHue() + GetHeading().GetDegrees() / 360.0);
            return new ColorValue(color.GetAlpha(), doublevector.ToRgb());
        }

        public override ColorMapping Clone()
        {
            RotationTransform nameddestination = new RotationTransform();
            // The copy starts with the constructor's default angle, then takes this instance's
            // heading.
            nameddestination.SetHeading(GetHeading());
            return nameddestination;
        }

        public RotationTransform()
        {
            angle = new Angle();
        }
    }
}
