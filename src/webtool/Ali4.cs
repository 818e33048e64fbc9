/*
 * Data classes for the campaigns-by-item reply: Data holds one Datum for each promotion campaign
 * offered for an item.
 */
namespace GALMEREX.webtool.Ali4
{
    /// <summary>
    /// getCommonCampaignByItemId.json 的返回
    /// </summary>
    public class GetCommonCampaignByItemId
    {
        public Datum[] Data;
    }

    /// <summary>
    /// 商品的一个推广计划
    /// </summary>
    public class Datum
    {
        public long CampaignID;
        public string CampaignName;
        public double CommissionRate;
        public bool Exist;
        public int ExistStatus;
        public string Properties;
        public long ShopKeeperID;
    }
}
