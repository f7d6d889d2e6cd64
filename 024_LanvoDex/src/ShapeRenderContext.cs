/// <summary>
/// Holds what is needed to turn a chart area's data into a shape element: a label model and a
/// reversed result, each created on first read, plus a reversed flag. CreateShape wraps the area
/// data and axis in a source. A builder then lays them out within the bounds using the label model,
/// and CreateShape returns the built element.
/// </summary>
internal class ShapeRenderContext
{
   private DefaultLabelModel labelModel;
   private IReversedResult reversedResult=null;

   private bool isReversed=false;
   public IReversedResult ReversedResult
        {
            get
            {
                // Setting null is allowed, and the next read builds a new instance.
                if(reversedResult==null)
                {
                    reversedResult=new IReversedResult();
                }
                return reversedResult;
            }
            set
            {
                reversedResult=value;
            }
        }
        public bool IsReversed
        {
            get
            {
                return isReversed;
            }
            set
            {
                isReversed=value;
            }
        }
        public DefaultLabelModel LabelModel
        {
            get
            {
                // Same lazy pattern as ReversedResult, so callers never get a null label model.
                if(labelModel==null)
                {
                    labelModel=new DefaultLabelModel();
                }
                return labelModel;
            }
            set
            {
              labelModel=value;
            }
        }
   public PdfElement2 CreateShape(ChartArea area,System.Drawing.RectangleF bounds,AxisLayout axis)
   {
     // The short overload passes false for the builder's flag.
     return CreateShape(area,bounds,axis,false);
   }
   public PdfElement2 CreateShape(ChartArea area,System.Drawing.RectangleF bounds,AxisLayout axis,bool flag)
   {
      ShapeSource source=new ShapeSource(area.Data,axis);
      ShapeBuilder builder=new ShapeBuilder(source);
      builder.Build(LabelModel,bounds,flag);
      return builder.Result;
   }
}
