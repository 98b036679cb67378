/*
 * xUnit tests for the login flow and the version check. Each LoginTests instance points the host's
 * RootDirectory registry value at a fresh temporary folder. The tests drive DornerelBrokerLogin
 * through a subclass whose broker check returns a chosen result after filling the verified name,
 * license code and the non-public componentInfos field, so no network check or window is involved.
 * They check what an accepted or refused login leaves in the connection settings, the host's
 * encrypted login values and the log. They also check that a running component blocks starting a
 * second one, that encoding round-trips, and the month. ComponentInfosTests checks how version
 * levels set the dialog and pass flags.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using BelnoNo.Dornerel;
using Fenvivia;
using MCTP.Dornerel;
using Microsoft.Win32;
using Xunit;

namespace MCTP.Dornerel.Tests
{
    /// <summary>
    /// 授權檢查之後的登入流程:以測試自己的子類別取代 BrokerHttpAuth,不開任何視窗
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// Connection settings are written here before login and read back after it, so this must
        /// be the key the login class uses.
        /// </summary>
        private const string CommonRegKey = @"Software\TS Support\Dornerel MultiCharts64\TraderServer\Dornerel64";

        /// <summary>
        /// Unique for each test instance. The trailing slash matters because the code under test
        /// appends folder and file names directly to the root.
        /// </summary>
        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";

        /// <summary>
        /// 測試用登入:期貨商驗證直接回傳設定的結果
        /// </summary>
        private class TestLogin : DornerelBrokerLogin
        {
            private readonly bool accept;

            private readonly string componentInfos;

            public TestLogin(bool accept, string componentInfos = "")
            {
                this.accept = accept;
                this.componentInfos = componentInfos;
            }

            internal override bool BrokerHttpAuth(int code, string name, string password)
            {
                BrokerAuthName = "A123456789-01";
                LicenseCode = "LICENSE-CODE";
                // The field is non-public, so reflection sets it. Its text is the version list
                // parsed into ComponentInfos, and an empty string means no version notice.
                typeof(DornerelBrokerLogin).GetField("componentInfos", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, componentInfos);
                return accept;
            }

            /// <summary>
            /// Exposes the protected encode and decode pair so the test can call them.
            /// </summary>
            public string RoundTrip(string key, string value)
            {
                return get_DCode(key, get_SCode(key, value));
            }
        }

        public LoginTests()
        {
            // xUnit builds a new instance for each test, so every test gets its own RootDirectory,
            // and its log and component path point into that temporary folder.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\TS Support\Dornerel MultiCharts64"))
            {
                key.SetValue("RootDirectory", rootDirectory);
            }
        }

        private static RegistryKey OpenFenvivia()
        {
            return Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TS Support\Dornerel MultiCharts64\DataFeeds\FENVIVIA");
        }

        [Fact]
        public void CheckLogin_accepted_saves_connection_and_encrypted_host_login()
        {
            // Two old entries are stored so the test can check that only one remains after login
            // and that it keeps the first entry's schedule text.
            new BrokerConnectionParams
            {
                new BrokerConnectionParam(true, "舊", "OLD", "old", "old.example", "", "", "08:45-13:45"),
                new BrokerConnectionParam(true, "舊", "OLD2", "old", "old.example", "", "", "")
            }.Save(CommonRegKey);

            string mcname, mcpw;
            using (TestLogin login = new TestLogin(true))
            {
                // The name is typed in lower case. The saved account comes back upper-case without
                // the part after the dash, and the host gets the verified name and the license
                // code.
                Assert.True(login.CheckLogin(0, "a123456789-01", "pw", out mcname, out mcpw));
            }

            Assert.Equal("A123456789-01", mcname);
            Assert.Equal("LICENSE-CODE", mcpw);
            BrokerConnectionParam saved = Assert.Single(BrokerConnectionParams.Load(CommonRegKey));
            Assert.Equal("A123456789", saved.Account);
            Assert.Equal("tradeapi.futures-broker.example", saved.ServerAddress);
            Assert.Equal("08:45-13:45", saved.TimeJobsDesp);
            using (RegistryKey key = OpenFenvivia())
            {
                byte[] account = (byte[])key.GetValue("Account");
                // XOR keeps the length, so an equal length with different bytes shows the value
                // was stored encoded, not as plain text.
                Assert.Equal(mcname.Length, account.Length);
                Assert.NotEqual(Encoding.Default.GetBytes(mcname), account);
                Assert.Equal(mcpw.Length, ((byte[])key.GetValue("Password")).Length);
            }
            //取得策略失敗只記在log,登入照常完成
            string log = File.ReadAllText($@"{rootDirectory}Log\BrokerLogin{DateTime.Now:yyyyMMdd}.log");
            Assert.Contains("取得策略Exception", log);
            Assert.Contains("A123456789-01登入成功(A123456789-01)", log);
        }

        [Fact]
        public void CheckLogin_with_a_newer_version_starts_no_second_component_while_one_runs()
        {
            // A sleep program is copied under the component's process name so that a process with
            // that name is running during the login.
            string component = Path.Combine(rootDirectory, "DornerelComponent64");
            Directory.CreateDirectory(rootDirectory);
            File.Copy("/bin/sleep", component);
            using (Process running = Process.Start(component, "30"))
            {
                // Waits up to 5 seconds until the process can be found by name, so the login sees
                // it.
                Assert.True(SpinWait.SpinUntil(() => Process.GetProcessesByName("DornerelComponent64").Length > 0, 5000));
                string mcname, mcpw;
                // Level 1 for MC marks a newer version, which is the case in which the login would
                // start the component.
                using (TestLogin login = new TestLogin(true, "MC,9.0,1|BK,1.2,0|DF,2.1,0"))
                {
                    //元件已在執行:不再從 Application.StartupPath 啟動另一個(那裡沒有元件,啟動會失敗)
                    Assert.True(login.CheckLogin(0, "a123456789-01", "pw", out mcname, out mcpw));
                }
                // Killed before disposal so the 30-second sleep does not outlive the test.
                running.Kill();
            }
        }

        [Fact]
        public void CheckLogin_refused_returns_empty_strings_and_clears_host_login()
        {
            // Non-empty values are stored first so the test can see that a refused login clears
            // them.
            using (RegistryKey key = OpenFenvivia())
            {
                key.SetValue("Account", new byte[] { 1 }, RegistryValueKind.Binary);
                key.SetValue("Password", new byte[] { 1 }, RegistryValueKind.Binary);
            }
            string mcname, mcpw;
            using (TestLogin login = new TestLogin(false))
            {
                // A refused check must still return empty strings, not null, for both out values.
                Assert.False(login.CheckLogin(1, "a123456789-01", "pw", out mcname, out mcpw));
            }

            Assert.Equal("", mcname);
            Assert.Equal("", mcpw);
            using (RegistryKey key = OpenFenvivia())
            {
                //Mono 重新讀取登錄檔時,空的二進位值讀成不存在
                Assert.Empty((byte[])key.GetValue("Account", new byte[0]));
                Assert.Empty((byte[])key.GetValue("Password", new byte[0]));
            }
        }

        [Fact]
        public void Server_answer_is_decoded_with_the_key_it_was_encoded_with()
        {
            using (TestLogin login = new TestLogin(true))
            {
                // A key with a dash and text containing non-ASCII characters and separators must
                // come back unchanged.
                Assert.Equal("SUCCESS|帳號@碼", login.RoundTrip("A123456789-01", "SUCCESS|帳號@碼"));
            }
        }

        [Fact]
        public void Getmonth_is_the_current_month()
        {
            // Both sides read the clock, so they can differ only if the month changes between the
            // two reads.
            Assert.Equal(DateTime.Now.Month, new BelnoNo.Dornerel.BelnoNo().getmonth());
        }
    }//class LoginTests end

    /// <summary>
    /// 元件版本控管的判斷
    /// </summary>
    public class ComponentInfosTests
    {
        /// <summary>
        /// Names not defined in enuComponentName are skipped, so these cases rely on MC, BK and DF
        /// being defined there.
        /// </summary>
        [Theory]
        [InlineData("", false, true)]
        [InlineData("MC,9.0,0|BK,1.2,0|DF,2.1,0", false, true)]
        [InlineData("MC,9.0,0|BK,1.3,1|DF,2.1,0", true, true)]
        [InlineData("MC,8.0,2|BK,1.3,1|DF,2.1,0", true, false)]
        public void Levels_decide_dialog_and_pass(string infos, bool showDialog, bool pass)
        {
            ComponentInfos componentInfos = new ComponentInfos();
            // Empty input splits into one item with fewer than three fields, which is skipped, so
            // the defaults false and true remain. Any level 1 or 2 sets the dialog flag, and any
            // level 2 clears pass; the last case has both a 2 and a 1.
            componentInfos.setComponetInfo(infos);
            Assert.Equal(showDialog, componentInfos.IsShowDialog);
            Assert.Equal(pass, componentInfos.VerCheckIsPass);
            // CallArgs keeps the raw input even when entries are skipped.
            Assert.Equal(infos, componentInfos.CallArgs);
        }
    }//class ComponentInfosTests end
}
