/*
 * Holds a label's text and a ChartValueReference style as two plain read/write properties that
 * store values unchanged.
 */
using System.Runtime.CompilerServices;

internal class LabelItem
{
    private string labelText;
    
    private ChartValueReference style;
    
    public string Text
    {
        get
        {
            return this.labelText;
        }
        set
        {
            this.labelText = value;
        }
    }
    
    public ChartValueReference Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }
}
