/*
 * Wraps one object given at construction and returns it unchanged from GetValue; nothing reassigns
 * it afterwards.
 */
using System.Windows;
   
    class RenderBrush
    {
    private object value;
    public RenderBrush(object
     source
    )
    {
    
    value = source;
           }

    public 
object GetValue (
       )
    {
    	return value
    
        ;
    
    }

    
    }
