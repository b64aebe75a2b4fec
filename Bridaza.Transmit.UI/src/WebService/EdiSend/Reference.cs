using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Bridaza.Transmit.UI.WebService.EdiRecv;

namespace Bridaza.Transmit.UI.WebService.EdiSend
{
    /// <summary>
    /// Client of the send web service (SOAP 1.1, document/literal): one zipped file's upload, with
    /// the system's projectEName and msgType as its filter. The address is the EdiSendUrl app
    /// setting; the login and key-value types are the receive service's.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "enteTransportSendFilesServiceSoapBinding", Namespace = enteTransportSendFilesService.ServiceNamespace)]
    public class enteTransportSendFilesService : SoapHttpClientProtocol
    {
        public const string ServiceNamespace = "http://send.webservice.transmit.bridaza/";

        private static readonly string ServiceUrl;

        static enteTransportSendFilesService()
        {
            // Read once, before any client exists, as enteTransportRecvFilesService does.
            ServiceUrl = ConfigurationManager.AppSettings["EdiSendUrl"];
        }

        public enteTransportSendFilesService()
        {
            this.Url = ServiceUrl;
        }

        [SoapDocumentMethod(RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public enteUploadFileResponse uploadOneFile(enteLoginInfo loginInfo, string fileName, string fileBase64, [XmlElement("filter")] entityKeyValue[] filter)
        {
            object[] results = this.Invoke("uploadOneFile", new object[] { loginInfo, fileName, fileBase64, filter });
            return (enteUploadFileResponse)results[0];
        }
    }

    public class enteUploadFileResponse
    {
        public enteDefaultResponse defaultResponse;
    }
}
