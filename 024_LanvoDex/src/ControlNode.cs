/*
 * Holds the settings of one labelled node and builds its view on demand. A new node starts with an
 * empty item list and level 2. Header, Toolbar and RootElement are created on first access and the
 * same instance is returned afterwards. CreateView registers the node with the flatten context
 * before it hands rendering to spr7807.abip.
 */
using System.Collections;

internal partial class ControlNode : Node2
{
	internal ControlNode(string label)
	{
		ftz = new ArrayList();
		fub = 2;
		fty = label;
	}

	internal string Label()
	{
		return fty;
	}

	internal AxisOptions Target()
	{
		return fue;
	}

	internal void Target(AxisOptions value)
	{
		fue = value;
	}

	internal bool IsEnabled()
	{
		return fuf;
	}

	internal void IsEnabled(bool value)
	{
		fuf = value;
	}

	internal string Description()
	{
		return fug;
	}

	internal void Description(string value)
	{
		fug = value;
	}

	internal string Hint()
	{
		return fuh;
	}

	internal void Hint(string value)
	{
		fuh = value;
	}

	internal spr3408 Layout()
	{
		return fui;
	}

	internal void Layout(spr3408 value)
	{
		fui = value;
	}

	internal spr3071 Style()
	{
		return fuj;
	}

	internal void Style(spr3071 value)
	{
		fuj = value;
	}

	internal bool IsLocked()
	{
		return fuk;
	}

	internal void IsLocked(bool value)
	{
		fuk = value;
	}

	internal AxisLine Header()
	{
		if (fua == null)
		{
			fua = new AxisLine();
		}
		return fua;
	}

	internal int Level()
	{
		return fub;
	}

	internal void Level(int value)
	{
		// Values outside 1 to 48 are ignored without an error. For example, Level(0) leaves the
		// level at 2 on a fresh node.
		if (value >= 1 && value <= 48)
		{
			fub = value;
		}
	}

	internal TextBody Toolbar()
	{
		if (fud == null)
		{
			fud = new TextBody();
		}
		return fud;
	}

	internal string Title()
	{
		return ful;
	}

	internal void Title(string value)
	{
		ful = value;
	}

	/// <summary>
	/// Returns the live list rather than a copy, so callers that add to it change this node's
	/// items.
	/// </summary>
	internal ArrayList Items()
	{
		return ftz;
	}

	public override PathElement CreateView(FlattenContext context)
	{
		// Registration through context.oup().uqv happens before the RenderContext is built.
		context.oup().uqv(dno());
		RenderContext renderContext = new RenderContext(this, context);
		return spr7807.abip(this, renderContext);
	}

	public override SharedInstance RootElement()
	{
		if (fuc == null)
		{
			fuc = new SharedInstance();
		}
		return fuc;
	}
}
