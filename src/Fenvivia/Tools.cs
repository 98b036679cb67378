using System;

namespace Fenvivia
{
    /// <summary>
    /// 共用工具
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// 轉換型別,null或DBNull時為預設值
        /// </summary>
        /// <typeparam name="T">目標型別</typeparam>
        /// <param name="value">值</param>
        /// <returns>轉換後的值</returns>
        public static T Object2<T>(object value)
        {
            if (value == null || value is DBNull)
            {
                return default(T);
            }
            return (T)Convert.ChangeType(value, typeof(T));
        }//Object2<T>(object value) end

        /// <summary>
        /// 轉換為字串,null或DBNull時為空字串
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>字串</returns>
        public static string Object2String(object value)
        {
            return Convert.ToString(value);
        }//Object2String(object value) end
    }//class Tools end
}//namespace Fenvivia end
