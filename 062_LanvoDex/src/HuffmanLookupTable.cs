/*
 * Holds a HuffmanTable reference plus preallocated arrays of 18, 17 and two of 256 entries.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

internal class HuffmanLookupTable
{
	public HuffmanTable State;
	public int[] ShortCodes = new int[18];
	public int[] IntCodes = new int[17];
	public int[] Masks = new int[256];
	public byte[] States = new byte[256];
}
