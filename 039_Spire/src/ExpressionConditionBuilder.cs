/*
 * Walks a LINQ expression tree and turns equality tests on members named AutomationId, ClassName,
 * ControlType or Name into UI Automation property conditions. Visit dispatches binary nodes to
 * VisitBinary, which adds one PropertyCondition to the shared list for each comparison it
 * recognises and descends through AndAlso. BuildCondition runs that visit and then joins the list
 * into a single AndCondition. Dispose empties the list and drops the expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Linq.Expressions;
using System.Reflection;

/// <summary>
/// Builds a UI Automation condition from an expression tree of member comparisons.
/// </summary>
internal class ExpressionConditionBuilder : ExpressionVisitorBase, IDisposable
{
    private Expression _expression;
    private List<Condition> _conditions;

    public ExpressionConditionBuilder(Expression expression)
    {
        _expression = expression;
        _conditions = new List<Condition>();
    }

    public Condition BuildCondition()
    {
        if (_expression == null)
            throw new ArgumentNullException();

        Visit(_expression);

        // When no comparison was recognised, the result is null rather than an empty AndCondition.
        if (_conditions.Count <= 0)
            return null;

        return new AndCondition(_conditions.ToArray());
    }

    protected override Expression VisitBinary(BinaryExpression node)
    {
        // Only Equal and AndAlso are handled, so comparisons under OrElse, Not or any other
        // operator are not visited and add nothing.
        if (node.NodeType == ExpressionType.Equal)
        {
            var left = node.Left as MemberExpression;

            if (left == null)
                return node;

            // The match is on member name alone, so a member with one of these names maps whatever
            // type declares it.
            AutomationProperty property = GetAutomationProperty(left.Member);

            if (property == null)
                return node;

            // A right side such as ControlType.Button is resolved by finding a public static
            // ControlType field with the same name and using its value; with no such field the
            // comparison is dropped.
            if (node.Right.NodeType == ExpressionType.MemberAccess)
            {
                FieldInfo field = typeof(ControlType).GetFields(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static).FirstOrDefault(delegate(FieldInfo fi)
                {
                    return fi.Name == ((MemberExpression)node.Right).Member.Name;
                });

                if (field != null)
                {
                    var control = field.GetValue(null);
                    PropertyCondition condition = new PropertyCondition(property, control);
                    _conditions.Add(condition);
                }
            }
            else if (node.Right.NodeType == ExpressionType.Constant)
            {
                var right = node.Right as ConstantExpression;

                if (right != null)
                {
                    // A constant is used as given, so x.Name == "OK" becomes a condition on
                    // NameProperty with value "OK".
                    PropertyCondition condition = new PropertyCondition(property, right.Value);
                    _conditions.Add(condition);
                }
            }
        }
        else if (node.NodeType == ExpressionType.AndAlso)
        {
            // Visiting both operands flattens a chain like a && b && c into separate conditions
            // that are ANDed together at the end.
            Visit(node.Left);
            Visit(node.Right);
        }

        return node;
    }

    private AutomationProperty GetAutomationProperty(MemberInfo member)
    {
        string name = member.Name;

        if (name == "AutomationId")
            return AutomationElement.AutomationIdProperty;

        if (name == "ClassName")
            return AutomationElement.ClassNameProperty;

        if (name == "ControlType")
            return AutomationElement.ControlTypeProperty;

        if (name == "Name")
            return AutomationElement.NameProperty;

        return null;
    }

    public void Dispose()
    {
        this._conditions.Clear();
        this._expression = null;
    }
}
