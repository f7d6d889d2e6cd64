/// <summary>
/// Report controller with a title. GetTitle never returns null, turning an unset or null title into
/// an empty string.
/// </summary>
internal class TitledReportController : ReportController
{
    private string title;
    
    public string  GetTitle()
    {
        if (title == null)
        {
            title = string.Empty;
        }
        
        return title;
    }
    
    public void  SetTitle(string  value)
    {
        title = value;
    }
}
