/*
 * Modal login window built in code, with rows for name, password and server, plus login and cancel
 * buttons. The login button passes the inputs to the supplied BrokerLogin's CheckLogin. Only on
 * success does it copy the out values to MCName and MCPassword, save settings and set
 * DialogResult.OK, which closes the form. On failure the window stays open and the properties stay
 * empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MCTP.Dornerel.Properties;

namespace MCTP.Dornerel
{
    /// <summary>
    /// 登入視窗
    /// </summary>
    class LoginForm : Form
    {
        private readonly Fenvivia.BrokerLogin brokerLogin;

        private readonly TextBox txtName = new TextBox();

        private readonly TextBox txtPW = new TextBox { PasswordChar = '*' };

        private readonly ComboBox cboServer = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        /// <summary>
        /// 交給看盤軟體的帳號
        /// </summary>
        public string MCName { get; private set; } = string.Empty;

        /// <summary>
        /// 交給看盤軟體的密碼
        /// </summary>
        public string MCPassword { get; private set; } = string.Empty;

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="login">期貨商登入</param>
        public LoginForm(Fenvivia.BrokerLogin login)
        {
            brokerLogin = login;
            Text = "登入";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(260, 140);
            cboServer.Items.AddRange(new object[] { "正式", "模擬" });
            // The saved index must be -1, 0 or 1 to match the two items added above; any other
            // value makes SelectedIndex throw.
            cboServer.SelectedIndex = Settings.Default.SeverSelect;
            AddRow("帳號", txtName, 0);
            AddRow("密碼", txtPW, 1);
            AddRow("伺服器", cboServer, 2);
            Button btnLogin = new Button { Text = "登入", Location = new Point(80, 105) };
            // Because the button carries a DialogResult, it closes the modal form without a click
            // handler; together with CancelButton, Escape does the same.
            Button btnCancel = new Button { Text = "取消", Location = new Point(165, 105), DialogResult = DialogResult.Cancel };
            btnLogin.Click += btnLogin_Click;
            Controls.AddRange(new Control[] { btnLogin, btnCancel });
            AcceptButton = btnLogin;
            CancelButton = btnCancel;
        }// LoginForm(Fenvivia.BrokerLogin login) end

        /// <summary>
        /// 加入一列標籤與輸入欄
        /// </summary>
        private void AddRow(string text, Control control, int row)
        {
            Controls.Add(new Label { Text = text, Location = new Point(12, 15 + row * 30), AutoSize = true });
            // Rows are 30 pixels apart, and each label sits 3 pixels below its input. For example,
            // row 2 puts the label at y=75 and the control at y=72.
            control.SetBounds(80, 12 + row * 30, 160, 23);
            Controls.Add(control);
        }//AddRow end

        /// <summary>
        /// 登入:成功時儲存設定並關閉視窗,失敗時留在視窗
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            string mcname, mcpw;
            // The combo box position becomes serverIndex: 0 for the first item, 1 for the second.
            if (brokerLogin.CheckLogin(cboServer.SelectedIndex, txtName.Text, txtPW.Text, out mcname, out mcpw))
            {
                MCName = mcname;
                MCPassword = mcpw;
                // Settings are saved only after a successful check, so a failed attempt writes
                // nothing.
                Settings.Default.Save();
                DialogResult = DialogResult.OK;
            }
        }//btnLogin_Click end
    }//class LoginForm end
}
