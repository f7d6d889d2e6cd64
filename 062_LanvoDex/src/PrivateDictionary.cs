// The Type 1 font's private dictionary as 015 Type1FontData holds it (GetPrivateDict), written from its compiled callers, since no
// file holds the class: kfv() the local subroutines 015 DocumentFont hands to Type1OperandHandler, kgd()/kge() the two zone arrays
// and kgg()/kgh() the two numbers 015 PdfPageContentProcessor passes to SampledRange (values/weights, minimum/maximum). Nothing
// built parses a private dictionary into it, so it holds an empty subroutine list and no zones.
internal class PrivateDictionary
{
    private ResourceList2 subroutines;

    private double[] values;

    private double[] weights;

    private double minimum;

    private double maximum;

    public PrivateDictionary()
    {
        subroutines = new ResourceList2();
        values = new double[0];
        weights = new double[0];
    }

    public ResourceList2 kfv()
    {
        return subroutines;
    }

    public double[] kgd()
    {
        return values;
    }

    public double[] kge()
    {
        return weights;
    }

    public double kgg()
    {
        return minimum;
    }

    public double kgh()
    {
        return maximum;
    }
}
