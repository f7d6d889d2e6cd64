/// <summary>
/// Holds a double array; the getter and setter pass the reference without copying.
/// </summary>
class SampleBuffer
{
    private double[] samples;

    public double[] GetSamples()
    {
        return this.samples; 
    }

    public void SetSamples(double[] value)
    {
	    this.samples = value; 
    }

    public SampleBuffer()
    {
    }
}
