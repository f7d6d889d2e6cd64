/// <summary>
/// Holds an AnchorType mode and an arbitrary value. CopyFrom copies both fields from another
/// binding. IsEmpty is true when the value is null or its ToString() gives an empty string.
/// </summary>
internal class Binding
{
    private AnchorType mode = AnchorType.Default;
    private object value;

    internal void CopyFrom(Binding other)
    {
        this.mode = other.mode;
        this.value = other.value;
    }

    public AnchorType Mode
      {
        get
      {
        return this.mode;
      }
        set
      {
        this.mode = value;
      }
    }

    public object Value
      {
        get
      {
        return this.value;
      }
        set
      {
        this.value = value;
      }
    }

    internal bool IsEmpty
      {
        get
      {
        return this.value == null || this.value.ToString() == string.Empty;
      }
    }
}
