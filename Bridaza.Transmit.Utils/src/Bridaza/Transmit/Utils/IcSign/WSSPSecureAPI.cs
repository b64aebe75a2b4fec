using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Bridaza.Transmit.Utils.IcSign
{
    /// <summary>
    /// 对思源API的二次封装，
    /// 创建同名函数，并对它们进行异常捕获,
    /// 之后将它们PInvoke.
    /// </summary>
    public class WSSPSecureAPI
    {

        private const UInt32 INIT_LEN=2048;

        public const String ErrCodeKey="errCode";
        public const String ErrMessageKey="errMsg";

        /// <summary>
        /// The certificate number is decoded as GB2312, while PEM text and the PIN use UTF-8.
        /// </summary>
        static Encoding utf8Encoding=Encoding.UTF8;
        static Encoding gb2312Encoding = Encoding.GetEncoding("gb2312");

        #region P-Invoke

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcClearEnv")]
        static extern UInt32 _SpcClearEnv();

        /// <summary>
        /// 取证书号。
        /// </summary>
        /// <param name="szCertNo">[out] Return the Cert No. This is a byte array</param>
        /// <param name="nCertNoLen">[in,out] Return the length of the Cert No.</param>
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetCertNo")]
        static extern UInt32 _SpcGetCertNo(
            [MarshalAs(UnmanagedType.LPArray)]byte[] szCertNo,
            ref UInt32 nCertNoLen
            );


        /// <summary>
        /// The library returns a BSTR holding ANSI text, and AnsiBStr makes the marshaler read it
        /// that way.
        /// </summary>
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetErrMsg",CharSet=CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.AnsiBStr)]
        static extern String _SpcGetErrMsg(UInt32 errCode);

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcInitEnvEx")]
        static extern UInt32 _SpcInitEnvEx();
        

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcSignData")]
        static extern UInt32 _SpcSignData(
            [MarshalAs(UnmanagedType.LPArray)]
            byte[] szInData,              //[in] Pointer to the data to be signed. This is a byte array
            UInt32 nInDataLen,               //[in] Length in bytes of the szInData
            [MarshalAs(UnmanagedType.LPArray)]
            byte[] szSignData,            //[in] Pointer to the signed data buffer. This is a byte array
            ref UInt32 nSignDataLen          //[in,out] Length in of the szSignData buffer
            );

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcEncodePEM")]
        static extern UInt32 _SpcEncodePEM(
            [MarshalAs(UnmanagedType.LPArray)]
            byte[] szInData,              //[in] Pointer to the source data buffer.
            UInt32 nInDataLen,               //[in] Length in bytes of the source data buffer.
            [MarshalAs(UnmanagedType.LPArray)]
            byte[] szOutData,             //[in] Pointer to the signed data buffer.
            ref UInt32 nOutDataLen           //[in,out] Length in of the szOutData buffer
            );

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcSignDataNoHash")]
        static extern UInt32 _SpcSignDataNoHash(
            [MarshalAs(UnmanagedType.LPArray)]
            byte[] szInData,              //[in] Pointer to the data to be signed. This is a byte array
            UInt32 nInDataLen,               //[in] Length in bytes of the szInData
            [MarshalAs(UnmanagedType.LPArray)]
            byte[] szSignData,            //[in] Pointer to the signed data buffer. This is a byte array
            ref UInt32 nSignDataLen          //[in,out] Length in of the szSignData buffer
            );

        
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcVerifyPIN")]
        static extern UInt32 _SpcVerifyPIN(
            [MarshalAs(UnmanagedType.LPArray)]
            byte[] szPIN,      //[in] Pointer to the PIN code string.
            UInt32 nPINLen   //[in] Length in bytes of the PIN code string
            );



        #endregion

        #region Wrapper Methods

        /// <summary>
        /// About the return value, See SpcGetErrMsg() for error information. Here, anything other than 0 stands for error.
        /// </summary>
        static public UInt32 SpcClearEnv()
        {
            return _SpcClearEnv();
        }


        static public UInt32 SpcGetCertNo(out String CertNo)
        {
            // arrayLen goes in as the buffer capacity of 100 and comes back as the actual
            // certificate-number length. Only that many bytes are copied and decoded as GB2312, so
            // unused buffer bytes never reach the string.
            UInt32 arrayLen=100;
            var certNo=new byte[arrayLen];

            UInt32 ret=_SpcGetCertNo(certNo,ref arrayLen);

            if (ret == 0)
            {
                var trimmedCertNo=new byte[arrayLen];
                Array.Copy(certNo,trimmedCertNo,arrayLen);
                CertNo = gb2312Encoding.GetString(trimmedCertNo);
            }
            else
            {
                CertNo = String.Empty;
            }

            return ret;
        }

        /// <summary>
        /// 客户端这边应当有个枚举类型来处理error codes，
        /// 此处依赖与api实现，以后修改库文件的话，需要重新测试并修改之。
        /// 
        /// 此处由于返回的是BSTR，因为需要用到AnsiBStr进行特殊编组。
        /// </summary>
        public static String SpcGetErrMsg(UInt32 errCode)
        {
            // Code 0 is answered here without calling the library.
            if (errCode == 0)
			{
			    return "成功!";
			}
			else
			{
                String szError=_SpcGetErrMsg(errCode);
                return szError;
            }
        }


        /// <summary>
        /// IC-Sign
        /// </summary>
        static public UInt32 SpcInitEnvEx()
        {
            return _SpcInitEnvEx();
        }

        public static uint SpcSignBytesData(byte[] inData,
            out String SignDataPEM, out byte[] SignDataByteArray)
        {
            UInt32 inDataLen = (UInt32)(inData.Length);
            // The signature buffer is the input length plus INIT_LEN. A 20-byte input gets 2068
            // bytes. The native call shrinks outDataLen to the bytes it actually wrote.
            UInt32 outDataLen = (UInt32)(inData.Length + INIT_LEN);
            var outData = new byte[outDataLen];

            uint ret = _SpcSignData(inData, inDataLen, outData, ref outDataLen);

            if (ret != 0)
            {
                SignDataPEM = String.Empty;
                SignDataByteArray = new byte[0];
                return ret;
            }
            else
            {
                SignDataByteArray = new byte[outDataLen];
                Array.Copy(outData, SignDataByteArray, outDataLen);

                // The PEM result code replaces the signing result code. If PEM encoding fails,
                // SignDataByteArray still holds the signature while SignDataPEM is String.Empty.
                ret = SpcEncodePEM(SignDataByteArray, out SignDataPEM);
                if (ret != 0)
                {
                    return ret;
                }
                else
                {
                    return ret;
                }
            }
        }


		/// <summary>
		/// 将字节数组转为PEM格式字符串
		/// </summary>
		/// <param name="btData">待转为PEM的数据</param>
		/// <param name="PEM">out 返回的PEM字符串</param>
		/// <returns>0成功,其他失败,ret不为0,此次调用失败</returns>
		public static uint SpcEncodePEM(byte[] btData, out String PEM)
		{
			var inData = btData;
			UInt32 inDataLen = (UInt32) inData.Length;
			// PEM text is Base64, which is about 4/3 of the input, plus 100 bytes of room for
			// header, footer and line breaks. For example, a 300-byte signature gets a 300*4/3+100
			// = 500-byte buffer.
			UInt32 outDataLen = inDataLen * 4 / 3 + 100;
			var outData = new Byte[outDataLen];

			uint ret = _SpcEncodePEM(inData, inDataLen, outData, ref outDataLen);
			if (ret != 0)
			{
				PEM = String.Empty;
				return ret;
			}
			else
			{
                // On success outDataLen has been rewritten to the encoded length, and only that
                // prefix is decoded as UTF-8.
                var trimmedData=new byte[outDataLen];
                Array.Copy(outData,trimmedData,outDataLen);
                PEM=utf8Encoding.GetString(trimmedData);
				return ret;
			}
		}



        public static uint SpcSignDataNoHash(byte[] inHash, out String SignDataPEM, out byte[] SignDataByteArray)
        {
            UInt32 inDataLen = (UInt32)(inHash.Length);
            UInt32 outDataLen = (UInt32)(inHash.Length + INIT_LEN);
            var outData = new byte[outDataLen];

            uint ret = _SpcSignDataNoHash(inHash, inDataLen, outData, ref outDataLen);

            if (ret != 0)
            {
                SignDataPEM = String.Empty;
                SignDataByteArray = new byte[0];
                return ret;
            }
            else
            {
                SignDataByteArray = new byte[outDataLen];
                Array.Copy(outData, SignDataByteArray, outDataLen);

                // Same rule as the hashing path: a PEM failure returns its own code and leaves the
                // raw signature in place.
                ret = SpcEncodePEM(SignDataByteArray, out SignDataPEM);
                if (ret != 0)
                {
                    return ret;
                }
                else
                {
                    return ret;
                }
            }
        }

        public static uint SpcVerifyPIN(String pin)
        {
            // The PIN length is counted in UTF-8 bytes, not characters. A non-ASCII PIN passes
            // more bytes than it has characters. A null pin throws before the library is called.
            var inData = utf8Encoding.GetBytes(pin);
            UInt32 inDataLen = (UInt32)(inData.Length);

            return _SpcVerifyPIN(inData, inDataLen);
        }

        #endregion
        
        
    }
}
