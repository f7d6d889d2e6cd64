// The field half of 015 SizeRecord (its other half is held nowhere): the width and height its Width/Height properties read and set.
internal partial class SizeRecord
{
    private int width;
    private int height;
}
