/// <summary>
/// Plain value of one operation code and three integer arguments; PresetShape fills a static table
/// of them and passes it to PathGeometry2.
/// </summary>
internal struct ShapeGuide
{
    public int Operation;
    public int FirstArgument;
    public int SecondArgument;
    public int ThirdArgument;
    
    public ShapeGuide(int operation, int firstArgument, int secondArgument, int thirdArgument)
    {
        this.Operation = operation;
        this.FirstArgument = firstArgument;
        this.SecondArgument = secondArgument;
        this.ThirdArgument = thirdArgument;
    }
}
