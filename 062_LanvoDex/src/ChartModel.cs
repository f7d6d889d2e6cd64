/// <summary>
/// Holds the state of one chart part: a fixed name, the chart body, display flags, print and
/// protection settings, user shapes and a style number. The colour map override, text properties
/// and shape properties are created on first read, so their getters never return null. ᜀ passes the
/// shape properties to the target, builds a ChartContext2 over this model and that target, and
/// returns what sprṦ.ᜀ produces from them.
/// </summary>
internal class ChartModel : sprᜑ
{
	private readonly string name;

	private sprᱝ colorMapOverride;

	private sprឪ shapeProperties;

	private spr᳨ textProperties;

	private sprᜒ chart;

	private bool date1904;

	private string language;

	private string title;

	private spr᮫ printSettings;

	private sprᩁ protection;

	private bool roundedCorners;

	private string relationshipId;

	private readonly System.Collections.ArrayList userShapes = new System.Collections.ArrayList();

	/// <summary>
	/// Starts at 2; the setter keeps it within 1 to 48.
	/// </summary>
	private int style = 2;

	internal ChartModel(string name)
	{
		this.name = name;
	}

	internal string Name
	{
		get
		{
			return name;
		}
	}

	internal sprᜒ Chart
	{
		get
		{
			return chart;
		}
		set
		{
			chart = value;
		}
	}

	internal bool Date1904
	{
		get
		{
			return date1904;
		}
		set
		{
			date1904 = value;
		}
	}

	internal string Language
	{
		get
		{
			return language;
		}
		set
		{
			language = value;
		}
	}

	internal string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	internal spr᮫ PrintSettings
	{
		get
		{
			return printSettings;
		}
		set
		{
			printSettings = value;
		}
	}

	internal sprᩁ Protection
	{
		get
		{
			return protection;
		}
		set
		{
			protection = value;
		}
	}

	internal bool RoundedCorners
	{
		get
		{
			return roundedCorners;
		}
		set
		{
			roundedCorners = value;
		}
	}

	internal sprᱝ ColorMapOverride
	{
		get
		{
			if (colorMapOverride == null)
			{
				colorMapOverride = new sprᱝ();
			}
			return colorMapOverride;
		}
	}

	internal int Style
	{
		get
		{
			return style;
		}
		set
		{
			// Values outside the range are dropped without error, so setting 0 or 49 leaves the
			// earlier style in place.
			if (value < 1 || value > 48)
			{
				return;
			}
			style = value;
		}
	}

	internal spr᳨ TextProperties
	{
		get
		{
			if (textProperties == null)
			{
				textProperties = new spr᳨();
			}
			return textProperties;
		}
	}

	internal string RelationshipId
	{
		get
		{
			return relationshipId;
		}
		set
		{
			relationshipId = value;
		}
	}

	internal System.Collections.ArrayList UserShapes
	{
		get
		{
			return userShapes;
		}
	}

	public override sprᯩ ᜀ(sprᴩ target)
	{
		// The shape properties go to the target before the context is built over it.
		target.ᜁ().ᜀ(ᜁ());
		ChartContext2 context = new ChartContext2(this, target);
		return sprṦ.ᜀ(this, context);
	}

	public override sprឪ ᜁ()
	{
		if (shapeProperties == null)
		{
			shapeProperties = new sprឪ();
		}
		return shapeProperties;
	}
}
