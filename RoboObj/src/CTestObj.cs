/*
 * Holds the settings for one test case as a plain set of properties, each backed by a private
 * field that the getter returns and the setter overwrites without validation. Most string fields
 * start empty, while a few carry starting values so a new object is usable before any property is
 * set. Nothing in the class ties fields together or enforces an order of assignment, so callers
 * that need, for example, both FXUserName and FXPassword must set each one themselves.
 */
using System;
using System.Linq;

namespace RoboObj
{
    public class CTestObj
    {
        /// <summary>
        /// TestCaseName starts as this label, so several objects left unnamed all report the same
        /// name.
        /// </summary>
        private string caseName="Test Case 01";
        private string faxNo = String.Empty;
        private string adminEmail = String.Empty;
        private string tag= String.Empty;
        private string attachment = String.Empty;
        /// <summary>
        /// sendAsEmail starts true while isActive takes the bool default of false, so a new object
        /// reports SendAsEmail true and IsActive false until they are set.
        /// </summary>
        private bool sendAsEmail = true, isActive;
        /// <summary>
        /// Sleep and WaitCycle start at 60 and 15; no unit is given here, and the setters accept
        /// any int, including zero or negative values.
        /// </summary>
        private int sleep = 60;
        private int waitCycle = 15;
        private string notificationDrop = String.Empty;
        private string cmdLine = String.Empty;
        private string subject = String.Empty;
        /// <summary>
        /// TestMessageBody starts with this fixed text while TestMessageSubject starts empty, so a
        /// caller that sets only the subject still gets a non-empty body.
        /// </summary>
        private string body = "Test fax from RoboFax. Please ignore. Thanks.";
        /// <summary>
        /// Backs FXUserName and FXPassword; both start empty and are set independently.
        /// </summary>
        private string fxUser = String.Empty,fxPwd=String.Empty;
        /// <summary>
        /// Backs the Argument property, whose name differs from this field's.
        /// </summary>
        private string args = String.Empty;
        private string testMsgId = String.Empty;
        private string serverUrl = String.Empty;

        public string FaxNo
        {
            get
            {
                return faxNo;
            }
            set
            {
                faxNo = value;
            }
        }

        public string AdminEmail
        {
            get
            {
                return adminEmail;
            }
            set
            {
                adminEmail = value;
            }
        }

        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
            }
        }

       
        public string Attachment
        {
            get
            {
                return attachment;
            }
            set
            {
                attachment = value;
            }
        }

        public bool SendAsEmail
        {
            get
            {
                return sendAsEmail;
            }
            set
            {
                sendAsEmail = value;
            }
        }

        public int Sleep
        {
            get
            {
                return sleep;
            }
            set
            {
                sleep = value;
            }
        }

        public int WaitCycle
        {
            get
            {
                return waitCycle;
            }
            set
            {
                waitCycle=value;
            }
        }

        public string NoticationDropFolder
        {
            get
            {
                return notificationDrop;
            }
            set
            {
                // Stores the value as given; no check is made that it names an existing folder.
                notificationDrop=value;
            }
                    
        }

        public string TestCaseName
        {
            get
            {
                return caseName;
            }
            set
            {
                caseName = value;
            }
        }

        public string CmdLine
        {
            get
            {
                return cmdLine;
            }
            set
            {
                cmdLine = value;
            }
        }

        public string TestMessageSubject
        {
            get
            {
                return subject;
            }
            set
            {
                subject = value;
            }
        }
        public string TestMessageBody
        {
            get
            {
                return body;
            }
            set
            {
                body = value;
            }
        }
        public string FXUserName
        {
            get
            {
                return fxUser;
            }
            set
            {
                fxUser = value;
            }
        }
        public string FXPassword
        {
            get
            {
                return fxPwd;
            }
            set
            {
                fxPwd = value;
            }
        }
        public string Argument
        {
            get
            {
                return args;
            }
            set
            {
                args = value;
            }
        }
        public string TestMsgID
        {
            get
            {
                return testMsgId;
            }
            set
            {
                testMsgId=value;
            }
        }

        public string ServerURL
        {
            get
            {
                return serverUrl;
            }
            set
            {
                // Stored as given; no URL format check is made here.
                serverUrl = value;
            }
        }
    }
}
