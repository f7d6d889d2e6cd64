using System.Windows;
using System.Windows.Media;

/// <summary>
/// 文档容器上下文
/// </summary>
class VisualHost : FrameworkElement
{
    #region 变量

    //创建集合
    private readonly VisualCollection _visuals;
    #endregion

    #region 构造函数

    /// <summary>
    /// 文档容器
    /// </summary>
    public VisualHost()
    {
        _visuals = new VisualCollection(this);
    }
    #endregion

    #region 公共方法

    /// <summary>
    /// 增加视化元素
    /// </summary>
    /// <param name="v">视化元素</param>
    public void AddVisual(Visual v)
    {
        //add visual
        try { _visuals.Add(v); }
        catch { throw; }            
    }       
    #endregion

    #region  内部方法
    /// <summary>
    /// 返回视化子元素
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    protected override Visual GetVisualChild(int index)
    {
        //return specify child visual
        return _visuals[index];
    }
    /// <summary>
    /// 获取可视化孩子的数量 VisualChildrenCount
    /// </summary>
    protected override int VisualChildrenCount
    {
        //get count
        get { return _visuals.Count; }
    }
    #endregion

}
