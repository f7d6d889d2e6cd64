/*
 * Lists measurement units for NML values, from pica, point and inch to metric units, half points
 * and twips.
 */
using WelriTec.Documents.Convertors;
using WelriTec.Documents.Convertors.Warning;

using WelriTec.Documents.Convertors.NML;

using System.Resources;
using System.Runtime.Versioning;

namespace WelriTec.Documents.Convertors.NML
{
    internal enum NMLUnit
    {
        /// <summary>
        /// None comes first, so it is the default value zero.
        /// </summary>
        None, 
        Pica, 
        Point, 
        Inch, 
        Milimiter, 
        Centimeter, 
        HalfPoints, 
        Twips
    }
}
