namespace EltaRa
{
    /// <summary>
    /// Separator characters of the segmentation format that WebCommunication.DataParse builds
    /// ("src\u0001level\u0002tar\u0006tar\u0006\u0002TRUE"): each class is named after its code.
    /// </summary>
    public static class X1
    {
        public const char start = '\u0001';     //源文与级别之间
    }

    public static class X2
    {
        public const char con = '\u0002';       //级别、译文与句尾标志之间
    }

    public static class X6
    {
        public const char sepC = '\u0006';      //译文之间
    }
}
