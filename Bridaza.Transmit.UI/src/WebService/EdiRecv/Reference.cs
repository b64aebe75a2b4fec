/*
 * Declares the SOAP client for the receive service and the data types that travel with it. Each
 * call passes the login info and a key-value filter to SoapHttpClientProtocol.Invoke, which
 * serializes them as wrapped document/literal elements in ServiceNamespace and returns a result
 * array; the method casts its first element to the response type. Every response type carries an
 * enteDefaultResponse with a code, a message and a time. The send service's client reuses the
 * login and key-value types declared here.
 */
using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Bridaza.Transmit.UI.WebService.EdiRecv
{
    /// <summary>
    /// Client of the receive web service (SOAP 1.1, document/literal): the list of files waiting
    /// for download, one file's content, and the receipt for it. The address is the EdiRecvUrl
    /// app setting.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "enteTransportRecvFilesServiceSoapBinding", Namespace = enteTransportRecvFilesService.ServiceNamespace)]
    public class enteTransportRecvFilesService : SoapHttpClientProtocol
    {
        /// <summary>
        /// The binding attribute and every method's request and response namespace use this value,
        /// so changing it changes the XML namespace of every message.
        /// </summary>
        public const string ServiceNamespace = "http://recv.webservice.transmit.bridaza/";

        private static readonly string ServiceUrl;

        static enteTransportRecvFilesService()
        {
            // Read once, before any client exists: in a process that is not the program itself
            // (a test host), Mono's web-service configuration stands in for appSettings once the
            // first client is built.
            ServiceUrl = ConfigurationManager.AppSettings["EdiRecvUrl"];
        }

        public enteTransportRecvFilesService()
        {
            // Every instance starts from the address the static constructor read once, so a later
            // change to the setting does not reach new clients unless Url is set on the instance.
            this.Url = ServiceUrl;
        }

        /// <summary>
        /// XmlElement on the filter makes each array entry its own sibling filter element rather
        /// than a nested array wrapper.
        /// </summary>
        [SoapDocumentMethod(RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public enteWaitDownloadFileListResponse waitDownloadList(enteLoginInfo loginInfo, [XmlElement("filter")] entityKeyValue[] filter)
        {
            // Invoke picks the SOAP operation by this name, and the argument order must follow the
            // parameter list; results[0] holds the single wrapped return value.
            object[] results = this.Invoke("waitDownloadList", new object[] { loginInfo, filter });
            return (enteWaitDownloadFileListResponse)results[0];
        }

        [SoapDocumentMethod(RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public enteDownloadOneFileResponse downloadOneFile(enteLoginInfo loginInfo, string fileTempID, [XmlElement("filter")] entityKeyValue[] filter)
        {
            object[] results = this.Invoke("downloadOneFile", new object[] { loginInfo, fileTempID, filter });
            return (enteDownloadOneFileResponse)results[0];
        }

        [SoapDocumentMethod(RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public enteDownloadSuccessResponse notifyBridazaDownloadSuccess(enteLoginInfo loginInfo, string fileTempID, [XmlElement("filter")] entityKeyValue[] filter)
        {
            object[] results = this.Invoke("notifyBridazaDownloadSuccess", new object[] { loginInfo, fileTempID, filter });
            return (enteDownloadSuccessResponse)results[0];
        }
    }

    public class enteLoginInfo
    {
        public string loginName;

        public string loginPassword;
    }

    public class entityKeyValue
    {
        public string key;

        public string value;
    }

    public class enteDefaultResponse
    {
        /// <summary>
        /// The send helper treats "0000" as acceptance of an upload and any other code as a
        /// refusal.
        /// </summary>
        public string respCode;

        public string procMessage;

        public string respDateTime;
    }

    public class enteWaitDownloadFileListResponse
    {
        public enteDefaultResponse defaultResponse;

        public int totalFilesCount;

        /// <summary>
        /// XmlElement makes each entry a repeated filesList element directly under the response
        /// instead of one wrapping array element.
        /// </summary>
        [XmlElement("filesList")]
        public enteWaitDownloadFileInfo[] filesList;
    }

    public class enteWaitDownloadFileInfo
    {
        public string fileTempID;
    }

    public class enteDownloadOneFileResponse
    {
        public enteDefaultResponse defaultResponse;

        public enteDownloadFileInfo downloadFileInfo;
    }

    public class enteDownloadFileInfo
    {
        public string fileFullName;

        public string fileMimeType;

        public string fileBase64;
    }

    public class enteDownloadSuccessResponse
    {
        public enteDefaultResponse defaultResponse;
    }
}
