internal class LinkedPairDescriptor : ComparisonBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LinkedPairDescriptor"/> class.
    /// </summary>
    /// <param name="first">The first series.</param>
    /// <param name="second">The second series.</param>
    public LinkedPairDescriptor(ChartSeries first, ChartSeries second) : base(first, second)
    {
    }

    /// <summary>
    /// Returns the difference between the two series at <paramref name="index"/>.
    /// </summary>
    protected internal override double GetOffset(ChartIndex index)
    {
        return lmc().llx(index) - lmd().llx(index);
    }

    public override string Describe()
    {
        return lmc() + "\n" + PdfCommand.RE + "\n" + PdfOperators.Clip + 
            PdfOperators.NewLine + PdfOperators.EndPath + PdfOperators.NewLine + lmd();
    }
}
