/*
 * Runs the helper only with administrator rights. When elevated, it rejoins the arguments, splits
 * them on '※' into six fields and shows a MainForm that performs the lookup and reply. Otherwise
 * it relaunches itself with the runas verb and the same arguments, then exits.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Security.Principal;
using Microsoft.Win32;
using System.Diagnostics;

namespace BriteLio.OpenStart
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);

            if (windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Rejoining with single spaces restores values the shell split apart, e.g. args
                // {"a※b", "c"} give "a※b c".
                var customArgs = "";
                for (var i = 0; i < args.Length; i++)//获取多个参数
                {
                    customArgs += args[i];
                    if (i + 1 < args.Length)
                    {
                        customArgs += " ";
                    }
                }

                // Fields are positional: URL, secret, window handle, order number, dwData, print
                // type; fewer than six parts throws IndexOutOfRangeException.
                var apiUrl = customArgs.Split('※')[0];
                var apiUrlSecret = customArgs.Split('※')[1];
                var hWnd = customArgs.Split('※')[2];
                var orderSn = customArgs.Split('※')[3];
                var dwData = customArgs.Split('※')[4];
                var printType = customArgs.Split('※')[5];

                var mf = new MainForm(apiUrl, apiUrlSecret, int.Parse(hWnd), orderSn, printType, dwData);
                mf.ShowDialog();
            }
            else
            {
                var processInfo = new ProcessStartInfo();
                processInfo.FileName = Application.ExecutablePath;
                // Each argument is quoted and inner quotes escaped so embedded spaces survive the
                // relaunch.
                processInfo.Arguments = string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\""));
                processInfo.Verb = "runas";
                Process.Start(processInfo);
                Application.Exit();
            }
        }
    }
}
