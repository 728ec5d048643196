namespace SuperRumble_Launcher
{
    partial class Launcher
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Launcher));
            this.MainWebBrowser = new System.Windows.Forms.WebBrowser();
            this.DownloadLabel = new System.Windows.Forms.Label();
            this.CompressLabel = new System.Windows.Forms.Label();
            this.WorkText = new System.Windows.Forms.Label();
            this.DonwloadBar = new System.Windows.Forms.PictureBox();
            this.CompressBar = new System.Windows.Forms.PictureBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.BtnCheckFile = new System.Windows.Forms.Button();
            this.BtnGameStart = new ImageButton();
            this.BtnSetting = new ImageButton();
            this.BtnClose = new ImageButton();
            ((System.ComponentModel.ISupportInitialize)(this.DonwloadBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CompressBar)).BeginInit();
            this.SuspendLayout();
            // 
            // MainWebBrowser
            // 
            this.MainWebBrowser.AllowWebBrowserDrop = false;
            this.MainWebBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainWebBrowser.IsWebBrowserContextMenuEnabled = false;
            this.MainWebBrowser.Location = new System.Drawing.Point(36, 36);
            this.MainWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.MainWebBrowser.Name = "MainWebBrowser";
            this.MainWebBrowser.ScrollBarsEnabled = false;
            this.MainWebBrowser.Size = new System.Drawing.Size(925, 419);
            this.MainWebBrowser.TabIndex = 2;
            this.MainWebBrowser.Url = new System.Uri("https://launcher.example/launcher/gamelauncher", System.UriKind.Absolute);
            this.MainWebBrowser.NewWindow += new System.ComponentModel.CancelEventHandler(this.NewWindowRequested);
            // 
            // DownloadLabel
            // 
            this.DownloadLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.DownloadLabel.BackColor = System.Drawing.Color.Transparent;
            this.DownloadLabel.ForeColor = System.Drawing.Color.White;
            this.DownloadLabel.Location = new System.Drawing.Point(604, 469);
            this.DownloadLabel.Name = "DownloadLabel";
            this.DownloadLabel.Size = new System.Drawing.Size(157, 18);
            this.DownloadLabel.TabIndex = 8;
            this.DownloadLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CompressLabel
            // 
            this.CompressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CompressLabel.BackColor = System.Drawing.Color.Transparent;
            this.CompressLabel.ForeColor = System.Drawing.Color.White;
            this.CompressLabel.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.CompressLabel.Location = new System.Drawing.Point(606, 519);
            this.CompressLabel.Name = "CompressLabel";
            this.CompressLabel.Size = new System.Drawing.Size(155, 20);
            this.CompressLabel.TabIndex = 9;
            this.CompressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // WorkText
            // 
            this.WorkText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.WorkText.BackColor = System.Drawing.Color.Transparent;
            this.WorkText.Cursor = System.Windows.Forms.Cursors.No;
            this.WorkText.ForeColor = System.Drawing.Color.White;
            this.WorkText.ImeMode = System.Windows.Forms.ImeMode.Close;
            this.WorkText.Location = new System.Drawing.Point(38, 469);
            this.WorkText.Name = "WorkText";
            this.WorkText.Size = new System.Drawing.Size(531, 18);
            this.WorkText.TabIndex = 10;
            // 
            // DonwloadBar
            // 
            this.DonwloadBar.BackColor = System.Drawing.Color.Transparent;
            this.DonwloadBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("DonwloadBar.BackgroundImage")));
            this.DonwloadBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.DonwloadBar.Location = new System.Drawing.Point(33, 501);
            this.DonwloadBar.Margin = new System.Windows.Forms.Padding(0);
            this.DonwloadBar.Name = "DonwloadBar";
            this.DonwloadBar.Size = new System.Drawing.Size(728, 14);
            this.DonwloadBar.TabIndex = 14;
            this.DonwloadBar.TabStop = false;
            // 
            // CompressBar
            // 
            this.CompressBar.BackColor = System.Drawing.Color.Transparent;
            this.CompressBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.CompressBar.Image = ((System.Drawing.Image)(resources.GetObject("CompressBar.Image")));
            this.CompressBar.Location = new System.Drawing.Point(32, 543);
            this.CompressBar.Margin = new System.Windows.Forms.Padding(0);
            this.CompressBar.Name = "CompressBar";
            this.CompressBar.Size = new System.Drawing.Size(728, 14);
            this.CompressBar.TabIndex = 15;
            this.CompressBar.TabStop = false;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // BtnCheckFile
            // 
            this.BtnCheckFile.BackColor = System.Drawing.Color.Transparent;
            this.BtnCheckFile.BackgroundImage = global::SuperRumble_Launcher.Properties.Resources.PopupButton_BG;
            this.BtnCheckFile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.BtnCheckFile.FlatAppearance.BorderSize = 0;
            this.BtnCheckFile.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.BtnCheckFile.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.BtnCheckFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnCheckFile.ForeColor = System.Drawing.Color.Transparent;
            this.BtnCheckFile.Location = new System.Drawing.Point(775, 490);
            this.BtnCheckFile.Margin = new System.Windows.Forms.Padding(0);
            this.BtnCheckFile.Name = "BtnCheckFile";
            this.BtnCheckFile.Size = new System.Drawing.Size(162, 79);
            this.BtnCheckFile.TabIndex = 19;
            this.BtnCheckFile.UseVisualStyleBackColor = false;
            this.BtnCheckFile.Visible = false;
            this.BtnCheckFile.Click += new System.EventHandler(this.BtnCheckFile_Click);
            // 
            // BtnGameStart
            // 
            this.BtnGameStart.BackColor = System.Drawing.Color.Transparent;
            this.BtnGameStart.BackgroundImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_R;
            this.BtnGameStart.DisableImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_R;
            this.BtnGameStart.FlatAppearance.BorderSize = 0;
            this.BtnGameStart.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnGameStart.HoverImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_Red_Hover;
            this.BtnGameStart.Location = new System.Drawing.Point(776, 490);
            this.BtnGameStart.Margin = new System.Windows.Forms.Padding(0);
            this.BtnGameStart.Name = "BtnGameStart";
            this.BtnGameStart.NoramlImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_Red;
            this.BtnGameStart.PressedImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_Red_Press;
            this.BtnGameStart.Size = new System.Drawing.Size(162, 79);
            this.BtnGameStart.TabIndex = 18;
            this.BtnGameStart.UseVisualStyleBackColor = false;
            this.BtnGameStart.Click += new System.EventHandler(this.BtnGameStart_Click);
            // 
            // BtnSetting
            // 
            this.BtnSetting.BackColor = System.Drawing.Color.Transparent;
            this.BtnSetting.BackgroundImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_B;
            this.BtnSetting.DisableImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_B;
            this.BtnSetting.FlatAppearance.BorderSize = 0;
            this.BtnSetting.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.BtnSetting.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.BtnSetting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnSetting.HoverImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_Blue_Hover;
            this.BtnSetting.ImageList = this.imageList1;
            this.BtnSetting.Location = new System.Drawing.Point(939, 490);
            this.BtnSetting.Margin = new System.Windows.Forms.Padding(0);
            this.BtnSetting.Name = "BtnSetting";
            this.BtnSetting.NoramlImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_Blue;
            this.BtnSetting.PressedImage = global::SuperRumble_Launcher.Properties.Resources.Button_BG_Blue_Press;
            this.BtnSetting.Size = new System.Drawing.Size(26, 79);
            this.BtnSetting.TabIndex = 17;
            this.BtnSetting.UseVisualStyleBackColor = false;
            this.BtnSetting.Click += new System.EventHandler(this.BtnSetting_Click);
            // 
            // BtnClose
            // 
            this.BtnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnClose.BackColor = System.Drawing.Color.Transparent;
            this.BtnClose.BackgroundImage = global::SuperRumble_Launcher.Properties.Resources.Close_Button;
            this.BtnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.BtnClose.DisableImage = global::SuperRumble_Launcher.Properties.Resources.Close_Button;
            this.BtnClose.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.BtnClose.FlatAppearance.BorderSize = 0;
            this.BtnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.BtnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.BtnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnClose.ForeColor = System.Drawing.Color.Transparent;
            this.BtnClose.HoverImage = global::SuperRumble_Launcher.Properties.Resources.Close_Button;
            this.BtnClose.Location = new System.Drawing.Point(967, 8);
            this.BtnClose.Margin = new System.Windows.Forms.Padding(0);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.NoramlImage = global::SuperRumble_Launcher.Properties.Resources.Close_Button;
            this.BtnClose.PressedImage = global::SuperRumble_Launcher.Properties.Resources.Close_Button_Press;
            this.BtnClose.Size = new System.Drawing.Size(22, 22);
            this.BtnClose.TabIndex = 3;
            this.BtnClose.UseVisualStyleBackColor = true;
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // Launcher
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(998, 600);
            this.ControlBox = false;
            this.Controls.Add(this.BtnCheckFile);
            this.Controls.Add(this.BtnGameStart);
            this.Controls.Add(this.BtnSetting);
            this.Controls.Add(this.CompressBar);
            this.Controls.Add(this.DonwloadBar);
            this.Controls.Add(this.WorkText);
            this.Controls.Add(this.CompressLabel);
            this.Controls.Add(this.DownloadLabel);
            this.Controls.Add(this.BtnClose);
            this.Controls.Add(this.MainWebBrowser);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Transparent;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Launcher";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SuperRumble Launcher";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LauncherFormClosing);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Launcher_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Launcher_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Launcher_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.DonwloadBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CompressBar)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.WebBrowser MainWebBrowser;
        private System.Windows.Forms.Label DownloadLabel;
        private System.Windows.Forms.Label CompressLabel;
        private System.Windows.Forms.Label WorkText;
        private System.Windows.Forms.PictureBox DonwloadBar;
        private System.Windows.Forms.PictureBox CompressBar;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.ComponentModel.BackgroundWorker backgroundWorker2;
        private System.Windows.Forms.ImageList imageList1;
        private ImageButton BtnClose;
        private ImageButton BtnSetting;
        private ImageButton BtnGameStart;
        private System.Windows.Forms.Button BtnCheckFile;
    }
}
