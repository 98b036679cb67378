/*
 * Abstract base for broker logins, holding shared login state and helpers. The result, the
 * credentials for the host, the broker-verified name and the license code are static fields, so
 * every instance shares them and they outlive a single login object. Subclasses implement the
 * login check, the HTTP broker check and the updates of stored login data. The base supplies XOR
 * encoding, a daily log file, and a strategy download. The download needs _serverAddress,
 * BrokerNo, BrokerAuthName and LicenseCode set beforehand and writes its answer to the registry.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Microsoft.Win32;

namespace Fenvivia
{
    /// <summary>
    /// 期貨商登入的基底類別
    /// </summary>
    public abstract class BrokerLogin
    {
        /// <summary>
        /// 登入結果
        /// </summary>
        public static bool Result;
        /// <summary>
        /// 交給看盤軟體的帳號、密碼,期貨商驗證的帳號與登入驗證碼
        /// </summary>
        public static string Username = string.Empty, Password = string.Empty, BrokerAuthName = string.Empty, LicenseCode = string.Empty;

        /// <summary>
        /// These are set by subclasses. logPath is used directly as a prefix for file names, so it
        /// must end with a path separator.
        /// </summary>
        protected string CommonRegKey, ProgID, BrokerNo, MainServerAddress, SimServerAddress, logPath;
        protected string _serverAddress, _brokerName, _otheParam1, _txtname, _password, timejob;
        protected BrokerConnectionParams connParams;
        protected bool checkUpdata;

        /// <summary>
        /// serverIndex is the position picked in the form's server list (0 or 1 there); the out
        /// values are what the host receives.
        /// </summary>
        public abstract bool CheckLogin(int serverIndex, string txtName, string txtPW, out string mcname, out string mcpw);

        internal abstract bool BrokerHttpAuth(int code, string name, string password);

        internal abstract void UpdateLoginInformation();

        protected abstract void UpdateLoginInformation(string name, string password);

        /// <summary>
        /// XOR加密,再呼叫一次即解密
        /// </summary>
        /// <param name="key">加密Key</param>
        /// <param name="data">資料</param>
        /// <returns>加密後的資料</returns>
        public static byte[] XorEncrypt(byte[] key, byte[] data)
        {
            // The output always has the data's length, which the tests use to recognise encrypted
            // registry values. Empty data gives an empty array.
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                // The key repeats cyclically: with a 3-byte key, data index 3 uses key byte 0
                // again. An empty key makes the modulo throw DivideByZeroException.
                result[i] = (byte)(data[i] ^ key[i % key.Length]);
            }
            return result;
        }//XorEncrypt(byte[] key, byte[] data) end

        /// <summary>
        /// 以字串Key做XOR加密(解密亦同)
        /// </summary>
        /// <param name="data">資料</param>
        /// <param name="key">加密Key</param>
        /// <returns>加密後的資料</returns>
        public static byte[] encrypt(byte[] data, string key)
        {
            // Encoding.Default follows the system code page. For non-ASCII keys, this can give
            // different key bytes than the UTF-8 used by get_SCode and get_DCode.
            return XorEncrypt(Encoding.Default.GetBytes(key), data);
        }//encrypt(byte[] data, string key) end

        /// <summary>
        /// 加密訊息(UTF-8、XOR、Base64)
        /// </summary>
        /// <param name="key">加密Key</param>
        /// <param name="value">加密字串</param>
        /// <returns>加密碼</returns>
        protected string get_SCode(string key, string value)
        {
            // The steps are UTF-8 bytes, then XOR with the UTF-8 key, then Base64. get_DCode
            // reverses them, so both sides must use the same key string.
            return Convert.ToBase64String(XorEncrypt(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(value)));
        }//get_SCode(string key, string value) end

        /// <summary>
        /// 解密伺服器回應的訊息(Base64、XOR、UTF-8)
        /// </summary>
        /// <param name="key">解密Key</param>
        /// <param name="value">加密碼</param>
        /// <returns>解密字串</returns>
        protected string get_DCode(string key, string value)
        {
            // Input that is not valid Base64 throws FormatException before any XOR is done.
            return Encoding.UTF8.GetString(XorEncrypt(Encoding.UTF8.GetBytes(key), Convert.FromBase64String(value)));
        }//get_DCode(string key, string value) end

        /// <summary>
        /// 寫入log訊息
        /// </summary>
        /// <param name="message">需要添加的訊息</param>
        protected void WriteToLog(string message)
        {
            try
            {
                DateTime nowDate = DateTime.Now;
                // CreateDirectory does nothing when the folder already exists, so it can run on
                // every write.
                Directory.CreateDirectory(logPath);
                // One file per day, named with yyyyMMdd. Each line starts with the short date and
                // the time of day.
                File.AppendAllText($"{logPath}BrokerLogin{nowDate:yyyyMMdd}.log", $"{nowDate.ToShortDateString()} {nowDate.TimeOfDay} 訊息:{message}{Environment.NewLine}");
            }
            catch (Exception err)
            {
                // Logging failures do not propagate; they show a modal message box, which blocks
                // until the user closes it.
                System.Windows.Forms.MessageBox.Show(err.ToString());
            }
        }//WriteToLog(string message) end

        /// <summary>
        /// 向期貨商伺服器取得登入帳號的策略,存入登錄檔的Strategy
        /// </summary>
        protected void RequestStrategyFromHttp()
        {
            try
            {
                // This sets TLS 1.2 for the whole process, not just this request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // Every query value is URL-encoded. The static BrokerAuthName and LicenseCode must
                // already hold the verified values.
                string url = $"https://{_serverAddress}/MCCheck/Strategy.aspx?broker={HttpUtility.UrlEncode(BrokerNo)}&idno={HttpUtility.UrlEncode(BrokerAuthName)}&key={HttpUtility.UrlEncode(LicenseCode)}";
                string strategy;
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    strategy = client.DownloadString(url);
                }
                // This runs only after a successful download, so a failed request leaves any
                // earlier Strategy value unchanged.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CommonRegKey))
                {
                    key.SetValue("Strategy", strategy);
                }
            }
            catch (Exception error)
            {
                // Errors are only logged, so a failed strategy request never fails the caller's
                // login.
                WriteToLog("取得策略Exception:" + error.Message);
            }
        }//RequestStrategyFromHttp() end
    }//class BrokerLogin end
}//namespace Fenvivia end
