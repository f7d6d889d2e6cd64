using System.IO;

namespace Spire
{
    /// <summary>
    /// Flash输出类型
    /// </summary>
    public interface IWebChannel
    {
        /// <summary>
        /// 把图像保存到文件中
        /// </summary>
        void SaveToFile(string fileName);

        /// <summary>
        /// 把图像保存到内存流中
        /// </summary>
        void SaveToStream(MemoryStream memStream);
    }
}
