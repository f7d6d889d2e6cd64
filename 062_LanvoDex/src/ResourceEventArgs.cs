/*
 * Event data holding one sprỘ resource, read through Resource(); the constructor throws
 * ArgumentNullException when given null.
 */
using System;
using LanvoDex.Actions;
using LanvoDex;
using System.Drawing.Imaging;

internal class ResourceEventArgs : EventArgs
{
	private sprỘ resource;

	[System.Runtime.CompilerServices.SpecialName]
	public sprỘ Resource()
	{
		return this.resource;
	}

	public ResourceEventArgs(sprỘ resource)
	{
		int stringKey = 18;
		if (resource == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringKey));
		}
		this.resource = resource;
	}
}
