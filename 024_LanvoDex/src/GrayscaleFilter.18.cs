/// <summary>
/// Turns each color to gray by weighted channel sum, keeping its alpha.
/// </summary>
internal class GrayscaleFilter : ImageFilter {
    public override ArgbColor Process(ArgbColor A_0) {
        // Example: red 100 alone gives 29.9, which the int cast truncates to 29.
        double a = 0.299 * A_0.GetRed() + 0.587 * A_0.GetGreen() + 0.114 * A_0.GetBlue();
        return new ArgbColor(A_0.GetAlpha(), (int)a, (int)a, (int)a);
    }
    public override Filter Clone() {
        return new GrayscaleFilter();
    }
}
