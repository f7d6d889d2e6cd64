/*
 * Supplies an action over items, a name and a property descriptor that computes an aggregate.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Spire.Windows.Data
{
    
    
    interface ISummaryAggregate
    {

        Action<IEnumerable, String, PropertyDescriptor> GetAggregateAction();

    }
}
