/*
 * Holds the gas and oil rows read from one file at FilePath; both lists start empty rather than
 * null.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DefermentDetailReports
{
    public class DefermentDetailReport
    {
        public string FilePath { get; set; }
        public List<DefermentDetailGas> DefermentDetail_Gas { get; set; } = new List<DefermentDetailGas>();
        public List<DefermentDetailOil> DefermentDetail_Oil { get; set;} = new List<DefermentDetailOil>();
    }
}
