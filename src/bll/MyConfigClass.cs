namespace GALMEREX.bll
{
    /// <summary>
    /// 配置常量
    /// </summary>
    public class MyConfigClass
    {
        /// <summary>
        /// @昵称后面的不可见空格
        /// </summary>
        public const char SpecialSpace = '\u2005';
    }
}
