using System.Web.Services;
using System.Web.Services.Protocols;

namespace RoboFaxSvc.FXAPI
{
    /// <summary>
    /// Client proxy of the fax server's SOAP web service webservices/wfapi.asmx, in the form a web
    /// reference makes it. Callers set Url to the server's address.
    /// </summary>
    [WebServiceBinding(Name = "wfApiSoap", Namespace = "http://tempuri.org/")]
    public class wfApi : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://tempuri.org/GetMessageStatus")]
        public string GetMessageStatus(string messageID)
        {
            object[] results = this.Invoke("GetMessageStatus", new object[] { messageID });
            return (string)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetMessageDetails")]
        public string GetMessageDetails(string messageID)
        {
            object[] results = this.Invoke("GetMessageDetails", new object[] { messageID });
            return (string)results[0];
        }
    }
}
