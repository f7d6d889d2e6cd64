using System;

/// <summary>
/// Class to hold event context information.
/// </summary>
internal class CellEventArgs : System.EventArgs
{
	#region Fields
	private string name = string.Empty;
	private object oldValue;
	private object newValue;
	#endregion

	#region Methods

	/// <summary>
	/// Creates instance of CellEventArgs,
	/// use when need fire any cells event.
	/// </summary>
	/// <param name="sheetName">Sheet string value.</param>
    /// <param name="source">Old value.</param>
    /// <param name="value">New value.</param>
	public CellEventArgs(string sheetName, object source, object value)
	{	
		name = sheetName;
        oldValue = source;
        newValue = value;
	}
	#endregion

	#region Properties

	/// <summary>
	/// Name.
	/// </summary>
	public string Name
	{
		get 
		{
			return name;
		}
	}

	/// <summary>
	/// Old value.
	/// </summary>
	public object OldValue
	{
		get 
		{ 
			return oldValue;
		}
	}

    /// <summary>
    /// New value.
    /// </summary>
    public object NewValue
    {
        get
        {
            return newValue;
        }
        set
        {
            newValue = value;
        }
    }

	#endregion
}
