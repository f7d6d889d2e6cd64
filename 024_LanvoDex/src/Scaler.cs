/*
 * Holds two IScaleFactory arrays; the constructor stores the given references and the getters
 * return them as stored, with no copying.
 */
using System.Runtime;


using LanvoDex.Actions;

internal class Scaler
{
    internal IScaleFactory[] SecondArray, FirstArray;
    internal IScaleFactory[] GetFirstArray()
    {
        return FirstArray;
    }
    internal IScaleFactory[] GetSecondArray()
    {
        return SecondArray;
    }
    public Scaler(IScaleFactory[] first, IScaleFactory[] second)
    {
        FirstArray = first;
        SecondArray = second;
    }
}
