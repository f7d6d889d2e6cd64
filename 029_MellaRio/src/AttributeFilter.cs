/*
 * Filters files, directories and archive entries by six file attribute flags, each written as one
 * letter. The AttributeText setter turns a letter string into flags in nog, and the getter and
 * ToString turn them back into text. MatchesPath and MatchesEntry both pass an attribute set to
 * MatchesAttributes, which requires every flag set in nog and inverts the outcome when noh is not
 * OperandKind.EqualTo.
 */
using System;
using System.IO;
using System.Text;

using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class AttributeFilter: OperandBase {
	internal string AttributeText {
		get {
			int key = 7;
			string text = "";
			// Appends one piece per set flag in a fixed order: Hidden, System, ReadOnly, Archive,
			// ReparsePoint, NotContentIndexed. With no flags set, the result is empty.
			if ((nog & FileAttributes.Hidden) != 0) {
				text += CellsColor.b("", key);
			}
			if ((nog & FileAttributes.System) != 0) {
				text += CellsColor.b("", key);
			}
			if ((nog & FileAttributes.ReadOnly) != 0) {
				text += CellsColor.b("", key);
			}
			if ((nog & FileAttributes.Archive) != 0) {
				text += CellsColor.b("", key);
			}
			if ((nog & FileAttributes.ReparsePoint) != 0) {
				text += CellsColor.b("", key);
			}
			if ((nog & FileAttributes.NotContentIndexed) != 0) {
				text += CellsColor.b("", key);
			}
			return text;
		}
		set {
			int key = 5;
			// Each assignment starts again from FileAttributes.Normal, so earlier flags are
			// dropped. An empty string sets no letter flag, and MatchesOne then passes for all six
			// flags.
			nog = FileAttributes.Normal;
			// Letters are case-insensitive: "hr" becomes "HR", which sets Hidden and ReadOnly.
			string text = value.ToUpper();
			for (int i = 0; i < text.Length; i++) {
				char letter = text[i];
				switch (letter) {
				case 'A':
					// A letter given twice, as in "AA", throws, and so does any letter other than
					// A, H, I, L, R or S.
					if ((nog & FileAttributes.Archive) != 0) {
						throw new ArgumentException(string.Format(CellsColor.b("", key), letter), CellsColor.b("", key));
					}
					nog |= FileAttributes.Archive;
					break;
				case 'H':
					if ((nog & FileAttributes.Hidden) != 0) {
						throw new ArgumentException(string.Format(CellsColor.b("", key), letter), CellsColor.b("", key));
					}
					nog |= FileAttributes.Hidden;
					break;
				case 'I':
					if ((nog & FileAttributes.NotContentIndexed) != 0) {
						throw new ArgumentException(string.Format(CellsColor.b("", key), letter), CellsColor.b("", key));
					}
					nog |= FileAttributes.NotContentIndexed;
					break;
				case 'L':
					if ((nog & FileAttributes.ReparsePoint) != 0) {
						throw new ArgumentException(string.Format(CellsColor.b("", key), letter), CellsColor.b("", key));
					}
					nog |= FileAttributes.ReparsePoint;
					break;
				case 'R':
					if ((nog & FileAttributes.ReadOnly) != 0) {
						throw new ArgumentException(string.Format(CellsColor.b("", key), letter), CellsColor.b("", key));
					}
					nog |= FileAttributes.ReadOnly;
					break;
				case 'S':
					if ((nog & FileAttributes.System) != 0) {
						throw new ArgumentException(string.Format(CellsColor.b("", key), letter), CellsColor.b("", key));
					}
					nog |= FileAttributes.System;
					break;
				default:
					throw new ArgumentException(value);
				}
			}
		}
	}
	public override string ToString() {
		int key = 6;
		StringBuilder builder = new StringBuilder();
		builder.Append(CellsColor.b("", key)).Append(EnumNameFormatter.npg(noh)).Append(CellsColor.b("", key)).Append(AttributeText);
		return builder.ToString();
	}
	private bool MatchesOne(FileAttributes fileAttributes, FileAttributes attribute) {
		// A flag that nog does not require always passes; a required flag passes only if
		// fileAttributes has it too.
		if ((nog & attribute) != attribute) {
			return true;
		}
		return (fileAttributes & attribute) == attribute;
	}
	internal override bool MatchesPath(string path) {
		// Directories skip the attribute check: they fail under EqualTo and pass under any other
		// noh.
		if (Directory.Exists(path)) {
			return noh != OperandKind.EqualTo;
		}
		FileAttributes attributes = File.GetAttributes(path);
		return MatchesAttributes(attributes);
	}
	private bool MatchesAttributes(FileAttributes fileAttributes) {
		bool result = MatchesOne(fileAttributes, FileAttributes.Hidden)
			&& MatchesOne(fileAttributes, FileAttributes.System)
			&& MatchesOne(fileAttributes, FileAttributes.ReadOnly)
			&& MatchesOne(fileAttributes, FileAttributes.Archive)
			&& MatchesOne(fileAttributes, FileAttributes.NotContentIndexed)
			&& MatchesOne(fileAttributes, FileAttributes.ReparsePoint);
		// Example: nog holds Hidden and ReadOnly and the file has Hidden, ReadOnly and Archive, so
		// result is true; when noh is not EqualTo it becomes false.
		if (noh != OperandKind.EqualTo) {
			result = !result;
		}
		return result;
	}
	internal override bool MatchesEntry(ArchiveEntry entry) {
		FileAttributes attributes = entry.gxu();
		return MatchesAttributes(attributes);
	}
}
