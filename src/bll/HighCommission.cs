/*
 * Looks up every campaign that pays commission on one product and keeps two running maxima, both
 * starting from the current rate truncated to two decimals. One maximum is taken over all
 * campaigns and the other only over campaigns whose Properties is "否". When the overall best is a
 * "否" campaign, or nothing beat the current rate, the code may leave a joined competing campaign
 * and apply for the best campaign. Otherwise it may leave that competitor, apply for the best "否"
 * campaign and apply for the overall best. Leaving a campaign first means paging the
 * joined-campaign list to map the campaign ID to the joined entry's own Id. One MyHttpRequest and
 * one cookie serve every request, with SetDefault called before each, and replies after the lookup
 * are not examined.
 */
using System;
using System.Text;

namespace GALMEREX.bll
{
    /// <summary>
    /// Has no fields; getHighCommission is the entry point, and UNIX_TIMESTAMP supplies the t
    /// parameter of its requests.
    /// </summary>
    class HighCommission
    {
        /// <summary>
        /// 获取高佣金
        /// </summary>
        /// <param name="goodsId">商品ID</param>
        /// <param name="pvId">PVID</param>
        /// <param name="tkRate">现有佣金</param>
        /// <param name="pubNicname">主推账户</param>
        /// <param name="MyAliCookie"></param>
        public void getHighCommission(string goodsId, string pvId, double tkRate, string pubNicname, webtool.MyHttpCookie MyAliCookie)
        {
            // The current rate is held as hundredths truncated toward zero, so a tkRate of 5.678
            // becomes 567 and every later comparison uses 5.67.
            int maxRateInt = (int)(tkRate * 100);
            double maxRate = maxRateInt / 100d;
            string mmCId = string.Empty;
            string mmCName = "通用计划";
            string mmShopKeeperID = string.Empty;
            // Stays true until a campaign beats the current rate. It then records whether that
            // campaign's Properties is "否", which chooses the region that runs below.
            bool mmProperties = true;
            // The _optimization set tracks the same maximum, but only over campaigns whose
            // Properties is "否", starting from the same current rate.
            int maxRateInt_optimization = maxRateInt;
            string mmCId_optimization = string.Empty;
            string mmCName_optimization = mmCName;
            string mmShopKeeperID_optimization = string.Empty;
            // Both start true, so when no campaign beats the current rate no application is sent.
            bool maxRateCanApply = true;
            bool maxRateCanApply_optimization = true;
            // ID and name of a joined competing campaign; they stay empty when none qualifies,
            // which turns off the exit step.
            string OtherMaxRateId = string.Empty;
            string OtherMaxRateName = string.Empty;
            string MaxRateValue = string.Empty;
            webtool.MyHttpRequest MyRequest = new webtool.MyHttpRequest();

            //用于获取高佣金
            MyRequest.SetDefault();
            MyRequest.AllowAutoRedirect = true;
            string getHighCommissionUrl = "http://pub.alimama.com/pubauc/getCommonCampaignByItemId.json?itemId=" + goodsId;
            // Returns the raw JSON listing the campaigns that cover this item, requested with the
            // account cookie.
            string getHighCommissionResult = MyRequest.HttpRequest(getHighCommissionUrl, MyAliCookie);
            //计算专属佣金是否高于通用佣金，并选出最高佣金计划
            bool checkgetresult = false;
            // checkgetresult reports whether the JSON parsed; a parse failure or missing Data ends
            // the method with no further request.
            webtool.Ali4.GetCommonCampaignByItemId ItemList = webtool.JsonFormat.Str_To_Class<webtool.Ali4.GetCommonCampaignByItemId>(getHighCommissionResult, out checkgetresult);
            if (checkgetresult
                && ItemList != null
                && ItemList.Data != null
                )
            {
                foreach (webtool.Ali4.Datum retData in ItemList.Data)
                {
                    // A campaign not named 通用计划 with Exist true and ExistStatus 2 is remembered. A
                    // later match in the list overwrites an earlier one, so the last one wins.
                    if (retData.CampaignName != "通用计划" && retData.Exist == true && retData.ExistStatus == 2)
                    {
                        OtherMaxRateId = retData.CampaignID.ToString();
                        OtherMaxRateName = retData.CampaignName;
                    }
                    // Strictly greater keeps the first of equal rates. Example: current 5.50
                    // (550), campaign A at 7.25 with Properties "否", campaign B at 9.00 with
                    // another value; A moves both trackers to 725, while B moves only this one to
                    // 900 and sets mmProperties false.
                    if (retData.CommissionRate > maxRateInt / 100d)
                    {
                        maxRateInt = (int)(retData.CommissionRate * 100);
                        mmCId = retData.CampaignID.ToString();
                        maxRateCanApply = retData.Exist;
                        mmCName = retData.CampaignName;
                        mmShopKeeperID = retData.ShopKeeperID.ToString();
                        mmProperties = retData.Properties == "否";
                        MaxRateValue = retData.CommissionRate.ToString("0.00") + "%";
                        maxRate = retData.CommissionRate;
                    }
                    // The same scan restricted to "否" campaigns; in the example above it ends at
                    // A's 725 while the overall tracker ends at B.
                    if (retData.CommissionRate > maxRateInt_optimization / 100d && retData.Properties == "否")
                    {
                        maxRateInt_optimization = (int)(retData.CommissionRate * 100);
                        mmCId_optimization = retData.CampaignID.ToString();
                        maxRateCanApply_optimization = retData.Exist;
                        mmCName_optimization = retData.CampaignName;
                        mmShopKeeperID_optimization = retData.ShopKeeperID.ToString();
                        maxRate = retData.CommissionRate;
                        MaxRateValue = retData.CommissionRate.ToString("0.00") + "%";
                    }
                }

                //计算结果
                string postData = "";
                bool checkpostresult = false;

                #region 最高佣金计划为高效计划
                // Runs when the overall best is a "否" campaign or when nothing beat the current
                // rate.
                if (mmProperties)
                {
                    MaxRateValue = (maxRateInt / 100d).ToString("0.00") + "%";
                    maxRate = maxRateInt / 100d;
                    // mmCName stays 通用计划 when no campaign beat the current rate or the winner
                    // carries that name; only then is the joined competitor found above left.
                    if (mmCName == "通用计划" && OtherMaxRateId != string.Empty)
                    {
                        string pubCampaignId = string.Empty;
                        int pageIndex = 1;
                        bool found = false;
                        // Reads pages of 100 joined campaigns with status 2, from page 1 up to
                        // page 99. The loop stops at the page reported as last or once the
                        // competitor is found; a page that fails to parse or comes back empty does
                        // not stop it.
                        for (int i = 1; i < 100; i++)
                        {
                            pageIndex = i;
                            MyRequest.SetDefault();
                            getHighCommissionUrl = "http://pub.alimama.com/campaign/joinedCampaigns.json?toPage=" + pageIndex + "&status=2&perPageSize=100&t=" + UNIX_TIMESTAMP(DateTime.Now) +
                                                                                       "&pvid=&_tb_token_=" + MyAliCookie.GetCookieValue("_tb_token_") +
                                                                                       "&_input_charset=utf-8&nickname=" + System.Web.HttpUtility.UrlEncode(pubNicname, Encoding.UTF8);
                            getHighCommissionResult = MyRequest.HttpRequest(getHighCommissionUrl, MyAliCookie);
                            webtool.Ali11.JoinedCampaigns retValue = webtool.JsonFormat.Str_To_Class<webtool.Ali11.JoinedCampaigns>(getHighCommissionResult, out checkpostresult);
                            if (checkpostresult && retValue != null
                                && retValue.Data != null
                                && retValue.Data.Pagelist != null
                                && retValue.Data.Pagelist.Length > 0
                                )
                            {
                                foreach (webtool.Ali11.Pagelist joined in retValue.Data.Pagelist)
                                {
                                    // The match is on CampaignId, but the exit request needs the
                                    // joined entry's own Id.
                                    if (joined.CampaignId.ToString() == OtherMaxRateId)
                                    {
                                        pubCampaignId = joined.Id.ToString();
                                        found = true;
                                        break;
                                    }
                                }
                                if (retValue.Data.Paginator.LastPage == pageIndex || found == true)
                                    break;
                            }
                        }
                        // Only a found entry triggers the exit POST.
                        if (pubCampaignId != string.Empty)
                        {
                            MyRequest.SetDefault();
                            MyRequest.Method = "POST";
                            postData = string.Empty;
                            postData += "pubCampaignid=" + pubCampaignId;
                            postData += "&t=" + UNIX_TIMESTAMP(DateTime.Now);
                            postData += "&_tb_token_=" + MyAliCookie.GetCookieValue("_tb_token_");
                            MyRequest.PostData = Encoding.UTF8.GetBytes(postData);
                            getHighCommissionResult = MyRequest.HttpRequest("http://pub.alimama.com/campaign/exitCampaign.json", MyAliCookie);
                        }
                    }

                    //申请高效计划
                    if (maxRateCanApply == false)
                    {
                        // Applies only when the best campaign's Exist was false.
                        // Properties.Settings.Default.reason is sent as the application text, and
                        // pvId is passed through as received.
                        MyRequest.SetDefault();
                        MyRequest.Method = "POST";
                        postData = string.Empty;
                        postData += "campId=" + mmCId;
                        postData += "&keeperid=" + mmShopKeeperID;
                        postData += "&applyreason=" + System.Web.HttpUtility.UrlEncode(Properties.Settings.Default.reason, Encoding.UTF8);
                        postData += "&t=" + UNIX_TIMESTAMP(DateTime.Now);
                        postData += "&_tb_token_=" + MyAliCookie.GetCookieValue("_tb_token_");
                        postData += "&pvid=" + pvId;
                        MyRequest.PostData = Encoding.UTF8.GetBytes(postData);
                        getHighCommissionResult = MyRequest.HttpRequest("http://pub.alimama.com/pubauc/applyForCommonCampaign.json", MyAliCookie);
                    }
                }
                #endregion

                #region 最高佣金计划为专享计划
                else
                {
                    // Uses the best "否" rate when one beat the current rate, otherwise the overall
                    // rate.
                    if (mmCId_optimization != string.Empty)
                    {
                        MaxRateValue = (maxRateInt_optimization / 100d).ToString("0.00") + "%";
                        maxRate = maxRateInt_optimization / 100d;
                    }
                    else
                    {
                        MaxRateValue = (maxRateInt / 100d).ToString("0.00") + "%";
                        maxRate = maxRateInt / 100d;
                    }
                    // Leaves the competitor only when no "否" campaign beat the current rate,
                    // because then mmCName_optimization keeps its starting name.
                    if (mmCName_optimization == "通用计划" && OtherMaxRateId != string.Empty)
                    {
                        string pubCampaignId = string.Empty;
                        int pageIndex = 1;
                        bool found = false;
                        // The same paging search as in the first region: up to 99 pages, stopping
                        // at the last page or on a match.
                        for (int i = 1; i < 100; i++)
                        {
                            pageIndex = i;
                            MyRequest.SetDefault();
                            getHighCommissionUrl = "http://pub.alimama.com/campaign/joinedCampaigns.json?toPage=" + pageIndex + "&status=2&perPageSize=100&t=" + UNIX_TIMESTAMP(DateTime.Now) +
                                                                               "&pvid=&_tb_token_=" + MyAliCookie.GetCookieValue("_tb_token_") +
                                                                               "&_input_charset=utf-8&nickname=" + System.Web.HttpUtility.UrlEncode(pubNicname, Encoding.UTF8);
                            getHighCommissionResult = MyRequest.HttpRequest(getHighCommissionUrl, MyAliCookie);
                            webtool.Ali11.JoinedCampaigns retValue = webtool.JsonFormat.Str_To_Class<webtool.Ali11.JoinedCampaigns>(getHighCommissionResult, out checkpostresult);
                            if (checkpostresult && retValue != null
                                && retValue.Data != null
                                && retValue.Data.Pagelist != null
                                && retValue.Data.Pagelist.Length > 0
                                )
                            {
                                foreach (webtool.Ali11.Pagelist joined in retValue.Data.Pagelist)
                                {
                                    if (joined.CampaignId.ToString() == OtherMaxRateId)
                                    {
                                        pubCampaignId = joined.Id.ToString();
                                        found = true;
                                        break;
                                    }
                                }
                                if (retValue.Data.Paginator.LastPage == pageIndex || found == true)
                                    break;
                            }
                        }
                        if (pubCampaignId != string.Empty)
                        {
                            MyRequest.SetDefault();
                            MyRequest.Method = "POST";
                            postData = string.Empty;
                            postData += "pubCampaignid=" + pubCampaignId;
                            postData += "&t=" + UNIX_TIMESTAMP(DateTime.Now);
                            postData += "&_tb_token_=" + MyAliCookie.GetCookieValue("_tb_token_");
                            MyRequest.PostData = Encoding.UTF8.GetBytes(postData);
                            getHighCommissionResult = MyRequest.HttpRequest("http://pub.alimama.com/campaign/exitCampaign.json", MyAliCookie);
                        }
                    }
                    // Applies for the best "否" campaign when one was found and its Exist was
                    // false.
                    if (maxRateCanApply_optimization == false && mmCId_optimization != string.Empty)
                    {
                        MyRequest.SetDefault();
                        MyRequest.Method = "POST";
                        postData = string.Empty;
                        postData += "campId=" + mmCId_optimization;
                        postData += "&keeperid=" + mmShopKeeperID_optimization;
                        postData += "&applyreason=" + System.Web.HttpUtility.UrlEncode(Properties.Settings.Default.reason, Encoding.UTF8);
                        postData += "&t=" + UNIX_TIMESTAMP(DateTime.Now);
                        postData += "&_tb_token_=" + MyAliCookie.GetCookieValue("_tb_token_");
                        postData += "&pvid=" + pvId;
                        MyRequest.PostData = Encoding.UTF8.GetBytes(postData);
                        getHighCommissionResult = MyRequest.HttpRequest("http://pub.alimama.com/pubauc/applyForCommonCampaign.json", MyAliCookie);
                    }
                    //申请高效计划
                    if (maxRateCanApply == false && mmCId != string.Empty)
                    {
                        // Applies for the overall best only when its Exist was false, like the
                        // two applications above.
                        MyRequest.SetDefault();
                        MyRequest.Method = "POST";
                        postData = string.Empty;
                        postData += "campId=" + mmCId;
                        postData += "&keeperid=" + mmShopKeeperID;
                        postData += "&applyreason=" + System.Web.HttpUtility.UrlEncode(Properties.Settings.Default.reason, Encoding.UTF8);
                        postData += "&t=" + UNIX_TIMESTAMP(DateTime.Now);
                        postData += "&_tb_token_=" + MyAliCookie.GetCookieValue("_tb_token_");
                        postData += "&pvid=" + pvId;
                        MyRequest.PostData = Encoding.UTF8.GetBytes(postData);
                        getHighCommissionResult = MyRequest.HttpRequest("http://pub.alimama.com/pubauc/applyForCommonCampaign.json", MyAliCookie);
                    }
                }
                #endregion
            }
        }
        //将 DateTime 转换为 UNIX 时间搓
        long UNIX_TIMESTAMP(DateTime dateTime)
        {
            // Ticks are 100 ns units, so dividing by 10000 gives milliseconds since the locally
            // parsed time 1970-01-01 08:00:00. Both values come from the local clock, so the
            // result equals Unix epoch milliseconds when the machine runs eight hours ahead of
            // UTC.
            return (dateTime.Ticks - DateTime.Parse("1970-01-01 08:00:00").Ticks) / 10000;
        }
    }
}
