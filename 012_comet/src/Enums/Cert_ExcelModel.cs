using System.Runtime.Serialization;

namespace comet.Enums
{
    /// <summary>
    /// Each value selects a spreadsheet template, filled via NPOI, for exported card data: default,
    /// employee work details, driving history, hiring record, company applicants, household
    /// application, child schooling, paper books and medicines.
    /// </summary>
    [DataContract]
    public enum Cert_ExcelModel
    {
        [EnumMember]
        DefaultXsl = 0, //导出文件模板，默认模板

        [EnumMember]
        EmployeeXsl = 1, //导出文件模板 填写员工工作信息

        [EnumMember]
        DriverXsl = 2, //导出文件模板 填写驾驶简历

        [EnumMember]
        ResumeXsl = 3, //导出文件模板 填写入职履历情况

        [EnumMember]
        CompanyXsl = 4, //导出文件模板 申请入户员工情况

        [EnumMember]
        ApplyXsl = 5, //导出文件模板 申请户口情况

        [EnumMember]
        SchoolXsl = 6, //导出文件模板 填写小孩就读情况

        [EnumMember]
        BooksXsl = 7, //纸质图书表格模板 

        [EnumMember]
        MedicineXsl = 8, //药品模板
    }
}
