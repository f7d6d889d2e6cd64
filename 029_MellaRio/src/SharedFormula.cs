/*
 * Holds one shared formula or validation-style rule for a set of rectangular cell ranges: its
 * settings, a text and a formula kept both as strings and as optional encoded byte arrays, and the
 * list of ranges it covers. Values written through SetValue or SetFormulaValue are encoded to
 * bytes when numeric, and GetValue and GetFormulaValue decode those bytes first, falling back to
 * the strings. The range methods split, trim, extend or shift the rectangles when cells are
 * subtracted, or when rows or columns are inserted, removed or shifted. After a structural change
 * the byte arrays are rewritten and the strings decoded again at the new anchor cell. The owning
 * collection's worksheet supplies the WorkbookContext used for every encode and decode.
 */
using System;
using System.Globalization;

internal class SharedFormula {
	/// <summary>
	/// Owning collection; owner.Owner.Records() is the context that every encode, decode and marker
	/// check in this class reads.
	/// </summary>
	private CellRangeCollection3 owner;
	/// <summary>
	/// Starts true and is cleared by any setter that receives a non-default value; only the copy
	/// methods can set it true again, by taking the source's flag.
	/// </summary>
	private bool isClean = true;
	private PhaseKind mode = PhaseKind.None;
	private AccessMode resultMode = AccessMode.Default;
	private HorizontalAlign valueKind;
	private string label;
	private string alias;
	private string description;
	private string note;
	private bool isEnabled = true;
	private bool isReadOnly = true;
	private bool isShared = true;
	private string text;
	private string formula;
	private bool needsRecalculation = true;
	/// <summary>
	/// Boxed RangeBounds values; the range methods read an entry, change it and write it back with
	/// Ranges[i] = value.
	/// </summary>
	internal System.Collections.ArrayList Ranges;
	private CellStyle13 style;
	/// <summary>
	/// Encoded form of text; null means only the string holds the value. The Text setter sets it
	/// back to null.
	/// </summary>
	internal byte[] TextBytes;
	/// <summary>
	/// Encoded form of formula, kept in step with the formula string the same way TextBytes is kept
	/// with text.
	/// </summary>
	internal byte[] FormulaBytes;
	internal SharedFormula(CellRangeCollection3 owner) {
		Ranges = new System.Collections.ArrayList();
		this.owner = owner;
	}
	internal bool IsClean {
		get {
			return isClean;
		}
	}
	/// <summary>
	/// Any mode other than None marks the instance as changed. Setting None afterwards leaves
	/// isClean false.
	/// </summary>
	public PhaseKind Mode {
		get {
			return mode;
		}
		set {
			mode = value;
			if (mode != PhaseKind.None) {
				isClean = false;
			}
		}
	}
	public AccessMode ResultMode {
		get {
			return resultMode;
		}
		set {
			resultMode = value;
			if (resultMode != AccessMode.Default) {
				isClean = false;
			}
		}
	}
	/// <summary>
	/// Unlike the other settings, the backing field has no initializer, so the value that counts as
	/// unchanged is AnyValue rather than the field's starting value.
	/// </summary>
	public HorizontalAlign ValueKind {
		get {
			return valueKind;
		}
		set {
			valueKind = value;
			if (valueKind != HorizontalAlign.AnyValue) {
				isClean = false;
			}
		}
	}
	/// <summary>
	/// Null and the empty string both count as unset here; any other string clears isClean. The
	/// next three string properties follow the same rule.
	/// </summary>
	public string Label {
		get {
			return label;
		}
		set {
			label = value;
			if (label != null && label != "") {
				isClean = false;
			}
		}
	}
	public string Alias {
		get {
			return alias;
		}
		set {
			alias = value;
			if (alias != null && alias != "") {
				isClean = false;
			}
		}
	}
	public string Description {
		get {
			return description;
		}
		set {
			description = value;
			if (description != null && description != "") {
				isClean = false;
			}
		}
	}
	public string Note {
		get {
			return note;
		}
		set {
			note = value;
			if (note != null && note != "") {
				isClean = false;
			}
		}
	}
	/// <summary>
	/// The boolean settings start true, so only assigning false marks the instance as changed.
	/// </summary>
	public bool IsEnabled {
		get {
			return isEnabled;
		}
		set {
			isEnabled = value;
			if (!value) {
				isClean = false;
			}
		}
	}
	public bool IsReadOnly {
		get {
			return isReadOnly;
		}
		set {
			isReadOnly = value;
			if (!value) {
				isClean = false;
			}
		}
	}
	public bool IsShared {
		get {
			return isShared;
		}
		set {
			isShared = value;
			if (!value) {
				isClean = false;
			}
		}
	}
	public string Text {
		get {
			return text;
		}
		set {
			// Dropped first so GetValue cannot decode stale bytes that no longer match the new
			// string.
			TextBytes = null;
			text = value;
			if (value != null && value != "") {
				isClean = false;
			}
		}
	}
	/// <summary>
	/// Prefers the decoded bytes, typed by ValueKind, and falls back to the Text string when there
	/// are no bytes or decoding returns null.
	/// </summary>
	public object GetValue() {
		byte[] scellFormular;
		object obj;
		scellFormular = TextBytes;
		if (scellFormular != null) {
			obj = DecodeValue(owner.Owner.Records(), scellFormular, 0, ValueKind);
			if (obj != null) {
				return obj;
			}
		}
		return Text;
	}
	/// <summary>
	/// A numeric value is stored as bytes and its string form goes straight into the field so the
	/// bytes survive. Otherwise the Text setter runs, which leaves TextBytes null and may clear
	/// isClean.
	/// </summary>
	public void SetValue(object value) {
		TextBytes = EncodeValue(value);
		if (TextBytes == null) {
			Text = value.ToString();
		}
		else {
			text = value.ToString();
		}
	}
	/// <summary>
	/// Same lookup as GetValue, but over FormulaBytes and the Formula string.
	/// </summary>
	public object GetFormulaValue() {
		byte[] scellFormular;
		object obj;
		scellFormular = FormulaBytes;
		if (scellFormular != null) {
			obj = DecodeValue(owner.Owner.Records(), scellFormular, 0, ValueKind);
			if (obj != null) {
				return obj;
			}
		}
		return Formula;
	}
	/// <summary>
	/// Same storage rule as SetValue, applied to the formula side.
	/// </summary>
	public void SetFormulaValue(object value) {
		FormulaBytes = EncodeValue(value);
		if (FormulaBytes == null) {
			Formula = value.ToString();
		}
		else {
			formula = value.ToString();
		}
	}
	/// <summary>
	/// Returns null unless the value converts to a double and ValueKind is one of the five numeric
	/// kinds. A whole number from 0 to 65535 becomes 3 bytes, tag 30 and a ushort. Anything else
	/// becomes 9 bytes, tag 31 and the double. Example: 42 gives {30, 42, 0} on a little-endian
	/// machine, while 2.5, 70000 and -1 all take the 9-byte form.
	/// </summary>
	internal byte[] EncodeValue(object value) {
		// The conversion takes a setting read from the workbook context. The result replaces
		// value, so null here means the input was not numeric.
		value = DoubleConverter.ToDouble(value, owner.Owner.Records().rgl().adat().xip());
		if (value == null) {
			return null;
		}
		double num = (double)value;
		byte[] result = null;
		switch (ValueKind) {
		case HorizontalAlign.WholeNumber:
		case HorizontalAlign.Decimal:
		case HorizontalAlign.Date:
		case HorizontalAlign.Time:
		case HorizontalAlign.TextLength:
			break;
		default:
			return null;
		}
		// The difference must be below double.Epsilon, so only values with no fractional part at
		// all take the short form.
		if (Math.Abs(num - (int)num) < double.Epsilon) {
			int num2 = (int)num;
			if (num2 >= 0 && num2 <= 65535) {
				result = new byte[3]
				{
					30,
					0,
					0
				};
				// BitConverter writes the ushort in the machine's byte order into positions 1 and
				// 2, after the tag byte.
				Array.Copy(BitConverter.GetBytes((ushort)num2), 0, result, 1, 2);
				return result;
			}
		}
		result = new byte[9]
		{
			31,
			0,
			0,
			0,
			0,
			0,
			0,
			0,
			0
		};
		// The 8 bytes of the double fill positions 1 to 8 after the tag byte.
		Array.Copy(BitConverter.GetBytes(num), 0, result, 1, 8);
		return result;
	}
	public string Formula {
		get {
			return formula;
		}
		set {
			// Cleared for the same reason as TextBytes in the Text setter.
			FormulaBytes = null;
			formula = value;
			if (value != null && value != "") {
				isClean = false;
			}
		}
	}
	/// <summary>
	/// Stores the string only, leaving TextBytes and isClean untouched, unlike the Text setter.
	/// </summary>
	internal void SetTextOnly(string value) {
		text = value;
	}
	/// <summary>
	/// Formula counterpart of SetTextOnly, leaving FormulaBytes and isClean as they are.
	/// </summary>
	internal void SetFormulaOnly(string value) {
		formula = value;
	}
	/// <summary>
	/// Starts true, so only assigning false marks the instance as changed.
	/// </summary>
	public bool NeedsRecalculation {
		get {
			return needsRecalculation;
		}
		set {
			needsRecalculation = value;
			if (!value) {
				isClean = false;
			}
		}
	}
	/// <summary>
	/// Returns {FirstX, FirstY} of the first range in the list, or null when there are no ranges.
	/// </summary>
	internal int[] GetFirstCell() {
		if (Ranges == null || Ranges.Count == 0) {
			return null;
		}
		RangeBounds sPR = (RangeBounds)Ranges[0];
		return new int[2]
		{
			sPR.FirstX,
			sPR.FirstY
		};
	}
	/// <summary>
	/// The owner's RemoveExcept is called with this instance before the range is appended.
	/// Duplicate ranges are not checked here.
	/// </summary>
	public void AddRange(RangeBounds range) {
		owner.RemoveExcept(range, this);
		Ranges.Add(range);
	}
	/// <summary>
	/// Removes the cells of range from every stored rectangle. Each overlapped rectangle is
	/// replaced by up to four pieces: full-height strips to the left and right of the overlap, then
	/// strips above and below it within the overlap's columns. Example: current X1-5 Y1-5 minus
	/// X2-3 Y2-3 leaves X1 Y1-5, X4-5 Y1-5, X2-3 Y1, X2-3 Y4-5.
	/// </summary>
	public void SubtractRange(RangeBounds range) {
		if (Ranges == null || Ranges.Count == 0) {
			return;
		}
		// Walks backwards so pieces appended at the end are never revisited, and RemoveAt(i)
		// shifts none of the indices still to be visited.
		for (int i = Ranges.Count - 1; i >= 0; i--) {
			RangeBounds current = (RangeBounds)Ranges[i];
			bool isEmpty = false;
			RangeBounds overlap = IntersectRanges(range, current, out isEmpty);
			if (isEmpty) {
				continue;
			}
			if (overlap.FirstX > current.FirstX) {
				RangeBounds left = default(RangeBounds);
				left.FirstX = current.FirstX;
				left.LastX = overlap.FirstX - 1;
				left.FirstY = current.FirstY;
				left.LastY = current.LastY;
				Ranges.Add(left);
			}
			if (overlap.LastX < current.LastX) {
				RangeBounds right = default(RangeBounds);
				right.FirstX = overlap.LastX + 1;
				right.LastX = current.LastX;
				right.FirstY = current.FirstY;
				right.LastY = current.LastY;
				Ranges.Add(right);
			}
			// Narrows current to the overlap's columns so the top and bottom pieces do not cover
			// cells that the left and right strips already hold.
			current.FirstX = overlap.FirstX;
			current.LastX = overlap.LastX;
			if (overlap.FirstY > current.FirstY) {
				RangeBounds top = default(RangeBounds);
				top.FirstX = current.FirstX;
				top.LastX = current.LastX;
				top.FirstY = current.FirstY;
				top.LastY = overlap.FirstY - 1;
				Ranges.Add(top);
			}
			if (overlap.LastY < current.LastY) {
				RangeBounds bottom = default(RangeBounds);
				bottom.FirstX = current.FirstX;
				bottom.LastX = current.LastX;
				bottom.FirstY = overlap.LastY + 1;
				bottom.LastY = current.LastY;
				Ranges.Add(bottom);
			}
			Ranges.RemoveAt(i);
		}
	}
	/// <summary>
	/// Takes the larger of the two starts and the smaller of the two ends on each axis. Example:
	/// X1-5 with X3-8 gives X3-5. When a start passes its end the result is empty, and the inverted
	/// bounds still come back.
	/// </summary>
	internal static RangeBounds IntersectRanges(RangeBounds first, RangeBounds second, out bool isEmpty) {
		RangeBounds result = default(RangeBounds);
		result.FirstX = ((first.FirstX < second.FirstX) ? second.FirstX : first.FirstX);
		result.FirstY = ((first.FirstY < second.FirstY) ? second.FirstY : first.FirstY);
		result.LastX = ((first.LastX < second.LastX) ? first.LastX : second.LastX);
		result.LastY = ((first.LastY < second.LastY) ? first.LastY : second.LastY);
		isEmpty = (result.FirstX > result.LastX || result.FirstY > result.LastY);
		return result;
	}
	/// <summary>
	/// Removes the single cell (x, y) from every range containing it, in the same split order as
	/// SubtractRange. Example: X1-3 Y1-3 without (2,2) leaves X1 Y1-3, X3 Y1-3, X2 Y1 and X2 Y3.
	/// </summary>
	public void MarkRange(int x, int y) {
		if (Ranges == null || Ranges.Count == 0) {
			return;
		}
		// Backward loop for the same reason as in SubtractRange: the appended pieces lie past i
		// and are never visited.
		for (int i = Ranges.Count - 1; i >= 0; i--) {
			RangeBounds sPR = (RangeBounds)Ranges[i];
			if (x < sPR.FirstX || x > sPR.LastX || y < sPR.FirstY || y > sPR.LastY) {
				continue;
			}
			RangeBounds item;
			if (x > sPR.FirstX) {
				item = default(RangeBounds);
				item.FirstX = sPR.FirstX;
				item.LastX = x - 1;
				item.FirstY = sPR.FirstY;
				item.LastY = sPR.LastY;
				Ranges.Add(item);
			}
			if (x < sPR.LastX) {
				item = default(RangeBounds);
				item.FirstX = x + 1;
				item.LastX = sPR.LastX;
				item.FirstY = sPR.FirstY;
				item.LastY = sPR.LastY;
				Ranges.Add(item);
			}
			if (y > sPR.FirstY) {
				item = default(RangeBounds);
				item.FirstX = x;
				item.LastX = x;
				item.FirstY = sPR.FirstY;
				item.LastY = y - 1;
				Ranges.Add(item);
			}
			if (y < sPR.LastY) {
				item = default(RangeBounds);
				item.FirstX = x;
				item.LastX = x;
				item.FirstY = y + 1;
				item.LastY = sPR.LastY;
				Ranges.Add(item);
			}
			Ranges.RemoveAt(i);
		}
	}
	/// <summary>
	/// Updates the ranges for a change of count at index along the Y axis, then rewrites both byte
	/// arrays and decodes them again at an anchor cell. The anchor is the surviving range with the
	/// smallest FirstX.
	/// </summary>
	internal void AdjustRows(int index, int count, Worksheet2 sheet) {
		if (Ranges == null || Ranges.Count == 0) {
			return;
		}
		int maxRow = 0;
		int maxColumn = 0;
		// Only maxColumn is passed on to WriteBody below.
		GetRangeBounds(out maxRow, out maxColumn);
		// Starts at 1048575 so that the first surviving range with a smaller FirstX sets the
		// anchor.
		int firstX = 1048575;
		int firstY = 0;
		for (int i = Ranges.Count - 1; i >= 0; i--) {
			RangeBounds sPR = (RangeBounds)Ranges[i];
			// A range ending just before index grows to take in the inserted lines. Example: LastY
			// 9, index 10, count 3 gives LastY 12.
			if (sPR.LastY + 1 == index && count > 0) {
				sPR.LastY = sPR.LastY + count;
				Ranges[i] = sPR;
				continue;
			}
			bool removed = false;
			// Any other range goes to RangeUtilities.AdjustColumnSpan, which can report through
			// removed that the range is gone.
			RangeBounds adjusted = RangeUtilities.AdjustColumnSpan(sPR, index, count, ref removed);
			if (removed) {
				Ranges.RemoveAt(i);
				continue;
			}
			Ranges[i] = adjusted;
			if (adjusted.FirstX < firstX) {
				firstX = adjusted.FirstX;
				firstY = adjusted.FirstY;
			}
		}
		// Once no range is left there is no anchor, so the bytes and strings are left as they
		// were.
		if (Ranges.Count == 0) {
			return;
		}
		byte[] array = TextBytes;
		if (array != null) {
			// The bytes are rewritten in place before the string is decoded again from them at the
			// anchor.
			SerializerDispatch.WriteBody(sheet, true, index, count, maxColumn, firstY, 0, array.Length - 1, array);
			text = DecodeText(sheet.Records(), array, 0, ValueKind, firstX, firstY);
		}
		array = FormulaBytes;
		if (array != null) {
			SerializerDispatch.WriteBody(sheet, true, index, count, maxColumn, firstY, 0, array.Length - 1, array);
			formula = DecodeText(sheet.Records(), array, 0, ValueKind, firstX, firstY);
		}
	}
	/// <summary>
	/// Mirror of AdjustRows on the X axis. It extends, adjusts or drops ranges, then rewrites the
	/// bytes with WriteHeader and maxRow and decodes them again at the anchor.
	/// </summary>
	internal void RemoveRows(int index, int count, Worksheet2 sheet) {
		if (Ranges == null || Ranges.Count == 0) {
			return;
		}
		int maxRow = 0;
		int maxColumn = 0;
		GetRangeBounds(out maxRow, out maxColumn);
		int firstX = 1048575;
		int firstY = 0;
		for (int num3 = Ranges.Count - 1; num3 >= 0; num3--) {
			RangeBounds sPR = (RangeBounds)Ranges[num3];
			bool removed = false;
			// A range ending just before index is stretched to the end of the inserted block.
			// Example: LastX 4, index 5, count 2 gives LastX 6.
			if (count > 0 && index == sPR.LastX + 1) {
				sPR.LastX = index + count - 1;
			}
			else {
				sPR = RangeUtilities.AdjustRowSpan(sPR, index, count, ref removed);
			}
			if (removed) {
				Ranges.RemoveAt(num3);
				continue;
			}
			Ranges[num3] = sPR;
			if (sPR.FirstX < firstX) {
				firstX = sPR.FirstX;
				firstY = sPR.FirstY;
			}
		}
		if (Ranges.Count == 0) {
			return;
		}
		byte[] array = TextBytes;
		if (array != null) {
			SerializerDispatch.WriteHeader(sheet, true, index, count, maxRow, firstX, 0, array.Length - 1, array);
			text = DecodeText(sheet.Records(), array, 0, ValueKind, firstX, firstY);
		}
		array = FormulaBytes;
		if (array != null) {
			SerializerDispatch.WriteHeader(sheet, true, index, count, maxRow, firstX, 0, array.Length - 1, array);
			formula = DecodeText(sheet.Records(), array, 0, ValueKind, firstX, firstY);
		}
	}
	internal CellStyle13 Style {
		get {
			return style;
		}
		set {
			style = value;
		}
	}
	/// <summary>
	/// Copies every setting and both strings through the fields, so no setter runs and isClean is
	/// taken from source, then leaves Ranges empty. The byte arrays are not assigned here.
	/// </summary>
	internal void CopyFrom(SharedFormula source) {
		resultMode = source.resultMode;
		description = source.description;
		note = source.note;
		text = source.text;
		formula = source.formula;
		isShared = source.isShared;
		style = source.style;
		needsRecalculation = source.needsRecalculation;
		label = source.label;
		alias = source.alias;
		isClean = source.isClean;
		mode = source.mode;
		isReadOnly = source.isReadOnly;
		isEnabled = source.isEnabled;
		valueKind = source.valueKind;
		Ranges.Clear();
	}
	/// <summary>
	/// Same copy as CopyFrom, but also clones each of the source's ranges into this list.
	/// </summary>
	internal void DeepCopyFrom(SharedFormula source) {
		resultMode = source.resultMode;
		description = source.description;
		note = source.note;
		text = source.text;
		formula = source.formula;
		isShared = source.isShared;
		style = source.style;
		needsRecalculation = source.needsRecalculation;
		label = source.label;
		alias = source.alias;
		isClean = source.isClean;
		mode = source.mode;
		isReadOnly = source.isReadOnly;
		isEnabled = source.isEnabled;
		valueKind = source.valueKind;
		Ranges.Clear();
		for (int i = 0; i < source.Ranges.Count; i++) {
			RangeBounds sPR = (RangeBounds)source.Ranges[i];
			Ranges.Add(RangeBounds.Clone(sPR));
		}
	}
	/// <summary>
	/// Copies the settings, but not the strings, and makes range the only entry. Text and formula
	/// are then rebuilt for range's first cell. Within the same workbook context the bytes are
	/// converted and decoded. Across contexts the source bytes are decoded in the source context
	/// and assigned through the setters, which leaves this instance's byte arrays null.
	/// </summary>
	internal void CopyForRange(SharedFormula source, RangeBounds range, Worksheet2 sheet, PropertyBag properties) {
		resultMode = source.resultMode;
		description = source.description;
		note = source.note;
		isShared = source.isShared;
		style = source.style;
		needsRecalculation = source.needsRecalculation;
		label = source.label;
		alias = source.alias;
		isClean = source.isClean;
		mode = source.mode;
		isReadOnly = source.isReadOnly;
		isEnabled = source.isEnabled;
		valueKind = source.valueKind;
		Ranges.Clear();
		Ranges.Add(range);
		WorkbookContext sPR = source.owner.Owner.Records();
		WorkbookContext sPR2 = owner.Owner.Records();
		// Reference equality: both instances belong to the same workbook context.
		if (sPR == sPR2) {
			if (source.TextBytes != null) {
				TextBytes = CellFormulaCodec.ConvertBytesBetweenVersions(sPR, sPR2, source.TextBytes, 0, range.FirstX, range.FirstY);
				text = DecodeText(sheet.Records(), TextBytes, 0, ValueKind, range.FirstX, range.FirstY);
			}
			if (source.FormulaBytes != null) {
				FormulaBytes = CellFormulaCodec.ConvertBytesBetweenVersions(sPR, sPR2, source.FormulaBytes, 0, range.FirstX, range.FirstY);
				formula = DecodeText(sheet.Records(), FormulaBytes, 0, ValueKind, range.FirstX, range.FirstY);
			}
		}
		else {
			if (source.TextBytes != null) {
				Text = DecodeText(sPR, source.TextBytes, 0, ValueKind, range.FirstX, range.FirstY);
			}
			if (source.FormulaBytes != null) {
				Formula = DecodeText(sPR, source.FormulaBytes, 0, ValueKind, range.FirstX, range.FirstY);
			}
		}
	}
	/// <summary>
	/// True when TextBytes contains the marker. FormulaBytes is checked only in Between or
	/// NotBetween mode.
	/// </summary>
	internal bool IsValid() {
		WorkbookContext sPR = owner.Owner.Records();
		if (TextBytes != null && SerializerDispatch.ContainsMarkerAt(sPR, TextBytes, 0, TextBytes.Length - 1)) {
			return true;
		}
		if (Mode != PhaseKind.Between && Mode != PhaseKind.NotBetween) {
			return false;
		}
		if (FormulaBytes != null && SerializerDispatch.ContainsMarkerAt(sPR, FormulaBytes, 0, FormulaBytes.Length - 1)) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Moves range down by count and writes it back at index; LastY is capped at 16383.
	/// </summary>
	private void ShiftRange(RangeBounds range, int index, int count) {
		range.FirstY = range.FirstY + count;
		if (range.LastY + count >= 16383) {
			range.LastY = 16383;
		}
		else {
			range.LastY = range.LastY + count;
		}
		Ranges[index] = range;
	}
	/// <summary>
	/// Handles a range that begins left of the shifted band and starts on or below its first row.
	/// The left part stays in place at index. The part inside the band moves down, and is dropped
	/// if its new start would pass 16383. Any part right of the band stays put. index ends on the
	/// last inserted piece.
	/// </summary>
	private void SplitAtLeftEdge(RangeBounds current, RangeBounds range, ref int index, int count) {
		RangeBounds left = default(RangeBounds);
		left.FirstX = current.FirstX;
		left.FirstY = current.FirstY;
		left.LastX = range.FirstX - 1;
		left.LastY = current.LastY;
		Ranges[index] = left;
		// The range ends inside the band, so there is no right-hand piece.
		if (current.LastX <= range.LastX) {
			if (current.FirstY + count > 16383) {
				return;
			}
			RangeBounds shifted = default(RangeBounds);
			shifted.FirstX = range.FirstX;
			shifted.LastX = current.LastX;
			shifted.FirstY = current.FirstY + count;
			if (current.LastY + count > 16383) {
				shifted.LastY = 16383;
			}
			else {
				shifted.LastY = current.LastY + count;
			}
			index++;
			Ranges.Insert(index, shifted);
			return;
		}
		if (current.FirstY + count <= 16383) {
			RangeBounds middle = default(RangeBounds);
			middle.FirstX = range.FirstX;
			middle.LastX = range.LastX;
			middle.FirstY = current.FirstY + count;
			if (current.LastY + count > 16383) {
				middle.LastY = 16383;
			}
			else {
				middle.LastY = current.LastY + count;
			}
			index++;
			Ranges.Insert(index, middle);
		}
		RangeBounds right = default(RangeBounds);
		right.FirstX = range.LastX + 1;
		right.LastX = current.LastX;
		right.FirstY = current.FirstY;
		right.LastY = current.LastY;
		index++;
		Ranges.Insert(index, right);
	}
	/// <summary>
	/// Handles a range that begins left of the band and straddles its first row. A top piece
	/// keeping current's columns over the rows above range.FirstY replaces the entry. A shifted
	/// piece inside the band is inserted after it, then, if current reaches past the band, a right
	/// piece keeping current's rows.
	/// </summary>
	private void SplitAtTopLeft(RangeBounds current, RangeBounds range, ref int index, int count) {
		RangeBounds top = default(RangeBounds);
		top.FirstX = current.FirstX;
		top.LastX = current.LastX;
		top.FirstY = current.FirstY;
		top.LastY = range.FirstY - 1;
		Ranges[index] = top;
		if (current.LastX <= range.LastX) {
			RangeBounds shifted = default(RangeBounds);
			shifted.FirstX = range.FirstX;
			shifted.LastX = current.LastX;
			shifted.FirstY = range.FirstY + count;
			if (current.LastY + count <= 16383) {
				shifted.LastY = current.LastY + count;
			}
			else {
				shifted.LastY = 16383;
			}
			index++;
			Ranges.Insert(index, shifted);
			return;
		}
		RangeBounds middle = default(RangeBounds);
		middle.FirstX = range.FirstX;
		middle.LastX = range.LastX;
		middle.FirstY = range.FirstY + count;
		if (current.LastY + count <= 16383) {
			middle.LastY = current.LastY + count;
		}
		else {
			middle.LastY = 16383;
		}
		index++;
		Ranges.Insert(index, middle);
		RangeBounds right = default(RangeBounds);
		right.FirstX = range.LastX + 1;
		right.LastX = current.LastX;
		right.FirstY = current.FirstY;
		right.LastY = current.LastY;
		index++;
		Ranges.Insert(index, right);
	}
	/// <summary>
	/// Moves every cell in columns range.FirstX to range.LastX, from row range.FirstY down, by
	/// count rows, splitting ranges that straddle the band's edges. Ranges wholly right of the band
	/// or wholly above range.FirstY are untouched. Example: band X2-4 from Y10, count 3: X2-3
	/// Y12-15 becomes Y15-18, and X2-3 Y5-12 becomes Y5-9 plus Y13-15.
	/// </summary>
	internal void ShiftRanges(RangeBounds range, int count) {
		// Nothing moves when the band's first row would land past 16383.
		if (range.FirstY + count > 16383) {
			return;
		}
		int index = 0;
		// The helpers and inserts advance index past each inserted piece, so the final increment
		// skips those pieces and none is shifted twice.
		while (index < Ranges.Count) {
			RangeBounds current = (RangeBounds)Ranges[index];
			if (current.FirstX < range.FirstX) {
				if (current.LastX >= range.FirstX) {
					if (current.FirstY >= range.FirstY) {
						SplitAtLeftEdge(current, range, ref index, count);
					}
					else if (current.LastY >= range.FirstY) {
						SplitAtTopLeft(current, range, ref index, count);
					}
				}
			}
			else if (current.LastX <= range.LastX) {
				// Wholly inside the band's columns: either shifted whole, or split at range.FirstY
				// into an unmoved upper part and a shifted lower part.
				if (current.FirstY >= range.FirstY) {
					ShiftRange(current, index, count);
				}
				else if (current.LastY >= range.FirstY) {
					RangeBounds upper = default(RangeBounds);
					upper.FirstX = current.FirstX;
					upper.LastX = current.LastX;
					upper.FirstY = current.FirstY;
					upper.LastY = range.FirstY - 1;
					Ranges[index] = upper;
					RangeBounds lower = default(RangeBounds);
					lower.FirstX = current.FirstX;
					lower.LastX = current.LastX;
					lower.FirstY = range.FirstY + count;
					if (current.LastY + count <= 16383) {
						lower.LastY = current.LastY + count;
					}
					else {
						lower.LastY = 16383;
					}
					index++;
					Ranges.Insert(index, lower);
				}
			}
			else if (current.FirstX <= range.LastX) {
				if (current.FirstY >= range.FirstY) {
					RangeBounds shifted = default(RangeBounds);
					shifted.FirstX = current.FirstX;
					shifted.LastX = range.LastX;
					shifted.FirstY = current.FirstY + count;
					if (current.LastY + count >= 16383) {
						shifted.LastY = 16383;
					}
					else {
						shifted.LastY = current.LastY + count;
					}
					Ranges[index] = shifted;
					RangeBounds rest = default(RangeBounds);
					rest.FirstX = range.LastX + 1;
					rest.LastX = current.LastX;
					rest.FirstY = current.FirstY;
					rest.LastY = current.LastY;
					index++;
					Ranges.Insert(index, rest);
				}
				else if (current.LastY >= range.FirstY) {
					RangeBounds upper = default(RangeBounds);
					upper.FirstX = current.FirstX;
					upper.LastX = current.LastX;
					upper.FirstY = current.FirstY;
					upper.LastY = range.FirstY - 1;
					Ranges[index] = upper;
					RangeBounds shifted = default(RangeBounds);
					shifted.FirstX = current.FirstX;
					shifted.LastX = range.LastX;
					shifted.FirstY = current.FirstY + count;
					if (current.LastY + count >= 16383) {
						shifted.LastY = 16383;
					}
					else {
						shifted.LastY = current.LastY + count;
					}
					index++;
					Ranges.Insert(index, shifted);
					RangeBounds rest = default(RangeBounds);
					rest.FirstX = range.FirstX + 1;
					rest.LastX = current.LastX;
					rest.FirstY = current.FirstY;
					rest.LastY = current.LastY;
					index++;
					Ranges.Insert(index, rest);
				}
			}
			index++;
		}
	}
	/// <summary>
	/// Writes this instance through one of two writers and returns their reported maxima. A flag on
	/// the workbook records chooses CellRecordWriter or FormulaWriter2.
	/// </summary>
	internal void GetRangeBounds(out int maxRow, out int maxColumn) {
		Worksheet2 sPR = owner.Owner;
		if (sPR.Records().rgl().adcb()) {
			CellRecordWriter spr = new CellRecordWriter(sPR);
			spr.WriteCellRecord(this);
			maxRow = spr.MaxRows2();
			maxColumn = spr.MaxColumns2();
		}
		else {
			FormulaWriter2 spr2 = new FormulaWriter2(sPR);
			spr2.WriteCell(this);
			maxRow = spr2.MaxRow();
			maxColumn = spr2.MaxColumn();
		}
	}
	/// <summary>
	/// Stores the given strings, then replaces each one with text decoded from its bytes when bytes
	/// exist and ReadFlag reports true. maxRow and maxColumn from GetRangeBounds are passed as the
	/// row and column.
	/// </summary>
	internal void SetTextAndFormula(string textValue, string formulaValue) {
		Worksheet2 sPR = owner.Owner;
		text = textValue;
		formula = formulaValue;
		int maxRow;
		int maxColumn;
		GetRangeBounds(out maxRow, out maxColumn);
		if (TextBytes != null) {
			if (SerializerDispatch.ReadFlag(sPR.Records(), TextBytes, 0, false)) {
				text = DecodeText(sPR.Records(), TextBytes, 0, ValueKind, maxRow, maxColumn);
			}
			else {
				text = textValue;
			}
		}
		else {
			text = textValue;
		}
		if (FormulaBytes != null) {
			if (SerializerDispatch.ReadFlag(sPR.Records(), FormulaBytes, 0, false)) {
				formula = DecodeText(sPR.Records(), FormulaBytes, 0, valueKind, maxRow, maxColumn);
			}
			else {
				formula = formulaValue;
			}
		}
		else {
			formula = formulaValue;
		}
	}
	/// <summary>
	/// True when ReadBool reports true for either byte array, checking TextBytes first; false when
	/// neither array exists.
	/// </summary>
	internal bool HasFormulaText() {
		WorkbookContext sPR = owner.Owner.Records();
		if (TextBytes != null && SerializerDispatch.ReadBool(TextBytes, 0, TextBytes.Length - 1, sPR)) {
			return true;
		}
		if (FormulaBytes != null && SerializerDispatch.ReadBool(FormulaBytes, 0, FormulaBytes.Length - 1, sPR)) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns null for empty bytes or a failed deserialize. Non-numeric kinds, and results that
	/// are neither int nor double, come back unchanged. Otherwise WholeNumber and TextLength
	/// truncate to int, Decimal yields a double, and Date and Time become a DateTime. Example: 3.7
	/// with WholeNumber gives 3.
	/// </summary>
	internal static object DecodeValue(WorkbookContext context, byte[] bytes, int offset, HorizontalAlign kind) {
		object result = null;
		if (bytes.Length == 0) {
			return null;
		}
		result = SerializerDispatch.Deserialize(context, bytes, offset);
		if (result == null) {
			return result;
		}
		switch (kind) {
		case HorizontalAlign.WholeNumber:
		case HorizontalAlign.Decimal:
		case HorizontalAlign.Date:
		case HorizontalAlign.Time:
		case HorizontalAlign.TextLength:
			break;
		default:
			return result;
		}
		double num = 0.0;
		if (result is int) {
			num = (int)result;
		}
		else if (result is double) {
			num = (double)result;
		}
		else {
			return result;
		}
		switch (kind) {
		case HorizontalAlign.WholeNumber:
		case HorizontalAlign.TextLength:
			return (int)num;
		case HorizontalAlign.Decimal:
			return num;
		case HorizontalAlign.Date:
		case HorizontalAlign.Time:
			return FormatDetector.ToDateTimeValue(num, context.rgl().adat().xip());
		default:
			return result;
		}
	}
	/// <summary>
	/// Renders the bytes as a string for the given row and column, then reshapes it for List, Date
	/// and Time kinds. Any exception along the way yields null, as does an empty array.
	/// </summary>
	internal static string DecodeText(WorkbookContext context, byte[] bytes, int offset, HorizontalAlign kind, int row, int column) {
		if (bytes.Length == 0) {
			return null;
		}
		try {
			EncodingRouter sPR = context.rfp();
			string text = sPR.EncodeBytes(0, bytes, row, column, true);
			switch (kind) {
			case HorizontalAlign.List:
				if (CodecSelector.VerifyData(context, bytes, offset)) {
					if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) != -1) {
						text = text.Substring(1);
					}
					else {
						text = text.Substring(2, text.Length - 3);
					}
					// List items separated by NUL characters come out comma-separated.
					text = text.Replace('\0', ',');
				}
				break;
			case HorizontalAlign.Date:
			{
				// The first character is dropped before the numeric test. A numeric remainder
				// becomes year:month:day, with hour:minute:second appended only when the time part
				// is not zero.
				string text8 = text.Substring(1);
				if (SpreadsheetUtilities.IsNumericLiteral(text8)) {
					double num5 = double.Parse(text8, CultureInfo.InvariantCulture);
					DateTime dateTime = FormatDetector.ToDateTimeValue(num5, context.rgl().adat().xip());
					string text3 = dateTime.Year + ":" + dateTime.Month + ":" + dateTime.Day;
					if (dateTime.Hour != 0 || dateTime.Minute != 0 || dateTime.Second != 0) {
						text3 = text3 + ":" + dateTime.Hour + ":" + dateTime.Minute + ":" + dateTime.Second;
					}
					text = text3;
				}
				break;
			}
			case HorizontalAlign.Time:
			{
				string text4 = text.Substring(1);
				if (SpreadsheetUtilities.IsNumericLiteral(text4)) {
					// The fraction of a day becomes seconds and is split into hours, minutes and
					// seconds. Example: 0.5 gives 43200 seconds, so 12, 0 and 0.
					double num6 = 86400.0 * double.Parse(text4, CultureInfo.InvariantCulture);
					int num7 = (int)num6 / 3600;
					int num8 = (int)(num6 - (num7 * 3600)) / 60;
					int num9 = (int)(num6 - (double)(num7 * 3600) - (double)(num8 * 60));
					text = num7.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + num8 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + num9;
				}
				break;
			}
			}
			return text;
		} catch {
			return null;
		}
	}
}
