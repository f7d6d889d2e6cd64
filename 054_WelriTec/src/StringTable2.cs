using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

[CLSCompliant(false)]
internal class StringTable2
{
	private List<string> strings;

	//количество строк в блоке STTBF
	private int declaredCount;

	/// <summary>
	/// Количество строк в блоке STTBF
	/// </summary>
	internal Int32 DeclaredCount
	{
		get { return declaredCount; }
		set { declaredCount = value; }
	}

	internal string this[int index]
	{
		get { return strings[index]; }
	}

	internal int Count
	{
		get
		{
			return (strings == null) ? 0 : strings.Count;
		}
	}

	/// <summary>
	/// Зачитать таблицу строк из потока
	/// </summary>
	/// <param name="stream">поток</param>
	/// <param name="limit">граница блока STTBF.53</param>
	internal StringTable2(Stream stream, Int32 limit)
	{
		#region параметры блока STTBF
		Int32 tmpCaption = 6; // 6 байт

		long tmpOffset = stream.Position;
		byte[] tmpData = new byte[tmpCaption];
		stream.Read(tmpData, 0, tmpCaption);

		// получить количество строк блока STTBF.53
		declaredCount = BitConverter.ToInt32(tmpData, 2);

		// каждая строка занимает не менее 2 байт в пределах блока
		if (declaredCount < 0 || declaredCount > Math.Max(0, (limit - tmpCaption) / 2))
		{
			throw new EndOfDataException("");
		}

		this.strings = new List<string>(this.declaredCount);
		#endregion параметры блока STTBF

		byte[] tmpSize = new byte[2];
		for (Int32 i = 0; i < this.declaredCount; i++)
		{
			// получить количество знаков строки
			stream.Read(tmpSize, 0, 2);
			short tmpCount = BitConverter.ToInt16(tmpSize, 0);
			if (tmpCount < 0 || stream.Position - tmpOffset + tmpCount * 2L > limit)
			{
				throw new EndOfDataException("");
			}
			// создать буфер для строки
			tmpData = new byte[tmpCount * 2];
			// прочитать данные
			stream.Read(tmpData, 0, tmpData.Length);

			// преобразовать в строку
			string tmp = Encoding.Unicode.GetString(tmpData);

			this.strings.Add(tmp);
		}

		// проверить длину прочитанного блока
		long tmpPos = stream.Position;
		if (tmpPos - tmpOffset > limit) // длина блока STTBF.53 превысила значение
		{
			throw new EndOfDataException("");
		}
	}

	internal StringTable2()
	{
		this.declaredCount = 0;
		this.strings = new List<string>(this.declaredCount);
	}

	/// <summary>
	/// Сохранить коллекцию в поток
	/// </summary>
	/// <param name="stream">поток</param>
	/// <param name="fib">запись для заполнения позициями</param>
	internal void Save(Stream stream, FileInformationBlock fib)
	{
		// если количество строк равно нулю, блок STTBF.53 не сохраняется
		if (this.strings.Count <= 0)
			return;

		// запомнить позицию блока STTBF.53
		fib.SetStringTableOffset((Int32)stream.Position);

		Int32 tmpCaption = 6; // 6 байт

		byte[] tmpData = new byte[tmpCaption];

		#region параметры блока STTBF
		// сохраняем количество строк в блоке
		BitConverter.GetBytes(strings.Count).CopyTo(tmpData, 2);
		// дополняем "магическими" байтами
		tmpData[0] = tmpData[1] = (255);

		// сохранить данные
		stream.Write(tmpData, 0, tmpCaption);
		declaredCount = strings.Count;
		#endregion параметры блока STTBF

		// сохранить строки
		for (Int32 i = 0; i < this.strings.Count; i++)
		{
			byte[] b = Encoding.Unicode.GetBytes(strings[i]);

			// количество знаков в строке
			byte[] q = BitConverter.GetBytes((short)(b.Length / 2));

			// соханить длину строки
			stream.Write(q, 0, q.Length);

			// сохранить строку
			stream.Write(b, 0, b.Length);
		}

		// записать длину
		fib.SetStringTableLength((Int32)(stream.Position - fib.GetStringTableOffset()));
	}

	/// <summary>
	/// Добавить строку
	/// </summary>
	/// <param name="value">строка</param>
	internal void Add(string value)
	{
		this.strings.Add(value);
	}

	internal int IndexOf(string value)
	{
		int result = -1;
		int i = 0;
		while (i < strings.Count)
		{
			if (this[i] == value)
			{
				result = i;
				break;
			}
			i++;
		}
		return result;
	}
}
