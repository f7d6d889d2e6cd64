/*
 * Marks a property for PropertyCopier, optionally naming the source property to read and a target
 * method that converts its value.
 */
using System;

internal class PropertyMapAttribute : System.Attribute
{
    private string name;
    private string methodName;

    public string GetPropertyName()
    {
        return name;
    }

    public void SetPropertyName(string value)
    {
        name = value;
    }

    public string GetMethodName()
    {
        return methodName;
    }

    public void SetMethodName(string value)
    {
        methodName = value;
    }

}
