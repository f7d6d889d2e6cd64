using System;
using System.Collections;
using System.IO;

/// <exclude/>
internal class Int32Collection : ItemCollectionBase
{
	private readonly ArrayList items = new ArrayList();

	internal int this[int index]
	{
		get
		{
			return (int)items[index];
		}
	}

	internal void Add(int value)
	{
		items.Add(value);
	}

	/// <summary>
	/// Метод для заполнения элементами коллекции
	/// </summary>
	/// <param name="id">Идентификатор элемента</param>
	/// <param name="reader">Класс для чтения элемента</param>
	protected override void ReadItem(string id, BinaryReader reader)
	{
		reader.ReadUInt16();
		int value = reader.ReadInt32();
		items.Add(value);
		// The trailing field is read and discarded; WriteItems always writes -1 there.
		reader.ReadInt32();
	}

	protected override int GetCount()
	{
		return items.Count;
	}

	protected override int GetItemSize()
	{
		// Each item takes 10 bytes: a 2-byte marker, the value and a trailing 4-byte field.
		return 10;
	}

	/// <summary>
	/// Метод для записи элементов коллекции в поток
	/// </summary>
	protected override void WriteItems(BinaryWriter writer)
	{
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int num = (int)enumerator.Current;
				// Items carry an empty name; the value alone identifies them.
				ItemCollectionBase.WriteName("", writer);
				writer.Write((short)256);
				writer.Write(num);
				writer.Write(-1);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
