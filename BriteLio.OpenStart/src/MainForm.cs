using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System;
using System.Windows.Forms;

namespace BriteLio.OpenStart
{
    /// <summary>
    /// Hidden helper window that sends one result message to the caller's window and then disposes
    /// itself.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// WM_COPYDATA
        /// </summary>
        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// 发送消息
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(int hWnd, int msg, int wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// 消息结构体
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;  //发送的数据大小
            /// <summary>
            /// Marshalled as a null-terminated ANSI string, so cbData must also count the
            /// terminating byte.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)] public string lpData;
        }

        [DllImport("BriteLio.Support.dll", CharSet = CharSet.Ansi)]
        public static extern string GetPrintReceiverPhone(string apiUrl, string secret, string orderSn, string maskReceiverPhone);

        private System.ComponentModel.IContainer components = null;

        public MainForm(string apiUrl, string apiUrlSecret, int hWnd, string orderSn, string printType,string dwData)
        {
            InitializeComponent();
            this.CreateHandle();

            // The lookup runs off the UI thread so the dialog loop keeps running. Dispose is
            // marshalled back through Invoke because the form belongs to the UI thread, and
            // disposing it ends ShowDialog. The handle is created first, so Invoke has a window to
            // reach even when the lookup answers before ShowDialog has started.
            new System.Threading.Thread(() =>
            {
                var receiverPhone = MainForm.GetPrintReceiverPhone(apiUrl, apiUrlSecret, orderSn, "");

                // The receiving window must split on "<<<※>>>" and expect the fields in the order
                // type, order number, phone.
                var messageContent = printType + "<<<※>>>" + orderSn + "<<<※>>>" + receiverPhone;

                COPYDATASTRUCT cds;
                // The caller's dwData is echoed back plus one, so "7" comes back as 8. A
                // non-numeric value throws here, on the worker thread.
                cds.dwData = int.Parse(dwData)+ 1;
                // Byte length in the system ANSI code page plus one for the null terminator. For
                // "A<<<※>>>B", that is its encoded byte count + 1.
                cds.cbData = System.Text.Encoding.Default.GetBytes(messageContent).Length + 1;
                cds.lpData = messageContent;

                // This call blocks until the target window has handled the message.
                MainForm.SendMessage(hWnd, MainForm.WM_COPYDATA, 0, ref cds);

                this.Invoke(new Action(() => { this.Dispose(); }));
            }).Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(207, 41);
            this.Name = "MainForm";
            this.Opacity = 0D;
            this.Text = "1";

            this.ResumeLayout(false);
        }

        #endregion
    }
}
