/*
 * Bundles what one upload request needs: the target Url, the stream to send, the file name and the
 * form-field name it goes under, the text encoding, and extra form fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Bridaza.Transmit.Model
{
    //上传参数结构
    public class UploadParameterType
    {
        /// <summary>
        /// Defaults are an empty parameter dictionary, "fileName" as the field name and UTF-8. Url,
        /// FileNameValue and UploadStream start as null.
        /// </summary>
        public UploadParameterType()
        {
            PostParameters = new Dictionary<string, string>();
            FileNameKey = "fileName";
            Encoding = Encoding.UTF8;
        }

        public string Url { get; set; }

        /// <summary>
        /// 上传文件名参数名，默认fileName。
        /// </summary>
        public string FileNameKey { get; set; }

        /// <summary>
        /// 上传文件名
        /// </summary>
        public string FileNameValue { get; set; }

        public Encoding Encoding { get; set; }

        public Stream UploadStream { get; set; }

        /// <summary>
        /// Settable as a whole, so assigning null replaces the empty dictionary made in the
        /// constructor.
        /// </summary>
        public IDictionary<string, string> PostParameters { get; set; }

    }
}
