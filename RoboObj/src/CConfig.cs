/*
 * Holds the mail settings for incoming and outgoing servers and for SMTP sending as a plain
 * property bag. Each property reads and writes its own backing field with no checks, so a caller
 * gets back exactly what it set, including null.
 */
using System;

namespace RoboObj
{
    public class CConfig
    {
        private string inMailServer = String.Empty;
        private string outMailServer = String.Empty;

        private string smtpUsername = String.Empty;
        private string smtpPassword = String.Empty;
        private string smtpSenderEmail = String.Empty;
        /// <summary>
        /// Starts at 25 until a caller sets SMTPPort; the setter accepts any int, including zero or
        /// negative values.
        /// </summary>
        private int smtpPort = 25;
        /// <summary>
        /// Takes the bool default of false until UseSSL is set.
        /// </summary>
        private bool ssl;
        
        #region Properties

        public string InMailServer
        {
            get { return inMailServer; }
            set { inMailServer = value; }
        }

        public string OutMailServer
        {
            get { return outMailServer; }
            set { outMailServer = value; }
        }

        public string SMTPUsername
        {
            get { return smtpUsername; }
            set { smtpUsername = value; }
        }

        public string SMTPPassword
        {
            get { return smtpPassword; }
            set { smtpPassword = value; }
        }

        public string SMTPSenderEmail
        {
            get { return smtpSenderEmail; }
            set { smtpSenderEmail = value; }
        }

        public int SMTPPort
        {
            get { return smtpPort; }
            set { smtpPort = value; }
        }

        public bool UseSSL
        {
            get { return ssl; }
            set { ssl = value; }
        }
        #endregion

    }
}
