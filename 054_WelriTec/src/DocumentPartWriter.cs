/*
 * Collects option values keyed by integer codes, turning most of them into strings as they arrive,
 * and WriteRows later sends them to a BookmarkWriter2 under names made by
 * WelriTec.BookmarkStart.b. ApplyOption calls must come before WriteRows. The edit-as code 1280 is
 * kept apart and read through EditAsText, and it does not count toward optionCount, which decides
 * whether WriteRows writes anything. The RecordLocation array is written as a nested group with
 * one entry per location, each giving Offset, Length and Index formatted by the converter.
 */
using System;

internal class DocumentPartWriter
{
	private BookmarkWriter2 writer;

	private sprṨ converter;

	private string editAs;

	/// <summary>
	/// Goes up on every ApplyOption call, also for repeated or unrecognised codes, so an unknown
	/// code alone still makes WriteRows write.
	/// </summary>
	private int optionCount;

	private string firstValue;

	private string secondValue;

	private string thirdValue;

	private string fourthValue;

	private string listValue;

	private string firstCoordinate;

	private string secondCoordinate;

	private RecordLocation[] locations;

	internal DocumentPartWriter(sprṨ A_0, BookmarkWriter2 A_1)
	{
		writer = A_1;
		converter = A_0;
	}

	/// <summary>
	/// The value must have the type that its case casts to, otherwise an InvalidCastException is
	/// thrown. Code 1280 takes a WelriTec.EditAs, 1284 a RecordLocation[] and 1288 an int[].
	/// </summary>
	internal void ApplyOption(int option, object value)
	{
		optionCount++;
		switch (option)
		{
		case 1280:
			editAs = EditAsConverter.ᜀ((WelriTec.EditAs)value);
			// Cancels the increment so that setting only edit-as leaves optionCount at zero and
			// WriteRows writes nothing.
			optionCount--;
			break;
		case 1281:
			firstValue = sprẩ.ᜍ((int)value);
			break;
		case 1284:
			locations = (RecordLocation[])value;
			break;
		case 1285:
			secondValue = sprẩ.ᜍ((int)value);
			break;
		case 1286:
			thirdValue = sprẩ.ᜍ((int)value);
			break;
		case 1287:
			fourthValue = sprẩ.ᜍ((int)value);
			break;
		case 1288:
			listValue = sprᩬ.ᜀ((int[])value);
			break;
		case 1340:
			firstCoordinate = CoordinateFormatter.ᜀ(value);
			break;
		case 1341:
			secondCoordinate = CoordinateFormatter.ᜀ(value);
			break;
		}
	}

	internal void WriteRows()
	{
		// The same key goes to every BookmarkStart.b call below.
		int key = 13;
		if (optionCount <= 0)
		{
			return;
		}
		writer.ᜊ(WelriTec.BookmarkStart.b("", key));
		writer.ᜃ(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		// Values whose codes were never applied are still passed, as null.
		writer.ᜃ(WelriTec.BookmarkStart.b("", key), firstValue);
		writer.ᜃ(WelriTec.BookmarkStart.b("", key), secondValue);
		writer.ᜃ(WelriTec.BookmarkStart.b("", key), thirdValue);
		writer.ᜃ(WelriTec.BookmarkStart.b("", key), fourthValue);
		writer.ᜃ(WelriTec.BookmarkStart.b("", key), listValue);
		writer.ᜃ(WelriTec.BookmarkStart.b("", key), firstCoordinate);
		writer.ᜃ(WelriTec.BookmarkStart.b("", key), secondCoordinate);
		// A null or empty array skips the whole nested group.
		if (locations != null && locations.Length > 0)
		{
			writer.ᜊ(WelriTec.BookmarkStart.b("", key));
			writer.ᜃ(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
			RecordLocation[] array = locations;
			for (int i = 0; i < array.Length; i++)
			{
				RecordLocation location = array[i];
				writer.ᜊ(WelriTec.BookmarkStart.b("", key));
				writer.ᜃ(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
				writer.ᜃ(WelriTec.BookmarkStart.b("", key), converter.ᜀ(location.Offset));
				writer.ᜃ(WelriTec.BookmarkStart.b("", key), converter.ᜀ(location.Length));
				writer.ᜃ(WelriTec.BookmarkStart.b("", key), converter.ᜀ(location.Index));
				// Each ᜐ call pairs with a ᜊ call: one for each location, then one for the group,
				// then the outer one.
				writer.ᜐ();
			}
			writer.ᜐ();
		}
		writer.ᜐ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string EditAsText()
	{
		return editAs;
	}
}
