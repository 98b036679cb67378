/*
 * COM-visible login component for the charting software. ShowLoginDialog creates a
 * DornerelBrokerLogin and a LoginForm bound to it, runs the form modally, and hands back the
 * form's host username and password. getmonth only reads the local clock.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MCTP.Dornerel;

namespace BelnoNo.Dornerel
{
    /// <summary>
    /// 看盤軟體透過COM建立的登入元件
    /// </summary>
    [ComVisible(true)]
    [Guid("5C3E2B7A-8D41-4F6E-9A2C-1B7D3E5F9A60")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BelnoNo.Dornerel")]
    public class BelnoNo : IBelnoNo
    {
        /// <summary>
        /// 顯示登入視窗,登入成功才傳回看盤軟體的帳號與密碼
        /// </summary>
        /// <param name="MCusername">看盤軟體的帳號</param>
        /// <param name="MCpassword">看盤軟體的密碼</param>
        /// <returns>登入成功 = true,登入失敗或取消 = false</returns>
        public bool ShowLoginDialog(out string MCusername, out string MCpassword)
        {
            using (DornerelBrokerLogin brokerLogin = new DornerelBrokerLogin())
            using (LoginForm loginForm = new LoginForm(brokerLogin))
            {
                // Only the login button's success path sets DialogResult.OK; cancel, Escape or
                // closing the window give false.
                bool result = loginForm.ShowDialog() == DialogResult.OK;
                // These are read even on cancel. The form's properties start as empty strings and
                // change only on success, so a failed or cancelled dialog returns empty
                // credentials.
                MCusername = loginForm.MCName;
                MCpassword = loginForm.MCPassword;
                return result;
            }
        }//ShowLoginDialog end

        /// <summary>
        /// 取得目前月份
        /// </summary>
        /// <returns>目前月份</returns>
        public int getmonth()
        {
            return DateTime.Now.Month;
        }//getmonth() end
    }//class BelnoNo end
}
