/*
 * Supplies two LineSpacingInfo values, a primary one and a secondary one, which ILayoutContainer
 * inherits.
 */
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

internal interface IDualEndpoint
{
    #region Methods

    LineSpacingInfo Primary();

    LineSpacingInfo Secondary();

    #endregion
}
