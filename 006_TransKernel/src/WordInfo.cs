using System.Collections.Generic;

namespace TransKernel
{
    /// <summary>
    /// 单词组下属性集合
    /// </summary>
    public class WordInfo
    { 
        public int ID = -1;

        /// <summary>
        /// 原文String
        /// </summary>
        public string Src;

        /// <summary>
        /// 默认译文
        /// </summary>
        public string Tar;

        /// <summary>
        /// splite原文String
        /// </summary>
        public string SplitSrc;

        /// <summary>
        /// 单词等级
        /// </summary>
        public string Level;

        /// <summary>
        /// 父级单词
        /// </summary>
        public WordInfo Parent;

        /// <summary>
        /// 拆分单词组
        /// </summary>
        public List<WordInfo> SplitList;

        /// <summary>
        /// 用来存放所有译文的 List
        /// </summary>
        public List<TarInfo> TarList;
    }
}
