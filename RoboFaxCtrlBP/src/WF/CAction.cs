using System;
using System.Diagnostics;
using log4net;

namespace RoboFaxSvc.WF
{
    /// <summary>
    /// Runs the recovery command of a test case.
    /// </summary>
    public class CAction
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CAction));

        /// <summary>
        /// Runs cmdLine with args as a process and waits for it to end. An empty cmdLine runs
        /// nothing; a failure to start is logged and does not stop the caller.
        /// </summary>
        public static void CMD(string cmdLine, string args)
        {
            if (string.IsNullOrEmpty(cmdLine))
            {
                return;
            }
            try
            {
                log.DebugFormat("run command: {0} {1}", cmdLine, args);
                ProcessStartInfo info = new ProcessStartInfo(cmdLine, args);
                info.UseShellExecute = false;
                using (Process p = Process.Start(info))
                {
                    p.WaitForExit();
                    log.DebugFormat("command exit code: {0}", p.ExitCode);
                }
            }
            catch (Exception ex) { log.Error(string.Format("Error run command {0} {1}", cmdLine, args), ex); }
        }
    }
}
