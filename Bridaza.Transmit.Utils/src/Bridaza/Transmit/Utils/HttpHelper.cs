/*
 * Sends GET or POST requests to the service and turns each JSON reply into a ResultInfo. HttpGet
 * and HttpPost catch every exception, including connection errors and the WebException raised for
 * an error status. They return a ResultInfo with Success false and the exception message as Data,
 * so the callers shown only need to test Success. Before each request the process-wide certificate
 * validation callback is replaced with WebServiceCryptographyHelper.RemoteCertificateValidate,
 * which then governs HTTPS server checks for every HttpWebRequest in the process.
 */
using log4net;
using Newtonsoft.Json;
using Bridaza.Transmit.Model;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Bridaza.Transmit.Utils
{
    /// <summary>
    /// Declared without an access modifier, so only code in this assembly can call it.
    /// </summary>
    class HttpHelper
    {

        public static ResultInfo HttpGet(string Url, string postDataStr) {



            try {
                ServicePointManager.ServerCertificateValidationCallback =
                  new System.Net.Security.RemoteCertificateValidationCallback(
                     WebServiceCryptographyHelper.RemoteCertificateValidate);


                // A "?" is inserted only when postDataStr is non-empty: Url U with "id=5" becomes
                // "U?id=5", while an empty string leaves U as is. The query text is used exactly
                // as given, with no encoding.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
                request.Method = "GET";
                request.ContentType = "text/html;charset=UTF-8";

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
                string result = myStreamReader.ReadToEnd();
                myStreamReader.Close();
                myResponseStream.Close();

                // An empty body deserializes to null, which is returned as is rather than as a
                // failure.
                ResultInfo resultInfo = JsonConvert.DeserializeObject<ResultInfo>(result);



                return resultInfo;
            }
            catch (Exception e){
                ResultInfo resultInfo = new ResultInfo();
                resultInfo.Success = false;
                resultInfo.Data = e.Message;
                return resultInfo;
            }

        }
    
        public  static ResultInfo HttpPost(string Url, string postDataStr)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback =
                  new System.Net.Security.RemoteCertificateValidationCallback(
                     WebServiceCryptographyHelper.RemoteCertificateValidate);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);

                request.Method = "POST";

                request.ContentType = "application/json";
                // A compressed reply is unpacked, and its Content-Encoding header dropped.
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                // StreamWriter writes the JSON as UTF-8 without a byte order mark, and closing it
                // ends the request body before the response is requested.
                StreamWriter writer = new StreamWriter(request.GetRequestStream());
                writer.Write(postDataStr);
                writer.Close();

                // A 4xx or 5xx status throws WebException here, so the error body is never read
                // and the caller gets the exception message instead.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                string encoding = response.ContentEncoding;
                // With no Content-Encoding header, or one removed by automatic decompression, the
                // body is decoded as UTF-8.
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码  
                }
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding));
                string retString = reader.ReadToEnd();
                reader.Close();
                response.Close();

                ResultInfo resultInfo = JsonConvert.DeserializeObject<ResultInfo>(retString);

                return resultInfo;
            }
            catch (Exception e) {
                ResultInfo resultInfo = new ResultInfo();
                resultInfo.Success = false;
                resultInfo.Data = e.Message;
                return resultInfo;
            }
        }

        public static ResultInfo HttpPost2(string Url, string postDataStr) {

            ServicePointManager.ServerCertificateValidationCallback =
                new System.Net.Security.RemoteCertificateValidationCallback(
                    WebServiceCryptographyHelper.RemoteCertificateValidate);

            ResultInfo resultInfo;

            HttpWebResponse respone = HttpUtility.CreatePostHttpResponse(Url,postDataStr, null);
            if (respone != null)
            {
                string respstr = HttpUtility.OpenReadWithHttps(respone);
                resultInfo = JsonHelper.DeserializeJsonToObject<ResultInfo>(respstr);


            }

            return null;
        }

        public static void test() {

            HttpWebRequest request =(HttpWebRequest)WebRequest.Create(new Uri("http://www.portal.example/index.html"));
            request.BeginGetResponse(new AsyncCallback(ReadCallback), request);
          
        }

        private static void recive(IAsyncResult asynchronousResult) {
        }

      



        private static void ReadCallback(IAsyncResult asynchronousResult)
        {
            HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;

            HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asynchronousResult);

            using (StreamReader streamRead = new StreamReader(response.GetResponseStream()))
            {
                string responseString = streamRead.ReadToEnd();
                Console.WriteLine(responseString);
            }
        }
    }
}
