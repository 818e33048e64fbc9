namespace GALMEREX.webtool
{
    /// <summary>
    /// 短网址服务的返回
    /// </summary>
    public class ShortInfo
    {
        public string Url = string.Empty;
    }
}
