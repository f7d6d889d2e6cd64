using System;
using System.Windows;
using LanvoDex;

internal class ActionCollection : PdfCollection
{
    public ActionCollection()
    {
    }
    
    public int AddAction(PdfActionItem A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("item");
        }
        return List.Add(A_0);
    }
}
