/*
 * Paragraph formatting values are kept in a ParagraphPropertyMap keyed by
 * DmlParagraphPropertiesIds. Every typed property getter and setter goes through the private
 * GetValue and SetValue helpers. The map is given a shared default source first, in the
 * constructor. The InheritFrom overloads can then add sources from level definitions, another
 * ParagraphProperties or a ParagraphDefaults map. Bullet, Level and the default run properties are
 * held in plain fields outside the map.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class ParagraphProperties
{
	/// <summary>
	/// Built once in the static constructor from ParagraphDefaults.Create() and shared by every
	/// instance.
	/// </summary>
	private static readonly IPropertySource DefaultSource;

	private RunProperties defaultRunProperties;

	private BulletFormat bullet;

	/// <summary>
	/// Also read by LevelSource at lookup time, so changing it later changes which level's
	/// properties that source exposes.
	/// </summary>
	private int level;

	private readonly ParagraphPropertyMap properties = new ParagraphPropertyMap();

	public ParagraphProperties()
	{
		// The default source is registered before any InheritFrom call can add other sources.
		properties.AddSource(DefaultSource);
	}

	public BulletFormat Bullet
	{
		get
		{
			return bullet;
		}
		set
		{
			bullet = value;
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	public DmlTextAlignment Alignment
	{
		get
		{
			// The getter casts the stored object, so any value stored or inherited under this id
			// must be a DmlTextAlignment, and the same holds for each typed property below.
			return (DmlTextAlignment)GetValue(DmlParagraphPropertiesIds.Alignment);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.Alignment, value);
		}
	}

	public int DefaultTabSize
	{
		get
		{
			return (int)GetValue(DmlParagraphPropertiesIds.DefaultTabSize);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.DefaultTabSize, value);
		}
	}

	public bool IsEastAsianLineBreakAllowed
	{
		get
		{
			return (bool)GetValue(DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed, value);
		}
	}

	public DmlFontAlignment FontAlignment
	{
		get
		{
			return (DmlFontAlignment)GetValue(DmlParagraphPropertiesIds.FontAlignment);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.FontAlignment, value);
		}
	}

	public bool IsHangingPunctuationAllowed
	{
		get
		{
			return (bool)GetValue(DmlParagraphPropertiesIds.IsHangingPunctuationAllowed);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.IsHangingPunctuationAllowed, value);
		}
	}

	public int TextIndentation
	{
		get
		{
			return (int)GetValue(DmlParagraphPropertiesIds.TextIdentation);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.TextIdentation, value);
		}
	}

	public bool IsLatinLineBreakAllowed
	{
		get
		{
			return (bool)GetValue(DmlParagraphPropertiesIds.IsLatinLineBreakAllowed);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.IsLatinLineBreakAllowed, value);
		}
	}

	public int LeftMargin
	{
		get
		{
			return (int)GetValue(DmlParagraphPropertiesIds.LeftMargin);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.LeftMargin, value);
		}
	}

	public int RightMargin
	{
		get
		{
			return (int)GetValue(DmlParagraphPropertiesIds.RightMargin);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.RightMargin, value);
		}
	}

	public bool RightToLeftFlowDirection
	{
		get
		{
			return (bool)GetValue(DmlParagraphPropertiesIds.RightToLeftFlowDirection);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.RightToLeftFlowDirection, value);
		}
	}

	public RunProperties DefaultRunProperties
	{
		get
		{
			// Created lazily on first read and kept for later reads; there is no setter, and these
			// run properties are not stored in the property map.
			if (defaultRunProperties == null)
			{
				defaultRunProperties = new RunProperties();
			}
			return defaultRunProperties;
		}
	}

	public TextSpacing LineSpacing
	{
		get
		{
			return (TextSpacing)GetValue(DmlParagraphPropertiesIds.LineSpacing);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.LineSpacing, value);
		}
	}

	public TextSpacing SpaceAfter
	{
		get
		{
			return (TextSpacing)GetValue(DmlParagraphPropertiesIds.SpaceAfter);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.SpaceAfter, value);
		}
	}

	public TextSpacing SpaceBefore
	{
		get
		{
			return (TextSpacing)GetValue(DmlParagraphPropertiesIds.SpaceBefore);
		}
		set
		{
			SetValue(DmlParagraphPropertiesIds.SpaceBefore, value);
		}
	}

	public void InheritFrom(ParagraphLevels levels)
	{
		// Ties this instance to the level collection; the level actually used depends on Level
		// whenever the map is read.
		properties.AddSource((IPropertySource)new LevelSource(this, levels));
	}

	internal void InheritFrom(ParagraphProperties other)
	{
		// Wraps the other instance's map itself, so later changes to the other paragraph's values
		// are visible through this source.
		properties.AddSource((IPropertySource)new PropertyMapSource((PropertyMap)other.properties));
	}

	internal void InheritFrom(ParagraphDefaults defaults)
	{
		properties.AddSource((IPropertySource)new PropertyMapSource((PropertyMap)defaults));
	}

	private void SetValue(DmlParagraphPropertiesIds id, object value)
	{
		properties.SetValue(id, value);
	}

	private object GetValue(DmlParagraphPropertiesIds id)
	{
		return properties.GetValue(id);
	}

	static ParagraphProperties()
	{
		DefaultSource = new PropertyMapSource((PropertyMap)ParagraphDefaults.Create());
	}

	internal class LevelSource : IPropertySource
	{
		private readonly ParagraphProperties owner;

		private readonly ParagraphLevels levels;

		public LevelSource(ParagraphProperties owner, ParagraphLevels levels)
		{
			this.owner = owner;
			this.levels = levels;
		}

		public PropertyMap Map
		{
			get
			{
				// Uses the owner's current Level on each access and returns the properties of that
				// level's ParagraphProperties.
				return levels.GetLevel(owner.Level).properties;
			}
		}
	}
}
