/// <summary>
/// Holds a chart section and lazily created run properties. SetDocument copies the section's tab
/// settings into those properties, so it needs a non-null section.
/// </summary>
internal class ReportController
{
    private ChartSection document;

    private RunProperties runProperties;
    
    public virtual void  SetDocument(ChartSection  section)
    {
        document = section;
        GetRunProperties().CopyFrom(section.Properties.Tabs);
    }
    
    public ChartSection  GetDocument()
    {
        return document;
    }
    
    public RunProperties  GetRunProperties()
    {
        if (runProperties == null)
        {
            runProperties = new RunProperties();
        }
        
        return runProperties;
    }
}
