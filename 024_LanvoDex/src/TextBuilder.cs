/*
 * Evaluates named expressions for a point; labels and notes are bindings created through Output.
 * WritePoint resets the evaluator, sets the point values, and then computes fresh bindings, labels
 * and notes in that order, storing each result under its binding's name.
 */
using LanvoDex.Actions;
using System.Collections;

internal class TextBuilder : TransformMatrix
{
	private ArrayList _bindings;

	internal ArrayList Labels
	{
		get
		{
			return _labels;
		}
	}

	internal ArrayList Notes
	{
		get
		{
			return _notes;
		}
	}

	public IBindingSource Output
	{
		get
		{
			return _output;
		}
		set
		{
			_output = value;
		}
	}

	public double ParseNumber(string text)
	{
		double value = _evaluator.Evaluate(text);
		ExpressionEvaluator.Validate(value);
		return value;
	}

	internal void AddLabel(string name, string expression)
	{
		// Output defaults to a ResourceCatalog, and assigning null makes this call throw.
		Binding binding = Output.CreateBinding(expression, name);
		_labels.Add(binding);
	}

	internal void AddNote(string name, string expression)
	{
		Binding binding = Output.CreateBinding(expression, name);
		_notes.Add(binding);
	}

	internal void WritePoint(double x, double y)
	{
		_evaluator.Clear();
		_evaluator.SetValue(PdfNamedAction.DecodeString("", 7), x);
		_evaluator.SetValue(PdfNamedAction.DecodeString("", 7), y);
		// Fresh bindings are created on every call, while labels and notes persist across calls.
		_bindings = Output.CreateBindings();
		ApplyBindings(_bindings);
		ApplyBindings(_labels);
		ApplyBindings(_notes);
	}

	private void ApplyBindings(ArrayList list)
	{
		foreach (Binding binding in list)
		{
			_evaluator.SetValue(binding.GetName(), binding.GetExpression().Compute(this));
		}
	}

	private readonly ArrayList _labels = new ArrayList();

	private readonly ArrayList _notes = new ArrayList();

	private IBindingSource _output = new ResourceCatalog();

	private ExpressionEvaluator _evaluator = new ExpressionEvaluator();
}
