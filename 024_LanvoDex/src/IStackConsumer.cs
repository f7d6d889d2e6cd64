/*
 * Consumes a generic stack of objects in one call.
 */
using System.Collections.Generic;
using System.Collections;

internal interface IStackConsumer
{
    void Consume(System.Collections.Generic.Stack<object> value);
}
