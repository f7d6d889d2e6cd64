/*
 * Keeps a static table from RenderFlags keys to PresetGeometry descriptions, filled once by the
 * static constructor. That constructor registers one geometry under key (RenderFlags)76, built
 * from fourteen formula tokens, two ArchiveEntry2 entries and one path. GetSettings is the only
 * lookup, and it returns null for a key that was never registered because that is what Hashtable's
 * indexer returns.
 */
using System.Collections;

internal class ShapeSettingsRegistry
{
	/// <summary>
	/// The table is non-generic, so entries are stored as objects and cast back in GetSettings.
	/// </summary>
	private static Hashtable settings;

	static ShapeSettingsRegistry()
	{
		settings = new Hashtable();
		// Every token has an empty name, and only the last four pass true as the final argument.
		FormulaToken5[] obj = new FormulaToken5[14]
		{
			new FormulaToken5("", 0, -27273042329602L, 49L, 48L, false),
			new FormulaToken5("", 0, -27273042329602L, 10L, 48L, false),
			new FormulaToken5("", (SegmentKind)1, -27273042329606L, 0L, -27273042329612L, false),
			new FormulaToken5("", (SegmentKind)1, -27273042329606L, 0L, -27273042329613L, false),
			new FormulaToken5("", (SegmentKind)1, -27273042329606L, -27273042329613L, 0L, false),
			new FormulaToken5("", (SegmentKind)1, -27273042329606L, -27273042329612L, 0L, false),
			new FormulaToken5("", (SegmentKind)1, -27273042329609L, 0L, -27273042329622L, false),
			new FormulaToken5("", 0, -27273042329602L, 1L, 6L, false),
			new FormulaToken5("", 0, -27273042329602L, 5L, 6L, false),
			new FormulaToken5("", 0, -27273042329603L, 2L, 3L, false),
			new FormulaToken5("", 0, -27273042329603L, 1L, 3L, true),
			new FormulaToken5("", 0, -27273042329603L, 1L, 4L, true),
			new FormulaToken5("", 0, -27273042329601L, 3L, 4L, true),
			new FormulaToken5("", 0, -27273042329601L, 1L, 4L, true)
		};
		ArchiveEntry2[] array = new ArchiveEntry2[2]
		{
			new ArchiveEntry2(-27273042329606L, -27273042329623L, -27273042329624L),
			new ArchiveEntry2(-27273042329606L, -27273042329611L, -27273042329625L)
		};
		PathGeometry[] array2 = new PathGeometry[1];
		// The path pairs four point types with fourteen values.
		array2[0] = new PathGeometry(new PathPointType[4]
		{
			(PathPointType)1,
			(PathPointType)5,
			(PathPointType)5,
			0
		}, new long[14]
		{
			-27273042329606L,
			-27273042329623L,
			-27273042329616L,
			-27273042329618L,
			-27273042329617L,
			-27273042329623L,
			-27273042329606L,
			-27273042329611L,
			-27273042329614L,
			-27273042329623L,
			-27273042329615L,
			-27273042329618L,
			-27273042329606L,
			-27273042329623L
		}, 0L, 0L, (FillMode2)1, true, true);
		Register((RenderFlags)76, new PresetGeometry(new NamedValue[0], obj, array, null, array2, new SegmentBounds(-27273042329619L, -27273042329623L), new SegmentBounds(-27273042329620L, -27273042329621L)));
	}

	private static void Register(RenderFlags key, PresetGeometry geometry)
	{
		// Hashtable.Add throws on a duplicate key, so each key can be registered only once.
		settings.Add(key, geometry);
	}

	internal static PresetGeometry GetSettings(RenderFlags key)
	{
		return (PresetGeometry)settings[key];
	}
}
