/*
 * Typed list of BinaryImageSource items bound to one SheetContext2. ContainsValid and AllValid
 * test ahhx on the items, so an empty list gives false and true. WriteBlock passes its arguments
 * to the context and returns Count - 1, which is -1 when the list is empty.
 */
using System.Collections;
using System.Windows;
using System.Collections.Generic;

internal class NodeCollection3 : CollectionBase
{
	private SheetContext2 context;
	internal NodeCollection3(SheetContext2 A_0) : base() { context = A_0; }

	#region Methods
	internal bool ContainsValid()
	{
		foreach (BinaryImageSource item in this) {
			if (item.ahhx())
				return true;
		}

		return false;
	}

	internal bool AllValid()
	{
		foreach (BinaryImageSource item in this) {
			if (!item.ahhx())
				return false;
		}

		return true;
	}

	public int WriteBlock(int first, int second, int third, int fourth, byte[] data)
	{
		context.tow(first, 0, second, 0, third, fourth, data);
		return Count - 1;
	}

	public BinaryImageSource this[int index] { get { return (BinaryImageSource)InnerList[index]; } }

	internal void AddItem(BinaryImageSource A_0) { InnerList.Add(A_0); }

	internal void RemoveItem(BinaryImageSource A_0) { InnerList.Remove(A_0); }

	#endregion
}
