/*
 * Implements two stack operators and a sectioned binary table. Floor and Shift pop their operands
 * from the shared stack and push one result. SectionTable reads a section count, that many section
 * headers, a second value, then each section's records in section order; WriteEntries emits the
 * same layout, so both must change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

	/// <summary>
	/// Floor(number -> number).
	/// </summary>
class FloorOpcode
	: OperatorBase, IOperator
{
	public FloorOpcode() { }

	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(Math.Floor(gvu(stack.Pop())));
	}
}

	/// <summary>
	/// Shift(number shift -> number).
	/// </summary>
class ShiftOpcode
	: OperatorBase, IOperator
{
	public ShiftOpcode() { }

	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		// The shift amount is on top of the stack, so it is popped before the value.
		int shift = (int)gvu(stack.Pop());
		int value = (int)gvu(stack.Pop());
		// Positive shifts go right, zero or negative go left by the negated amount: value 8, shift
		// 2 gives 2; value 3, shift -1 gives 6.
		if (shift > 0)
		{
			stack.Push(value >> shift);
		}
		else
		{
			stack.Push(value << -shift);
		}
	}
}

	/// <summary>
	/// Table of sections, each holding its own records.
	/// </summary>
partial class SectionTable
	: EntryListBase
{
	public SectionTable()
	{
		anpu = new ArrayList();
	}

	public ArrayList GetEntries()
	{
		return anpu;
	}

	public void SetEntries(ArrayList entries)
	{
		anpu = entries;
	}

	protected override void ReadEntries(BinaryReader reader)
	{
		anpt = reader.ReadUInt32();
		for (int i = 0; i < anpt; i++)
		{
			Section2 section = new Section2();
			section.__n19581e27de7ced00ff1ce50b(reader);
			anpu.Add(section);
		}

		anpv = reader.ReadUInt32();
		// Records follow all headers, so each section's record count is already known here.
		for (int i = 0; i < anpt; i++)
		{
			for (int j = 0; j < ((Section2)anpu[i]).pet(); j++)
			{
				Record record = new Record();
				record.__n19581e27de7ced00ff1ce50b(reader);
				((Section2)anpu[i]).peu()[j] = record;
			}
		}
	}

	protected override void WriteEntries(BinaryWriter writer)
	{
		writer.Write(anpt);
		foreach (Section2 section in anpu)
		{
			section.__n19581e27de7ced00ff1ce50b(writer);
		}

		writer.Write(anpv);
		for (int i = 0; i < anpt; i++)
		{
			for (int j = 0; j < ((Section2)anpu[i]).pet(); j++)
			{
				((Section2)anpu[i]).peu()[j].__n19581e27de7ced00ff1ce50b(writer);
			}
		}
	}
}
