namespace Spire
{
    /// <summary>
    /// ActionScript脚本可以响应的Flash事件
    /// </summary>
    public enum ActionEvent
    {
        /// <summary>
        /// 按下键盘键
        /// </summary>
        KeyPress,
        /// <summary>
        /// 键盘键弹起
        /// </summary>
        KeyUp,
        /// <summary>
        /// 键盘键按下
        /// </summary>
        KeyDown,
        /// <summary>
        /// 鼠标按键弹起
        /// </summary>
        MouseUp,
        /// <summary>
        /// 鼠标按键按下
        /// </summary>
        MouseDown,
        /// <summary>
        /// 鼠标移动
        /// </summary>
        MouseMove,
        /// <summary>
        /// 鼠标单击
        /// </summary>
        MousePress,
        /// <summary>
        /// 在控件上按下鼠标按键，然后拖离控件
        /// </summary>
        MouseDragOut,
        /// <summary>
        /// 在鼠标按着鼠标按键时拖过控件
        /// </summary>
        MouseDragOver,
        /// <summary>
        /// 鼠标移动到控件外面
        /// </summary>
        MouseRollOut,
        /// <summary>
        /// 鼠标移动到控件上
        /// </summary>
        MouseRollOver,
        /// <summary>
        /// 在控件内按下鼠标按键，然后在控件外释放
        /// </summary>
        MouseReleaseOutside,
        /// <summary>
        /// 在控件内按下鼠标按键并在控件内释放
        /// </summary>
        MouseReleaseInside,
        /// <summary>
        /// 控件被加载
        /// </summary>
        ClipLoad,
        /// <summary>
        /// 控件被卸载
        /// </summary>
        ClipUnload,
        /// <summary>
        /// 初始化
        /// </summary>
        Initialize,
        /// <summary>
        /// 接收到数据
        /// </summary>
        DataReceived,
        /// <summary>
        /// 激活帧事件
        /// </summary>
        FrameEvent
    }
}
