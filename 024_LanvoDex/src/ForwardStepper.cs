/// <summary>
/// Shifts the input's matrix position forward by the step size and keeps the input's source.
/// </summary>
internal class ForwardStepper : Effect {
    public override ColorFactory Step(ColorFactory input) {
        Matrix2 matrix = new Matrix2(input);
        // For example, position 3 with step 2 becomes 5.
        matrix.SetPosition(matrix.GetPosition() + GetStepSize().GetValue());
        return new ColorFactory(input.GetSource(), matrix.GetResult());
    }
    protected override Effect Create() {
        return new ForwardStepper();
    }
}
