/*
 * Opens the given address in a browser that fills the window, sends the cached cookie as an extra
 * request header, and shows the user id as the title.
 */
using System;
using System.Windows.Forms;

namespace BriteLio.OpenWork
{
    /// <summary>
    /// Main window: opens the page with the cached cookie and shows the user id as its title.
    /// </summary>
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        private WebBrowser webBrowser;

        public MainForm(string param, string cachedCookie, int userId)
        {
            InitializeComponent();

            this.Text = userId.ToString();
            // The extra headers are raw header text, so the line ends with CRLF; null post data
            // makes this a plain GET.
            this.webBrowser.Navigate(param, null, null, "Cookie: " + cachedCookie + "\r\n");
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
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Name = "webBrowser";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.webBrowser);
            this.Name = "MainForm";

            this.ResumeLayout(false);
        }

        #endregion
    }
}
