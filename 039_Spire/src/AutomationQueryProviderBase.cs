/*
 * Implements IQueryProvider by wrapping each composed expression in a Query object tied to this
 * provider, and leaves execution to the subclass's ExecuteExpression.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

internal abstract class AutomationQueryProviderBase : IQueryProvider
{
    public abstract object ExecuteExpression(Expression expression);

    protected AutomationQueryProviderBase()
    {

    }

    IQueryable<S> IQueryProvider.CreateQuery<S>(Expression expression)
    {
        return new Query<S>(this, expression);
    }

    IQueryable IQueryProvider.CreateQuery(Expression expression)
    {
        Type elementType = EnumerableTypeHelper.GetEnumerableItemType(expression.Type);

        IQueryable instance;
        try
        {
            // The element type comes from the expression's type, so Query<T> is closed over it by
            // reflection.
            instance = ((IQueryable)Activator.CreateInstance(typeof(Query<>)
                .MakeGenericType(new Type[1]
                {
                    elementType
                }), this, expression));
        }
        catch (TargetInvocationException ex)
        {
            // Rethrows the constructor's own exception instead of the reflection wrapper.
            throw ex.InnerException;
        }

        return instance;
    }

    S IQueryProvider.Execute<S>(Expression expression)
    {
        // A null result only converts when S is a reference or nullable type.
        return (S)ExecuteExpression(expression);
    }

    object IQueryProvider.Execute(Expression expression)
    {
        return ExecuteExpression(expression);
    }
}
