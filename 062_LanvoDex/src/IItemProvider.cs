/*
 * Supplies its items as a non-generic ArrayList.
 */
using System.Collections;

internal interface IItemProvider 
{
	ArrayList Items();
}
