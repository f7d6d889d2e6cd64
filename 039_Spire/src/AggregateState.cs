/*
 * Pairs a settable name with a string-keyed dictionary of object values.
 */
using System.Collections.Generic;

internal class AggregateState
{
    private string name;

    private Dictionary<string, object> aggregateValues;

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public Dictionary<string, object> AggregateValues
    {
        get
        {
            return this.aggregateValues;
        }
        // Outside code can't swap the dictionary, but the getter returns the same instance, which
        // callers can mutate.
        private set
        {
            this.aggregateValues = value;
        }
    }

    public AggregateState()
    {
        // Created empty here, so entries can be added without a null check.
        this.AggregateValues = new Dictionary<string, object>();
    }
}
