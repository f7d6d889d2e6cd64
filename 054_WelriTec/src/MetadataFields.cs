/// <summary>
/// Groups seven optional text fields; MergeMissing fills empty fields from another instance without
/// overwriting set ones, and HasContent checks only four of them.
/// </summary>
internal struct MetadataFields
{
	public string Name;

	public string Uri;

	public string Label;

	public string Header;

	public string Footer;

	public string Caption;

	public string Alias;

	/// <summary>
	/// Each field is handled on its own, and an empty source value never replaces anything, so
	/// merging from several sources in turn keeps the first non-empty value found.
	/// </summary>
	public void MergeMissing(MetadataFields other)
	{
		if (string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(other.Name))
		{
			Name = other.Name;
		}
		if (string.IsNullOrEmpty(Uri) && !string.IsNullOrEmpty(other.Uri))
		{
			Uri = other.Uri;
		}
		if (string.IsNullOrEmpty(Label) && !string.IsNullOrEmpty(other.Label))
		{
			Label = other.Label;
		}
		if (string.IsNullOrEmpty(Header) && !string.IsNullOrEmpty(other.Header))
		{
			Header = other.Header;
		}
		if (string.IsNullOrEmpty(Footer) && !string.IsNullOrEmpty(other.Footer))
		{
			Footer = other.Footer;
		}
		if (string.IsNullOrEmpty(Caption) && !string.IsNullOrEmpty(other.Caption))
		{
			Caption = other.Caption;
		}
		if (string.IsNullOrEmpty(Alias) && !string.IsNullOrEmpty(other.Alias))
		{
			Alias = other.Alias;
		}
	}

	/// <summary>
	/// Footer, Caption and Alias are not checked, so an instance holding only those returns false.
	/// </summary>
	public bool HasContent()
	{
		if (!string.IsNullOrEmpty(Name))
		{
			return true;
		}
		if (!string.IsNullOrEmpty(Uri))
		{
			return true;
		}
		if (!string.IsNullOrEmpty(Label))
		{
			return true;
		}
		return !string.IsNullOrEmpty(Header);
	}
}
