using System;
using System.Drawing;

/// <summary>
/// A display item is disposable, so whoever creates one must dispose it.
/// </summary>
internal interface IDisplayItem : IDisposable
{
	/// <summary>
	/// Font, Depth and IsVisible can be set but not read back through this interface.
	/// </summary>
	Font Font
	{
		set;
	}

	Color ForeColor
	{
		get;
		set;
	}

	string Caption
	{
		get;
		set;
	}

	/// <summary>
	/// Selection, enablement and focus are read-only here, so they must be changed through the
	/// implementing type.
	/// </summary>
	bool IsSelected
	{
		get;
	}

	int Width
	{
		get;
	}

	int Height
	{
		get;
	}

	int Depth
	{
		set;
	}

	bool IsEnabled
	{
		get;
	}

	bool IsFocused
	{
		get;
	}

	bool IsVisible
	{
		set;
	}
}
