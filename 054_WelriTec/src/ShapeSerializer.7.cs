/*
 * Collects a shape's geometry and flag properties by numeric id through SetProperty and later
 * writes them out as text values through a ClipboardDataWriter. Every Write method reads only the
 * fields SetProperty filled, so all properties must be set before any Write call. WriteValues and
 * WritePathData each emit one comma-joined string. WriteFormulas and WritePathDefinitions emit one
 * nested entry per array item between paired writer calls. WriteShape writes only flags that
 * differ from their field defaults, followed by connection and style data.
 */
using System;
using System.Text;
using Spire.CompoundFile.Doc;
using WelriTec.Fields;

internal class ShapeSerializer
{
	internal ShapeSerializer(ShapeObject2 shape, ClipboardDataWriter writer)
	{
		this.writer = writer;
		this.shape = shape;
	}

	/// <summary>
	/// Ids not matched by any case are ignored. Each value is unboxed to the type its case expects,
	/// so a value of another type throws InvalidCastException.
	/// </summary>
	internal void SetProperty(int id, object value)
	{
		int num = id;
		switch (num)
		{
		case 325:
		{
			Coordinate[] array = (Coordinate[])value;
			this.vertices = array;
			return;
		}
		case 326:
		{
			PathSegment[] array = (PathSegment[])value;
			this.segments = array;
			return;
		}
		case 327:
		case 328:
		case 329:
		case 330:
		case 331:
		case 332:
		case 333:
		case 334:
		case 335:
		case 336:
			// Ids 327 to 336 map to slots 0 to 9 (for example, id 330 goes to slot 3), and the int
			// is stored already converted to text.
			this.adjustValues[id - 327] = DoubleParser.__n3fdba35f04dc8c462986c992((int)value);
			return;
		case 337:
		{
			Coordinate[] array2 = (Coordinate[])value;
			this.connectionSites = array2;
			return;
		}
		case 338:
		{
			int[] array3 = (int[])value;
			this.connectionAngles = array3;
			return;
		}
		case 339:
		{
			int num2 = (int)value;
			this.limoX = num2;
			return;
		}
		case 340:
		{
			int num3 = (int)value;
			this.limoY = num3;
			return;
		}
		case 341:
		{
			HandleInfo[] array6 = (HandleInfo[])value;
			this.handles = array6;
			return;
		}
		case 342:
		{
			ShapeOperationState[] array5 = (ShapeOperationState[])value;
			this.formulas = array5;
			return;
		}
		case 343:
		{
			ShapeStyleSet[] array7 = (ShapeStyleSet[])value;
			this.styleSets = array7;
			return;
		}
		case 344:
			this.connectionSiteType = ShapeEnumFormatter.gxc((Shape.ConnectionSiteType)value);
			return;
		default:
			if (num == 378)
			{
				bool flag = (bool)value;
				this.shadowEnabled = flag;
				return;
			}
			if (num == 379)
			{
				bool flag2 = (bool)value;
				this.threeDEnabled = flag2;
				return;
			}
			if (num == 380)
			{
				bool flag3 = (bool)value;
				this.lineEnabled = flag3;
				return;
			}
			if (num == 381)
			{
				bool flag4 = (bool)value;
				this.textPathEnabled = flag4;
				return;
			}
			if (num == 382)
			{
				bool flag5 = (bool)value;
				this.fillShadeShapeEnabled = flag5;
				return;
			}
			if (num == 383)
			{
				bool flag6 = (bool)value;
				this.fillEnabled = flag6;
				return;
			}
			if (num == 507)
			{
				bool flag7 = (bool)value;
				this.extendedFlag = flag7;
				return;
			}
			break;
		}
	}

