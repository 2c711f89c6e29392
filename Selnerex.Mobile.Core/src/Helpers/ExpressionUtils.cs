/*
 * Joins two predicate expression trees over the same type into a single predicate, with And or Or,
 * so a filter can be built up from parts.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Selnerex.Mobile.Core.Helpers
{
    public static class ExpressionUtils
    {
        public static Expression<Func<T, bool>> And<T>(Expression<Func<T, bool>> expressionOne, Expression<Func<T, bool>> expressionTwo)
        {
            // The second predicate is wrapped in an Invoke over the first one's parameters, so
            // both bodies read the same argument and neither tree has to be rewritten.
            var invokedExpr = Expression.Invoke(expressionTwo, expressionOne.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(Expression.And(expressionOne.Body, invokedExpr), expressionOne.Parameters);
        }

        public static Expression<Func<T, bool>> Or<T>(Expression<Func<T, bool>> expressionOne, Expression<Func<T, bool>> expressionTwo)
        {
            var invokedExpr = Expression.Invoke(expressionTwo, expressionOne.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(Expression.Or(expressionOne.Body, invokedExpr), expressionOne.Parameters);
        }
    }
}
