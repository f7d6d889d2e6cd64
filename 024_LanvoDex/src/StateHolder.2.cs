/*
 * Holds three state objects for one instance. Each is created with the holder and exposed through
 * a read-write property that returns or replaces the stored reference directly. The constructor
 * only passes its source to the base type fb.
 */
using LanvoDex.General;
using LanvoDex.Widget;
using LanvoDex.FileFormat;
using LanvoDex.Objects;
using LanvoDex.IO;

using Spire.License;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Actions;

internal class StateHolder : fb
{
	private bzl primaryState = new bzl();
	private sprᶺ firstState = new sprᶺ();

	/// <summary>
	/// This is a separate instance from firstState, so the two differ until a setter assigns the
	/// same object to both.
	/// </summary>
	private sprᶺ secondState = new sprᶺ();
    public StateHolder(sprᝐ source) : base(source)
    {
    }

    public bzl PrimaryState
    {
        get
        {
            return this.primaryState;
        }
        set
        {
            this.primaryState = value;
        }
    }

    public sprᶺ FirstState
    {
        get
        {
            return this.firstState;
        }
        set
        {
            this.firstState = value;
        }
    }

    public sprᶺ SecondState
    {
        get
        {
            return this.secondState;
        }
        set
        {
            this.secondState = value;
        }
    }
}
