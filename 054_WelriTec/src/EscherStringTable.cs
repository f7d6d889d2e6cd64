using System;
using System.Collections;
using System.Text;
using System.IO;

/// <summary>
/// Container for strings.
/// </summary>
internal class EscherStringTable
{
	private const int StringHeaderLength = 2;

	private readonly ArrayList m_strings = new ArrayList();

	#region Properties

	/// <summary>
	/// Gets count of strings in process.
	/// </summary>
	internal int Count
	{
		get
		{
			return m_strings.Count;
		}
	}

	/// <summary>
	/// Gets string in byte view.
	/// </summary>
	/// <param name="index">Index of the string.</param>
	/// <returns>String in byte view.</returns>
	internal byte[] GetBlock(int index)
	{
		return (byte[])m_strings[index];
	}

    internal string GetString(int index)
    {
        return Encoding.Unicode.GetString(GetBlock(index));
    }
	#endregion

	#region Methodss

	/// <summary>
	/// Store new string in process
	/// </summary>
	/// <param name="s">String to be stored.</param>
	internal void AddString(string s)
	{
		AddBlock(Encoding.Unicode.GetBytes(s));
	}

	/// <summary>
	/// Store string in byte view in process.
	/// </summary>
	/// <param name="s">String in byte view to be stored.</param>
	internal void AddBlock(byte[] s)
	{
		m_strings.Add(s);
	}

    internal void Read(BinaryReader reader, int offset, int length)
    {
	    if (length == 0)
	    {
	        return;
	    }

	    reader.BaseStream.Position = offset;
	    reader.ReadUInt16();
	    int stringCount = reader.ReadInt16();
	    reader.ReadUInt16();

        for (int i = 0; i < stringCount; i++)
        {
            int charCount = reader.ReadInt16();
            byte[] b = reader.ReadBytes(charCount * 2);
            reader.ReadUInt16();
            m_strings.Add(b);
        }
	}

    internal int Write(BinaryWriter writer)
    {
        long startPosition;
        int i;
        int stringCount = m_strings.Count;
        if (stringCount != 0)
        {
            startPosition = writer.BaseStream.Position;
            writer.Write((ushort.MaxValue));
            writer.Write((short)stringCount);
            writer.Write((short)0x2);

            for (i = 0; i < stringCount; ++i)
            {
                byte[] array = (byte[])m_strings[i];
                int charCount = array.Length / 2;
                writer.Write((short)(charCount));
                writer.Write(array);
                writer.Write((short)(0x1));
            }
        }
        else
        {
            return 0;
        }

        return (int)(writer.BaseStream.Position - startPosition);
    }
	#endregion

}
