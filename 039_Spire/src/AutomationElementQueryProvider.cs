/*
 * Answers a LINQ query over UI Automation by turning its expression tree into an automation
 * Condition and returning the first element found under the stored root within the stored scope.
 */
using System.Linq.Expressions;
using System.Windows.Automation;

internal class AutomationElementQueryProvider : AutomationQueryProviderBase
{
    private AutomationElement root;
    private TreeScope scope;

    public AutomationElementQueryProvider(AutomationElement root, TreeScope scope)
    {
        this.root = root;
        this.scope = scope;
    }

    public override object ExecuteExpression(Expression expression)
    {
        object result;
        using (ExpressionConditionBuilder builder = new ExpressionConditionBuilder(expression))
        {
            Condition condition = builder.BuildCondition();

            // When no condition can be built, the search is skipped and null is returned.
            if (condition == null)
            {
                result = null;
            }
            else
            {
                result = root.FindFirst(scope, condition);
            }
        }

        return result;
    }
}
