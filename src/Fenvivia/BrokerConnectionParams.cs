/*
 * Keeps broker connection settings as a list stored under the current user's registry key, one
 * numbered subkey per entry. Load reads subkeys 0, 1, 2 and so on, and stops at the first missing
 * number. A missing ConnParams key gives an empty list. Save deletes the whole ConnParams tree
 * first and rewrites the entries as 0 to Count-1, so the registry then holds exactly the list, in
 * its order, and entries removed from the list disappear. Each BrokerConnectionParam is a
 * read-only record of the eight stored values.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace Fenvivia
{
    /// <summary>
    /// 期貨商連線設定,存於登錄檔 HKCU\機碼\ConnParams\0..n
    /// </summary>
    public class BrokerConnectionParams : List<BrokerConnectionParam>
    {
        /// <summary>
        /// 讀取連線設定,沒有設定時為空的清單
        /// </summary>
        /// <param name="regKey">軟體的機碼</param>
        /// <returns>連線設定</returns>
        public static BrokerConnectionParams Load(string regKey)
        {
            BrokerConnectionParams connParams = new BrokerConnectionParams();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(regKey + @"\ConnParams"))
            {
                // The condition key != null only covers a missing ConnParams key; when the key
                // exists, the loop ends at the break below. For example, subkeys 0, 1 and 3 yield
                // two entries, and 3 is never read.
                for (int i = 0; key != null; i++)
                {
                    using (RegistryKey item = key.OpenSubKey(i.ToString()))
                    {
                        if (item == null)
                        {
                            break;
                        }
                        // Missing values become false or empty strings through Tools. Enable is
                        // stored as text, and Object2<bool> converts it back through
                        // Convert.ChangeType, so "True" gives true.
                        connParams.Add(new BrokerConnectionParam(
                            Tools.Object2<bool>(item.GetValue("Enable")),
                            Tools.Object2String(item.GetValue("BrokerName")),
                            Tools.Object2String(item.GetValue("Account")),
                            Tools.Object2String(item.GetValue("Password")),
                            Tools.Object2String(item.GetValue("ServerAddress")),
                            Tools.Object2String(item.GetValue("OtherParam1")),
                            Tools.Object2String(item.GetValue("PinCode")),
                            Tools.Object2String(item.GetValue("TimeJobsDesp"))));
                    }
                }
            }
            return connParams;
        }//Load(string regKey) end

        /// <summary>
        /// 儲存連線設定,清單中已移除的設定一併刪除
        /// </summary>
        /// <param name="regKey">軟體的機碼</param>
        public void Save(string regKey)
        {
            // Passing false means no exception is thrown when the tree does not exist yet, as on
            // the first save.
            Registry.CurrentUser.DeleteSubKeyTree(regKey + @"\ConnParams", false);
            for (int i = 0; i < Count; i++)
            {
                using (RegistryKey item = Registry.CurrentUser.CreateSubKey($@"{regKey}\ConnParams\{i}"))
                {
                    // Stored as the bool's text ("True" or "False") rather than a number; Load
                    // parses that text back.
                    item.SetValue("Enable", this[i].Enable.ToString());
                    item.SetValue("BrokerName", this[i].BrokerName);
                    item.SetValue("Account", this[i].Account);
                    item.SetValue("Password", this[i].Password);
                    item.SetValue("ServerAddress", this[i].ServerAddress);
                    item.SetValue("OtherParam1", this[i].OtherParam1);
                    item.SetValue("PinCode", this[i].PinCode);
                    item.SetValue("TimeJobsDesp", this[i].TimeJobsDesp);
                }
            }
        }//Save(string regKey) end
    }//class BrokerConnectionParams end

    /// <summary>
    /// 一筆期貨商連線設定
    /// </summary>
    public class BrokerConnectionParam
    {
        public bool Enable { get; }
        public string BrokerName { get; }
        public string Account { get; }
        public string Password { get; }
        public string ServerAddress { get; }
        public string OtherParam1 { get; }
        public string PinCode { get; }
        public string TimeJobsDesp { get; }

        /// <summary>
        /// Values are fixed at construction. To change a setting, build a new instance and put it
        /// in the list before calling Save.
        /// </summary>
        public BrokerConnectionParam(bool enable, string brokerName, string account, string password, string serverAddress, string otherParam1, string pinCode, string timeJobsDesp)
        {
            Enable = enable;
            BrokerName = brokerName;
            Account = account;
            Password = password;
            ServerAddress = serverAddress;
            OtherParam1 = otherParam1;
            PinCode = pinCode;
            TimeJobsDesp = timeJobsDesp;
        }//BrokerConnectionParam(...) end
    }//class BrokerConnectionParam end
}//namespace Fenvivia end
