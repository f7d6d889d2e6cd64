/// <summary>
/// Color effect that converts the color to HSL, replaces its value component with the parameter
/// value, and rebuilds the color with the original alpha.
/// </summary>
internal class AssignOperation : ColorEffect
    {
        public override ColorValue ApplyAssign(ColorValue color)
        {
            HslColor hslColor = new HslColor(color);
            hslColor.SetValue(Parameter().Value());
            return new ColorValue(color.A(), hslColor.ToColor());
        }

        protected override ColorEffect CreateOperation()
        {
            return new AssignOperation();
        }
    }
