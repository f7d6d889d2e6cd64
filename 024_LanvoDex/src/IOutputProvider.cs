/*
 * Supplies an array of InputStream2 values through one parameterless GetOutputs call.
 */
using LanvoDex.General.Opentype;


internal interface IOutputProvider
{
    InputStream2[] GetOutputs();
}
