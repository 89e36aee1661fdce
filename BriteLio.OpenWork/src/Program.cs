/*
 * Runs the program with administrator rights, relaunching itself elevated with the same arguments
 * if needed. When elevated, it joins the arguments, splits them on '※' into a parameter, a cached
 * cookie and a numeric user id, and shows MainForm modally.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Principal;

namespace BriteLio.OpenWork
{
    static class Program
    {
        /// <summary>
        /// Windows Forms requires the main thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {

            // 識別子を取得
            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            // Principalを作成
            WindowsPrincipal wp =
                new WindowsPrincipal(wi);

            // プロセス上の管理者か調べる
            if (wp.IsInRole(WindowsBuiltInRole.Administrator))
            {
                //管理者として実行されているとき

                //通常処理

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                string paramString = "";
                // The arguments are joined back with single spaces, so spaces inside the original
                // arguments end up in the joined string too.
                for (int i = 0; i < args.Length; i++)
                {
                    paramString = paramString + args[i];
                    if (i + 1 < args.Length)
                        paramString = paramString + " ";
                }
                // At least three '※'-separated segments are needed, or indexing [1] or [2] throws;
                // e.g. "a b※c※5" gives param "a b", cookie "c", user id 5.
                string param = paramString.Split('※')[0];
                string cachedCookie = paramString.Split('※')[1];
                string userId = paramString.Split('※')[2];
                // int.Parse throws if the third segment is not an integer.
                MainForm form = new MainForm(param, cachedCookie, int.Parse(userId));
                form.ShowDialog();
                return;
            }
            else
            {
                //管理者として実行されていないとき

                //再起動処理

                // 現在のプロセスを表す ProcessStartInfo オブジェクトを作成
                System.Diagnostics.ProcessStartInfo psi =
                    new System.Diagnostics.ProcessStartInfo();
                // ProcessStartInfo のプロパティを設定
                //  起動するファイルのパスを取得
                psi.FileName = System.Windows.Forms.Application.ExecutablePath;
                //  引数を引き継ぐ
                string arguments = "";
                for (int i = 0; i < args.Length; i++)
                {
                    // Each argument is quoted and its inner quotes escaped, so an argument
                    // containing spaces reaches the elevated copy as one argument.
                    arguments = arguments + "\"" + args[i].Replace("\"", "\\\"") + "\"";
                    if (i + 1 < args.Length)
                        arguments = arguments + " ";
                }
                psi.Arguments = arguments;
                //  管理者として実行されるように設定する
                psi.Verb = "runas";

                // Process クラスを使用してプロセスを開始

                System.Diagnostics.Process.Start(psi);


                //プロセスを終了する
                System.Windows.Forms.Application.Exit();
            }
        }
    }
}
