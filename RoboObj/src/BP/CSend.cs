using System;
using System.Net;
using System.Net.Mail;
using log4net;

namespace RoboObj.BP
{
    /// <summary>
    /// Sends the alert mails of the checks over SMTP with the settings of a CConfig.
    /// </summary>
    public class CSend
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CSend));

        /// <summary>
        /// Sends one mail; attachment names a file to attach, none when empty. A failure to send
        /// is logged and does not stop the caller.
        /// </summary>
        public void Email(CConfig config, string subject, string body, string to, string attachment)
        {
            try
            {
                using (MailMessage mail = new MailMessage(config.SMTPSenderEmail, to, subject, body))
                using (SmtpClient smtp = new SmtpClient(config.OutMailServer, config.SMTPPort))
                {
                    if (!string.IsNullOrEmpty(attachment))
                    {
                        mail.Attachments.Add(new Attachment(attachment));
                    }
                    smtp.EnableSsl = config.UseSSL;
                    if (!string.IsNullOrEmpty(config.SMTPUsername))
                    {
                        smtp.Credentials = new NetworkCredential(config.SMTPUsername, config.SMTPPassword);
                    }
                    smtp.Send(mail);
                    log.DebugFormat("email '{0}' sent to {1}", subject, to);
                }
            }
            catch (Exception ex) { log.Error(string.Format("Error send email '{0}' to {1}", subject, to), ex); }
        }
    }
}
