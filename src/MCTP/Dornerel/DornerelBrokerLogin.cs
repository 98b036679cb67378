/*
 * Performs a broker login. CheckLogin stores the entered credentials and server choice.
 * BrokerHttpAuth checks the user's certificate, signs a timestamped text, and sends the encoded
 * account, password and signature through a nested HttpThreadBroker that runs on a worker thread
 * the caller joins. The decoded reply gives a server account, a license code and component version
 * entries, which updataCheck uses to pass or fail versions and possibly start a component
 * executable. Results go into static BrokerLogin fields and the registry, and every failure writes
 * empty values.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using System.Net;
using System.Net.Security;
using Fenvivia;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using MCTP.Dornerel;
using MCTP.Dornerel.Properties;
using Dornerel.API.Future.Client;

namespace MCTP.Dornerel
{
    /// <summary>
    /// Results are written to static members reached through the Fenvivia.BrokerLogin type name, so
    /// they are shared rather than kept per instance.
    /// </summary>
    class DornerelBrokerLogin : Fenvivia.BrokerLogin, IDisposable
    {
        /// <summary>
        /// Key passed to get_SCode together with the entered password after a successful login; the
        /// constructor sets it.
        /// </summary>
        private string cdmcKey = "";

        /// <summary>
        /// Holds up to three pipe-joined component entries taken from a successful reply;
        /// updataCheck reads it.
        /// </summary>
        private string componentInfos = "";

        /// <summary>
        /// Used without its extension to look for a running process and, with it, to start the file
        /// from the startup folder; the constructor replaces this first value.
        /// </summary>
        private string ComponentName = "DornerelComponent.exe";

        /// <summary>
        /// One certificate helper serves both the status and expiry lookup and the signing of the
        /// login text.
        /// </summary>
        ucClient Signer_ = new ucClient();

        /// <summary>
        /// Filled by GetSignature through an out parameter and sent URL-encoded as signdata.
        /// </summary>
        private string Signature = string.Empty;

        /// <summary>
        /// Certificate serial from a successful signing; it stays null when signing fails.
        /// </summary>
        private string CertNo = string.Empty;

        /// <summary>
        /// Status code and message of the last failed signing, shown in the login failure dialog.
        /// </summary>
        public string LastErr = string.Empty;

        /// <summary>
        /// 建構子
        /// </summary>
        public DornerelBrokerLogin()
            : base()
        {
            //設定軟體的機碼
            CommonRegKey = @"Software\TS Support\Dornerel MultiCharts64\TraderServer\Dornerel64";
            //Dll 設定(skin4.dll)機碼
            ProgID = "DataFeed.kwDornerel64V2.1";
            //元件檔案名稱
            ComponentName = "DornerelComponent64.exe";
            //期貨商代碼為4碼
            BrokerNo = "F029";
            //讀取連線設定
            connParams = BrokerConnectionParams.Load(CommonRegKey);
            //加密金鑰
            cdmcKey = "<CDMC_KEY>";
            //伺服器位址
            MainServerAddress = "tradeapi.futures-broker.example";
            // Both choices point at the same host here, so SetServer index 0 and index 1 differ
            // only in which field they read.
            SimServerAddress = "tradeapi.futures-broker.example";//模擬區
            //取得Log設定路徑
            try
            {
                // If any subkey on this path is missing, OpenSubKey returns null and the next call
                // throws, which sends control to the fallback path in the catch.
                RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser;
                RegistryKey currentUser = rootKey.OpenSubKey("SOFTWARE");
                RegistryKey protocolApi = currentUser.OpenSubKey("TS Support").OpenSubKey("Dornerel MultiCharts64");

                // The default folder is used when RootDirectory is absent; the value must end in a
                // backslash because Log\ is appended directly.
                String installPath = protocolApi.GetValue("RootDirectory", @"C:\Dornerel\Dornerel MultiCharts64\").ToString();

                logPath = installPath + @"Log\";
                // Settings are loaded, then LogPath is overwritten and saved so the registry
                // always names the current install's Log folder.
                CommonSettings commonSettings = CommonSettings.Load(CommonRegKey, logPath);
                //檢查log資料夾是否正確
                commonSettings.LogPath = logPath;
                commonSettings.Save(CommonRegKey);


            }
            catch (Exception ex)
            {

                // Fallback log folder used when any registry step above throws; the exception
                // message is logged after it is set.
                logPath = @"C:\Dornerel\Dornerel MultiCharts64\" + @"\Log\";

                WriteToLog("取得log路徑Exception:" + ex.Message);
            }
        }// DornerelBrokerLogin() end
        /// <summary>
        /// dispose的實作
        /// </summary>
        public void Dispose() {
            // The bool overload does the work, and finalization is suppressed afterwards.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 實作dispose
        /// </summary>
        /// <param name="disposing"></param>
        public void Dispose(bool disposing) {
            // Only a call with true forces a garbage collection; with false nothing happens.
            if (disposing) {
                GC.Collect();
            }
        }//Dispose(bool disposing) end
        /// <summary>
        /// 設置登入所需的資訊
        /// </summary>
        /// <param name="serverIndex">伺服器網址</param>
        private void SetServer(int serverIndex)
        {
            // Index 0 selects the main server and 1 the simulation server; any other index leaves
            // _serverAddress, _brokerName and _otheParam1 as they were.
            switch (serverIndex)
            {
                case 0:
                    _serverAddress = MainServerAddress;
                    _brokerName = "示範期貨";
                    _otheParam1 = "";
                    break;
                case 1:
                    _serverAddress = SimServerAddress;
                    _brokerName = "示範期貨";
                    _otheParam1 = "";
                    break;
                default:
                    break;
            }//switch end




        }//SetServer(int serverIndex) end

        /// <summary>
        /// 以憑證簽章透過http驗證登入帳號
        /// </summary>
        /// <param name="code">伺服器區域ＩＤ</param>
        /// <param name="name">帳號</param>
        /// <param name="password">密碼</param>
        /// <returns></returns>
        internal override bool BrokerHttpAuth(int code, String name, String password)
        {
            bool httpResult = false;
            // Cleared first so that a failed attempt never leaves an earlier account name in the
            // shared field.
            Fenvivia.BrokerLogin.BrokerAuthName = string.Empty;
            // The part before the first hyphen is the certificate holder ID: for ABC-01 the
            // certificate calls get ABC, and a name without a hyphen is used whole.
            string[] arrAccountHead = name.Split('-');

            string status, expiryDate, CertPubkeySha, RetMsg;
            status = Signer_.GetCertStatus(arrAccountHead[0], out CertPubkeySha, out expiryDate, out RetMsg);
            // Only status 999 stops login here; any other status goes on to the expiry test.
            if (status == "999")
            {
                string msg = $"示範登入憑證檢查失敗:\n{arrAccountHead[0]}:{RetMsg}";
                MessageBox.Show(msg, "示範Multicharts", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                WriteToLog(msg);
                return false;
            }
           
            // An expiry date that cannot be parsed skips this test; a date before today stops
            // login, while a certificate that expires today is still accepted.
            if (DateTime.TryParse(expiryDate, out var expiry))
            {
                if (expiry < DateTime.Today)
                {
                    string msg = $"示範登入憑證逾期:\n{arrAccountHead[0]},到期日{expiry}";
                    MessageBox.Show(msg, "示範Multicharts", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    WriteToLog(msg);
                    return false;
                }
            }
           
            // Text that is signed and also sent as origstr next to its signature; it embeds the
            // current local time.
            string ClearText = $"Login_{DateTime.Now.ToString("yyyyMMddhhmmss")}_Multicharts_Win";
            //連線LOGIN Server
            if (GetSignature(arrAccountHead[0], ClearText))
            {
                WriteToLog($"簽章值:{this.Signature}");
                // The worker is started and joined at once, so this thread blocks until Run ends,
                // and results come back only through HttpResponse and ErrorMessage.
                HttpThreadBroker httpThreadBroker = new HttpThreadBroker(code, name, password, CertNo, Signature, ClearText);
                Thread workThread = new Thread(new ThreadStart(httpThreadBroker.Run));
                workThread.Start();
                //程式等待執行序完成
                workThread.Join();
                //無連線錯誤
                if (!String.IsNullOrEmpty(httpThreadBroker.HttpResponse))
                {
                    // Only the text before the first carriage return is decoded, using the
                    // uppercased account name.
                    string[] responseLines = httpThreadBroker.HttpResponse.Split('\r');
                    string decryptedDatas = get_DCode(name, responseLines[0]);
                    // Pipe-separated payload: for SUCCESS|NAME@CODE|MC,x|BK,y|DF,z the account
                    // becomes NAME, the license code CODE, and the last three groups are kept as
                    // component entries.
                    string[] dataGroups = decryptedDatas.Split('|');

                    //驗證成功
                    if (dataGroups[0].CompareTo("SUCCESS") == 0)
                    {
                        // The second field must contain '@'; without it, reading response[1]
                        // throws.
                        String[] response = dataGroups[1].Split('@');
                        //登入帳號
                        Fenvivia.BrokerLogin.BrokerAuthName = response[0];
                        //登入驗證碼
                        Fenvivia.BrokerLogin.LicenseCode = response[1];

                        componentInfos = "";
                        int i = 0;
                        // Every group containing MC, BK or DF followed by a comma is appended,
                        // with a separator after only the first two, so three matches give a|b|c
                        // and a fourth would be joined without a bar.
                        foreach (string dataGroup in dataGroups)
                        {
                            //檢查軟體元件版本
                            if (dataGroup.Contains("MC,") || dataGroup.Contains("BK,") || dataGroup.Contains("DF,"))
                            {
                                i += 1;
                                componentInfos += dataGroup;
                                if (i < 3)
                                {
                                    componentInfos += "|";
                                }
                            }
                        }
                        httpResult = true;
                    }
                    //驗證失敗
                    else
                    {

                        // On a failure reply the second field is shown as the reason, so the
                        // payload needs at least two fields.
                        string msg = "示範登入驗證失敗:\n" + dataGroups[1];
                        MessageBox.Show(msg, "示範Multicharts", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        WriteToLog(msg);

                        httpResult = false;

                    }

                }
                else
                {
                    string msg = "示範登入失敗:\n" + httpThreadBroker.ErrorMessage;
                    MessageBox.Show(msg, "示範Multicharts", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    WriteToLog(msg);
                    httpResult = false;
                }
            }
            else
            {
                // Signing failed before any HTTP call; LastErr holds the status and message from
                // GetSignature.
                string msg = "示範登入驗證失敗:\n" + LastErr;
                MessageBox.Show(msg, "示範Multicharts", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                WriteToLog(msg);
                httpResult = false;
            }
            return httpResult;
        }

        /// <summary>
        /// 元件版本控管
        /// </summary>
        /// <returns></returns>
        private bool updataCheck()
        {
            bool result = false;
            // ComponentInfos parses the joined entries and decides whether a dialog is needed and
            // whether the versions pass.
            Fenvivia.ComponentInfos ci = new Fenvivia.ComponentInfos();
            ci.setComponetInfo(this.componentInfos);
            if (ci.IsShowDialog)
            {
                try
                {
                    // The component starts only when no process with its name runs yet, and spaces
                    // are removed from its arguments first.
                    Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(this.ComponentName));
                    if (processes.Length <= 0)
                    {
                        string startupPath = Application.StartupPath;
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        startInfo.FileName = Path.Combine(startupPath, this.ComponentName);
                        startInfo.Arguments = ci.CallArgs.Replace(" ", "");
                        Process process = new Process();
                        process.StartInfo = startInfo;
                        process.StartInfo.UseShellExecute = false;
                        process.Start();
                    }
                    // Pass or fail comes from ComponentInfos whether or not a process was started,
                    // and checkUpdata mirrors the returned value.
                    if (!ci.VerCheckIsPass)
                    {
                        result = false;
                        this.checkUpdata = false;
                    }
                    else
                    {
                        result = true;
                        this.checkUpdata = true;
                    }
                }
                catch (Exception ex)
                {
                    // A failed launch is shown, logged and counted as a failed check, with
                    // checkUpdata left unchanged.
                    string msg = ex.Message;

                    MessageBox.Show(msg, "示範Multicharts", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    WriteToLog("版本檢查Exception:" +msg);

                    result = false;
                }
            }
            else
            {
                // When no dialog is needed, the check passes outright.
                result = true;
                this.checkUpdata = true;
            }
            return result;
        }

        /// <summary>
        /// 驗證身分
        /// </summary>
        /// <param name="IDNO">帳號</param>
        /// <param name="clearText">亂數</param>
        /// <returns>是否成功</returns>
        private bool GetSignature(string IDNO, string clearText)
        {
            // Reset before signing so that a failed call leaves CertNo null instead of an earlier
            // serial.
            Signature = null;
            CertNo = null;
            string certStatus, CertSN, RetMsg;

            certStatus = Signer_.GetSignature(IDNO, clearText, out Signature, out CertSN, out RetMsg);

            // 120 is the only status taken as success; any other status is stored in LastErr as
            // status followed by message.
            if (certStatus != "120")
            {
                LastErr = $"{certStatus} {RetMsg}";
                return false;
            }
            else
            {
                this.CertNo = CertSN;
                return true;
            }

        }

       

        /// <summary>
        /// 檢查登入是否成功
        /// </summary>
        /// <param name="serverIndex">伺服器網址</param>
        /// <param name="txtName">登入帳號</param>
        /// <param name="txtPW">登入密碼</param>
        /// <param name="mcname">登入帳號中的-xxx</param>
        /// <param name="mcpw">登入密碼</param>
        /// <returns>登入成功 = true,登入失敗 = false</returns>
        public override bool CheckLogin(int serverIndex, String txtName, String txtPW, out string mcname, out string mcpw)
        {
            bool operationResult = false;
            //登入帳號
            _txtname = txtName;
            //登入密碼
            _password = txtPW;
            //記錄登入選項
            Properties.Settings.Default.SeverSelect = serverIndex;

            // Uppercased after storage, so the request and the saved account use the uppercase
            // form while the password keeps its case.
            _txtname = _txtname.ToUpper();

            this.SetServer(serverIndex);

            string[] arrAccountHead = _txtname.Split('-');

            //將connParams的資料存成本地端的變數
            if (connParams.Count > 0)
            {
                // Only the time-job text of the first saved entry survives, and then every entry
                // is dropped because a single login is kept.
                if (!String.IsNullOrEmpty(connParams[0].TimeJobsDesp))
                {
                    timejob = connParams[0].TimeJobsDesp;
                }
                //移除ConnParam內的資料-由於只儲存一堵登入資料，所以全部移除
                connParams.RemoveRange(0, connParams.Count);
            }

            //http連線伺服器驗證帳號密碼
            operationResult = BrokerHttpAuth(serverIndex, _txtname, txtPW);

            // Authentication alone is not enough: the version check must pass too before the
            // shared Result becomes true.
            if (operationResult)
            {
                //元件版本控管
                if (this.updataCheck())
                {
                    Fenvivia.BrokerLogin.Result = true;
                    Fenvivia.BrokerLogin.Username = BrokerAuthName;
                    //此暫時作為login key
                    Fenvivia.BrokerLogin.Password = LicenseCode;


                    // The caller receives the server-assigned account and license code, not the
                    // typed credentials.
                    mcname = BrokerAuthName;
                    mcpw = LicenseCode;

                    //取得加密碼
                    get_SCode(cdmcKey, _password);


                    //儲存連線信息
                    if (connParams.Count > 0)
                    {
                        // Cleared again so that exactly one entry is saved: the typed password,
                        // the account head and the selected server, written under CommonRegKey.
                        connParams.RemoveRange(0, connParams.Count);
                    }
                    Fenvivia.BrokerConnectionParam connParam = new Fenvivia.BrokerConnectionParam(
                        true/*開關*/,
                        Tools.Object2String(_brokerName),/*公司名稱*/
                        Tools.Object2String(arrAccountHead[0]),/*帳號*/
                        Tools.Object2String(txtPW),/*密碼*/
                        Tools.Object2String(_serverAddress),/*伺服器位置*/
                        Tools.Object2String(_otheParam1),/*廣播埠號*/
                        "", /* PIN CODE */
                        Tools.Object2String(timejob)/* broker login time settings */
                        );
                    connParams.Add(connParam);
                    connParams.Save(CommonRegKey);

                    // Both branches end up storing the same pair, because Username and Password
                    // were just set to BrokerAuthName and LicenseCode.
                    if (arrAccountHead.Length >= 2)
                    { UpdateLoginInformation(BrokerAuthName, Password); }
                    else // 註冊錯誤
                    { UpdateLoginInformation(); }

                    // Called only after a fully successful login, once credentials are stored.
                    this.RequestStrategyFromHttp();
                    
                    WriteToLog(_txtname + "登入成功(" + mcname + ")");
                }
                else
                {
                    // A failed version check clears the out values and shared credentials, and the
                    // empty strings are written encrypted to the registry.
                    WriteToLog("程式元件版本過期，請更新");

                    // 更新失敗,應該關閉程序
                    mcname = "";
                    mcpw = "";
                    Fenvivia.BrokerLogin.Username = "";
                    Fenvivia.BrokerLogin.Password = "";
                    Fenvivia.BrokerLogin.Result = false;
                    UpdateLoginInformation();
                }

            }
            else
            {
                // Failed authentication gets the same clearing, so the registry ends up holding an
                // empty account and password.
                mcname = "";
                mcpw = "";
                Fenvivia.BrokerLogin.Username = "";
                Fenvivia.BrokerLogin.Password = "";
                Fenvivia.BrokerLogin.Result = false;

                // 更新註冊碼為空
                UpdateLoginInformation();

                WriteToLog(_txtname + "登入失敗");
            }
            // Returns the shared flag rather than operationResult, so a failed version check
            // returns false even when authentication passed.
            return Fenvivia.BrokerLogin.Result;

        }

        /// <summary>
        /// 更新本地端的login資訊
        /// </summary>
        internal override void UpdateLoginInformation()
        {
            //直接使用本地端的名子和密碼作為參數
            UpdateLoginInformation(Username, Password);
        }

        /// <summary>
        /// 更新本地端的login資訊
        /// </summary>
        /// <param name="name">登入名稱</param>
        /// <param name="password">登入密碼</param>
        protected override void UpdateLoginInformation(string name, string password)
        {
            // Any registry or encryption error is shown in a dialog and swallowed, so callers
            // never see a failure.
            try
            {
                string strKey = "<REGISTRY_CRYPT_KEY>"; // belnono dll加密/解密Key
                // Both values are encoded with Encoding.Default before encryption, so reading them
                // back needs the same encoding and key.
                byte[] byte_name = System.Text.Encoding.Default.GetBytes(name);
                byte[] byte_password = System.Text.Encoding.Default.GetBytes(password);

                string keyPath = @"TS Support\Dornerel MultiCharts64\DataFeeds\FENVIVIA\";
                RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser;
                // SOFTWARE is opened writable and the FENVIVIA subkey is created if missing; both
                // keys are released by the using blocks.
                using (RegistryKey currentUser = rootKey.OpenSubKey(@"SOFTWARE", true)) // CurrentUser
                using (RegistryKey protocolApi = currentUser.CreateSubKey(keyPath, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    // Stored as binary values produced by the base class's encrypt with the fixed
                    // key.
                    protocolApi.SetValue("Account", Fenvivia.BrokerLogin.encrypt(byte_name, strKey), RegistryValueKind.Binary);
                    protocolApi.SetValue("Password", Fenvivia.BrokerLogin.encrypt(byte_password, strKey), RegistryValueKind.Binary);
                }

            }
            catch (Exception error)
            {

                MessageBox.Show(error.ToString(), "示範Multicharts", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

        }//UpdateLoginInformation(string name, string password) end

        /// <summary>
        /// 連線LOGIN Server
        /// </summary>
        public class HttpThreadBroker
        {
            /// <summary>
            /// 建構子
            /// </summary>
            /// <param name="code">伺服器區域ＩＤ</param>
            /// <param name="name">帳號</param>
            /// <param name="password">密碼</param>
            /// <param name="certno">憑證序號</param>
            /// <param name="signdata">簽章值</param>
            /// <param name="origtext">簽章原文</param>
            public HttpThreadBroker(int code, string name, string password, string certno, string signdata, string origtext) : this(name, password, certno, signdata, origtext)
            {

            }

            /// <summary>
            /// 建構子
            /// </summary>
            /// <param name="name">帳號</param>
            /// <param name="password">密碼</param>
            /// <param name="certno">憑證序號</param>
            /// <param name="signdata">簽章值</param>
            /// <param name="origtext">簽章原文</param>
            public HttpThreadBroker(string name, string password, string certno, string signdata, string origtext)
            {

                // The account is encoded with the fixed key alone, while the password, certificate
                // serial and signed text use that key followed by the account, so an identical
                // password encodes differently for each account.
                String KEY = "<LOGIN_XOR_KEY>";
                String LOGIN_IDNO = "idno=" + get_SCode(KEY, name);
                String LOGIN_KEY = "key=" + get_SCode(KEY + name, password);

                // Each Replace swaps a bare placeholder such as idno= in the URL template for the
                // full pair; field initializers run before the constructor body, so httpReq and
                // ver are already set.
                httpReq = httpReq.Replace("idno=", LOGIN_IDNO);
                httpReq = httpReq.Replace("key=", LOGIN_KEY);
                httpReq = httpReq.Replace("ver=", ver);

                //加簽章
                httpReq = httpReq + $"&certno={get_SCode(KEY + name, certno)}&signdata={System.Web.HttpUtility.UrlEncode(signdata)}&origstr={get_SCode(KEY + name, origtext)}";

                // Starts empty so that only Run can fill it.
                HttpResponse = String.Empty;
            }//HttpThreadBroker end
            private string ver = "ver=MC9x64";
            //驗證URL
            private string httpReq = @"https://login.futures-broker.example/MCCheck/DRMCheck.aspx?idno=&key=&ver=";
            /// <summary>
            /// 連線伺服器驗證回應訊息
            /// </summary>
            public string HttpResponse = "";
            /// <summary>
            /// 連線伺服器驗證錯誤訊息
            /// </summary>
            public string ErrorMessage = "";
            /// <summary>
            /// 加密訊息
            /// </summary>
            /// <param name="key">加密Key</param>
            /// <param name="value">加密字串</param>
            /// <returns>加密碼</returns>
            private string get_SCode(string key, string value)
            {

                // Both strings are UTF-8 encoded and passed to the base class's XorEncrypt, and
                // its bytes are returned as Base64 text.
                byte[] data = System.Text.Encoding.UTF8.GetBytes(value);
                byte[] data_key = System.Text.Encoding.UTF8.GetBytes(key);

                byte[] data_xor = Fenvivia.BrokerLogin.XorEncrypt(data_key, data);
                return System.Convert.ToBase64String(data_xor);
            }//get_SCode(string key, string value) end

            /// <summary>
            /// 啟動伺服器連線驗證
            /// </summary>
            public void Run()
            {
                // This callback is process-wide: from now on every HTTPS request in the process
                // accepts a certificate only if there are no policy errors.
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                // 利用 System.Net.WebRequest 對象取得HttpWebReponse
                WebPermission requestPermission = new WebPermission();
                // Demand checks code-access permission to connect to and accept from the login
                // host before any request is made.
                requestPermission.AddPermission(NetworkAccess.Accept, "https://login.futures-broker.example/");
                requestPermission.AddPermission(NetworkAccess.Connect, "https://login.futures-broker.example/");
                requestPermission.Demand();


                // Also process-wide: connections opened after this use TLS 1.2.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                try
                {
                    //------------------------------------------------
                    HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(httpReq);

                    // GetResponse throws for HTTP error statuses as well as for network failures,
                    // so both end in the catch.
                    using (HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse())
                    {
                        // 利用HttpWebReponse.GetResponseStream()讀取HTTP Responsed的訊息
                        string httpEncoding = httpResp.ContentEncoding;
                        // ContentEncoding is the Content-Encoding header; when it is empty the
                        // body is read as UTF-8, and an unknown name makes GetEncoding throw into
                        // the catch.
                        if (httpEncoding == null || httpEncoding.Length < 1)
                        {
                            httpEncoding = "utf-8"; // 若沒有指定的話,預設為utf-8
                        }
                        StreamReader httpSR = new StreamReader(httpResp.GetResponseStream(), System.Text.Encoding.GetEncoding(httpEncoding));

                        HttpResponse = httpSR.ReadToEnd();
                        httpSR.Close();
                        // 利用 System.Net.WebRequest 對象取得HttpWebReponse 結束
                    }
                    //------------------------------------------------
                }
                //當連線錯誤
                catch (Exception error)
                {
                    // The dialog is shown from the worker thread; HttpResponse set to null steers
                    // the caller to its failure branch with ErrorMessage.
                    MessageBox.Show("示範http查詢錯誤!\n" + error.Message, "Error Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    ErrorMessage = "示範http查詢錯誤Exception:" + error.Message;
                    HttpResponse = null;
                }

            }//Run() end

            /// <summary>
            /// 寫入log訊息
            /// </summary>
            /// <param name="message">需要添加的訊息</param>
            public void WriteToLog(string message)
            {
                try
                {
                    // A fixed folder separate from the outer class's logPath, with one file per
                    // day named year, month and day, and each call appending one line.
                    string dirPath = @"C:\Dornerel\Dornerel MultiCharts64\logs\Login\";
                    
                    DateTime nowDate = DateTime.Now;

                    string strFullDataFileName = $"{dirPath}HttpThreadBroker{nowDate.Year}{nowDate.Month:00}{nowDate.Day:00}.log";

                    string messageText = $"{nowDate.ToShortDateString()} {nowDate.TimeOfDay} 訊息:{message}";

                    // The folder is created on first use, so a missing folder does not stop
                    // logging.
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    // Append mode creates the file if it is absent; the using block flushes and
                    // closes it after each line.
                    using (var log = new StreamWriter(strFullDataFileName, true))
                    {
                        log.WriteLine(messageText);
                    }
                }
                catch (Exception err)
                {
                    // Logging errors are only shown in a dialog; the caller carries on.
                    MessageBox.Show(err.ToString());
                }
            }//WriteToLog(string message) end

        }//HttpThreadBroker End
    }
}
