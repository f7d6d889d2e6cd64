/*
 * An interface that exposes an underlying byte array through its Buffer method.
 */
using System;
using System.Web;
using System.Web.SessionState;

internal interface IRawData
{
	byte[] Buffer();
}
