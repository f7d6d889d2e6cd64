/*
 * Builds a fixed table of sixteen entries once, in the static constructor, and exposes it through
 * GetEntryTable. Each entry stores its nine constructor arguments in a ValueStruct13 field: eight
 * ushort values and one int. The table is filled before any caller can reach it, because the
 * runtime runs the static constructor before the first access to a static member.
 */
using System;
using System.Runtime.InteropServices;

internal abstract class KeyTable
{
	/// <summary>
	/// This one array is shared by every caller; readonly fixes only the reference, not the
	/// elements.
	/// </summary>
	private static readonly KeyTable.TableEntry[] bookMarks;

	/// <summary>
	/// Returns the shared array itself, not a copy, so a change to an element is seen by every
	/// later caller.
	/// </summary>
	public static KeyTable.TableEntry[] GetEntryTable()
	{
		return KeyTable.bookMarks;
	}

	static KeyTable()
	{
		// Length is fixed at sixteen, so valid indexes are 0 through 15.
		KeyTable.bookMarks = new KeyTable.TableEntry[16];
		KeyTable.bookMarks[0] = new KeyTable.TableEntry(0, 0, 65525, 32, 0, 0, 0, 0, 8384);
		KeyTable.bookMarks[1] = new KeyTable.TableEntry(1, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[2] = new KeyTable.TableEntry(1, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[3] = new KeyTable.TableEntry(2, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[4] = new KeyTable.TableEntry(2, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[5] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[6] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[7] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[8] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[9] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[10] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[11] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[12] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[13] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[14] = new KeyTable.TableEntry(0, 0, 65525, 32, 62464, 0, 0, 0, 8384);
		KeyTable.bookMarks[15] = new KeyTable.TableEntry(1, 0, 1, 32, 0, 0, 0, 0, 8384);
	}

	protected KeyTable()
	{
	}

	public class TableEntry
	{
		private string Code;

		private string Error;

		private string[] NArr;

		private bool FError;

		private ValueStruct13 nmkMd;

		[DllImport("kernel32", EntryPoint="CopyMemory")]
		private static extern void CopyMemory(IntPtr Destination, IntPtr Source, int Length);

		/// <summary>
		/// Copies each argument into the field of the same position in nmkMd, with no value checked
		/// or converted.
		/// </summary>
		public TableEntry(ushort word1, ushort word2, ushort word3, ushort word4, ushort word5, ushort word6, ushort word7, int int1, ushort word8)
		{
			this.nmkMd.Word1 = word1;
			this.nmkMd.Word2 = word2;
			this.nmkMd.Word3 = word3;
			this.nmkMd.Word4 = word4;
			this.nmkMd.Word5 = word5;
			this.nmkMd.Word6 = word6;
			this.nmkMd.Word7 = word7;
			this.nmkMd.Int1 = int1;
			this.nmkMd.Word8 = word8;
		}
	}
}
