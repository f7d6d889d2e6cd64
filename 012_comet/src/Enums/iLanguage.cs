namespace comet.Enums
{
    /// <summary>
    /// No DataContract, and values are implicit from zh_cn = 0, so the order sets each language's
    /// number; inserting a member renumbers every language after it.
    /// </summary>
    public enum iLanguage
    {
        zh_cn,          //中文(简体)
          zh_tw,          //中文(繁体)
          english,        //英语(美国)
          spain,          //西班牙语
          german,         //德语
          portuguese,     //葡萄牙语
          russian,        //俄罗斯语
          french,         //法语
          turkey,         //土耳其语
          Italian,        //意大利语
          Korean,         //韩语
          Arabic,         //沙特阿拉伯语
          Malaysian,      //马来西亚语
          Vietnamese,     //越南语
          Japanese,       //日语
          Thai            //泰语
    }
}
