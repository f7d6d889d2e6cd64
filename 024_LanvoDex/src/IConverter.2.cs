/*
 * Turns an XmlReaderBase into an ActionNode, once for each of the Convert and ConvertBack
 * directions.
 */
using System;

internal interface IConverter 
{
    ActionNode Convert(XmlReaderBase reader);

    ActionNode ConvertBack(XmlReaderBase reader);
}
