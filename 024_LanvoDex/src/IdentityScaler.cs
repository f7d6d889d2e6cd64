/// <summary>
/// Scaler whose Scale returns its input unchanged, so 2.5 gives 2.5.
/// </summary>
internal class IdentityScaler : ScalarBase {
    public double Scale(double value) {
        return value;
    }
}
