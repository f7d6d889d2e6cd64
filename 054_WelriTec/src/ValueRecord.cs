/// <summary>
/// Holds six independent string slots alongside whatever LabeledItem supplies, each read and
/// written through its own getter and setter pair with no checks, so any value, including null, is
/// stored as given and returned until the next set.
/// </summary>
internal class ValueRecord : LabeledItem
{
	internal string GetPrimary()
	{
		return this.primary;
	}

	internal void SetPrimary(string value)
	{
		this.primary = value;
	}

	internal string GetSecondary()
	{
		return this.secondary;
	}

	internal void SetSecondary(string value)
	{
		this.secondary = value;
	}

	internal string GetTertiary()
	{
		return this.tertiary;
	}

	internal void SetTertiary(string value)
	{
		this.tertiary = value;
	}

	internal string GetQuaternary()
	{
		return this.quaternary;
	}

	internal void SetQuaternary(string value)
	{
		this.quaternary = value;
	}

	internal string GetQuinary()
	{
		return this.quinary;
	}

	internal void SetQuinary(string value)
	{
		this.quinary = value;
	}

	internal string GetSenary()
	{
		return this.senary;
	}

	internal void SetSenary(string value)
	{
		this.senary = value;
	}

	/// <summary>
	/// Each field starts as null, so a getter called before its setter returns null.
	/// </summary>
	private string primary;

	private string secondary;

	private string tertiary;

	private string quaternary;

	private string quinary;

	private string senary;
}
