/// <summary>
/// Maps the semicolon-separated N value onto five name parts by position and back. The constructor
/// fills family, given, additional, prefix and suffix from the split pieces in that order,
/// ToContentLine joins them in the same order, and IsEmpty reports whether all five are null or
/// empty.
/// </summary>
internal sealed class StructuredName
{
	private string familyName;

	private string givenName;

	private string additionalNames;

	private string prefix;

	private string suffix;

	public StructuredName()
	{
	}

	internal StructuredName(ContentLine line)
	{
		// A null line leaves every part null, and missing trailing pieces stay null, e.g. "A;B"
		// sets only FamilyName and GivenName.
		if (line != null)
		{
			string[] array = ContentLine.SplitSemicolons(line.Content);
			if (array.Length > 0)
			{
				FamilyName = array[0];
				if (array.Length > 1)
				{
					GivenName = array[1];
					if (array.Length > 2)
					{
						AdditionalNames = array[2];
						if (array.Length > 3)
						{
							Prefix = array[3];
							if (array.Length > 4)
							{
								Suffix = array[4];
							}
						}
					}
				}
			}
		}
	}

	public string FamilyName
	{
		get
		{
			return this.familyName;
		}
		set
		{
			this.familyName = value;
		}
	}

	public string GivenName
	{
		get
		{
			return this.givenName;
		}
		set
		{
			this.givenName = value;
		}
	}

	public string AdditionalNames
	{
		get
		{
			return this.additionalNames;
		}
		set
		{
			this.additionalNames = value;
		}
	}

	public string Prefix
	{
		get
		{
			return this.prefix;
		}
		set
		{
			this.prefix = value;
		}
	}

	public string Suffix
	{
		get
		{
			return this.suffix;
		}
		set
		{
			this.suffix = value;
		}
	}

	internal bool IsEmpty
	{
		get
		{
			if (!string.IsNullOrEmpty(this.familyName))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(this.givenName))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(this.additionalNames))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(this.prefix))
			{
				return false;
			}
			// At this point the first four parts are empty, so the suffix alone decides.
			return string.IsNullOrEmpty(this.suffix);
		}
	}

	internal ContentLine ToContentLine()
	{
		ContentLine line = new ContentLine();
		line.Name = "N";
		// The order must match the constructor's indices so that a read followed by a write keeps
		// each part in its place.
		string[] collection = new string[5]
		{
			FamilyName,
			GivenName,
			AdditionalNames,
			Prefix,
			Suffix
		};
		line.Content = ContentLine.JoinSemicolons(collection);
		return line;
	}
}
