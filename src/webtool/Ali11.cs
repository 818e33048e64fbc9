namespace GALMEREX.webtool.Ali11
{
    /// <summary>
    /// joinedCampaigns.json 的返回
    /// </summary>
    public class JoinedCampaigns
    {
        public Data Data;
    }

    public class Data
    {
        public Pagelist[] Pagelist;
        public Paginator Paginator;
    }

    /// <summary>
    /// 分页信息
    /// </summary>
    public class Paginator
    {
        public int LastPage;
    }

    /// <summary>
    /// 已加入的计划
    /// </summary>
    public class Pagelist
    {
        public long Id;
        public long CampaignId;
    }
}
