/// <summary>
/// Holds the five parts of a vCard N property and converts between them and a semicolon-separated
/// ContentLine value. The parsing constructor splits the value with ContentLine.SplitSemicolons and
/// assigns the parts by position, leaving any missing trailing part null. BuildProperty joins all
/// five parts back in the same order with JoinSemicolons.
/// </summary>
internal sealed class StructuredName
{
	private string familyNameField;

	private string givenNameField;

	private string additionalNamesField;

	private string honorificPrefixField;

	private string honorificSuffixField;

	public StructuredName()
	{
	}

	/// <summary>
	/// A null line leaves all parts null instead of throwing.
	/// </summary>
	internal StructuredName(ContentLine line)
	{
		if (line != null)
		{
			// Components beyond the fifth are ignored, and "Doe;John" sets only the family and
			// given names.
			string[] array = ContentLine.SplitSemicolons(line.Value);
			if (array.Length > 0)
			{
				FamilyName = array[0];
			}
			if (array.Length > 1)
			{
				GivenName = array[1];
			}
			if (array.Length > 2)
			{
				AdditionalNames = array[2];
			}
			if (array.Length > 3)
			{
				HonorificPrefix = array[3];
			}
			if (array.Length > 4)
			{
				HonorificSuffix = array[4];
			}
		}
	}

	public string FamilyName
	{
		get
		{
			return familyNameField;
		}
		set
		{
			familyNameField = value;
		}
	}

	public string GivenName
	{
		get
		{
			return givenNameField;
		}
		set
		{
			givenNameField = value;
		}
	}

	public string AdditionalNames
	{
		get
		{
			return additionalNamesField;
		}
		set
		{
			additionalNamesField = value;
		}
	}

	public string HonorificPrefix
	{
		get
		{
			return honorificPrefixField;
		}
		set
		{
			honorificPrefixField = value;
		}
	}

	public string HonorificSuffix
	{
		get
		{
			return honorificSuffixField;
		}
		set
		{
			honorificSuffixField = value;
		}
	}

	/// <summary>
	/// True only when every one of the five parts is null or empty.
	/// </summary>
	internal bool IsEmpty
	{
		get
		{
			if (!string.IsNullOrEmpty(familyNameField))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(givenNameField))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(additionalNamesField))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(honorificPrefixField))
			{
				return false;
			}
			return string.IsNullOrEmpty(honorificSuffixField);
		}
	}

	internal ContentLine BuildProperty()
	{
		ContentLine contentLine = new ContentLine();
		contentLine.Name = "N";
		// The order must match the indexes read in the constructor so that a built line parses
		// back into the same fields.
		string[] parameters = new string[5]
		{
			FamilyName,
			GivenName,
			AdditionalNames,
			HonorificPrefix,
			HonorificSuffix
		};
		contentLine.Value = ContentLine.JoinSemicolons(parameters);
		return contentLine;
	}
}
