// Stands in for LumiSoft.Net, which no registry here serves: only the members that
// CCheckProcess.CheckEmailAccount calls, handing the work on to MailKit and MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using MailKit.Net.Pop3;
using MailKit.Security;
using MimeKit;

namespace LumiSoft.Net
{
    public class WellKnownPorts
    {
        public const int POP3 = 110;
    }
}

namespace LumiSoft.Net.POP3.Client
{
    /// <summary>
    /// POP3 session without SSL. Messages marked for deletion are deleted when Disconnect ends
    /// the session, and kept when it ends otherwise.
    /// </summary>
    public class POP3_Client : IDisposable
    {
        private readonly Pop3Client client = new Pop3Client();
        private List<POP3_ClientMessage> messages;

        public void Connect(string host, int port)
        {
            client.Connect(host, port, SecureSocketOptions.None);
        }

        /// <summary>
        /// tryApop is ignored in this stub, whereas the real LumiSoft client uses it to ask for
        /// APOP when the server offers it.
        /// </summary>
        public void Authenticate(string userName, string password, bool tryApop)
        {
            client.Authenticate(userName, password);
            messages = new List<POP3_ClientMessage>();
            for (int i = 0; i < client.Count; i++)
            {
                messages.Add(new POP3_ClientMessage(client, i));
            }
        }

        public IList<POP3_ClientMessage> Messages
        {
            get { return messages; }
        }

        public void Disconnect()
        {
            client.Disconnect(true);
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }

    public class POP3_ClientMessage
    {
        private readonly Pop3Client client;
        private readonly int index;

        internal POP3_ClientMessage(Pop3Client client, int index)
        {
            this.client = client;
            this.index = index;
        }

        public byte[] MessageToByte()
        {
            using (Stream stream = client.GetStream(index))
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public void MarkForDeletion()
        {
            client.DeleteMessage(index);
        }
    }
}

namespace LumiSoft.Net.Mail
{
    public class Mail_Message
    {
        private readonly MimeMessage message;

        private Mail_Message(MimeMessage message)
        {
            this.message = message;
        }

        public static Mail_Message ParseFromByte(byte[] data)
        {
            return new Mail_Message(MimeMessage.Load(new MemoryStream(data)));
        }

        public string Subject
        {
            get { return message.Subject; }
        }
    }
}
