/*
 * Holds the setup that every check test shares. The constructor points a CConfig at the servers
 * named by the ROBOFAX_* variables and empties the shared Maildir. Deliver, Mails and Alerts then
 * put mails in and read them back as text. Each test instance gets its own Trace path, and Dispose
 * removes that file. Parallel test runs are disabled for the assembly because all tests share one
 * Maildir, which each constructor clears.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using RoboObj;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoboFax.Tests
{
    /// <summary>
    /// The servers that servers.sh starts, found through its ROBOFAX_* variables, and the Maildir
    /// that both the SMTP and the POP3 server use.
    /// </summary>
    public abstract class Servers : IDisposable
    {
        protected const string Admin = "admin@example.com";
        protected static readonly string Host = Environment.GetEnvironmentVariable("ROBOFAX_HOST");
        protected static readonly string Maildir = Environment.GetEnvironmentVariable("ROBOFAX_MAILDIR");
        /// <summary>
        /// The file is not created here. The recovery command set by Test touches it, so its
        /// existence shows that the command ran.
        /// </summary>
        protected readonly string Trace = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        protected readonly CConfig Config = new CConfig();

        protected Servers()
        {
            // A missing ROBOFAX_HOST fails the test at once with this message, before the
            // int.Parse below would throw.
            Assert.True(Host != null, "run the tests through servers.sh");
            Config.InMailServer = Host;
            Config.OutMailServer = Host;
            Config.SMTPPort = int.Parse(Environment.GetEnvironmentVariable("ROBOFAX_SMTP_PORT"));
            Config.SMTPUsername = Environment.GetEnvironmentVariable("ROBOFAX_USER");
            Config.SMTPPassword = Environment.GetEnvironmentVariable("ROBOFAX_PASSWORD");
            Config.SMTPSenderEmail = "robofax@example.com";
            // Both new and cur are emptied so that each test counts only the mails it caused.
            foreach (string f in MailFiles())
            {
                File.Delete(f);
            }
        }

        /// <summary>A test case whose recovery command creates the file Trace.</summary>
        protected CTestObj Test(string tag)
        {
            return new CTestObj { Tag = tag, AdminEmail = Admin, CmdLine = "touch", Argument = Trace };
        }

        protected static string[] MailFiles()
        {
            // Unread mails sit in new and read ones in cur, and both are listed here.
            return Directory.GetFiles(Path.Combine(Maildir, "new")).Concat(Directory.GetFiles(Path.Combine(Maildir, "cur"))).ToArray();
        }

        /// <summary>The mails in the Maildir, alerts and the rest.</summary>
        protected static string[] Mails()
        {
            return MailFiles().Select(File.ReadAllText).ToArray();
        }

        protected static string[] Alerts()
        {
            // An alert is any mail that contains this subject prefix and is addressed to Admin.
            // Mails sent by Deliver go to SMTPSenderEmail, so they never count as alerts.
            return Mails().Where(m => m.Contains("Subject: RoboFax Notification") && m.Contains("To: " + Admin)).ToArray();
        }

        protected void Deliver(string subject)
        {
            // Sends without credentials, unlike CSend, and the mail lands in the shared Maildir.
            new SmtpClient(Host, Config.SMTPPort).Send("fax@example.com", Config.SMTPSenderEmail, subject, "fax result");
        }

        public virtual void Dispose()
        {
            // File.Delete does nothing when the command never created Trace.
            File.Delete(Trace);
        }
    }
}
