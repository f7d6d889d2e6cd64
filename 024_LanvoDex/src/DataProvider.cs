/// <summary>
/// Keeps a StyleOptions, created at construction, and builds each measuring source as a DataSource
/// from settings.apqe().
/// </summary>
internal class DataProvider : BaseSection {
	private StyleOptions settings;

	public StyleOptions Settings {
		get { return settings; }
		set { settings = value; }
	}

	public override IValueMeasurer CreateSource() {
		return new DataSource(settings.apqe());
	}

	public DataProvider() {
		settings = new StyleOptions();
	}
}
