/*
 * Example host console program that stands in for the charting software's installer and caller. It
 * writes this program's folder into the current user's registry as RootDirectory, creates the
 * login component, shows its dialog, and prints the result, username, password and month.
 */
using System;
using Microsoft.Win32;
using BelnoNo.Dornerel;

namespace Host
{
    /// <summary>
    /// 看盤軟體端的範例:建立登入元件,顯示登入視窗並印出結果
    /// </summary>
    class Program
    {
        /// <summary>
        /// The login dialog is a Windows Forms window, so the thread must be single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            //如看盤軟體的安裝程式,設定安裝路徑為本程式的資料夾
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\TS Support\Dornerel MultiCharts64"))
            {
                key.SetValue("RootDirectory", AppDomain.CurrentDomain.BaseDirectory);
            }
            IBelnoNo login = new BelnoNo.Dornerel.BelnoNo();
            string username, password;
            Console.WriteLine(login.ShowLoginDialog(out username, out password));
            Console.WriteLine(username);
            Console.WriteLine(password);
            Console.WriteLine(login.getmonth());
        }//Main() end
    }//class Program end
}
