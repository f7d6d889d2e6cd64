/// <summary>
/// Holds an array of doubles; the setter stores the reference it is given.
/// </summary>
internal class SampleTable
{
    private double[] samples;

    public double[] Samples
    {
        get
        {
            return samples;
        }
        set
        {
            samples = value;
        }
    }
}
