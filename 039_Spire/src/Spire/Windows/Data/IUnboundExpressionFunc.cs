/*
 * Builds, for a property name, either an expression tree or a plain delegate, both of the same
 * string-object-object shape.
 */
using System;
using System.Linq.Expressions;

namespace Spire.Windows.Data
{
    interface IUnboundExpressionFunc
    {
        Expression<Func<string, object, object>> CreateExpression(string propertyName);

        Func<string, object, object> CreateExpressionFunc(string propertyName);
    }
}
