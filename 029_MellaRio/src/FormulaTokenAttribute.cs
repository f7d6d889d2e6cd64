/*
 * Attaches one or more formula tokens to a class, each with an optional label that is empty by
 * default and a flag marking it as a reference; all values are fixed at construction and only read
 * through properties.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.Formula;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal sealed class FormulaTokenAttribute : Attribute
{
	private string label = string.Empty;

	private FormulaToken token;

	private bool isReference;

	public FormulaToken Token => token;

	public string Label => label;

	public bool IsReference => isReference;

	private FormulaTokenAttribute()
	{
	}

	public FormulaTokenAttribute(FormulaToken token)
	{
		this.token = token;
	}

	public FormulaTokenAttribute(FormulaToken token, string label)
	{
		this.token = token;
		this.label = label;
	}

	public FormulaTokenAttribute(FormulaToken token, string label, bool isReference)
	{
		this.token = token;
		this.label = label;
		this.isReference = isReference;
	}
}
