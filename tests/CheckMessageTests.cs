using System;
using System.IO;
using RoboFaxCtrl.BP;
using RoboObj;
using Xunit;

namespace RoboFax.Tests
{
    public class CheckMessageTests : Servers
    {
        private CTestObj MessageTest(string id)
        {
            CTestObj test = Test("RF-" + id);
            test.TestMsgID = id;
            // ServerURL takes host and port only, with the port read from ROBOFAX_FAX_PORT.
            test.ServerURL = Host + ":" + Environment.GetEnvironmentVariable("ROBOFAX_FAX_PORT");
            return test;
        }

        [Theory]
        [InlineData("1001", "COMPLETED", false)]
        [InlineData("1003", "OK", true)]
        public void StatusOtherThanCompletedAlertsAndRunsCommand(string id, string status, bool failed)
        {
            Assert.Equal(status, new CCheckProcess().CheckMessageStatus(MessageTest(id), Config));
            Assert.Equal(failed ? 1 : 0, Alerts().Length);
            Assert.Equal(failed, File.Exists(Trace));
        }

        [Fact]
        public void NoMessageIdCallsNoServiceAndAlerts()
        {
            CTestObj test = MessageTest(string.Empty);
            // No server listens on port 1, so the test passes only if an empty message ID skips
            // the web service call. It still expects one [API] alert and the command.
            test.ServerURL = Host + ":1";
            Assert.Equal(string.Empty, new CCheckProcess().CheckMessageStatus(test, Config));
            Assert.Contains("Subject: RoboFax Notification [API]", Assert.Single(Alerts()));
            Assert.True(File.Exists(Trace));
        }

        [Fact]
        public void DetailsOfKnownMessageAreRead()
        {
            // There are no asserts, so the test passes as long as the details check does not
            // throw.
            new CCheckProcess().CheckMessageDetails(MessageTest("1001"), Config);
        }
    }
}
