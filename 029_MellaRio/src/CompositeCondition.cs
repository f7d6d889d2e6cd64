/*
 * Combines two conditions with a logical operator and tests an archive entry or a string against
 * them. Both DoOperation overloads evaluate First, then combine its result with the second
 * condition according to Operator. SetSecond keeps Operator consistent with whether a second
 * condition exists.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CompositeCondition : Condition2
{
    internal LogicalOperator Operator;

    /// <summary>
    /// Both DoOperation overloads dereference First unconditionally, so it must be set before
    /// evaluation.
    /// </summary>
    internal Condition2 First;

    /// <summary>
    /// Private so that assignments go through SetSecond, which adjusts Operator.
    /// </summary>
    private Condition2 m_second;

    internal override bool DoOperation(ArchiveEntry entry)
    {
        bool result = this.First.DoOperation(entry);
        switch (this.Operator)
        {
            case LogicalOperator.And:
                // The second condition runs only when First is true; Or likewise skips it when
                // First is true, while Xor always evaluates both.
                return result && this.GetSecond().DoOperation(entry);
            case LogicalOperator.Or:
                return result || this.GetSecond().DoOperation(entry);
            case LogicalOperator.Xor:
                return result ^ this.GetSecond().DoOperation(entry);
            // With no combining operator, First alone decides the result.
            default:
                return result;
        }
    }

    internal Condition2 GetSecond()
    {
        return this.m_second;
    }

    internal void SetSecond(Condition2 value)
    {
        this.m_second = value;
        if (value == null)
        {
            this.Operator = LogicalOperator.None;
            return;
        }
        // An operator already set to Or or Xor is kept; only None becomes And.
        if (this.Operator == LogicalOperator.None)
        {
            this.Operator = LogicalOperator.And;
        }
    }

    internal override bool DoOperation(string value)
    {
        bool result = this.First.DoOperation(value);
        switch (this.Operator)
        {
            case LogicalOperator.And:
                return result && this.GetSecond().DoOperation(value);
            case LogicalOperator.Or:
                return result || this.GetSecond().DoOperation(value);
            case LogicalOperator.Xor:
                return result ^ this.GetSecond().DoOperation(value);
            // Unlike the entry overload, a missing operator throws here instead of returning
            // First's result.
            default:
                throw new ArgumentException(RecordTableEnumerator.b("", 13));
        }
    }

    public override string ToString()
    {
        StringBuilder result = new StringBuilder();
        // A null condition is written as a substitute string, so ToString does not throw when
        // either condition is missing.
        result.Append(RecordTableEnumerator.b("", 18))
            .Append(this.First != null ? this.First.ToString() : RecordTableEnumerator.b("", 18))
            .Append(RecordTableEnumerator.b(".092#", 18))
            .Append(this.Operator.ToString())
            .Append(RecordTableEnumerator.b(".092#", 18))
            .Append(this.GetSecond() != null ? this.GetSecond().ToString() : RecordTableEnumerator.b("", 18))
            .Append(RecordTableEnumerator.b(".092#", 18));

        return result.ToString();
    }
}
