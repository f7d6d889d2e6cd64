/*
 * Holds a bundle of mutable values: an attribute builder, shape metrics, a border set, an
 * ArrowSize value, two text cursors and an enabled flag. Each value is exposed through a pair of
 * same-named methods, where the overload with no arguments reads it and the one-argument overload
 * replaces it.
 */
using WelriTec;
using WelriTec.Documents;

internal class TableCellState : FormatTarget
{
	private AttributeSetBuilder context;

	private ShapeMetrics options;

	private ArrowSize formatter;

	private BorderSet cache;

	private TextCursor primary;

	private TextCursor secondary;

	private bool isEnabled;

	/// <summary>
	/// Creates the metrics, border set and ArrowSize up front, so their getters return objects
	/// before any setter runs. The builder and both cursors stay null until they are set, and the
	/// flag starts false.
	/// </summary>
	internal TableCellState()
	{
		options = new ShapeMetrics();
		cache = new BorderSet();
		formatter = new ArrowSize();
		isEnabled = false;
	}

	internal AttributeSetBuilder Context2()
	{
		return context;
	}

	/// <summary>
	/// Setters store the value as given, with no null check, so a null passed here replaces a
	/// constructed default.
	/// </summary>
	internal void Context2(AttributeSetBuilder value)
	{
		context = value;
	}

	internal ShapeMetrics Options2()
	{
		return options;
	}

	internal void Options2(ShapeMetrics value)
	{
		options = value;
	}

	internal BorderSet Cache2()
	{
		return cache;
	}

	internal void Cache2(BorderSet value)
	{
		cache = value;
	}

	internal ArrowSize Formatter2()
	{
		return formatter;
	}

	internal void Formatter2(ArrowSize value)
	{
		formatter = value;
	}

	internal TextCursor Primary2()
	{
		return primary;
	}

	internal void Primary2(TextCursor value)
	{
		primary = value;
	}

	internal TextCursor Secondary2()
	{
		return secondary;
	}

	internal void Secondary2(TextCursor value)
	{
		secondary = value;
	}

	internal bool IsEnabled2()
	{
		return isEnabled;
	}

	internal void IsEnabled2(bool value)
	{
		isEnabled = value;
	}
}
