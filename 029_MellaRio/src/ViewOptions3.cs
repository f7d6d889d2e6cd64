/*
 * Holds index and label arrays for a view plus enabled and locked flags; Enabled and IsActive are
 * two accessor pairs over one field.
 */
using System;
using System.Drawing.Imaging;

internal class ViewOptions3
{
	public int [] Indices = null;
	public String [] Labels = null;
	
	private bool enabled = true;
	private bool locked = false;

	public bool Enabled()
	{
		return enabled;
	}
	public void Enabled(bool value)
	{
		enabled = value;
	}

	public bool IsActive()
	{
		return enabled;
	}
	public void IsActive(bool value)
	{
		enabled = value;
	}

	public bool Locked()
	{
		return locked;
	}
	public void Locked(bool value)
	{
		locked = value;
	}

}
