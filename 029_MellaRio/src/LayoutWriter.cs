/*
 * Copies layout values held as text onto a row format, a worksheet point, a canvas, an attribute
 * set or a shape format. Every method reads the same nine string fields and never writes them, so
 * a caller fills them first and then calls the method for the target it has. Each method compares
 * the row and anchor fields with the string that RecordTableEnumerator.b returns for that method's
 * own key number. Edge texts are parsed with CellTokenMapper.ParseDouble, scaled by 4000 and
 * rounded into integer offsets or sizes. Which setters run, and whether the locked and hidden
 * flags become true or false, depends on those comparisons.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class LayoutWriter
{
	internal string AnchorTextStart;

	internal string FirstRowText;

	internal string SecondRowText;

	internal string ThirdRowText;

	internal string FourthRowText;

	internal string TopEdgeText;

	internal string RightEdgeText;

	internal string LeftEdgeText;

	internal string BottomEdgeText;

	/// <summary>
	/// Writes offsets only when both row texts are null or match the marker; for example, a
	/// TopEdgeText of 2.5 gives (int)(10000.5), which is 10000. Adding 0.5 rounds non-negative
	/// values to nearest, but a negative value such as -0.3 gives -1199.5, which truncates to
	/// -1199.
	/// </summary>
	internal void WriteRowLayout(Worksheet2 worksheet, TextBoxFormat format)
	{
		int num = 16;
		if (AnchorTextStart == RecordTableEnumerator.b("DKB", num))
		{
			format.IsFrozen(true);
		}
		if ((FirstRowText == null || FirstRowText == RecordTableEnumerator.b("DKB", num)) && (SecondRowText == null || SecondRowText == RecordTableEnumerator.b("DKB", num)))
		{
			if (TopEdgeText != null)
			{
				format.SetOffsetXRaw((int)(CellTokenMapper.ParseDouble(TopEdgeText) * 4000.0 + 0.5));
				format.SetPrimary(false);
				format.SetLockedFlag(false);
			}
			if (RightEdgeText != null)
			{
				format.SetOffsetYRaw((int)(CellTokenMapper.ParseDouble(RightEdgeText) * 4000.0 + 0.5));
				format.SetSecondary(false);
				format.SetHiddenFlag(false);
			}
		}
		else if (FirstRowText == RecordTableEnumerator.b("DKB", num) && SecondRowText == RecordTableEnumerator.b("DKB", num))
		{
			format.SetQueuedFlag(false);
			if (TopEdgeText != null)
			{
				format.SetOffsetXRaw((int)(CellTokenMapper.ParseDouble(TopEdgeText) * 4000.0 + 0.5));
				format.SetPrimary(false);
				format.SetLockedFlag(true);
			}
			if (RightEdgeText != null)
			{
				format.SetOffsetYRaw((int)(CellTokenMapper.ParseDouble(RightEdgeText) * 4000.0 + 0.5));
				format.SetSecondary(false);
				format.SetHiddenFlag(true);
			}
		}
	}

	/// <summary>
	/// Only the point returned by worksheet.prv() is changed. When AnchorTextStart differs from the
	/// marker the point's setters are used; otherwise the offsets go straight into yqg and yqh, and
	/// height and width go through yqr and yqp. An offset is written only when its row text equals
	/// the marker, but a size is also written when its row text is null.
	/// </summary>
	internal void WriteCellLayout(Worksheet2 worksheet)
	{
		int num = 19;
		PointValue point = worksheet.prv();
		if (AnchorTextStart != RecordTableEnumerator.b("DKB", num))
		{
			if (FirstRowText == RecordTableEnumerator.b("DKB", num) && TopEdgeText != null)
			{
				point.SetOffsetXRaw((int)(CellTokenMapper.ParseDouble(TopEdgeText) * 4000.0 + 0.5));
				point.SetPrimary(false);
				point.SetLockedFlag(true);
			}
			if (SecondRowText == RecordTableEnumerator.b("DKB", num) && RightEdgeText != null)
			{
				point.SetOffsetYRaw((int)(CellTokenMapper.ParseDouble(RightEdgeText) * 4000.0 + 0.5));
				point.SetSecondary(false);
				point.SetHiddenFlag(true);
			}
			if ((ThirdRowText == null || ThirdRowText == RecordTableEnumerator.b("DKB", num)) && LeftEdgeText != null)
			{
				point.SetHeight((int)(4000.0 * CellTokenMapper.ParseDouble(LeftEdgeText) + 0.5));
				point.SetSelected(false);
			}
			if ((FourthRowText == null || FourthRowText == RecordTableEnumerator.b("DKB", num)) && BottomEdgeText != null)
			{
				point.SetWidth((int)(4000.0 * CellTokenMapper.ParseDouble(BottomEdgeText) + 0.5));
				point.SetExpanded(false);
			}
		}
		else
		{
			if (FirstRowText == RecordTableEnumerator.b("DKB", num) && TopEdgeText != null)
			{
				point.yqg = (int)(CellTokenMapper.ParseDouble(TopEdgeText) * 4000.0 + 0.5);
				point.SetPrimary(false);
				point.SetLockedFlag(true);
			}
			if (SecondRowText == RecordTableEnumerator.b("DKB", num) && RightEdgeText != null)
			{
				point.yqh = (int)(CellTokenMapper.ParseDouble(RightEdgeText) * 4000.0 + 0.5);
				point.SetSecondary(false);
				point.SetHiddenFlag(true);
			}
			if ((ThirdRowText == null || ThirdRowText == RecordTableEnumerator.b("DKB", num)) && LeftEdgeText != null)
			{
				point.yqr((int)(4000.0 * CellTokenMapper.ParseDouble(LeftEdgeText) + 0.5));
				point.SetSelected(false);
			}
			if ((FourthRowText == null || FourthRowText == RecordTableEnumerator.b("DKB", num)) && BottomEdgeText != null)
			{
				point.yqp((int)(4000.0 * CellTokenMapper.ParseDouble(BottomEdgeText) + 0.5));
				point.SetExpanded(false);
			}
		}
		// Always runs, in both branches: it ORs 0x08 and 0x10 into the worksheet flags, leaves the
		// other bits as they are and keeps only the low 8 bits through the byte cast.
		worksheet.pqn((byte)(worksheet.Flags() | 0x18));
	}

	/// <summary>
	/// Works like the non-marker branch of WriteCellLayout, but on the canvas and through its
	/// setters, and first freezes the canvas when AnchorTextStart matches the marker.
	/// </summary>
	internal void WriteColumnLayout(Worksheet2 worksheet, Canvas2 canvas)
	{
		int num = 6;
		if (AnchorTextStart == RecordTableEnumerator.b("DKB", num))
		{
			canvas.IsFrozen(true);
		}
		if (FirstRowText == RecordTableEnumerator.b("DKB", num) && TopEdgeText != null)
		{
			canvas.SetOffsetXRaw((int)(CellTokenMapper.ParseDouble(TopEdgeText) * 4000.0 + 0.5));
			canvas.SetPrimary(false);
			canvas.SetLockedFlag(true);
		}
		if (SecondRowText == RecordTableEnumerator.b("DKB", num) && RightEdgeText != null)
		{
			canvas.SetOffsetYRaw((int)(CellTokenMapper.ParseDouble(RightEdgeText) * 4000.0 + 0.5));
			canvas.SetSecondary(false);
			canvas.SetHiddenFlag(true);
		}
		if ((ThirdRowText == null || ThirdRowText == RecordTableEnumerator.b("DKB", num)) && LeftEdgeText != null)
		{
			canvas.SetHeight((int)(CellTokenMapper.ParseDouble(LeftEdgeText) * 4000.0 + 0.5));
			canvas.SetSelected(false);
		}
		if ((FourthRowText == null || FourthRowText == RecordTableEnumerator.b("DKB", num)) && BottomEdgeText != null)
		{
			canvas.SetWidth((int)(CellTokenMapper.ParseDouble(BottomEdgeText) * 4000.0 + 0.5));
			canvas.SetExpanded(false);
		}
	}

	/// <summary>
	/// Call order matters here. A row text that equals the marker passes both tests, so the cached
	/// value is set with the flags cleared and then SetOffsetX runs with locked and hidden set to
	/// true. A null row text writes only the cached value. The anchored kind is set in every case.
	/// </summary>
	internal void WriteShapeLayout(Worksheet2 worksheet, AttributeSet attributes)
	{
		int num = 7;
		if ((FirstRowText == null || FirstRowText == RecordTableEnumerator.b("DKB", num)) && TopEdgeText != null)
		{
			attributes.SetCachedIndex((int)(CellTokenMapper.ParseDouble(TopEdgeText) * 4000.0 + 0.5));
			attributes.SetPrimary(false);
			attributes.SetLockedFlag(false);
		}
		if ((SecondRowText == null || SecondRowText == RecordTableEnumerator.b("DKB", num)) && RightEdgeText != null)
		{
			attributes.SetCachedOffset((int)(CellTokenMapper.ParseDouble(RightEdgeText) * 4000.0 + 0.5));
			attributes.SetSecondary(false);
			attributes.SetHiddenFlag(false);
		}
		if (FirstRowText == RecordTableEnumerator.b("DKB", num) && TopEdgeText != null)
		{
			attributes.SetOffsetX((int)(CellTokenMapper.ParseDouble(TopEdgeText) * 4000.0 + 0.5));
			attributes.SetPrimary(false);
			attributes.SetLockedFlag(true);
		}
		if (SecondRowText == RecordTableEnumerator.b("DKB", num) && RightEdgeText != null)
		{
			attributes.SetOffsetY((int)(CellTokenMapper.ParseDouble(RightEdgeText) * 4000.0 + 0.5));
			attributes.SetSecondary(false);
			attributes.SetHiddenFlag(true);
		}
		attributes.abkr(RecordKind3.Anchored);
	}

	/// <summary>
	/// Handles only the anchor freeze and the two offsets; no height or width is written.
	/// </summary>
	internal void WriteAnchorLayout(Worksheet2 worksheet, ShapeFormat2 shape)
	{
		int num = 15;
		if (AnchorTextStart == RecordTableEnumerator.b("DKB", num))
		{
			shape.IsFrozen(true);
		}
		if (FirstRowText == RecordTableEnumerator.b("DKB", num) && TopEdgeText != null)
		{
			shape.SetOffsetXRaw((int)(CellTokenMapper.ParseDouble(TopEdgeText) * 4000.0 + 0.5));
			shape.SetPrimary(false);
			shape.SetLockedFlag(true);
		}
		if (SecondRowText == RecordTableEnumerator.b("DKB", num) && RightEdgeText != null)
		{
			shape.SetOffsetYRaw((int)(CellTokenMapper.ParseDouble(RightEdgeText) * 4000.0 + 0.5));
			shape.SetSecondary(false);
			shape.SetHiddenFlag(true);
		}
	}
}
