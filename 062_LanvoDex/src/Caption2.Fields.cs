// The fields 015 Caption2.cs reads and writes (the field half of the partial class is held nowhere), under the
// names the class uses. Typed from the accessors that return/set them and from the ctor: ajri the DocumentFont
// given to the ctor, ajro..ajrq the caption/name/description strings, ajrr..ajrv width/height/left/top/right,
// ajrw/ajrx the cached bottom/ascent (double.MinValue = not yet computed), ajry/ajrz extent/weight, ajrj the
// units per em (GetDuration, uint), ajrk the font bounding box, ajrl the font matrix, ajrm/ajrn the two locks.
internal partial class Caption2
{
    private DocumentFont ajri;
    private uint ajrj;
    private BoundingBox3 ajrk;
    private AffineMatrix ajrl;
    private object ajrm;
    private object ajrn;
    private string ajro;
    private string ajrp;
    private string ajrq;
    private double ajrr;
    private double ajrs;
    private double ajrt;
    private double ajru;
    private double ajrv;
    private double ajrw;
    private double ajrx;
    private double ajry;
    private double ajrz;
}
