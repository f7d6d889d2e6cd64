/// <summary>
/// Provides a class define a byte array data.
///
/// </summary>
internal class ByteArrayDataSource : DataSourceBase
{
	#region FIELDS

	private readonly byte[] data;

	#endregion

	#region CTORS

	/// <summary>
	/// Initializes a new instance of the <see cref="ByteArrayDataSource"/> class.
	/// </summary>
	/// <param name="data">Data.</param>
	public ByteArrayDataSource(byte[] data) 
	{
		this.data = data;
	}

	#endregion



	#region PUBLIC PROPERTIES

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <value>The data.</value>
	public byte[] Data
	{
		get { return data; }
	}

	#endregion

	#region OVERRIDE PROTECTED METHODS

	/// <summary>
	/// Gets the content sources of the data.
	/// </summary>
	/// <returns>The content sources.</returns>
	internal override ContentSource2[] GetChildren()
	{
		return new ContentSource2[] {
			new ByteContent(data)
		};
	}

	#endregion
}
