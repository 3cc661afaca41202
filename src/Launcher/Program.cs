/*
 * Entry point that installs handlers for exceptions on the UI thread and on other threads, then
 * runs the WinForms message loop with FormStart. The outer catch and both handlers build a
 * timestamped text with the exception's type or message and stack trace, then pass it to
 * IndicatorCalculator.LogState.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;


namespace Launcher
{
    static class AppEntry
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main()
        {
            // Order matters: WinForms throws InvalidOperationException if the exception mode is
            // set after a window or control exists. The handlers are attached before Run, so
            // failures during startup are caught too.
            try
            {
                // 设置应用程序处理异常方式：ThreadException处理
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                //处理UI异常
                Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
                // 处理非UI线程异常
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Blocks until the start form closes; an exception escaping it lands in the catch
                // below and is logged in the same format as the handlers use.
                Application.Run(new CTPUI.FormStart());
            }
            catch (System.Exception a)
            {
                string x = string.Empty;
                string y = "出现应用程序未处理的异常：" + DateTime.Now.ToString() + "\r\n";
                if (a != null)
                {
                    x = string.Format(y + "异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", a.GetType().Name, a.Message, a.StackTrace);
                }
                else
                {
                    x = string.Format("应用程序线程错误:{0}", a);
                }
                TechnicalIndicators.IndicatorCalculator.LogState(x);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static void OnThreadException(object a, ThreadExceptionEventArgs b)
        {
            string x = string.Empty;
            string y = "出现应用程序未处理的异常：" + DateTime.Now.ToString() + "\r\n";
            System.Exception t = b.Exception;
            if (t != null)
            {
                x = string.Format(y + "异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", t.GetType().Name, t.Message, t.StackTrace);
            }
            else
            {
                x = string.Format("应用程序线程错误:{0}", b);
            }
            TechnicalIndicators.IndicatorCalculator.LogState(x);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static void OnUnhandledException(object a, UnhandledExceptionEventArgs b)
        {
            string msg = "";
            // ExceptionObject need not be an Exception; in that case the cast gives null and the
            // event arguments themselves are formatted.
            System.Exception error = b.ExceptionObject as System.Exception;
            string content = "出现应用程序未处理的异常：" + DateTime.Now.ToString() + "\r\n";

            if (error != null)
            {
                msg = string.Format(content + "Application UnhandledException:{0};\n\r堆栈信息:{1}", error.Message, error.StackTrace);
            }
            else
            {
                msg = string.Format("Application UnhandledError:{0}", b);
            }
            TechnicalIndicators.IndicatorCalculator.LogState(msg);
        }
    }
}
