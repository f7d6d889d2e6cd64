/*
 * Holds the settings for converting PDF to and from other formats. The public Set...Options
 * methods write into internal properties, four of which are backed by the private fields at the
 * bottom with their defaults. Each method overwrites only the settings it takes, so earlier calls'
 * values persist otherwise.
 */
namespace LanvoDex
{
    /// <summary>
    /// pdf转为其他格式的配置信息
    /// </summary>
    public partial class ZalviTraOptions
    {
        /// <summary>
        /// 是否使用真实的高清图像转换(默认为false)
        /// </summary>
        internal bool UseHighQualityImage { get; set; }

        /// <summary>
        /// 是否使用不变的区域性进行转换(默认为false)
        /// </summary>
        internal bool UseInvariantCulture { get; set; }

        internal bool UsePsMode
        {
            get { return usePsMode; }
            set { usePsMode = value; }
        }

        internal bool UseEmbeddedSvgMode
        {
            get { return useEmbeddedSvg; }
            set { useEmbeddedSvg = value; }
        }

        internal int MaxPageInOneFile
        {
            get { return maxPageInOneFile; }
            set { maxPageInOneFile = value; }
        }

        internal bool UseEmbeddedImage
        {
            get { return useEmbeddedImage; }
            set { useEmbeddedImage = value; }
        }

        /// <summary>
        /// 用于pdf to xps等高保真格式转换选项,内部设置此2个选项，确保转换效果
        /// </summary>
        /// <param name="usePsMode">默认true</param>
        /// <param name="useInvariantCulture">默认false</param>
        public void SetPdfToXpsOptions(bool usePsMode = true, bool useInvariantCulture = false)
        {
            // UsePsMode is shared with SetPdfToDocOptions, so whichever of the two runs last
            // decides it.
            this.UsePsMode = usePsMode;
            this.UseInvariantCulture = useInvariantCulture;
        }
        /// <summary>
        /// 用于pdf to doc转换
        /// </summary>
        /// <param name="usePsMode">默认true</param>
        public void SetPdfToDocOptions(bool usePsMode = true)
        {
            this.UsePsMode = usePsMode;
        }

        /// <summary>
        /// 将xps转换为pdf的配置选项
        /// </summary>
        /// <param name="useHighQualityImg">是否使用高清图像，默认值: false</param>
        public void SetXpsToPdfOptions(bool useHighQualityImg = false)
        {
            this.UseHighQualityImage = useHighQualityImg;
        }
        /// <summary>
        /// 配置pdf导出html所需参数
        /// </summary>
        /// <param name="useEmbeddedSvg">是否是内部图像，默认最准确的: true</param>
        /// <param name="maxPageOneFile">每个html文件中最大加载的页面数量,默认为500，</param>
        public void SetPdfToHtmlOptions(bool useEmbeddedSvg = true, bool useEmbeddedImg = false, int maxPageOneFile = 500)
        {
            this.UseEmbeddedSvgMode = useEmbeddedSvg;
            // The image flag and page limit are stored only when embedded SVG is off. Otherwise
            // both arguments are ignored: SetPdfToHtmlOptions(true, true, 10) leaves
            // UseEmbeddedImage false and MaxPageInOneFile 500 unless they were set earlier.
            if (!this.UseEmbeddedSvgMode)
            {
                this.UseEmbeddedImage = useEmbeddedImg;
                this.MaxPageInOneFile = maxPageOneFile;
            }
        }

        #region  内部成员

        /// <summary>
        /// Defaults to true until a Set...Options call passes false.
        /// </summary>
        private bool usePsMode = true;

        /// <summary>
        ///是否使用的svg的模式进行导出 
        /// </summary>
        private bool useEmbeddedSvg = true;

        /// <summary>
        /// No range check here or in the setter, so a zero or negative value is stored as given.
        /// </summary>
        private int maxPageInOneFile = 500;
        /// <summary>
        ///是否使用内部图像模式（suggested to use false）
        /// </summary>
        private bool useEmbeddedImage = false;

        #endregion
    }
}
