/*
 * Maps operator names to handler methods and stores values read from the style source into the
 * BoundsInfo supplied at construction. ProcessOperator selects a handler by exact, case-sensitive
 * name. Most handlers only call Style().ailu(). CaptureIntegerValue, CaptureWidthValue and
 * CaptureHeightValue first check the ItemCountGuard built over Style(). When it reports items,
 * they read a double with Style().ailx() and write it to offset, anuz or anva.
 */
using LanvoDex.General.Paper.Drawing;

internal partial class ActionDispatcher : DelegatingWrapper
{
    public ActionDispatcher(IObjectModel A_0, BoundsInfo A_1) : base(A_0)
    {
        this.aaej = A_1;
        // The guard wraps whatever Style() returns once the base constructor has stored A_0, and
        // the Capture methods consult it later.
        this.aaei = new ItemCountGuard(this.Style());
        this.Initialize();
    }

    private void Initialize()
    {

    }

    public override void ProcessOperator(string A_0)
    {
        // A null name fails this type test, so nothing runs; names not listed below fall through
        // to default and are ignored.
        if (A_0 is string)
        {
            switch (A_0)
            {
                case "NextPage": this.CaptureWidthValue(); break;
                case "PrevPage": this.CaptureHeightValue(); break;
                case "FirstPage": this.ApplyTopAlign(); break;
                case "LastPage": this.ApplyBottomAlign(); break;
                case "SetView": this.ApplyBlur(); break;
                case "Execute": this.ApplyInvert(); break;
                case "Print": this.ApplyRotateLeft(); break;
                case "O": this.ApplyRightAlign(); break;
                case "OutlineDown": this.ApplyCenterAlign(); break;
                case "GoToPage": this.CaptureIntegerValue(); break;
                case "Open": this.ApplyJustify(); break;
                case "Close": this.ApplyLeftAlign(); break;
                case "ManageLayers": this.ApplyHorizontalFlip(); break;
                case "Zoom": this.ApplyVerticalFlip(); break;
                case "NewWindow": this.ApplyGrayscale(); break;
                case "InvokeFieldAction": this.ApplySepia(); break;
                case "ToggleNoScaleZoom": this.ApplySharpen(); break;
                default: break;
            }

        }
    }

    

    public void ApplyLeftAlign()
    {
        this.Style().ailu();
    }

    public void ApplyRightAlign()
    {
        this.Style().ailu();
    }

    public void ApplyCenterAlign()
    {
        this.Style().ailu();
    }

    public void ApplyJustify()
    {
        this.Style().ailu();
    }

    public void ApplyTopAlign()
    {
        this.Style().ailu();
    }

    public void ApplyBottomAlign()
    {
        this.Style().ailu();
    }

    public void CaptureIntegerValue()
    {
        if (this.aaei.HasItems() == true)
        {
            double j = this.Style().ailx();
            // The cast truncates toward zero, so 3.9 stores 3 and -2.7 stores -2.
            this.aaej.offset = (long)j;
        }

		// Unlike the width and height captures, this call runs whether or not the guard reported
		// items.
		this.Style().ailu();
    }

    public void CaptureWidthValue()
    {
        if (this.aaei.HasItems() == true)
        {
            double j = this.Style().ailx();

            this.aaej.anuz = j;
        }
    }

    public void CaptureHeightValue()
    {
        if (this.aaei.HasItems() == true)
        {
            double j = this.Style().ailx();

            this.aaej.anva = j;
        }
    }

    public void ApplyHorizontalFlip()
    {
        this.Style().ailu();
    }

    public void ApplyVerticalFlip()
    {
        this.Style().ailu();
    }

    public void ApplyRotateLeft()
    {
        this.Style().ailu();
    }

    public void ApplyRotateRight()
    {
        this.Style().ailu();
    }

    public void ApplyInvert()
    {
        this.Style().ailu();
    }

    public void ApplyBlur()
    {
        this.Style().ailu();
    }

    public void ApplySharpen()
    {
        this.Style().ailu();
    }

    public void ApplyGrayscale()
    {
        this.Style().ailu();
    }

    public void ApplySepia()
    {
        this.Style().ailu();
    }
}
