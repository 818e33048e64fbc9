/*
 * Converts JSON text into a typed object, reporting success through an out flag and falling back
 * to a default instance when the text is empty or cannot be parsed; PropsMap is one such target,
 * holding two name lists.
 */
using System;
using Newtonsoft.Json;
namespace GALMEREX.webtool
{
    public class PropsMap
    {
        /// <summary>
        /// Both arrays start empty, so a JSON object lacking either key still leaves a non-null
        /// array.
        /// </summary>
        [JsonProperty("account1")]
        public string[] Account1 = new string[] { };
        [JsonProperty("account2")]
        public string[] Account2 = new string[] { };
    }

    public class JsonFormat
    {
        /// <summary>
        /// 傳入res並轉成class T，且回傳T型別。
        /// </summary> 
        /// <typeparam name="T">任意型別</typeparam>
        /// <param name="res">資料來源字串</param>
        /// <param name="convert_success">true: 轉換成功; false: 轉換失敗</param>
        /// <returns>model</returns>
        public static T Str_To_Class<T>(string res, out bool convert_success) 
            where T : new()
        {
            convert_success = true;

            if (String.IsNullOrEmpty(res))
            {
                convert_success = false;
                // For value types default(T) is returned (0 for int); reference types get a fresh
                // new T() instead of null.
                return (default(T) != null) ? (default(T)) : new T();
            }

            try
            {
                T t = (default(T) != null) ? (default(T)) : new T();
                // The instance t only supplies the target type to Newtonsoft.Json.
                return JsonConvert.DeserializeAnonymousType(res, t);               
            } 
            catch
            {
                // Any parse or conversion exception is swallowed here and reported only through
                // convert_success.
                convert_success = false;
                return (default(T) != null) ? (default(T)) : new T();
            }                      
        }
    }
}
