namespace syvoVik
{
    using System;
    using System.Windows.Forms;
    using RegSoft;

    internal static class Program
    {
        /// <summary>
        /// Opens AlSend when the program is registered or the 10-day trial is not over.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            MyStringSecurity.createTimeCode();
            if (MyStringSecurity.checkReg() || !MyStringSecurity.checkTimeLimit())
            {
                Application.Run(new AlSend());
            }
            else
            {
                MessageBox.Show("试用期已过，请注册后使用！");
            }
        }
    }
}
