/*
 * Main launcher window that sets up its controls, hands itself and the process command-line
 * arguments to a LauncherWorker, and changes buttons and status text as results come back. The
 * public setters can be called from any thread: off the UI thread they re-invoke themselves
 * through the form's Invoke. PatchComplete picks which buttons are enabled for each result.
 * Closing the form checks for patch failures, optionally sends the collected log lines, and then
 * releases the worker. The window has no border, so the mouse handlers drag it, and link popups
 * from the embedded web view open in an external browser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SuperRumble_Launcher
{
    public partial class Launcher : Form
    {
        /// <summary>
        /// Set on left-button down and cleared on left-button up; MouseMove moves the form only
        /// while it is true.
        /// </summary>
        private bool IsLeftMouseBtnDown = false;
        /// <summary>
        /// Last cursor position in screen coordinates, updated on every drag step so each move
        /// applies only the change since the previous event.
        /// </summary>
        private Point MousePoint;
        /// <summary>
        /// Outcome handed to PatchComplete; each value selects a different set of enabled buttons
        /// and a different status text.
        /// </summary>
        public enum LAUNCHER_RESULT
        {
            SUCCESS_RESULT = 0,
            FAIL_WEBCERTIFY    ,
            FAIL_DOWNLOAD      ,
            FAIL_FILECHECK,
        }
        /// <summary>
        /// Selects which label and bar pair a setter targets: FILECHECK maps to
        /// CompressLabel/CompressBar, DOWNLOAD maps to DownloadLabel/DonwloadBar.
        /// </summary>
        public enum LAUNCHER_WORK
        {
            LAUNCHER_FILECHECK = 0,
            LAUNCHER_DOWNLOAD,
        }
        private delegate void SetVisible(Control VisibleControl,bool IsVibible);
        /// <summary>
        /// Invoke blocks the calling thread until the UI thread has applied the change. The other
        /// setters below use the same pattern.
        /// </summary>
        public void SetControlVisible(Control VisibleControl,bool IsVibible)
        {
            if (VisibleControl.InvokeRequired)
            {
                SetVisible InvokeDelegate = SetControlVisible;
                this.Invoke(InvokeDelegate, VisibleControl, IsVibible);
            }
            else
            {
                VisibleControl.Visible = IsVibible;
            }
        }
        private delegate void SetEnable(Control EnableControl, bool Enable);
        public void SetControlEnable(Control EnableControl, bool Enable)
        {
            if (EnableControl.InvokeRequired)
            {
                SetEnable InvokeDelegate = SetControlEnable;
                this.Invoke(InvokeDelegate, EnableControl, Enable);
            }
            else
            {
                EnableControl.Enabled = Enable;
            }
        }
        /// <summary>
        /// Both wrappers only forward to SetControlEnable, so the control that is passed, not the
        /// method name, decides which button changes.
        /// </summary>
        public void SetStartBtnEnable(Control EnableControl, bool Enable)
        {
            SetControlEnable(EnableControl, Enable);
        }
        public void SetCheckBtnEnable(Control EnableControl, bool Enable)
        {
            SetControlEnable(EnableControl, Enable);
        }
        private delegate void SetLabelBlock(LAUNCHER_WORK eWork, string Value);
        /// <summary>
        /// Any value outside the two enum members falls to the default branch and writes
        /// DownloadLabel. The marshalled call passes eWork rather than the label, so the lookup
        /// runs again on the UI thread.
        /// </summary>
        public void SetLabelBlockValue(LAUNCHER_WORK eWork,string Value)
        {
            Label TargetLabel;
            switch (eWork)
            {
                default:TargetLabel = DownloadLabel; break;
                case LAUNCHER_WORK.LAUNCHER_FILECHECK: TargetLabel = CompressLabel; break;
                case LAUNCHER_WORK.LAUNCHER_DOWNLOAD:  TargetLabel = DownloadLabel; break;
            }
            if (TargetLabel.InvokeRequired)
            {
                SetLabelBlock InvokeDelegate = SetLabelBlockValue;
                this.Invoke(InvokeDelegate, eWork, Value);
            }
            else
            {
                TargetLabel.Text = Value;
            }
        }

        private delegate void SetProgressBar(LAUNCHER_WORK eWork, int Value);
        /// <summary>
        /// Value is a percentage: the bar width becomes PROG_MAX_SIZE * Value / 100, truncated to
        /// int, and the height is kept. For example, 50 gives half of PROG_MAX_SIZE and 0 collapses
        /// the bar to zero width. Values outside 0 to 100 are not clamped.
        /// </summary>
        public void SetProgrebarValue(LAUNCHER_WORK eWork,int Value)
        {
            PictureBox TargetProgressbar;
            switch (eWork)
            {
                default: TargetProgressbar = DonwloadBar; break;
                case LAUNCHER_WORK.LAUNCHER_FILECHECK: TargetProgressbar = CompressBar; break;
                case LAUNCHER_WORK.LAUNCHER_DOWNLOAD:  TargetProgressbar = DonwloadBar; break;
            }
            if (TargetProgressbar.InvokeRequired)
            {
                SetProgressBar InvokeDelegate = SetProgrebarValue;
                this.Invoke(InvokeDelegate, eWork, Value);
            }
            else
            {
                float fValue = Value * 0.01f;
                float fWidth = PatchToolLibrary.DEFINE.PROG_MAX_SIZE * fValue;
                TargetProgressbar.Size = new Size((int)fWidth, TargetProgressbar.Size.Height);
            }
        }

        private delegate void SetRichtextBlock(string Value);
        public void SetWorkTextValue(string Value)
        {
            if (WorkText.InvokeRequired)
            {
                SetRichtextBlock InvokeDelegate = SetWorkTextValue;
                this.Invoke(InvokeDelegate, Value);
            }
            else
            {
                WorkText.Text = Value;
            }
        }

        /// <summary>
        /// A single worker is created with the form, and PatchStart, the buttons and FormClosing
        /// all drive this same instance.
        /// </summary>
        private LauncherWorker m_LauncherWorker = new LauncherWorker();

        public Launcher()
        {
            InitializeComponent();

            // The buttons stay disabled until PatchComplete reports a result, so the game or a
            // file check can't be started while the first version check runs.
            SetControlEnable(BtnGameStart,false);
            SetControlEnable(BtnCheckFile, false);
            SetControlEnable(BtnSetting, false);
            SetWorkTextValue("게임 버전을 확인중입니다");

            // PatchStart runs inside the constructor, before the form is shown, and the log
            // handler is attached only after it returns.
            PatchStart();

            PatchToolLibrary.PatchToolLog.OnOutLog += Log;
        }



        /// <summary>
        /// Receives PatchToolLog output; the body does nothing with it.
        /// </summary>
        private void Log(string LogText)
        {

        }

        /// <summary>
        /// Clears both labels and bars and turns file-check mode off before calling Init with the
        /// form and the command-line arguments, whose first element is the executable path. The
        /// buttons are disabled again afterwards.
        /// </summary>
        public void PatchStart()
        {

            SetLabelBlockValue(LAUNCHER_WORK.LAUNCHER_FILECHECK, "");
            SetLabelBlockValue(LAUNCHER_WORK.LAUNCHER_DOWNLOAD, "");
            SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_FILECHECK, 0);
            SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_DOWNLOAD, 0);
            m_LauncherWorker.SetFileCheck(false);
            m_LauncherWorker.Init(this, Environment.GetCommandLineArgs());

            SetControlEnable(BtnSetting, false);
            SetControlEnable(BtnGameStart, false);
            SetControlEnable(BtnCheckFile, false);
        }

        /// <summary>
        /// On success the version is saved before the buttons are enabled. A login failure disables
        /// every button, leaving only Close. Download and file-check failures keep Setting and
        /// CheckFile enabled so a file check can still be started, while Start stays off.
        /// </summary>
        public void PatchComplete(LAUNCHER_RESULT Result)
        {
            switch(Result)
            {
                case LAUNCHER_RESULT.SUCCESS_RESULT:
                    m_LauncherWorker.SaveVersion();
                    SetWorkTextValue("게임 실행이 가능합니다");
                    SetControlEnable(BtnSetting, true);
                    SetControlEnable(BtnGameStart, true);
                    SetControlEnable(BtnCheckFile, true);
                    break;
                case LAUNCHER_RESULT.FAIL_WEBCERTIFY:
                    SetControlEnable(BtnSetting, false);
                    SetControlEnable(BtnGameStart, false);
                    SetControlEnable(BtnCheckFile, false);
                    SetWorkTextValue("로그인 인증 실패.");
                    SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_FILECHECK, 0);
                    SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_DOWNLOAD,  0);
                    break;
                case LAUNCHER_RESULT.FAIL_DOWNLOAD:
                    SetControlEnable(BtnSetting, true);
                    SetControlEnable(BtnGameStart, false);
                    SetControlEnable(BtnCheckFile, true);
                    SetWorkTextValue("패치 다운로드 실패. 네트워크 연결 상태가 좋지 않습니다");
                    SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_FILECHECK, 0);
                    SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_DOWNLOAD, 0);
                    break;
                case LAUNCHER_RESULT.FAIL_FILECHECK:
                    SetControlEnable(BtnSetting, true);
                    SetControlEnable(BtnGameStart, false);
                    SetControlEnable(BtnCheckFile, true);
                    SetWorkTextValue("패치 실패. 무결성 검사를 실행해주세요");
                    SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_FILECHECK, 0);
                    SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_DOWNLOAD, 0);

                    // OK disables only Setting and asks the worker to retry the failed files;
                    // Start and CheckFile keep the states set just above. Cancel leaves every
                    // button as it is.
                    if (MessageBox.Show("일부 패치 파일에 업데이트가 실패하였습니다.\n 해당 업데이트를 추가로 진행하시겠습니까? ", "오류", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        SetControlEnable(BtnSetting, false);
                        m_LauncherWorker.RetryFailedFile();
                    }


                    break;

            }
        }

        private delegate void ErrorMessageBoxDelegate(string Text);

        /// <summary>
        /// Shows the message in a modal box owned by the form, then exits the application once it
        /// is dismissed, so any error routed here ends the launcher.
        /// </summary>
        public void ErrorMessageBox(string Text)
        {
            if (this.InvokeRequired)
            {
                ErrorMessageBoxDelegate InvokeDelegate = ErrorMessageBox;
                this.Invoke(InvokeDelegate, Text);
            }
            else
            {
                MessageBox.Show(this, Text);
                Application.Exit();
            }
        }
        private void BtnClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Runs on any close, including Application.Exit from BtnClose or ErrorMessageBox. The
        /// failure state is read before the file log is released. If the user agrees, each
        /// collected log line is sent separately with code 3. The worker is released last on every
        /// path.
        /// </summary>
        private void LauncherFormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_LauncherWorker != null)
            {
                bool bError = m_LauncherWorker.CheckPatchFailed();
                PatchToolLibrary.PatchToolLog.ReleaseFileLog();

                if (bError)
                {
                    if (MessageBox.Show("패치가 정상적으로 이루어지지 않았습니다. 해당 정보를 전달해 주시면, 빠른 문제 해결에 도움이 됩니다.\n Log파일을 전달 하겠습니까?", "Error", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        List<string> Text = PatchToolLibrary.PatchToolLog.GetStringLogs();
                        for (int i = 0; i < Text.Count; i++)
                        {
                            m_LauncherWorker.SendErrorLog(3, Text[i]);
                        }
                    }
                }
                m_LauncherWorker.ReleaseWoker();
            }
        }

        /// <summary>
        /// Switches the worker's job to RUN_CLINET and runs it; the button is enabled only by
        /// PatchComplete's success branch.
        /// </summary>
        private void BtnGameStart_Click(object sender, EventArgs e)
        {
            m_LauncherWorker.SetWork(PatchToolLibrary.DEFINE.RUN_CLINET);
            m_LauncherWorker.Work();
        }

        private void Launcher_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                IsLeftMouseBtnDown = true;
                MousePoint = System.Windows.Forms.Cursor.Position;
            }
        }

        /// <summary>
        /// Example: a cursor moving from (500,300) to (510,295) gives iDragX -10 and iDragY 5, so
        /// the form moves 10 right and 5 up, following the cursor.
        /// </summary>
        private void Launcher_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (IsLeftMouseBtnDown && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                System.Drawing.Point CurPos = System.Windows.Forms.Cursor.Position;
                int iDragX = MousePoint.X - CurPos.X;
                int iDragY = MousePoint.Y - CurPos.Y;
                Location = new System.Drawing.Point(Left - iDragX, Top - iDragY);
                MousePoint = CurPos;
            }
        }

        private void Launcher_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                IsLeftMouseBtnDown = false;
            }
        }

        /// <summary>
        /// Hides the CheckFile button again, since Setting is what makes it visible. It then locks
        /// all buttons, clears progress, and reruns the job from DOWNLOAD_PATCHLIST with file-check
        /// mode on.
        /// </summary>
        private void BtnCheckFile_Click(object sender, EventArgs e)
        {
            SetControlVisible(BtnCheckFile, !BtnCheckFile.Visible);
            SetControlEnable(BtnGameStart, false);
            SetControlEnable(BtnCheckFile, false);
            SetControlEnable(BtnSetting, false);
            SetWorkTextValue("게임 파일을 확인중입니다");
            SetLabelBlockValue(LAUNCHER_WORK.LAUNCHER_FILECHECK, "");
            SetLabelBlockValue(LAUNCHER_WORK.LAUNCHER_DOWNLOAD,  "");
            SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_FILECHECK,0);
            SetProgrebarValue(LAUNCHER_WORK.LAUNCHER_DOWNLOAD, 0);
            m_LauncherWorker.SetFileCheck(true);
            m_LauncherWorker.SetWork(PatchToolLibrary.DEFINE.DOWNLOAD_PATCHLIST);
            m_LauncherWorker.Work();
        }

        /// <summary>
        /// BtnCheckFile starts hidden and sits almost exactly over the Start button, so this toggle
        /// swaps which of the two is shown.
        /// </summary>
        private void BtnSetting_Click(object sender, EventArgs e)
        {
            SetControlVisible(BtnCheckFile, !BtnCheckFile.Visible);
        }

        /// <summary>
        /// Cancels the embedded browser's own popup and opens an external browser instead, passing
        /// the control's StatusText at that moment as the URL.
        /// </summary>
        private void NewWindowRequested(object sender, CancelEventArgs e)
        {
            WebBrowser Broswer = sender as WebBrowser;

            if (Broswer != null)
            {
                e.Cancel = true;

                // Defaults to msedge.exe. The per-user http UserChoice ProgId replaces it when it
                // contains chrome, firefox, safari or opera, checked in that order and without
                // regard to case. A missing key or value keeps the default.
                String strBrowser = "msedge.exe";
                using (RegistryKey userChoiceKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\Shell\\Associations\\UrlAssociations\\http\\UserChoice"))
                {
                    if (userChoiceKey != null)
                    {
                        object progIdValue = userChoiceKey.GetValue("Progid");
                        if (progIdValue != null)
                        {
                            if (progIdValue.ToString().ToLower().Contains("chrome"))
                                strBrowser = "chrome.exe";
                            else if (progIdValue.ToString().ToLower().Contains("firefox"))
                                strBrowser = "firefox.exe";
                            else if (progIdValue.ToString().ToLower().Contains("safari"))
                                strBrowser = "safari.exe";
                            else if (progIdValue.ToString().ToLower().Contains("opera"))
                                strBrowser = "opera.exe";
                        }
                    }
                }

                // Wraps the text in quotes and encodes any embedded quotes as %22 so it stays a
                // single argument; a null StatusText becomes an empty quoted string.
                string strUrlArgument = "\"" + (Broswer.StatusText ?? "").Replace("\"", "%22") + "\"";
                ProcessStartInfo psi = new ProcessStartInfo(strBrowser, strUrlArgument);
                System.Diagnostics.Process.Start(psi);
            }
        }
    }
}
