/*
 * Exposes display state through getter and setter methods rather than properties, and extends
 * IDisposable.
 */
using System;
using System.Drawing;

internal partial interface IDisplayItem : IDisposable
{
	void Font(Font value);

	Color ForeColor();

	void ForeColor(Color value);

	string Caption();

	void Caption(string value);

	bool IsSelected();

	int Width();

	int Height();

	void Depth(int value);

	bool IsEnabled();

	bool IsFocused();

	void IsVisible(bool value);
}
