/*
 * Builds HTTP request bodies by hand on HttpWebRequest. UploadFile assembles the whole multipart
 * body in memory first so it can set ContentLength, then reads the answer through
 * OpenReadWithHttps. CreatePostHttpResponse returns the live response for the caller to read and
 * dispose, and turns only a WebException into null.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Bridaza.Transmit.Model;

namespace Bridaza.Transmit.Utils
{
    /// <summary>
    /// HTTP posts: a multipart/form-data file upload and a plain JSON post.
    /// </summary>
    public class HttpUtility
    {
        /// <summary>
        /// Posts PostParameters and the stream (as field FileNameKey, file name FileNameValue) as
        /// multipart/form-data, closes the stream and returns the response text.
        /// </summary>
        public static string UploadFile(UploadParameterType parameter)
        {
            // The boundary is four dashes followed by the current tick count in hexadecimal; each
            // part line below adds two more dashes in front of it.
            string boundary = "----" + DateTime.Now.Ticks.ToString("x");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(parameter.Url);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;

            using (MemoryStream body = new MemoryStream())
            {
                StringBuilder head = new StringBuilder();
                foreach (var kv in parameter.PostParameters)
                {
                    // Each plain field becomes one part: boundary line, header, blank line, then
                    // the value and CRLF; keys and values are written as given, without escaping.
                    head.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, kv.Key, kv.Value);
                }
                head.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: application/octet-stream\r\n\r\n",
                    boundary, parameter.FileNameKey, parameter.FileNameValue);
                // The headers and the trailer use parameter.Encoding, while the file's bytes are
                // copied unchanged.
                byte[] headBytes = parameter.Encoding.GetBytes(head.ToString());
                body.Write(headBytes, 0, headBytes.Length);
                // The using disposes the caller's stream after copying, so the caller cannot reuse
                // it.
                using (Stream upload = parameter.UploadStream)
                {
                    upload.CopyTo(body);
                }
                // The closing boundary carries two trailing dashes, which mark the end of the
                // multipart body.
                byte[] tailBytes = parameter.Encoding.GetBytes("\r\n--" + boundary + "--\r\n");
                body.Write(tailBytes, 0, tailBytes.Length);

                // ContentLength is known here only because the body is fully buffered, so the
                // whole file sits in memory before sending.
                request.ContentLength = body.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    body.WriteTo(requestStream);
                }
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                return OpenReadWithHttps(response);
            }
        }

        /// <summary>
        /// Posts the text as JSON; null when the server can't be reached.
        /// </summary>
        public static HttpWebResponse CreatePostHttpResponse(string url, string postData, Encoding charset)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                // A null charset falls back to UTF-8, and ContentLength is the byte count, not the
                // character count.
                byte[] data = (charset ?? Encoding.UTF8).GetBytes(postData);
                request.ContentLength = data.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException)
            {
                return null;
            }
        }

        public static string OpenReadWithHttps(HttpWebResponse response)
        {
            // The body is always decoded as UTF-8, whatever charset the response declares, and
            // disposing the reader closes the response stream.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
