/*
 * Combines a left filter in nol and a right filter in nom under the operator in nok, for paths and
 * for archive entries; ToString joins both sides and the operator into text.
 */
using System;
using System.Text;

using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class CompositeFilter: OperandBase {
	internal OperandBase Right {
		get {
			return nom;
		}
		// Clearing the right side resets nok to None. Setting one while nok is None defaults it to
		// And, and an operator already chosen is kept.
		set {
			nom = value;
			if (value == null) {
				nok = spr1381.None;
			} else if (nok == spr1381.None) {
				nok = spr1381.And;
			}
		}
	}
	internal override bool EvaluatePath(string path) {
		bool result = nol.__n5feceb66ffc86f38d952786c(path);
		// The left side is evaluated first. And and Or skip the right side once the left decides,
		// while Xor evaluates both, so true Xor true gives false.
		switch (nok) {
		case spr1381.And:
			if (result) {
				result = Right.__n5feceb66ffc86f38d952786c(path);
			}
			break;
		case spr1381.Or:
			if (!result) {
				result = Right.__n5feceb66ffc86f38d952786c(path);
			}
			break;
		case spr1381.Xor:
			result ^= Right.__n5feceb66ffc86f38d952786c(path);
			break;
		// None reaches here and throws, so the right side must be set before a path is evaluated.
		default:
			throw new ArgumentException(CellsColor.b("", 2));
		}
		return result;
	}
	public override string ToString() {
		int key = 6;
		StringBuilder builder = new StringBuilder();
		builder.Append(CellsColor.b("", key)).Append(nol != null ? nol.ToString() : CellsColor.b("", key)).Append(CellsColor.b("", key)).Append(nok.ToString()).Append(CellsColor.b("", key)).Append(Right != null ? Right.ToString() : CellsColor.b("", key)).Append(CellsColor.b("", key));
		return builder.ToString();
	}
	internal override bool EvaluateEntry(ArchiveEntry entry) {
		bool result = nol.__n5feceb66ffc86f38d952786c(entry);
		switch (nok) {
		case spr1381.And:
			if (result) {
				result = Right.__n5feceb66ffc86f38d952786c(entry);
			}
			break;
		case spr1381.Or:
			if (!result) {
				result = Right.__n5feceb66ffc86f38d952786c(entry);
			}
			break;
		case spr1381.Xor:
			result ^= Right.__n5feceb66ffc86f38d952786c(entry);
			break;
		}
		return result;
	}
}
