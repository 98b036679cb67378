using Microsoft.Win32;

namespace Fenvivia
{
    /// <summary>
    /// 共用設定,存於登錄檔 HKCU\機碼
    /// </summary>
    public class CommonSettings
    {
        /// <summary>
        /// Log資料夾路徑
        /// </summary>
        public string LogPath;

        /// <summary>
        /// 讀取共用設定,登錄檔沒有LogPath時用傳入的路徑
        /// </summary>
        /// <param name="regKey">軟體的機碼</param>
        /// <param name="logPath">預設的Log路徑</param>
        /// <returns>共用設定</returns>
        public static CommonSettings Load(string regKey, string logPath)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(regKey))
            {
                // The fallback applies only when the key or the LogPath value is missing. An
                // existing empty string is kept.
                return new CommonSettings { LogPath = Tools.Object2String(key?.GetValue("LogPath") ?? logPath) };
            }
        }//Load(string regKey, string logPath) end

        /// <summary>
        /// 儲存共用設定
        /// </summary>
        /// <param name="regKey">軟體的機碼</param>
        public void Save(string regKey)
        {
            // CreateSubKey creates the key if it is missing. LogPath must not be null, or SetValue
            // throws.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(regKey))
            {
                key.SetValue("LogPath", LogPath);
            }
        }//Save(string regKey) end
    }//class CommonSettings end
}//namespace Fenvivia end
