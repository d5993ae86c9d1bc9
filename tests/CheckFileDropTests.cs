/*
 * Runs CheckFileDrop on a temporary folder. Drop writes RESULT.TXT, whose lines carry the tag and
 * a status, together with PDF and TIF files of the same base name. The expected outcomes are as
 * follows. A result with the test's tag is deleted together with its companions, and only a FAILED
 * status sends an [FD] alert and runs the command. Results with other tags stay, and one alert
 * plus the command follow when no result carries the tag. A folder that holds no text result, or
 * that does not exist, alerts without running the command.
 */
using System;
using System.IO;
using RoboFaxCtrl.BP;
using RoboObj;
using Xunit;

namespace RoboFax.Tests
{
    public class CheckFileDropTests : Servers
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder name, which
        /// Drop creates only when needed.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        private void Drop(params string[] lines)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "RESULT.TXT"), lines);
            File.WriteAllText(Path.Combine(folder, "RESULT.PDF"), "pdf");
            File.WriteAllText(Path.Combine(folder, "RESULT.TIF"), "tif");
        }

        [Theory]
        [InlineData("STATUS: COMPLETED", false)]
        [InlineData("STATUS: FAILED", true)]
        public void TaggedResultIsDeletedWithCompanionsAndAlertsOnFailure(string status, bool failed)
        {
            Drop("tag RF-7", status);
            new CCheckProcess().CheckFileDrop(DropTest(), Config);
            Assert.Empty(Directory.GetFiles(folder));
            Assert.Equal(failed, File.Exists(Trace));
            string[] alerts = Alerts();
            Assert.Equal(failed ? 1 : 0, alerts.Length);
            if (failed)
            {
                Assert.Contains("Subject: RoboFax Notification [FD]", alerts[0]);
                Assert.Contains(status, alerts[0]);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ResultsForOtherTagsStayAndAlertOnceWhenTagIsMissing(bool tagged)
        {
            Drop(tagged ? "tag RF-7" : "tag RF-8", "STATUS: COMPLETED");
            File.WriteAllLines(Path.Combine(folder, "OTHER.TXT"), new[] { "tag RF-9", "STATUS: COMPLETED" });
            new CCheckProcess().CheckFileDrop(DropTest(), Config);
            // When tagged, the RF-7 result and both companions go and OTHER.TXT stays, which
            // leaves 1 file. When untagged, RESULT.TXT, its PDF and TIF, and OTHER.TXT all stay,
            // which leaves 4.
            Assert.Equal(tagged ? 1 : 4, Directory.GetFiles(folder).Length);
            Assert.Equal(!tagged, File.Exists(Trace));
            string[] alerts = Alerts();
            Assert.Equal(tagged ? 0 : 1, alerts.Length);
            Assert.All(alerts, a => Assert.Contains("Unable to find test case", a));
        }

        /// <summary>
        /// When exists is true, the folder holds only a PDF and no text result. When it is false,
        /// the folder is never created, so each case has its own alert text.
        /// </summary>
        [Theory]
        [InlineData(true, "No test case[RF-7] exist in directory")]
        [InlineData(false, "does not exist")]
        public void FolderWithoutResultAlerts(bool exists, string text)
        {
            if (exists)
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "RESULT.PDF"), "pdf");
            }
            new CCheckProcess().CheckFileDrop(DropTest(), Config);
            Assert.Contains(text, Assert.Single(Alerts()));
            Assert.False(File.Exists(Trace));
        }

        private CTestObj DropTest()
        {
            CTestObj test = Test("RF-7");
            test.NoticationDropFolder = folder;
            return test;
        }

        /// <summary>
        /// Runs the base cleanup of Trace first, then deletes the folder with everything still in
        /// it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
