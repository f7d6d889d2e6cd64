// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.


internal interface IChartAreaOptions
{
    bool IsAutoFill();
    void IsAutoFill(bool value);
    bool IsAutoFormat();
    void IsAutoFormat(bool value);
}
