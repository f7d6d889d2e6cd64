/// <summary>
/// Wraps a samples array; the property stores and returns that same reference.
/// </summary>
internal class SampleHolder {
    private double[] samples;

    public double[] Samples {
        get {
            return samples;
        }
        set {
            samples = value;
        }
    }
}
