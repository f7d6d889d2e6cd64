/// <summary>
/// Holds seven appointment-field format templates, each with a {0} placeholder. The set is either
/// HTML font-tagged fragments or plain-text lines, chosen once at construction. Getters read the
/// templates straight from a StringDictionary. Setters go through SetTemplate, which keeps the
/// current template when given null or empty input. A free Note string sits alongside and is not
/// part of the templates.
/// </summary>
internal class AppointmentFormatter
{
	/// <summary>
	/// Chains with true, so the parameterless form gives plain-text templates; CreateHtml gives the
	/// HTML set.
	/// </summary>
	public AppointmentFormatter()
		: this(true)
	{
	}

	internal AppointmentFormatter(bool plainText)
	{
		this.plainText = plainText;
		templates = new System.Collections.Specialized.StringDictionary();
		// Each key added here must match a property getter's key, since a missing key would make
		// that getter return null.
		if (!plainText)
		{
			templates.Add("Description", "<P><FONT SIZE=2 FACE=\"Arial\">*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*<br>\r\n{0}</FONT></P>");
			templates.Add("Organizer", "<FONT SIZE=2 FACE=\"Arial\">Organizer: {0}</FONT><BR>");
			templates.Add("Timezone", "<FONT SIZE=2 FACE=\"Arial\">Time Zone: {0}</FONT><BR>");
			templates.Add("Title", "<FONT SIZE=2 FACE=\"Arial\">Title: {0}</FONT><BR>");
			templates.Add("Where", "<FONT SIZE=2 FACE=\"Arial\">Location: {0}</FONT><BR>");
			templates.Add("EndDate", "<FONT SIZE=2 FACE=\"Arial\">EndTime: {0}</FONT><BR>");
			templates.Add("StartDate", "<FONT SIZE=2 FACE=\"Arial\">StartTime: {0}</FONT><BR>");
		}
		else
		{
			templates.Add("Description", "\r\n*~*~*~*~*~*~*~*~*~*\r\nDescription: {0}");
			templates.Add("Organizer", "Organizer: {0}");
			templates.Add("Timezone", "Time Zone: {0}");
			templates.Add("Title", "Title: {0}");
			templates.Add("Where", "Location: {0}");
			templates.Add("EndDate", "EndTime: {0}");
			templates.Add("StartDate", "StartTime: {0}");
		}
	}

	public string Description
	{
		get
		{
			return templates["Description"];
		}
		set
		{
			// The current Description is passed as the fallback, so assigning null or "" leaves
			// the template unchanged rather than clearing it.
			this.SetTemplate("Description", value, Description);
		}
	}

	public string Organizer
	{
		get
		{
			return templates["Organizer"];
		}
		set
		{
			this.SetTemplate("Organizer", value, Organizer);
		}
	}

	public string Timezone
	{
		get
		{
			return templates["Timezone"];
		}
		set
		{
			this.SetTemplate("Timezone", value, Timezone);
		}
	}

	public string Title
	{
		get
		{
			return templates["Title"];
		}
		set
		{
			this.SetTemplate("Title", value, Title);
		}
	}

	public string Where
	{
		get
		{
			return templates["Where"];
		}
		set
		{
			this.SetTemplate("Where", value, Where);
		}
	}

	public string EndDate
	{
		get
		{
			return templates["EndDate"];
		}
		set
		{
			this.SetTemplate("EndDate", value, EndDate);
		}
	}

	public string StartDate
	{
		get
		{
			return templates["StartDate"];
		}
		set
		{
			this.SetTemplate("StartDate", value, StartDate);
		}
	}

	public string Note
	{
		get
		{
			return note;
		}
		set
		{
			note = value;
		}
	}

	public bool IsHtml
	{
		get
		{
			return !plainText;
		}
	}

	public static AppointmentFormatter CreateHtml()
	{
		return new AppointmentFormatter(false);
	}

	/// <summary>
	/// For example, value "" with fallback "Title: {0}" stores "Title: {0}" again, while value
	/// "T={0}" replaces it.
	/// </summary>
	private void SetTemplate(string key, string value, string fallback)
	{
		System.Collections.Specialized.StringDictionary hashtable = templates;
		string text;
		if (!string.IsNullOrEmpty(value))
		{
			text = value;
		}
		else
		{
			text = fallback;
		}
		hashtable[key] = text;
	}

	/// <summary>
	/// Readonly, so the HTML or plain format cannot change after construction; IsHtml reports its
	/// inverse.
	/// </summary>
	private readonly bool plainText;

	private readonly System.Collections.Specialized.StringDictionary templates;

	private string note;
}
