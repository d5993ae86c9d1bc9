/*
 * Runs CheckEmailAccount against the mail servers of Servers. Mails are delivered over SMTP into
 * the shared Maildir and the check reads the mailbox. The tests then count what is left there,
 * which alerts went to Admin, and whether the recovery command created Trace.
 */
using System.IO;
using System.Linq;
using RoboFaxCtrl.BP;
using Xunit;

namespace RoboFax.Tests
{
    public class CheckEmailAccountTests : Servers
    {
        [Theory]
        [InlineData("Fax RF-1 COMPLETED", false)]
        [InlineData("Fax RF-2 FAILED", true)]
        public void MatchingMailIsDeletedAndAlertsOnFailure(string subject, bool failed)
        {
            Deliver("hello");
            Deliver(subject);
            Deliver("Fax RF-9 COMPLETED");
            // The tag is the second word of the subject, e.g. "Fax RF-2 FAILED" gives RF-2, so
            // only one of the three delivered mails matches.
            new CCheckProcess().CheckEmailAccount(Test(subject.Split(' ')[1]), Config);
            string[] alerts = Alerts();
            Assert.Equal(failed ? 1 : 0, alerts.Length);
            if (failed)
            {
                Assert.Contains("Subject: RoboFax Notification [EML]", alerts[0]);
                Assert.Contains(subject, alerts[0]);
            }
            // Leaving the alerts aside, only the matching mail should be gone, and the "hello" and
            // RF-9 mails stay.
            string[] others = Mails().Except(alerts).ToArray();
            Assert.Equal(2, others.Length);
            Assert.DoesNotContain(others, m => m.Contains("Subject: " + subject));
            Assert.False(File.Exists(Trace));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MailboxWithoutMatchAlertsAndRunsCommand(bool hasMail)
        {
            // With hasMail set, the mailbox holds a mail with no Subject header, which must
            // neither match nor stop the check. Either way, no match means one [EML] alert and a
            // run of the command.
            if (hasMail)
            {
                // A mail without a subject, put straight into the mailbox.
                File.WriteAllText(Path.Combine(Maildir, "new", "1.nosubject"), "From: fax@example.com\r\n\r\nfax result\r\n");
            }
            new CCheckProcess().CheckEmailAccount(Test("RF-3"), Config);
            Assert.Contains("Subject: RoboFax Notification [EML]", Assert.Single(Alerts()));
            Assert.True(File.Exists(Trace));
            Assert.Equal(hasMail ? 2 : 1, Mails().Length);
        }
    }
}
