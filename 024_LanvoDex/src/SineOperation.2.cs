/*
 * Pops the top value off the evaluation stack, treats it as degrees, and pushes its sine back.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.Windows.Forms.Layout;
using Spire.License;



internal class SineOperation : StackInstruction, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        // Dividing by 57.29577951308232 (180/π) turns degrees into radians, so if hbc yields 90,
        // Math.Sin gets about 1.5708 and returns 1.
        A_0.Push(Math.Sin(hbc(A_0.Pop()) / 57.29577951308232));
    }
}
