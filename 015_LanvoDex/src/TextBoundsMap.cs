internal class TextBoundsMap : aau, System.IDisposable
{
    private readonly aau inner;
    private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>> textBounds;
    private System.Collections.Generic.Dictionary
        <System.Drawing.PointF, string
    > textByPosition;
    private bool firstFlag;
    private bool secondFlag;
    private bool thirdFlag;

    public TextBoundsMap() : this((aau) null)
    {
    }

    public void Dispose()
    {
        if (this.textBounds is object)
        {
            this.textBounds
                .Clear();
        }

        if (this.textByPosition is object)
        {
            this.textByPosition
                .Clear();
        }
    }

    public TextBoundsMap(aau inner)
    {
        this.inner = inner;
    }

    public bool FirstFlag
    {
        get
        {
            return this.firstFlag;
        }
        set
        {
            this.firstFlag = value;
        }
    }

    public bool SecondFlag
    {
        get
        {
            return this.secondFlag;
        }
        set
        {
            this.secondFlag = value;
        }
    }

    public bool ThirdFlag
    {
        get
        {
            return this.thirdFlag;
        }
        set
        {
            this.thirdFlag = value;
        }
    }

    public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>> TextBounds
    {
        get
        {
            return this.textBounds;
        }
        set
        {
            this.textBounds = value;
        }
    }

    public System.Collections.Generic.Dictionary<System.Drawing.PointF, string> TextByPosition
    {
        get
        {
            if (this.textByPosition is null && this.textBounds is object)
            {
                this.textByPosition = new System.Collections.Generic.Dictionary<System.Drawing.PointF, string>();
                for (var num = 0; num < this.TextBounds
                        .Count; num++)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, System.Drawing.RectangleF> item in this.TextBounds[num])
                    {
                        System.Drawing.RectangleF value = item.Value;
                        string key = item.Key;
                        System.Drawing.PointF pointF = new System.Drawing.PointF(value.X, value.Y);
                        if (!this.textByPosition.ContainsKey(pointF))
                        {
                            this.textByPosition.Add(pointF, key);
                        }
                    }
                }
            }

            return this.textByPosition;
        }
    }

    public sprᥦ GetContext()
    {
        if (this.inner is null)
        {
            return sprṆ.ncp;
        }
        else
        {
            return this.inner.ᜀ();
        }
    }

    sprᥦ aau.ᜀ()
    {
        return this.GetContext();
    }
}
