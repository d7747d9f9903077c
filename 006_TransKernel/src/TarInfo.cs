namespace TransKernel
{
    public class TarInfo
    {
        /// <summary>
        /// 译文
        /// </summary>
        public string Text;
        /// <summary>
        /// 领域信息
        /// </summary>
        public string Field;
        /// <summary>
        /// 字典信息
        /// </summary>
        public string Doc;
        /// <summary>
        /// 翻译入库时间
        /// </summary>
        public string Time;
        /// <summary>
        /// 翻译人员
        /// </summary>
        public string Author;
        /// <summary>
        /// 词条使用次数
        /// </summary>
        public int UsageCount;
    }
}
