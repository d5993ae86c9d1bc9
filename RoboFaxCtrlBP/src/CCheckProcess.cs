/*
 * Verifies that a fax test case produced its notification through one of three channels: a text
 * file dropped in a folder, a message in a POP3 mailbox, or the status returned by a web service.
 * Each channel has its own public method that takes the test's settings and the shared config.
 * CheckFileDrop uses ReadContent to find the test's tag in a file and ReadStatus to pull out its
 * status line. Failures are reported with CSend.Email to test.AdminEmail, and several failure
 * paths also call CAction.CMD with test.CmdLine and test.Argument. Apart from the static logger,
 * each call opens and closes its own resources.
 */
using System;
using System.Linq;
using RoboObj.BP;
using System.IO;
using RoboObj;
using System.Xml;
using System.Text.RegularExpressions;
using log4net;

namespace RoboFaxCtrl.BP
{
    public class CCheckProcess
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CCheckProcess));
        /// <summary>
        /// Only files whose name ends in "TXT", case-insensitively, count as results. Each one is
        /// checked on its own, so two files holding the tag can raise two alerts and two recovery runs.
        /// </summary>
        public void CheckFileDrop(CTestObj test, CConfig config)
        {
            log.Info("begin check file drop");
            // Set once any TXT file is seen, so after the loop it tells "no candidate files at
            // all" apart from "files present but none tagged".
            bool result = false;
            // Set once a TXT file holding the tag is found; with result true and this still false,
            // the run reports a missing notification.
            bool found = false;
            try
            {
                // A missing folder only sends an email; unlike the tag-related failures here, it
                // does not call CAction.CMD.
                if (Directory.Exists(test.NoticationDropFolder))
                {
                    // GetFiles with no pattern lists only the folder's top level, so files in
                    // subfolders are never checked.
                    foreach (string f in Directory.GetFiles(test.NoticationDropFolder))
                    {
                        log.DebugFormat("reading file: {0}", f);
                        if (f.ToUpper().EndsWith("TXT"))
                        {
                            result = true;
                            // ReadContent matches the tag case-sensitively; a null Tag would make
                            // Contains throw, and the outer catch would log it and abandon the
                            // rest of the scan.
                            bool b = ReadContent(test, f);
                            log.DebugFormat("check for tag in drop file: {0}", b);
                            if (b)
                            {
                                found = true;
                                // ReadStatus returns the whole first line that mentions STATUS,
                                // not just its value, so a line such as "Fax Status: Completed"
                                // passes the test below because COMPLETED stands as a word.
                                string s = ReadStatus(test, f);
                                log.DebugFormat("drop file status: {0}", s);
                                // A status line counts as success if it holds "OK" or "COMPLETED"
                                // as a word, in any case. An empty status, from a file with no
                                // STATUS line, counts as failure.
                                if (!Regex.IsMatch(s, @"\b(OK|COMPLETED)\b", RegexOptions.IgnoreCase))
                                {
                                    CSend send = new CSend();
                                    send.Email(config, "RoboFax Notification [FD]", string.Format("RoboFax test case status: {0}. Please check WelsaRix server. Thanks", s),
                                            test.AdminEmail, string.Empty);
                                    RoboFaxSvc.WF.CAction.CMD(test.CmdLine, test.Argument);
                                }
                                // A failed delete is logged and the loop moves on; the tagged file
                                // then stays in the folder and is read again on the next check.
                                try
                                {
                                    log.Debug("begin delete drop files...");
                                    File.Delete(f);
                                    // FileInfo still works after File.Delete because it only
                                    // parses the path.
                                    FileInfo fi = new FileInfo(f);
                                    // Sibling outputs are found by swapping the extension text in
                                    // the name, so "case1.TXT" gives "case1.PDF" and "case1.TIF"
                                    // in the same folder; each is deleted only if it exists, so a
                                    // missing one is no error.
                                    string pdf = string.Format("{0}\\{1}", fi.DirectoryName, fi.Name.Replace("TXT", "PDF").Replace("txt", "pdf"));
                                    string tif = string.Format("{0}\\{1}", fi.DirectoryName, fi.Name.Replace("TXT", "TIF").Replace("txt", "tif"));
                                    if (File.Exists(pdf))
                                    {
                                        File.Delete(pdf);
                                    }
                                    if (File.Exists(tif))
                                    {
                                        File.Delete(tif);
                                    }
                                    continue;
                                }
                                catch (Exception ex) { log.Error(string.Format("Error delete read file. {0} - {1}",f,ex.Message)); }
                            }

                        }
                    }
                    // Reached when TXT files existed but none carried the tag, which counts as a
                    // lost notification and triggers the recovery command.
                    if (result && !found)
                    {
                        CSend send = new CSend();
                        send.Email(config, "RoboFax Notification [FD]", string.Format("Unable to find test case '{0}' notification. Please check WelsaRix server. Thanks", test.TestCaseName),
                                    test.AdminEmail, string.Empty);
                        RoboFaxSvc.WF.CAction.CMD(test.CmdLine, test.Argument);
                    }
                    // With no TXT files at all nothing can be verified, so only an email is sent,
                    // with the folder as {0} and the tag as {1}.
                    if (!result)
                    {
                        CSend send = new CSend();
                        send.Email(
                            config,
                            "RoboFax Notification[FD]",
                            string.Format("No test case[{1}] exist in directory {0}. RoboFax unable to verify file drop result.", test.NoticationDropFolder,test.Tag),
                            test.AdminEmail,
                            string.Empty);
                    }
                }
                else
                {
                    log.DebugFormat("Directory {0} not exist", test.NoticationDropFolder);
                    CSend send = new CSend();
                    send.Email(
                        config,
                        "RoboFax Notification[FD]",
                        string.Format("Directory {0} does not exist. RoboFax unable to verify file drop result.", test.NoticationDropFolder),
                        test.AdminEmail,
                        string.Empty);
                }
            }
            catch (Exception ex) { log.Error("Check file drop error", ex); }
        }

        /// <summary>
        /// Scans line by line and stops at the first line whose upper-cased text contains STATUS,
        /// returning that line whole; if there is none, the empty string comes back, which the
        /// caller's regex treats as failure.
        /// </summary>
        private string ReadStatus(CTestObj test, string filepath)
        {
            string result = string.Empty;
            using (StreamReader sr = new StreamReader(filepath))
            {
                string message = string.Empty;
                while ((message = sr.ReadLine()) != null)
                {
                    if (message.ToUpper().Contains("STATUS"))
                    {
                        result = message;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true as soon as one line contains test.Tag using ordinal, case-sensitive
        /// matching; the using block closes the reader even when the loop exits early through
        /// break.
        /// </summary>
        private bool ReadContent(CTestObj test, string filepath)
        {
            bool result = false;
            using (StreamReader sr = new StreamReader(filepath))
            {
                string message = string.Empty;
                while ((message = sr.ReadLine()) != null)
                {
                    if (message.Contains(test.Tag))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        public void CheckEmailAccount(CTestObj test, CConfig config)
        {
            log.Info("begin check email acc " + test.Tag);
            // The using block disposes the POP3 client even if Connect, Authenticate or a parse
            // throws; this method has no catch of its own, so such exceptions reach the caller.
            using (LumiSoft.Net.POP3.Client.POP3_Client poper = new LumiSoft.Net.POP3.Client.POP3_Client())
            {
                // Connects on the standard POP3 port, 110, and logs in with the same SMTP
                // credentials from config that are used elsewhere.
                poper.Connect(config.InMailServer, LumiSoft.Net.WellKnownPorts.POP3);
                poper.Authenticate(config.SMTPUsername, config.SMTPPassword, false);
                // msgIndex advances in step with the foreach, so the matched message can be marked
                // through the Messages indexer.
                Int32 msgIndex = 0;
                bool result = false;
                if (poper.Messages.Count > 0)
                {
                    foreach (LumiSoft.Net.POP3.Client.POP3_ClientMessage message in poper.Messages)
                    {
                        LumiSoft.Net.Mail.Mail_Message item = LumiSoft.Net.Mail.Mail_Message.ParseFromByte(message.MessageToByte());
                        // Only the first message whose subject contains the tag, case-sensitively,
                        // is handled; later matches stay in the mailbox for a future run.
                        if (item.Subject != null && item.Subject.Contains(test.Tag))
                        {
                            log.Debug("Email notification for test " + test.Tag + " found.");
                            log.Debug("Email subject: " + item.Subject);
                            // A wrong status here only sends an email, without the recovery
                            // command that the not-found paths run.
                            if (!Regex.IsMatch(item.Subject, @"\b(OK|COMPLETED)\b", RegexOptions.IgnoreCase))
                            {
                                CSend send = new CSend();
                                send.Email(config, "RoboFax Notification [EML]", string.Format("Result for test case {0} return {1}. Please check WelsaRix server. Thanks.", test.TestCaseName, item.Subject),
                                         test.AdminEmail, string.Empty);
                            }
                            // Under POP3, a message marked for deletion is removed when the
                            // session ends, so the same notification is not found again on the
                            // next run.
                            poper.Messages[msgIndex].MarkForDeletion();
                            result = true;
                            break;
                        }
                        msgIndex++;
                    }
                    // Mail existed, but no subject held the tag, so this counts as a missing
                    // notification.
                    if (!result)
                    {
                        log.Debug("Email notification for tag " + test.Tag + " not found");
                        CSend send = new CSend();
                        send.Email(config, "RoboFax Notification [EML]", string.Format("Unable to find test case notification {1}[{0}]. Please check WelsaRix server. Thanks", test.Tag,test.TestCaseName),
                                 test.AdminEmail, string.Empty);
                        RoboFaxSvc.WF.CAction.CMD(test.CmdLine, test.Argument);
                    }
                }
                else
                {
                    // An empty mailbox is handled like a missing notification, with both an alert
                    // and the recovery command.
                    log.Debug("No email in mail box");
                    CSend send = new CSend();
                    send.Email(config, "RoboFax Notification [EML]", "Unable to find test case notification. Please check WelsaRix server. Thanks",
                                 test.AdminEmail, string.Empty);
                    RoboFaxSvc.WF.CAction.CMD(test.CmdLine, test.Argument);
                }
                poper.Disconnect();
            }
        }

        public void CheckMessageDetails(CTestObj test, CConfig config)
        {
            log.Info("begin check msg detail");
            // Without a message ID nothing is queried and the method returns silently.
            if (!string.IsNullOrEmpty(test.TestMsgID))
            {
                RoboFaxSvc.FXAPI.wfApi api = new RoboFaxSvc.FXAPI.wfApi();
                api.Url = string.Format(@"http://{0}/webservices/wfapi.asmx", test.ServerURL);
                string getdetail = api.GetMessageDetails(test.TestMsgID);
                // Fragment conformance lets the reader accept a response with several top-level
                // elements and no single root.
                XmlReader xml = XmlReader.Create(new StringReader(getdetail), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment });
                // ReadElementString reads forward in document order, so the response must list
                // MessageID, Status and Subject in that sequence or an XmlException is thrown.
                string msgid = xml.ReadElementString("MessageID");
                string status = xml.ReadElementString("Status");
                string subject = xml.ReadElementString("Subject");
            }
        }

        public string CheckMessageStatus(CTestObj test, CConfig config)
        {
            log.Info("begin check msg status");
            string result = string.Empty;
            // With no message ID, result stays empty, and the check below treats that as a
            // failure, raising the alert and the recovery command.
            if (!string.IsNullOrEmpty(test.TestMsgID))
            {
                RoboFaxSvc.FXAPI.wfApi api = new RoboFaxSvc.FXAPI.wfApi();
                api.Url = string.Format(@"http://{0}/webservices/wfapi.asmx", test.ServerURL);
                result = api.GetMessageStatus(test.TestMsgID);
                log.Debug(string.Format("Message status for test {0} : {1}", test.Tag, result));
            }
            // Only an exact match after upper-casing passes, so "Completed" succeeds but
            // "Completed with errors" fails.
            if (!result.ToUpper().Equals("COMPLETED"))
            {
                CSend send = new CSend();
                send.Email(config, "RoboFax Notification [API]", string.Format("Unable to find test case notification '{1}' or message return status {0}. Please check WelsaRix server. Thanks",result,test.TestCaseName),
                                 test.AdminEmail, string.Empty);
                RoboFaxSvc.WF.CAction.CMD(test.CmdLine, test.Argument);
            }
            // The raw status, or the empty string when no ID was set, goes back to the caller
            // whatever the outcome.
            return result;
        }
    }
}
