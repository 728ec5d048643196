using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SuperRumble_Launcher
{
    internal static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {


            // The count includes this process, so more than one means another launcher is already
            // running.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName.ToUpper()).Length > 1) //  실행 프로세스로 존재 여부 확인
            {       // 존재
                // Returning here skips the form, so the second instance exits without patching.
                MessageBox.Show("런처가 이미 실행 중입니다.");        //   메세지 풍선 셋팅
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Launcher());
        }
    }
}