	/// <summary>
	/// RoundRectangle shapes write nothing. For CustomShape, slots 0 and 2 get a fixed value when
	/// unset. Every slot adds a comma and filled slots add their text first, then trailing commas
	/// are trimmed. For example, slot 1 = "5" and slot 3 = "7" give ",5,,7,,,,,,," which becomes
	/// ",5,,7", so leading gaps stay and trailing ones vanish.
	/// </summary>
	internal void WriteValues()
	{
		if (this.shape.eqh() == Shape.ShapeType.RoundRectangle)
		{
			return;
		}
		if (this.shape.eqh() == Shape.ShapeType.CustomShape)
		{
			if (this.adjustValues[0] == null)
			{
				this.adjustValues[0] = ClipboardData.b("", 7);
			}
			if (this.adjustValues[2] == null)
			{
				this.adjustValues[2] = ClipboardData.b("", 7);
			}
		}
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i <= 9; i++)
		{
			if (this.adjustValues[i] == null)
			{
				stringBuilder.Append(',');
			}
			else
			{
				stringBuilder.Append(this.adjustValues[i]);
				stringBuilder.Append(',');
			}
		}
		string text = ClipboardData.b("", 7);
		string text2 = stringBuilder.ToString();
		char[] array = new char[1];
		array[0] = ',';
		this.writer.WriteObject(text, text2.TrimEnd(array));
	}

	/// <summary>
	/// Nothing is written unless both vertices and segments are non-empty.
	/// </summary>
	internal void WritePathData()
	{
		if (this.vertices == null || this.vertices.Length == 0)
		{
			return;
		}
		if (this.segments == null || this.segments.Length == 0)
		{
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int vertexIndex = 0;
		// Segments consume vertices in order. Each segment appends its type token, then nqo()
		// vertices as "x,y," pairs. For example, a count of 2 with (10,20) and (30,40) gives
		// token+"10,20,30,40,". Vertices left over after the last segment are not written.
		for (int j = 0; j < this.segments.Length; j++)
		{
			PathSegment segment = this.segments[j];
			stringBuilder.Append(ShapeEnumFormatter.gxc(segment.nqm()));
			int num = segment.nqo();
			for (int k = 0; k < num; k++)
			{
				// Throws when the segments ask for more vertices than were set.
				if (vertexIndex >= this.vertices.Length)
				{
					throw new InvalidOperationException(ClipboardData.b("", 4));
				}
				Coordinate vertex = this.vertices[vertexIndex];
				stringBuilder.Append(this.FormatPathValue(vertex.fqa()));
				stringBuilder.Append(',');
				stringBuilder.Append(this.FormatPathValue(vertex.fqb()));
				stringBuilder.Append(',');
				vertexIndex++;
			}
			// Drops the trailing comma. A segment with zero vertices adds only its token, so there
			// is no comma to drop.
			if (num > 0)
			{
				stringBuilder.Remove(stringBuilder.Length - 1, 1);
			}
		}
		this.writer.WriteStringValue(ClipboardData.b("", 4), stringBuilder.ToString());
	}

	/// <summary>
	/// Reference values get a fixed prefix before the raw number, and plain values go through the
	/// DoubleParser conversion.
	/// </summary>
	private string FormatPathValue(GuideValue value)
	{
		if (value.rwf())
		{
			return ClipboardData.b("", 9) + value.rwg();
		}
		return DoubleParser.__n7902699be42c8a8e46fbbb45(value.rwg());
	}

	/// <summary>
	/// Writes nothing when no formulas were set. Otherwise each formula is written as one text
	/// entry between its own pair of writer calls, and the whole list sits inside an outer pair.
	/// </summary>
	internal void WriteFormulas()
	{
		if (this.formulas != null)
		{
			this.writer.__nef2d127de37b942baad06145(ClipboardData.b("", 1));
			for (int j = 0; j < this.formulas.Length; j++)
			{
				ShapeOperationState formula = this.formulas[j];
				this.writer.__nef2d127de37b942baad06145(ClipboardData.b("", 1));
				this.writer.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 1), this.FormatFormula(formula));
				this.writer.__n2c624232cdd221771294dfbb();
			}
			this.writer.__n2c624232cdd221771294dfbb();
		}
	}

	internal void WriteShape()
	{
		// Returns early when every flag still holds its field default and no extra data is
		// present: no connection-site type, or the fixed default type, no sites, no angles and no
		// style sets.
		if (!this.extendedFlag && this.fillEnabled && this.lineEnabled && this.shadowEnabled && this.threeDEnabled && !this.fillShadeShapeEnabled && !this.textPathEnabled
			&& (this.connectionSiteType == null || this.connectionSiteType == ClipboardData.b("", 0))
			&& (this.connectionSites == null || this.connectionSites.Length == 0)
			&& (this.connectionAngles == null || this.connectionAngles.Length == 0)
			&& this.styleSets == null)
		{
			return;
		}
		this.writer.__nef2d127de37b942baad06145(ClipboardData.b("", 0));
		this.writer.WriteBoolIfChanged(ClipboardData.b("", 0), this.extendedFlag, false);
		this.writer.WriteBoolIfChanged(ClipboardData.b("", 0), this.fillEnabled, true);
		this.writer.WriteBoolIfChanged(ClipboardData.b("", 0), this.lineEnabled, true);
		this.writer.WriteBoolIfChanged(ClipboardData.b("", 0), this.shadowEnabled, true);
		this.writer.WriteBoolIfChanged(ClipboardData.b("", 0), this.threeDEnabled, true);
		this.writer.WriteBoolIfChanged(ClipboardData.b("", 0), this.fillShadeShapeEnabled, false);
		this.writer.WriteBoolIfChanged(ClipboardData.b("", 0), this.textPathEnabled, false);
		// The limoX/limoY pair is formatted together and written only when at least one of them is
		// non-zero.
		if (this.limoX != 0 || this.limoY != 0)
		{
			this.writer.WriteStringValue(ClipboardData.b("", 0), string.Format(ClipboardData.b("", 0), this.limoX, this.limoY));
		}
		// When sites exist but no type was set, a fixed value is written. Otherwise the type is
		// written only if it differs from the fixed default.
		if (this.connectionSites != null && this.connectionSites.Length > 0 && this.connectionSiteType == null)
		{
			this.writer.WriteStringValue(ClipboardData.b("", 0), ClipboardData.b("", 0));
		}
		else
		{
			this.writer.WriteStringIfChanged(ClipboardData.b("", 0), this.connectionSiteType, ClipboardData.b("", 0));
		}
		this.WriteConnectionSites();
		this.WriteConnectionAngles();
		this.WriteStyleSets();
		this.writer.__n2c624232cdd221771294dfbb();
	}

	private void WriteConnectionSites()
	{
		if (this.connectionSites != null && this.connectionSites.Length > 0)
		{
			this.writer.WriteStringValue(ClipboardData.b("", 3), ValueConverter.tgb(this.connectionSites, ',', ';'));
		}
	}

	private void WriteConnectionAngles()
	{
		if (this.connectionAngles != null && this.connectionAngles.Length > 0)
		{
			StringBuilder stringBuilder = new StringBuilder(32);
			for (int i = 0; i < this.connectionAngles.Length; i++)
			{
				int value = this.connectionAngles[i];
				stringBuilder.Append(ValueConverter.tge(value));
				stringBuilder.Append(',');
			}
			// Drops the last comma. The Length > 0 check above ensures there is one to drop.
			stringBuilder.Remove(stringBuilder.Length - 1, 1);
			this.writer.WriteStringValue(ClipboardData.b("", 3), stringBuilder.ToString());
		}
	}

	/// <summary>
	/// Explicit style sets win. Failing that, nothing is written when eqi() is true or the owner
	/// paragraph has no child objects. A TextBox takes its sets from ewk(), and any other shape
	/// writes a fixed value.
	/// </summary>
	private void WriteStyleSets()
	{
		if (this.styleSets != null)
		{
			string text = this.FormatStyleSets(this.styleSets);
			this.writer.WriteStringValue(ClipboardData.b("", 8), text);
			return;
		}
		if (this.shape.eqi())
		{
			return;
		}
		if (this.shape.OwnerParagraph.ChildObjects.Count <= 0)
		{
			return;
		}
		if (this.shape.eqh() == Shape.ShapeType.TextBox)
		{
			DefaultDocumentItem item = (DefaultDocumentItem)(object)this.shape;
			string text2 = this.FormatStyleSets(item.ewk());
			this.writer.WriteStringValue(ClipboardData.b("", 8), text2);
			return;
		}
		this.writer.WriteStringValue(ClipboardData.b("", 8), ClipboardData.b("", 8));
	}

	/// <summary>
	/// Each set becomes four comma-joined values (fill, line, shadow, text box), and a separator
	/// goes between sets but not after the last one.
	/// </summary>
	private string FormatStyleSets(ShapeStyleSet[] styleSets)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < styleSets.Length; i++)
		{
			ShapeStyleSet styleSet = styleSets[i];
			stringBuilder.Append(ValueConverter.tgb(styleSet.FillStyle));
			stringBuilder.Append(',');
			stringBuilder.Append(ValueConverter.tgb(styleSet.LineStyle));
			stringBuilder.Append(',');
			stringBuilder.Append(ValueConverter.tgb(styleSet.ShadowStyle));
			stringBuilder.Append(',');
			stringBuilder.Append(ValueConverter.tgb(styleSet.TextBoxStyle));
			if (i < styleSets.Length - 1)
			{
				stringBuilder.Append(ClipboardData.b("", 2));
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes nothing when there are no handles. Each handle's position pair is always written as
	/// reference guide values. The optional pairs follow, depending on the handle's bool flags.
	/// </summary>
	internal void WritePathDefinitions()
	{
		if (this.handles == null || this.handles.Length <= 0)
		{
			return;
		}
		this.writer.__nef2d127de37b942baad06145(ClipboardData.b("", 18));
		for (int i = 0; i < this.handles.Length; i++)
		{
			HandleInfo handle = this.handles[i];
			this.writer.__nef2d127de37b942baad06145(ClipboardData.b("", 18));
			this.WriteGuidePair(ClipboardData.b("", 18), new GuideValue(handle.plh.ijk(), true), new GuideValue(handle.pli.ijk(), true));
			if (handle.ple)
			{
				this.writer.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 18), "");
			}
			if (handle.pld)
			{
				this.WriteGuidePair(ClipboardData.b("", 18), handle.plj, handle.plk);
			}
			if (handle.plc)
			{
				this.WriteGuidePair(ClipboardData.b("", 18), handle.plj, handle.plk);
			}
			if (handle.pla)
			{
				this.WriteGuidePair(ClipboardData.b("", 18), handle.pll, handle.plm);
			}
			if (handle.plb)
			{
				// A range pair is skipped when it still spans the full int range, int.MinValue to
				// int.MaxValue.
				if (handle.pll.rwg() != int.MinValue || handle.plm.rwg() != int.MaxValue)
				{
					this.WriteGuidePair(ClipboardData.b("", 18), handle.pll, handle.plm);
				}
				if (handle.pln.rwg() != int.MinValue || handle.plo.rwg() != int.MaxValue)
				{
					this.WriteGuidePair(ClipboardData.b("", 18), handle.pln, handle.plo);
				}
			}
			this.writer.__n2c624232cdd221771294dfbb();
		}
		this.writer.__n2c624232cdd221771294dfbb();
	}

	private void WriteGuidePair(string name, GuideValue first, GuideValue second)
	{
		this.writer.__ne7f6c011776e8db7cd330b54(name, FormatPair(FormatGuideValue(first), FormatGuideValue(second)));
	}

	private static string FormatPair(string first, string second)
	{
		return string.Format(ClipboardData.b("", 3), first, second);
	}

	/// <summary>
	/// Non-reference values print as plain integers. Reference values 0 to 2 map to fixed strings.
	/// Values 256 and above print as prefix plus (value - 256), so 260 gives prefix+"4". Lower
	/// values print as prefix plus (value - 3), so 5 gives prefix+"2".
	/// </summary>
	private static string FormatGuideValue(GuideValue value)
	{
		if (!value.rwf())
		{
			return value.rwg().ToString();
		}
		switch (value.rwg())
		{
		case 0:
			return ClipboardData.b("", 18);
		case 1:
			return ClipboardData.b("", 18);
		case 2:
			return ClipboardData.b("", 18);
		}
		if (value.rwg() >= 256)
		{
			return ClipboardData.b("", 18) + (value.rwg() - 256);
		}
		return ClipboardData.b("", 18) + (value.rwg() - 3);
	}

	/// <summary>
	/// When the operation is 0 and the second and third arguments are zero, only a fixed token and
	/// the first argument are written. HasFlag32, HasFlag64 and HasFlag128 decide whether arguments
	/// one, two and three are rendered as references.
	/// </summary>
	private string FormatFormula(ShapeOperationState formula)
	{
		if (formula.Operation == 0 && formula.Argument2 == 0 && formula.Argument3 == 0)
		{
			return JoinWithSpaces(new string[]
			{
				ClipboardData.b("", 1),
				this.FormatArgument(formula.Argument1, formula.HasFlag32())
			});
		}
		string text = ShapeEnumFormatter.gxc(formula.Operation);
		switch (formula.Operation)
		{
		// These operations take two arguments, Abs and Sqrt take one, and all others take three.
		case Shape.Operation.Mid:
		case Shape.Operation.Min:
		case Shape.Operation.Max:
		case Shape.Operation.Atan2:
		case Shape.Operation.Sin:
		case Shape.Operation.Cos:
			return JoinWithSpaces(new string[]
			{
				text,
				this.FormatArgument(formula.Argument1, formula.HasFlag32()),
				this.FormatArgument(formula.Argument2, formula.HasFlag64())
			});
		case Shape.Operation.Abs:
		case Shape.Operation.Sqrt:
		{
			string[] array = new string[2];
			array[0] = text;
			array[1] = this.FormatArgument(formula.Argument1, formula.HasFlag32());
			return JoinWithSpaces(array);
		}
		default:
			return JoinWithSpaces(new string[]
			{
				text,
				this.FormatArgument(formula.Argument1, formula.HasFlag32()),
				this.FormatArgument(formula.Argument2, formula.HasFlag64()),
				this.FormatArgument(formula.Argument3, formula.HasFlag128())
			});
		}
	}

	/// <summary>
	/// Expects at least one part, since parts[0] is read unconditionally.
	/// </summary>
	private static string JoinWithSpaces(params string[] parts)
	{
		StringBuilder stringBuilder = new StringBuilder(32);
		stringBuilder.Append(parts[0]);
		for (int i = 1; i < parts.Length; i++)
		{
			stringBuilder.Append(' ');
			stringBuilder.Append(parts[i]);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Non-reference values go through the DoubleParser conversion. Listed reference ids map to
	/// fixed strings. Other ids of 1024 and up print as prefix plus (value - 1024), so 1026 gives
	/// prefix+"2". Ids 327 to 334 print as prefix plus 0 to 7. Anything else throws
	/// InvalidOperationException.
	/// </summary>
	private string FormatArgument(int value, bool isReference)
	{
		if (!isReference)
		{
			return DoubleParser.__n3fdba35f04dc8c462986c992(value);
		}
		switch (value)
		{
		case 320:
			return ClipboardData.b("", 4);
		case 321:
			return ClipboardData.b("", 4);
		case 322:
			return ClipboardData.b("", 4);
		case 323:
			return ClipboardData.b("", 4);
		case 339:
			return ClipboardData.b("", 4);
		case 340:
			return ClipboardData.b("", 4);
		case 508:
			return ClipboardData.b("", 4);
		case 1271:
			return ClipboardData.b("", 4);
		case 1272:
			return ClipboardData.b("", 4);
		case 1273:
			return ClipboardData.b("", 4);
		case 1276:
			return ClipboardData.b("", 4);
		case 1277:
			return ClipboardData.b("", 4);
		case 1278:
			return ClipboardData.b("", 4);
		case 1279:
			return ClipboardData.b("", 4);
		}
		if (value >= 1024)
		{
			return ClipboardData.b("", 4) + (value - 1024);
		}
		if (value >= 327 && value <= 334)
		{
			return ClipboardData.b("", 4) + (value - 327);
		}
		throw new InvalidOperationException(ClipboardData.b("", 4));
	}

	private readonly ClipboardDataWriter writer;

	private readonly ShapeObject2 shape;

	/// <summary>
	/// These flag defaults match the default arguments WriteShape passes to WriteBoolIfChanged and
	/// tests in its early-return check. Changing one side alone changes what gets written.
	/// </summary>
	private bool extendedFlag = false;

	private bool fillEnabled = true;

	private bool lineEnabled = true;

	private bool shadowEnabled = true;

	private bool threeDEnabled = true;

	private bool fillShadeShapeEnabled = false;

	private bool textPathEnabled = false;

	private int limoX = 0;

	private int limoY = 0;

	private string connectionSiteType = null;

	private ShapeStyleSet[] styleSets = null;

	private Coordinate[] connectionSites = null;

	private int[] connectionAngles = null;

	private Coordinate[] vertices = null;

	private PathSegment[] segments = null;

	/// <summary>
	/// Ten slots filled by property ids 327 to 336. A null slot means unset and is written as an
	/// empty field.
	/// </summary>
	private readonly string[] adjustValues = new string[10];

	private ShapeOperationState[] formulas = null;

	private HandleInfo[] handles = null;
}
