/// <summary>
/// 用于创建页首和页尾运行库中各种内容.
/// </summary>
internal class PayloadNode : BaseNode
{
    /// <summary>
    /// 页眉页脚行高.
    /// </summary>
    private sprῸ rowHeight = new sprῸ(0d);

    public PayloadNode(Canvas doc)
        : base(doc)
    {
    }

    /// <summary>
    /// 页眉页脚容器行高.
    /// </summary>
    public sprῸ Value
    {
        get
        {
            return rowHeight;
        }
        set
        {
            rowHeight = value;
        }
    }
}
