/*
 * Holds a named chart container with its settings, a child list, and Options, Layout and metadata
 * objects that are created on first read. Build registers the node's context with the render
 * context's tracker, wraps this element and the context in a ChartRenderContext, and hands both to
 * ChartLayout2.Build to produce the path element.
 */
using System.Collections;

internal class ContainerElement : TreeNode2
{
	private string elementName;
	private ArrayList children;
	private ElementConfig options;
	private int level;
	private Element2 metadata;
	private ChartDocument2 layout;
	private ChartSettings parent;
	private bool isHidden;
	private string title;
	private string label;
	private ElementStyle2 style;
	private RenderFlags format;
	private bool isLocked;
	private string identifier;

	/// Construction
	/// 
	internal ContainerElement(string name)
	{
		this.children = new ArrayList();
		// A new instance starts at level 2, which lies inside the 1 to 48 range the Level setter
		// enforces.
		this.level = 2;
		this.elementName = name;
	}

	internal string ElementName
	{
		get{ return elementName; }
	}

	internal ChartSettings Parent
	{
		get{ return parent;  }
		set{ parent = value; }
	}

	internal bool IsHidden
	{
		get{ return isHidden;  }
		set{ isHidden = value; }
	}

	internal string Title
	{
		get{ return title;  }
		set{ title = value; }
	}

	internal string Label
	{
		get{ return label;  }
		set{ label = value; }
	}

	internal ElementStyle2 Style
	{
		get{ return style;  }
		set{ style = value; }
	}

	internal RenderFlags Format
	{
		get{ return format;  }
		set{ format = value; }
	}

	internal bool IsLocked
	{
		get{ return isLocked;  }
		set{ isLocked = value; }
	}

	internal ElementConfig Options
	{
		get
		{
			// Created on first read, so Options never returns null and repeated reads return the
			// same instance.
			if (options == null) options = new ElementConfig();

			return options;
		}
	}

	/// Sets/Gets the level; values outside 1 to 48 are ignored.
	/// 
	internal int Level
	{
		get{ return level; }
		set
		{
			// Out-of-range values keep the previous level; for example, setting 0 or 49 on a new
			// instance leaves it at 2.
			if (value < 1 || value > 48)
				return;

			level = value;
		}
	}

	internal ChartDocument2 Layout
	{
		get
		{
			if (layout == null) layout = new ChartDocument2();

			return layout;
		}
	}

	internal string Identifier
	{
		get{ return identifier;  }
		set{ identifier = value; }
	}

	internal ArrayList Children
	{
		get{ return children; }
	}

	public override PathElement2 Build(RenderContext3 context)
	{
		// Registration happens before the render context is created and the layout is built.
		context.GetTracker().Register(GetContext());

		ChartRenderContext renderContext = new ChartRenderContext(this, context);

		return ChartLayout2.Build(this, renderContext);
	}

	public override Element2 Metadata()
	{
		if (metadata == null) metadata = new Element2();

		return metadata;
	}
}
