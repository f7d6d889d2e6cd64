/*
 * Reads and writes a fixed-layout record through EndianReader and EndianWriter: a uint Signature
 * followed by sixteen fields, Part4 and Part16 unsigned and the rest signed shorts. The
 * constructor and WriteTo handle the fields in the same order, so a record that is read and then
 * written back keeps its layout. ToStream runs WriteTo into a new MemoryStream and returns that
 * stream.
 */
using System;
using System.IO;

internal partial class StyleRecord
{
	internal uint Signature;

	internal short Part1;

	internal short Part2;

	internal short Part3;

	internal ushort Part4;

	internal short Part5;

	internal short Part6;

	internal short Part7;

	internal short Part8;

	internal short Part9;

	internal short Part10;

	internal short Part11;

	internal short Part12;

	internal short Part13;

	internal short Part14;

	internal short Part15;

	internal ushort Part16;

	internal StyleRecord(EndianReader A_0)
	{
		Signature = A_0.afjr();
		// Only a signature of 65536 is accepted; any other value stops parsing before any Part
		// field is read.
		if (Signature != 65536)
		{
			throw new NotSupportedException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("jgJ?\u007fzKV\\DjW@_[\\vY\\e|J~w\fpu\\aa<EJOKPOF", 7));
		}
		Part1 = A_0.afjs();
		Part2 = A_0.afjs();
		Part3 = A_0.afjs();
		Part4 = A_0.afjt();
		Part5 = A_0.afjs();
		Part6 = A_0.afjs();
		Part7 = A_0.afjs();
		Part8 = A_0.afjs();
		Part9 = A_0.afjs();
		Part10 = A_0.afjs();
		Part11 = A_0.afjs();
		Part12 = A_0.afjs();
		Part13 = A_0.afjs();
		Part14 = A_0.afjs();
		Part15 = A_0.afjs();
		Part16 = A_0.afjt();
	}

	internal void WriteTo(EndianWriter A_0)
	{
		A_0.afjm(Signature);
		A_0.afjm(Part1);
		A_0.afjm(Part2);
		A_0.afjm(Part3);
		A_0.afjm(Part4);
		A_0.afjm(Part5);
		A_0.afjm(Part6);
		A_0.afjm(Part7);
		A_0.afjm(Part8);
		A_0.afjm(Part9);
		A_0.afjm(Part10);
		A_0.afjm(Part11);
		A_0.afjm(Part12);
		A_0.afjm(Part13);
		A_0.afjm(Part14);
		A_0.afjm(Part15);
		A_0.afjm(Part16);
	}

	internal MemoryStream ToStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		EndianWriter a = new EndianWriter(memoryStream);
		WriteTo(a);
		a.afjn();
		return memoryStream;
	}
}
