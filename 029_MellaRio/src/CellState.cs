/*
 * Plain mutable record of a cell's style node, index, value, dirty flag, level and owner.
 */
using System;
using System.Dynamic;
using System.Runtime.CompilerServices;

internal class CellState
{
	internal FormulaNode2 Style;

	internal int Index;

	internal object Value;

	internal bool IsDirty;

	internal int Level;

	internal Cell3 Owner;
}
