/// <summary>
/// Holds an element's Guid, label and description, and creates its AxisMetrics context on first
/// read.
/// </summary>
internal class ElementInfo : SourceBinding
{
    private AxisMetrics context;

    private string description;

    private string label;

    private System.Guid id = System.Guid.Empty;

    /// <summary>
    /// Context is never null to callers: the first read creates an AxisMetrics, and later reads
    /// return that same instance.
    /// </summary>
    public AxisMetrics Context
    {
        get
        {
            if (context == null)
            {
                context = new AxisMetrics();
            }
            return context;
        }
    }

    public System.Guid Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    /// <summary>
    /// Label and Description read back as empty strings when unset or set to null, since each
    /// getter replaces null first.
    /// </summary>
    public string Label
    {
        get
        {
            if (label == null)
            {
                label = string.Empty;
            }
            return label;
        }
        set
        {
            label = value;
        }
    }

    public string Description
    {
        get
        {
            if (description == null)
            {
                description = string.Empty;
            }
            return description;
        }
        set
        {
            description = value;
        }
    }
}
