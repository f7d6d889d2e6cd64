using System.Collections;
using System.Collections.Generic;

internal partial class OperationCollection : IEnumerable
{
	private List<Operation> operations = new List<Operation>();

	internal OperationCollection()
	{
	}

	public void Add(Operation operation)
	{
        this.operations.Add(operation);
	}

	public IEnumerator GetEnumerator()
	{
        return this.operations.GetEnumerator();
	}

	public void Clear()
	{
        this.operations.Clear();
	}

	public int Count()
	{
        if (this.operations == null)
        {
            return 0;
        }
        return this.operations.Count;
	}
}
