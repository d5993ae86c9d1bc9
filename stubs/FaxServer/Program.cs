// A plain stand-in for the fax server's SOAP web service webservices/wfapi.asmx, which cannot be
// had here. It answers GetMessageStatus and GetMessageDetails for the messages kept in a folder,
// one file a message ID (ID.xml) holding the MessageID, Status and Subject elements; an unknown
// ID answers an empty string. Usage: mono FaxServer.exe host:port folder
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace FaxServer
{
    class Program
    {
        static void Main(string[] args)
        {
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://{0}/webservices/", args[0]));
            listener.Start();
            Console.WriteLine("fax server stand-in: http://{0}/webservices/wfapi.asmx, messages in {1}", args[0], args[1]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    XElement call = XDocument.Load(context.Request.InputStream).Descendants(soap + "Body").First().Elements().First();
                    string method = call.Name.LocalName;
                    string file = Path.Combine(args[1], call.Elements().First(e => e.Name.LocalName == "messageID").Value + ".xml");
                    string result = string.Empty;
                    if (File.Exists(file))
                    {
                        XElement message = XElement.Parse("<Message>" + File.ReadAllText(file) + "</Message>");
                        result = method == "GetMessageStatus" ? message.Element("Status").Value : string.Concat(message.Elements());
                    }
                    XNamespace ns = call.Name.Namespace;
                    XElement envelope = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
                        new XElement(soap + "Body", new XElement(ns + (method + "Response"), new XElement(ns + (method + "Result"), result))));
                    byte[] body = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    Console.WriteLine("{0}: {1}", method, result);
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    Console.WriteLine(ex.Message);
                }
                context.Response.Close();
            }
        }
    }
}
