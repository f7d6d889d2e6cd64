/*
 * Turns an element named "perspective" into a filled sprᰜ, using calls on the inherited fds field
 * with keys such as "dist", "rotWithShape" and "prstMaterial". ᜀ checks the name, hands the
 * element to fdu, creates the result and then fills it, so every private helper either writes into
 * that one result field or returns a piece for it. Child tags are dispatched on the string fds.ᜎ()
 * returns, and each known tag has a helper that builds one sprᵌ.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class PerspectiveReader : sprᾢ, sprᯗ
{
	private sprᰜ result;

    public PerspectiveReader(sprᝈ context)
        : base(context)
    {
    }

    /// <summary>
    /// Any other element yields null without calling fdu or touching the result field, so the
    /// previous result stays in place.
    /// </summary>
    public sprᰜ ᜀ(spr᩺ element)
    {
        if (element.ᜎ() != "perspective")
        {
            return null;
        }
        this.fdu(element);
        // The result has to exist before ReadProperties runs, because every step there writes into
        // this.result.
        this.result = new sprᰜ();
        this.ReadProperties();
        return this.result;
    }

    private void ReadProperties()
    {
        this.result.ᜀ(this.fds.ᜀ("dist", -1.0));
        this.result.ᜁ(this.fds.ᜀ("dist", -1.0));
        this.result.ᜀ(this.fds.ᜀ("rotWithShape", true));
        this.result.ᜀ(this.ReadFillMode());
        while (this.fds.ᜁ("on"))
        {
            string text = this.fds.ᜎ();
            switch (text)
            {
                // The matched strings include their single quotes, so a value such as basic
                // without them takes the default branch to fdw.
                case "'basic'":
                    this.result.ᜀ(this.CreateDefault());
                    break;
                case "'steep'":
                    this.result.ᜀ(this.ReadPointList());
                    break;
                case "'steepMagnitude'":
                    this.result.ᜀ(this.ReadSinglePoint());
                    break;
                case "'orthogonal'":
                    this.result.ᜀ(this.ReadArc());
                    break;
                case "'obliqueTop'":
                    this.result.ᜀ(this.ReadPointTriple());
                    break;
                case "'obliqueBottom'":
                    this.result.ᜀ(this.ReadPointPair());
                    break;
                default:
                    this.fdw();
                    break;
            }
        }
    }

	private DmlPathFillMode ReadFillMode()
	{
		// Any value not listed here maps to Norm, the same as 'plastic'.
		switch (this.fds.ᜀ("prstMaterial", string.Empty))
		{
		case "'warmMatte'":
			return DmlPathFillMode.Darken;
		case "'softmetal'":
			return DmlPathFillMode.DarkenLess;
		case "'translucentPowder'":
			return DmlPathFillMode.Lighten;
		case "'powder'":
			return DmlPathFillMode.LightenLess;
		case "'plastic'":
			return DmlPathFillMode.Norm;
		case "'flat'":
			return DmlPathFillMode.None;
		default:
			return DmlPathFillMode.Norm;
		}
	}

	private sprᵌ ReadPointPair()
	{
		spr᳤[] array = new spr᳤[2];
		int num = 0;
		// At most two ptLst children are kept; later ones and every other tag go to fdw, and a
		// slot left unfilled stays null in the array handed to sprḐ.
		while (this.fds.ᜁ("div"))
		{
			if (this.fds.ᜎ() == "ptLst" && num < array.Length)
			{
				array[num] = this.ReadPoint();
				num++;
			}
			else
			{
				this.fdw();
			}
		}
		return new sprḐ(array);
	}

	private sprᵌ ReadPointTriple()
	{
		spr᳤[] array = new spr᳤[3];
		int num = 0;
		while (this.fds.ᜁ("div"))
		{
			if (this.fds.ᜎ() == "ptLst" && num < array.Length)
			{
				array[num] = this.ReadPoint();
				num++;
			}
			else
			{
				this.fdw();
			}
		}
		return new sprᰈ(array);
	}

	private sprᵌ ReadArc()
	{
		spr᮴ arc = new spr᮴();
		arc.ᜀ(new sprᜦ(this.fds.ᜀ("s", string.Empty)));
		arc.ᜁ(new sprᜦ(this.fds.ᜀ("c", string.Empty)));
		arc.ᜁ(new sprᠽ(this.fds.ᜀ("clockwise", string.Empty)));
		arc.ᜀ(new sprᠽ(this.fds.ᜀ("delta", string.Empty)));
		return arc;
	}

	private sprᵌ CreateDefault()
	{
		return new uh();
	}

	private sprᵌ ReadPointList()
	{
		sprᯚ list = new sprᯚ();
		while (this.fds.ᜁ("on"))
		{
			if (this.fds.ᜎ() == "ptLst")
			{
				list.ᜀ(this.ReadPoint());
			}
			else
			{
				this.fdw();
			}
		}
		return list;
	}

	private spr᳤ ReadPoint()
	{
		if (this.fds.ᜎ() != "ptLst")
		{
			// Every caller in this class checks for ptLst before calling, so this throw is reached
			// only if that check is bypassed.
			throw new InvalidOperationException("ptLst");
		}
		string text = this.fds.ᜀ("x", string.Empty);
		string text2 = this.fds.ᜀ("y", string.Empty);
		return new spr᳤(text, text2);
	}

	private sprᵌ ReadSinglePoint()
	{
		sprᦸ point = new sprᦸ();
		while (this.fds.ᜁ("on"))
		{
			// Returns on the first ptLst and reads no further children here; if none turns up, the
			// sprᦸ comes back with no point added.
			if (this.fds.ᜎ() == "ptLst")
			{
				point.ᜀ(this.ReadPoint());
				return point;
			}
			this.fdw();
		}
		return point;
	}
}
