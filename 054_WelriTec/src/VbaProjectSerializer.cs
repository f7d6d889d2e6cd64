/*
 * Reads and writes a document's variable table. The table holds a 0xffff marker, a count and a
 * reserved word, then each name followed by a 4-byte field. After that come the values in the same
 * order, with the signature entry storing its byte length in 2-byte units followed by raw bytes.
 */
using System;
using System.IO;
using WelriTec;

class VbaProjectSerializer
{
	#region Constant...

	const string SignatureVariableName = "Sign";

	#endregion

	#region Methods

	internal static void ReadVbaInfo(DocumentContext5 wordStream, BinaryReader reader, Document doc)
	{
		// A zero afff means the document has no variable table to read.
		if (wordStream.rdk.oge.afff == 0)
		{
			return;
		}

		reader.BaseStream.Position = wordStream.rdk.oge.affe;
		int wVersion = reader.ReadUInt16();
		if (wVersion != 0xffff)
		{
			throw new InvalidOperationException(BookmarkStart.b("", 9));
		}

		int nVariable = reader.ReadInt16();
		//Ignore one word.
		reader.ReadUInt16();

		string[] varNames = new string[nVariable];
		for (int i = 0; i < nVariable; i++)
		{
			varNames[i] = StringCodec2.urk(reader, true, false);

			//Ignore a 4-byte DWORD field.
			reader.ReadInt32();
		}

		for (int i = 0; i < nVariable; i++)
		{
			if (varNames[i] != SignatureVariableName)
			{
				string value = StringCodec2.urk(reader, true, false);
				doc.Variables.Add(varNames[i], value);
				continue;
			}

			// The stored length counts 2-byte units, so a stored 10 reads 20 bytes.
			int sig = reader.ReadUInt16() * 2;
			doc.VbaSignature = reader.ReadBytes(sig);
		}
	}

	internal static int WriteVbaInfo(Document doc, BinaryWriter writer)
	{
		int start = (int)writer.BaseStream.Position;
		string[] vars = GetVariableNames(doc);

		// Nothing is written when there are neither variables nor a signature, and the returned
		// size is 0.
		if (vars.Length == 0)
		{
			return 0;
		}

		writer.Write((ushort)0xffff);
		writer.Write((short)vars.Length);
		// This fills the reserved word that ReadVbaInfo skips.
		writer.Write((short)4);
		foreach (string name in vars)
		{
			StringCodec2.urk(name, Int32.MaxValue, writer, true, false);
			writer.Write((int)0);
		}

		foreach (string name in vars)
		{
			if (name != BookmarkStart.b("", 15))
			{
				string value = doc.Variables[name];
				StringCodec2.urk(value, Int32.MaxValue, writer, true, false);
				continue;
			}

			writer.Write((ushort)(doc.VbaSignature.Length / 2));
			writer.Write(doc.VbaSignature);
		}

		// Returns the number of bytes written, which the caller can use as the table length.
		return (int)writer.BaseStream.Position-start;
	}

	internal static string[] GetVariableNames(Document doc)
	{
		int count = doc.Variables.Count;
		if (doc.VbaSignature != null)
		{
			count++;
		}

		string[] array = new string[count];

		int i = 0;

		foreach (string b in doc.Variables.Items.Keys)
		{
			array[i++]=b;
		}

		if (doc.VbaSignature != null)
		{
			// The signature entry takes the last slot before sorting, so it ends up ordered among
			// the variable names.
			array[array.Length - 1] = BookmarkStart.b("", 2);
		}

		Array.Sort(array, ComparerDefaults.ahdc);

		return array;
	}

	#endregion
}
