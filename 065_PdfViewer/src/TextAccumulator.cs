/*
 * Appends text into one StringBuilder that is shared by every instance, because the buffer is
 * static and created once in the static constructor; GetBuffer returns that same shared builder.
 */
using System.Text;
using System.Windows;

 	  
 	    
   	   
   	    class TextAccumulator    
   	    {
 
         private static System.Text.StringBuilder buffer
         ;
   	      
   	      
   	   
   
    public  System.Text.StringBuilder GetBuffer (
       )
    {
    	return buffer
    
        ;
    
    }

    public  void Append (
    System.Text.StringBuilder text)
    {
    	
    buffer.Append(
   text
     );
   
    
    }
   
    static TextAccumulator() {
    	
   buffer
   =new
     System.Text.StringBuilder();
    }
   
    public TextAccumulator()
    {
     

 
     }
   
    }
