/// <summary>
/// Builds a new Amount from A_0.zou() times ijp().agym(), passed through Arithmetic.ahra; the
/// parameterless override returns a fresh Scaler.
/// </summary>
internal class Scaler : ScalerBase {
    public override Amount __n4e07408562bedb8b60ce05c1(Amount A_0) {
        // A_0 is passed alongside the scaled value.
        return new Amount(Arithmetic.ahra(A_0.zou() * ijp().agym()), A_0);
    }

    protected override ScalerBase __n4e07408562bedb8b60ce05c1() {
        return new Scaler();
    }
}
