/*
 * Gathers one shape's geometry and option values through numbered property ids, then writes them
 * to an AttributeSink in separate passes. SetProperty is the only method that fills the fields.
 * Each Write method reads only its own fields and returns without output when its data is absent,
 * so properties must be set before the writes. WritePathList walks segment records and takes
 * vertices in order from one cursor. WriteShapeProperties writes the flags together with
 * connection and inscribed-rectangle data, while WriteShapeStyles and WriteShapeOptions format
 * handle records and formula entries into attribute strings.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System;
using System.Text;

internal class ShapeStroke {
	private readonly AttributeSink sink;
	private readonly ShapeBase shape;

	/// <summary>
	/// These defaults (fill, stroke, shadow and arrow true, the rest false) are the same values
	/// WriteShapeProperties passes as defaults to WriteFlag and compares against in hasContent.
	/// </summary>
	private bool extrusionOk;
	private bool fillOk = true;
	private bool strokeOk = true;
	private bool shadowOk = true;
	private bool arrowOk = true;
	private bool gradientShapeOk;
	private bool textPathOk;

	/// <summary>
	/// Written together as a width and height pair, and only when at least one of them is nonzero.
	/// </summary>
	private int limoX;
	private int limoY;

	private string connectionType;
	private TextBoxRect[] inscribeRects;

	private AttributePair[] connectionSites;
	private int[] connectionDirections;
	private AttributePair[] vertices;
	private ScoreCalculator[] segmentInfo;
	private FormulaEntry[] guides;
	private FlaggedRecord[] adjustHandles;

	/// <summary>
	/// Ten slots filled by ids 327 to 336. A null slot means the value was never set, and
	/// WriteGuideList leaves it as an empty position between commas.
	/// </summary>
	private readonly string[] adjustValues = new string[10];

	internal ShapeStroke(ShapeBase A_0, AttributeSink A_1)
	{
		sink = A_1;
		shape = A_0;
    }

	/// <summary>
	/// Ids not listed are ignored. Each cast requires A_1 to hold exactly the type for that id; for
	/// example, a boxed long given for an int id throws InvalidCastException.
	/// </summary>
	internal void SetProperty(int A_0, object A_1)
	{
		switch (A_0)
		{
			case 325:
				vertices = (AttributePair[])A_1;
				break;
			case 326:
				segmentInfo = (ScoreCalculator[])A_1;
				break;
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
				// Slot index is the id minus 327, so id 329 fills slot 2 and id 336 fills slot 9.
				adjustValues[A_0 - 327] = ValueConverter.ades((int)A_1);
				break;
			case 337:
				connectionSites = (AttributePair[])A_1;
				break;
			case 338:
			    connectionDirections = (int[])A_1;
				break;
			case 339:
				limoX = (int)A_1;
				break;
			case 340:
				limoY = (int)A_1;
				break;
			case 341:
				adjustHandles = (FlaggedRecord[])A_1;
				break;
			case 342:
				guides = (FormulaEntry[])A_1;
				break;
			case 343:
				inscribeRects = (TextBoxRect[])A_1;
				break;
			case 344:
				connectionType = EnumConverter2.aevu((CodeEntry)A_1);
				break;
			case 378:
				shadowOk = (bool)A_1;
			    break;
			case 379:
			    arrowOk = (bool)A_1;
			    break;
			case 380:
			    strokeOk = (bool)A_1;
			    break;
			case 381:
				textPathOk = (bool)A_1;
			    break;
			case 382:
			    gradientShapeOk = (bool)A_1;
			    break;
			case 383:
			    fillOk = (bool)A_1;
			    break;
			case 507:
			    extrusionOk = (bool)A_1;
			    break;
		}
	}

	internal void WriteGuideList()
	{
		if (shape.ShapeType == ShapeType.RoundRectangle)
		{
			return;
		}
		if (shape.ShapeType == ShapeType.CustomShape)
		{
			// These defaults are written into the array itself, so they persist for later calls.
			// They only fill slots 0 and 2 when those slots are still unset.
			if (adjustValues[0] == null)
			{
				adjustValues[0] = "enhancewh";
			}
			if (adjustValues[2] == null)
			{
				adjustValues[2] = "";
			}
		}
		StringBuilder stringBuilder = new StringBuilder();
		// Each slot is followed by a comma, and TrimEnd then drops every trailing comma. For
		// example, slot 0 "a", slot 2 "b" and all others null gives "a,,b": interior empty slots
		// stay, trailing ones vanish.
		for (int i = 0; i <= 9; i++)
		{
			if (adjustValues[i] != null)
			{
				stringBuilder.Append(adjustValues[i]);
			}
			stringBuilder.Append(',');
		}
		this.sink.WriteTypedValue("", stringBuilder.ToString().TrimEnd(','));
	}

	internal void WritePathList()
	{
		if (this.vertices == null)
		{
			return;
		}
		if (this.vertices.Length == 0)
		{
			return;
		}
		// Output needs both vertices and segments; if either is missing or empty, nothing is
		// written.
		if (this.segmentInfo == null || this.segmentInfo.Length == 0)
		{
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		// The cursor is shared across segments, and each segment takes ComputeTotal() vertices in
		// order. Segment counts 1 and 2 use vertex 0, then vertices 1 and 2. Leftover vertices are
		// ignored.
		int vertexIndex = 0;
		for (int i = 0; i < this.segmentInfo.Length; i++)
		{
			ScoreCalculator segment = this.segmentInfo[i];
			stringBuilder.Append(EnumConverter2.aevu(segment.GetState()));
			int count = segment.ComputeTotal();
			for (int j = 0; j < count; j++)
			{
				// Thrown when the segment counts together ask for more vertices than the array
				// holds.
				if (vertexIndex >= this.vertices.Length)
				{
					throw new InvalidOperationException("");
				}
				AttributePair vertex = this.vertices[vertexIndex];
				stringBuilder.Append(FormatVertex(vertex.yrq()));
				stringBuilder.Append(',');
				stringBuilder.Append(FormatVertex(vertex.yrr()));
				stringBuilder.Append(',');
				vertexIndex++;
			}
			// Drops the comma after the segment's last vertex. A segment with count zero appends
			// only its code.
			if (count > 0)
			{
				stringBuilder.Remove(stringBuilder.Length - 1, 1);
			}
		}
		this.sink.WriteRaw("", stringBuilder.ToString());
	}

	private string FormatVertex(CoordinateValue A_0)
	{
		// When pgi() is true the integer is written as plain decimal text; otherwise it goes
		// through ValueConverter.adfb.
		if (A_0.pgi())
		{
			return "" + A_0.pgj();
		}
		return ValueConverter.adfb(A_0.pgj());
	}

	internal void WriteShapeOptions()
	{
		// A null list writes nothing, but an empty array still writes the opening text and the
		// closing EndLine.
		if (this.guides == null)
		{
			return;
		}
		this.sink.WriteText("");
		for (int i = 0; i < this.guides.Length; i++)
		{
			FormulaEntry formula = this.guides[i];
			this.sink.WriteText("");
			this.sink.WriteAttribute("", this.FormatFormula(formula));
			this.sink.EndLine();
		}
		this.sink.EndLine();
	}

	internal void WriteShapeProperties()
	{
		// True when any flag differs from its default, a connection type other than "mc:Ignorable"
		// is set, sites or directions are non-empty, or inscribeRects is non-null, even if empty.
		bool hasContent = this.extrusionOk || !this.fillOk || !this.strokeOk || !this.shadowOk || !this.arrowOk
			|| this.gradientShapeOk || this.textPathOk
			|| (this.connectionType != null && this.connectionType != "mc:Ignorable")
			|| (this.connectionSites != null && this.connectionSites.Length > 0)
			|| (this.connectionDirections != null && this.connectionDirections.Length > 0)
			|| this.inscribeRects != null;
		if (!hasContent)
		{
			return;
		}
		this.sink.WriteText("");
		this.sink.WriteFlag("", this.extrusionOk, false);
		this.sink.WriteFlag("", this.fillOk, true);
		this.sink.WriteFlag("", this.strokeOk, true);
		this.sink.WriteFlag("", this.shadowOk, true);
		this.sink.WriteFlag("", this.arrowOk, true);
		this.sink.WriteFlag("", this.gradientShapeOk, false);
		this.sink.WriteFlag("", this.textPathOk, false);
		// Both values are zero unless ids 339 or 340 were set.
		if (this.limoX != 0 || this.limoY != 0)
		{
			this.sink.WriteRaw("grdActiveX", string.Format("<vt:Size width=\"{0}\" height=\"{1}\"/>", this.limoX, this.limoY));
		}
		// Sites present without a connection type write the fixed pair. Otherwise connectionType
		// goes through WriteIfDifferent against "false".
		if (this.connectionSites != null && this.connectionSites.Length > 0 && this.connectionType == null)
		{
			this.sink.WriteRaw("mc:Ignorable", "");
		}
		else
		{
			this.sink.WriteIfDifferent("sup", this.connectionType, "false");
		}
		this.WriteConnectionSites();
		this.WriteConnectionDirections();
		this.WriteInscribeRects();
		this.sink.EndLine();
	}

	private void WriteConnectionSites()
	{
		if (this.connectionSites != null && this.connectionSites.Length > 0)
		{
			this.sink.WriteRaw("modif", ValueFormatter.rxv(this.connectionSites, ',', ';'));
		}
	}

	private void WriteConnectionDirections()
	{
		if (this.connectionDirections != null)
		{
			// Each direction is converted by rxz and followed by a comma. The length is at least
			// one here, so Remove always has a trailing comma to drop.
			if (this.connectionDirections.Length > 0)
			{
				StringBuilder stringBuilder = new StringBuilder(32);
				for (int i = 0; i < this.connectionDirections.Length; i++)
				{
					int num = this.connectionDirections[i];
					stringBuilder.Append(ValueFormatter.rxz(num));
					stringBuilder.Append(',');
				}
				stringBuilder.Remove(stringBuilder.Length - 1, 1);
				this.sink.WriteRaw("adj", stringBuilder.ToString());
			}
		}
	}

	private void WriteInscribeRects()
	{
		// An explicit inscribeRects takes precedence. Otherwise only a non-group shape with child
		// elements writes textboxrect: a TextBox uses its own rectangles, and any other type
		// writes an empty value.
		if (this.inscribeRects != null)
		{
			string value = this.FormatRects(this.inscribeRects);
			this.sink.WriteRaw("path", value);
		}
		else if (!shape.IsGroup && shape.HasChildElements)
		{
			if (shape.ShapeType == ShapeType.TextBox)
			{
				string value = this.FormatRects(((ShapeObject)shape).TextBoxRects);
				this.sink.WriteRaw("textboxrect", value);
			}
			else
			{
				this.sink.WriteRaw("textboxrect", "");
			}
		}
	}

	private string FormatRects(TextBoxRect[] A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Each rectangle becomes four comma-joined values. The separator is appended only between
		// rectangles, never after the last one.
		for (int num = 0; num < A_0.Length; num++)
		{
			TextBoxRect rect = A_0[num];
			stringBuilder.Append(ValueFormatter.rxv(rect.cuo));
			stringBuilder.Append(',');
			stringBuilder.Append(ValueFormatter.rxv(rect.cup));
			stringBuilder.Append(',');
			stringBuilder.Append(ValueFormatter.rxv(rect.cuq));
			stringBuilder.Append(',');
			stringBuilder.Append(ValueFormatter.rxv(rect.cur));
			if (num < A_0.Length - 1)
			{
				stringBuilder.Append("");
			}
		}
		return stringBuilder.ToString();
	}

	internal void WriteShapeStyles()
	{
		if (this.adjustHandles == null || this.adjustHandles.Length <= 0)
		{
			return;
		}
		this.sink.WriteText("");
		for (int i = 0; i < this.adjustHandles.Length; i++)
		{
			FlaggedRecord handle = this.adjustHandles[i];
			this.sink.WriteText("");
			// The position pair is always written, with both coordinates wrapped as relative
			// values.
			this.WritePair("", new CoordinateValue(handle.ubq.cuv(), isRelativeValue: true), new CoordinateValue(handle.ubr.cuv(), isRelativeValue: true));
			if (handle.ubn)
			{
				this.sink.WriteAttribute("", "");
			}
			// ubm and ubl both write the ubs/ubt pair, so a handle with both set writes that pair
			// twice.
			if (handle.ubm)
			{
				this.WritePair("", handle.ubs, handle.ubt);
			}
			if (handle.ubl)
			{
				this.WritePair("", handle.ubs, handle.ubt);
			}
			if (handle.ubj)
			{
				this.WritePair("", handle.ubu, handle.ubv);
			}
			if (handle.ubk)
			{
				// A pair is skipped only when its first value is int.MinValue and its second is
				// int.MaxValue; any other combination is written.
				if (handle.ubu.pgj() != int.MinValue || handle.ubv.pgj() != int.MaxValue)
				{
					this.WritePair("", handle.ubu, handle.ubv);
				}
				if (handle.ubw.pgj() != int.MinValue || handle.ubx.pgj() != int.MaxValue)
				{
					this.WritePair("", handle.ubw, handle.ubx);
				}
			}
			this.sink.EndLine();
		}
		this.sink.EndLine();
	}

	private void WritePair(string A_0, CoordinateValue A_1, CoordinateValue A_2)
	{
		this.sink.WriteAttribute(A_0, JoinPair(FormatHandleValue(A_1), FormatHandleValue(A_2)));
	}

	private static string JoinPair(string A_0, string A_1)
	{
		return string.Format("{0}\u0002{1}", A_0, A_1);
	}

	private static string FormatHandleValue(CoordinateValue A_0)
	{
		// Relative values 0, 1 and 2 all become "0". A value of 256 or more gives "1" plus the
		// value minus 256, so 260 gives "14". Other values give "1" plus the value minus 3, so 5
		// gives "12" and -1 gives "1-4". Absolute values are written as plain decimal text.
		if (A_0.pgi())
		{
			int num = A_0.pgj();
			switch (num)
			{
			case 0:
				return "0";
			case 1:
				return "0";
			case 2:
				return "0";
			}
			if (A_0.pgj() >= 256)
			{
				return string.Concat("1", A_0.pgj() - 256);
			}
			return string.Concat("1", A_0.pgj() - 3);
		}
		int num2 = A_0.pgj();
		return num2.ToString();
	}

	private string FormatFormula(FormulaEntry A_0)
	{
		// If kbv, kby and kbz are all zero, only the first operand is written, after an empty
		// leading part, so the result starts with a space.
		if (A_0.kbv != 0 || A_0.kby != 0 || A_0.kbz != 0)
		{
			string text = EnumConverter2.aevu(A_0.kbv);
			GlyphKind val = A_0.kbv;
			// kbv selects the operand count: 3 and 13 take one operand, 2, 4, 5, 8, 9 and 10 take
			// two, and any other value takes three. Each list follows the text for kbv.
			switch ((int)val)
			{
			case 3:
			case 13:
				return JoinParts(text, this.FormatOperand(A_0.kbx, A_0.kca()));
			case 2:
			case 4:
			case 5:
			case 8:
			case 9:
			case 10:
				return JoinParts(text, this.FormatOperand(A_0.kbx, A_0.kca()), this.FormatOperand(A_0.kby, A_0.kcb()));
			default:
				return JoinParts(text, this.FormatOperand(A_0.kbx, A_0.kca()), this.FormatOperand(A_0.kby, A_0.kcb()), this.FormatOperand(A_0.kbz, A_0.kcc()));
			}
		}
		return JoinParts("", this.FormatOperand(A_0.kbx, A_0.kca()));
	}

	private static string JoinParts(params string[] A_0)
	{
		StringBuilder stringBuilder = new StringBuilder(32);
		stringBuilder.Append(A_0[0]);
		for (int num = 1; num < A_0.Length; num++)
		{
			stringBuilder.Append(' ');
			stringBuilder.Append(A_0[num]);
		}
		return stringBuilder.ToString();
	}

	private string FormatOperand(int A_0, bool A_1)
	{
		// If A_1 is false, the value is written through ades. If true, it is looked up in the
		// fixed table first. Ids of 1024 or more give the offset from 1024, so 1030 gives "6". Ids
		// 327 to 334 give the last prefix plus the offset, so 329 gives "_x0000_s10352". Any other
		// id throws.
		if (!A_1)
		{
			return ValueConverter.ades(A_0);
		}
		switch (A_0)
		{
		case 320:
		    return "_x0000_s1025";
		case 321:
			return "_x0000_s1026";
		case 322:
			return "_x0000_s1027";
		case 323:
			return "_x0000_s1028";
		case 339:
			return "_x0000_s1024";
		case 340:
			return "32768";
		case 508:
			return "_x0000_s1031";
		case 1271:
		case 1272:
		    return "_x0000_s1026";
		case 1273:
			return "_x0000_s1027";
		case 1276:
			return "_x0000_s1028";
		case 1277:
			return "_x0000_s1025";
		case 1278:
			return "_x0000_s1029";
		case 1279:
			return "_x0000_s1030";
		}
		if (A_0 >= 1024)
		{
			return "" + (A_0 - 1024);
		}
		if (A_0 < 327 || A_0 > 334)
		{
			throw new InvalidOperationException("");
		}
		return string.Concat("_x0000_s1035", A_0 - 327);
	}
}
