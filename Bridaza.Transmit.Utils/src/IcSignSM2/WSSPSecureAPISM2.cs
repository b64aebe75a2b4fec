/*
 * Static P/Invoke wrappers over the native SPSecureAPI library for card and certificate details,
 * PIN checks, signing, verification, digests and RSA/SM2 encryption. Every native entry except the
 * error-message lookup returns a uint status; wrappers treat 0 as success and pass other codes
 * through, which SpcGetErrMsg turns into text. Outputs use one pattern: allocate a fixed or
 * input-derived buffer, pass its capacity by ref, let the native side write back the used length,
 * then copy only that prefix. Many results are also converted to text through SpcEncodePEM, while
 * the verify paths decode text with SpcDecodePEM. The only shared state is constants and static
 * encoding fields.
 */
namespace IcSignSM2
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    public class WSSPSecureAPISM2
    {
        /// <summary>
        /// Slack in bytes for output buffers. The sign and decrypt wrappers add it to the input
        /// length, while the encrypt wrappers use it alone as the whole capacity. For a 32-byte
        /// input to SpcSignBytesData the buffer is 32 + 2048 = 2080 bytes.
        /// </summary>
        private const uint INIT_LEN = 2048;

        /// <summary>
        /// Each DllImport binds a private extern to an export of the native library, and a public
        /// wrapper beside it adapts .NET types. A missing library or export surfaces only when that
        /// wrapper is first called, as DllNotFoundException or EntryPointNotFoundException.
        /// </summary>
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetDevAsymAlgoFlag")]
        private static extern uint SpcGetDevAsymAlgoFlagNative(ref ulong algoFlag);

        /// <summary>
        /// SpcGetDevAsymAlgoFlag
        /// </summary>
        /// <param name="algoFlag"></param>
        /// <returns></returns>
        public static uint SpcGetDevAsymAlgoFlag(out ulong algoFlag)
        {
            // Pre-set so the out value is defined even if the native call leaves it untouched; the
            // native status is returned unchanged.
            algoFlag = 0;
            return SpcGetDevAsymAlgoFlagNative(ref algoFlag);
        }

        /// <summary>
        /// No CharSet is given, so the string is marshaled with the default ANSI conversion, not as
        /// UTF-8 like the PIN and data wrappers.
        /// </summary>
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcSetInitEnvPriority")]
        private static extern uint SpcSetInitEnvPriorityNative(string szInitEnvPriority);

        /// <summary>
        /// SpcSetInitEnvPriority
        /// </summary>
        /// <param name="szInitEnvPriority"></param>
        /// <returns></returns>
        public static uint SpcSetInitEnvPriority(string szInitEnvPriority)
        {
            return SpcSetInitEnvPriorityNative(szInitEnvPriority);
        }

        /// <summary>
        /// Takes and returns nothing but the status, which the wrapper passes through as is.
        /// </summary>
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcInitEnvEx")]
        private static extern uint SpcInitEnvExNative();

        /// <summary>
        /// SpcInitEnvEx
        /// </summary>
        /// <returns></returns>
        public static uint SpcInitEnvEx()
        {
            return SpcInitEnvExNative();
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcClearEnv")]
        private static extern uint SpcClearEnvNative();

        /// <summary>
        /// SpcClearEnv
        /// </summary>
        /// <returns></returns>
        public static uint SpcClearEnv()
        {
            return SpcClearEnvNative();
        }

        /// <summary>
        /// The message comes back as an ANSI BSTR, which the marshaler converts to a managed string
        /// and frees.
        /// </summary>
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetErrMsg", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.AnsiBStr)]
        private static extern string SpcGetErrMsgNative(uint errCode);

        /// <summary>
        /// SpcGetErrMsg
        /// </summary>
        /// <param name="errCode"></param>
        /// <returns></returns>
        public static string SpcGetErrMsg(uint errCode)
        {
            // Code 0 is answered locally with a fixed success message and never reaches the native
            // lookup; every other code, known or not, is handed to the library.
            if (errCode == 0)
            {
                return "成功!";
            }
            return SpcGetErrMsgNative(errCode);
        }

        /// <summary>
        /// The byte[] marshals as a pointer to the array data; capacity goes in and the used length
        /// comes back through the same ref uint.
        /// </summary>
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetCardID")]
        private static extern uint SpcGetCardIDNative([MarshalAs(UnmanagedType.LPArray)] byte[] szCardID, ref uint nCardIDLen);

        /// <summary>
        /// SpcGetCardID
        /// </summary>
        /// <param name="CardID"></param>
        /// <returns></returns>
        public static uint SpcGetCardID(out string CardID)
        {
            // Read pattern shared by the text getters: the native side shrinks nCardIDLen to the
            // bytes it wrote, only that prefix is copied and decoded as GB2312, and bytes past it
            // are ignored. The written-back length becomes the copy length, so it must not exceed
            // the 100 allocated. On failure CardID is empty, not null.
            uint nCardIDLen = 100;
            byte[] szCardID = new byte[(int)nCardIDLen];
            uint nRet = SpcGetCardIDNative(szCardID, ref nCardIDLen);
            if (nRet == 0)
            {
                byte[] szCardIDNew = new byte[(int)nCardIDLen];
                Array.Copy(szCardID, szCardIDNew, (long)nCardIDLen);
                CardID = gb2312Encoding.GetString(szCardIDNew);
            }
            else
            {
                CardID = string.Empty;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetCertNo")]
        private static extern uint SpcGetCertNoNative([MarshalAs(UnmanagedType.LPArray)] byte[] szCertNo, ref uint nCertNoLen);

        /// <summary>
        /// SpcGetCertNo
        /// </summary>
        /// <param name="CertNo"></param>
        /// <returns></returns>
        public static uint SpcGetCertNo(out string CertNo)
        {
            // Same trimmed copy as SpcGetCardID, with a 100-byte capacity.
            uint nCertNoLen = 100;
            byte[] szCertNo = new byte[(int)nCertNoLen];
            uint nRet = SpcGetCertNoNative(szCertNo, ref nCertNoLen);
            if (nRet == 0)
            {
                byte[] szCertNoNew = new byte[(int)nCertNoLen];
                Array.Copy(szCertNo, szCertNoNew, (long)nCertNoLen);
                CertNo = gb2312Encoding.GetString(szCertNoNew);
            }
            else
            {
                CertNo = string.Empty;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetUName")]
        private static extern uint SpcGetUNameNative([MarshalAs(UnmanagedType.LPArray)] byte[] szUserName, ref uint nUserNameLen);

        /// <summary>
        /// SpcGetUName
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public static uint SpcGetUName(out string UserName)
        {
            // 128-byte capacity; same copy-and-decode steps as the other text getters.
            uint nUserNameLen = 128;
            byte[] szUserName = new byte[(int)nUserNameLen];
            uint nRet = SpcGetUNameNative(szUserName, ref nUserNameLen);
            if (nRet == 0)
            {
                byte[] szUserNameNew = new byte[(int)nUserNameLen];
                Array.Copy(szUserName, szUserNameNew, (long)nUserNameLen);
                UserName = gb2312Encoding.GetString(szUserNameNew);
            }
            else
            {
                UserName = string.Empty;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetEntID")]
        private static extern uint SpcGetEntIDNative([MarshalAs(UnmanagedType.LPArray)] byte[] szEntID, ref uint nEntIDLen);

        /// <summary>
        /// SpcGetEntID
        /// </summary>
        /// <param name="EntID"></param>
        /// <returns></returns>
        public static uint SpcGetEntID(out string EntID)
        {
            uint nEntIDLen = 128;
            byte[] szEntID = new byte[(int)nEntIDLen];
            uint nRet = SpcGetEntIDNative(szEntID, ref nEntIDLen);
            if (nRet == 0)
            {
                byte[] szEntIDNew = new byte[(int)nEntIDLen];
                Array.Copy(szEntID, szEntIDNew, (long)nEntIDLen);
                EntID = gb2312Encoding.GetString(szEntIDNew);
            }
            else
            {
                EntID = string.Empty;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetEntName")]
        private static extern uint SpcGetEntNameNative([MarshalAs(UnmanagedType.LPArray)] byte[] szEntName, ref uint nEntNameLen);

        /// <summary>
        /// SpcGetEntName
        /// </summary>
        /// <param name="EntName"></param>
        /// <returns></returns>
        public static uint SpcGetEntName(out string EntName)
        {
            // The entity-name getter gets the largest of the small text buffers, 256 bytes.
            uint nEntNameLen = 256;
            byte[] szEntName = new byte[(int)nEntNameLen];
            uint nRet = SpcGetEntNameNative(szEntName, ref nEntNameLen);
            if (nRet == 0)
            {
                byte[] szEntNameNew = new byte[(int)nEntNameLen];
                Array.Copy(szEntName, szEntNameNew, (long)nEntNameLen);
                EntName = gb2312Encoding.GetString(szEntNameNew);
            }
            else
            {
                EntName = string.Empty;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetEntMode")]
        private static extern uint SpcGetEntModeNative([MarshalAs(UnmanagedType.LPArray)] byte[] szEntMode, ref uint nEntModeLen);

        /// <summary>
        /// SpcGetEntMode
        /// </summary>
        /// <param name="entMode"></param>
        /// <returns></returns>
        public static uint SpcGetEntMode(out string entMode)
        {
            uint nEntModeLen = 128;
            byte[] szEntMode = new byte[(int)nEntModeLen];
            uint nRet = SpcGetEntModeNative(szEntMode, ref nEntModeLen);
            if (nRet == 0)
            {
                byte[] szEntModeNew = new byte[(int)nEntModeLen];
                Array.Copy(szEntMode, szEntModeNew, (long)nEntModeLen);
                entMode = gb2312Encoding.GetString(szEntModeNew);
            }
            else
            {
                entMode = string.Empty;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetCardUserInfo")]
        private static extern uint SpcGetCardUserInfoNative([MarshalAs(UnmanagedType.LPArray)] byte[] szInfo, ref uint nInfoLen);

        /// <summary>
        /// SpcGetCardUserInfo
        /// </summary>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        public static uint SpcGetCardUserInfo(out string userInfo)
        {
            // 4096 bytes, the same capacity used for the certificate and attachment reads.
            uint nInfoLen = 4096;
            byte[] szInfo = new byte[(int)nInfoLen];
            uint nRet = SpcGetCardUserInfoNative(szInfo, ref nInfoLen);
            if (nRet == 0)
            {
                byte[] szInfoNew = new byte[(int)nInfoLen];
                Array.Copy(szInfo, szInfoNew, (long)nInfoLen);
                userInfo = gb2312Encoding.GetString(szInfoNew);
            }
            else
            {
                userInfo = string.Empty;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetCardAttachInfo")]
        private static extern uint SpcGetCardAttachInfoNative([MarshalAs(UnmanagedType.LPArray)] byte[] szAttachInfo, ref uint nAttachInfoLen);

        /// <summary>
        /// SpcGetCardAttachInfo
        /// </summary>
        /// <param name="attachInfoPEM"></param>
        /// <param name="attachInfo"></param>
        /// <returns></returns>
        public static uint SpcGetCardAttachInfo(out string attachInfoPEM, out byte[] attachInfo)
        {
            // Unlike the text getters, the result is kept as raw bytes and is also returned in the
            // text form produced by SpcEncodePEM.
            uint nAttachInfoLen = 4096;
            byte[] szAttachInfo = new byte[(int)nAttachInfoLen];
            uint nRet = SpcGetCardAttachInfoNative(szAttachInfo, ref nAttachInfoLen);
            if (nRet == 0)
            {
                attachInfo = new byte[(int)nAttachInfoLen];
                Array.Copy(szAttachInfo, attachInfo, (long)nAttachInfoLen);
                // If encoding fails, attachInfo still holds the raw bytes and SpcEncodePEM has
                // already set attachInfoPEM to empty; the encoder's code is returned instead of 0.
                nRet = SpcEncodePEM(attachInfo, out attachInfoPEM);
                if (nRet != 0)
                {
                    return nRet;
                }
            }
            else
            {
                attachInfoPEM = string.Empty;
                attachInfo = new byte[0];
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcVerifyPIN")]
        private static extern uint SpcVerifyPINNative([MarshalAs(UnmanagedType.LPArray)] byte[] szPIN, uint nPINLen);

        /// <summary>
        /// SpcVerifyPIN
        /// </summary>
        /// <param name="szPin"></param>
        /// <returns></returns>
        public static uint SpcVerifyPIN(string szPin)
        {
            // The PIN is sent as UTF-8 and the length passed is the byte count, so "1234" gives
            // nPINLen 4, while a non-ASCII character adds more than one byte. A null szPin makes
            // GetBytes throw ArgumentNullException before the native call.
            byte[] szPINNew = utf8Encoding.GetBytes(szPin);
            uint nPINLen = (uint)szPINNew.Length;
            return SpcVerifyPINNative(szPINNew, nPINLen);
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcChangePIN")]
        private static extern uint SpcChangePINNative([MarshalAs(UnmanagedType.LPArray)] byte[] szOldPIN, uint nOldPINLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szNewPIN, uint nNewPINLen);

        /// <summary>
        /// SpcChangePIN
        /// </summary>
        /// <param name="oldPin"></param>
        /// <param name="newPin"></param>
        /// <returns></returns>
        public static uint SpcChangePIN(string oldPin, string newPin)
        {
            // Each PIN is converted separately, and each length is its own UTF-8 byte count.
            byte[] szOldPINNew = utf8Encoding.GetBytes(oldPin);
            byte[] szNewPINNew = utf8Encoding.GetBytes(newPin);
            return SpcChangePINNative(szOldPINNew, (uint)szOldPINNew.Length, szNewPINNew, (uint)szNewPINNew.Length);
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcEncodePEM")]
        private static extern uint SpcEncodePEMNative([MarshalAs(UnmanagedType.LPArray)] byte[] szInData, uint nInDataLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szOutData, ref uint nOutDataLen);

        /// <summary>
        /// SpcEncodePEM
        /// </summary>
        /// <param name="btData"></param>
        /// <param name="PEM"></param>
        /// <returns></returns>
        public static uint SpcEncodePEM(byte[] btData, out string PEM)
        {
            // Capacity is four thirds of the input plus 100 bytes of headroom, using integer
            // division: 300 input bytes give 300*4/3 + 100 = 500. The native side writes back the
            // used length, and only that many bytes become the string.
            uint nInDataLen = (uint)btData.Length;
            uint nOutDataLen = (uint)((nInDataLen * 4) / 3 + 100);
            byte[] szOutData = new byte[(int)nOutDataLen];
            uint nRet = SpcEncodePEMNative(btData, nInDataLen, szOutData, ref nOutDataLen);
            if (nRet != 0)
            {
                PEM = string.Empty;
                return nRet;
            }
            byte[] szPem = new byte[(int)nOutDataLen];
            Array.Copy(szOutData, szPem, (long)nOutDataLen);
            // The encoded output is read back as UTF-8 text.
            PEM = utf8Encoding.GetString(szPem);
            return nRet;
        }

        /// <summary>
        /// SpcEncodePEM
        /// </summary>
        /// <param name="inData"></param>
        /// <param name="PEM"></param>
        /// <returns></returns>
        public static uint SpcEncodePEM(string inData, out string PEM)
        {
            // String overload: the text is first turned into UTF-8 bytes, then handled like the
            // byte overload with the same capacity formula.
            byte[] szInData = utf8Encoding.GetBytes(inData);
            uint nInDataLen = (uint)szInData.Length;
            uint nOutDataLen = (uint)((nInDataLen * 4) / 3 + 100);
            byte[] szOutData = new byte[(int)nOutDataLen];
            uint nRet = SpcEncodePEMNative(szInData, nInDataLen, szOutData, ref nOutDataLen);
            if (nRet != 0)
            {
                PEM = string.Empty;
                return nRet;
            }
            byte[] szPem = new byte[(int)nOutDataLen];
            Array.Copy(szOutData, szPem, (long)nOutDataLen);
            PEM = utf8Encoding.GetString(szPem);
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcDecodePEM")]
        private static extern uint SpcDecodePEMNative([MarshalAs(UnmanagedType.LPArray)] byte[] szInData, uint nInDataLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szOutData, ref uint nOutDataLen);

        /// <summary>
        /// SpcDecodePEM
        /// </summary>
        /// <param name="inData"></param>
        /// <param name="outData"></param>
        /// <returns></returns>
        public static uint SpcDecodePEM(string inData, out byte[] outData)
        {
            // Output capacity equals the UTF-8 byte count of the input text, so the decoded result
            // must fit in that many bytes; a 64-character ASCII input gives a 64-byte buffer.
            byte[] szInData = utf8Encoding.GetBytes(inData);
            uint nInDataLen = (uint)szInData.Length;
            uint nOutDataLen = nInDataLen;
            byte[] szOutData = new byte[(int)nOutDataLen];
            uint nRet = SpcDecodePEMNative(szInData, nInDataLen, szOutData, ref nOutDataLen);
            if (nRet != 0)
            {
                // Failure yields an empty array rather than null, so callers can read Length
                // without a null check.
                outData = new byte[0];
                return nRet;
            }
            outData = new byte[(int)nOutDataLen];
            Array.Copy(szOutData, outData, (long)nOutDataLen);
            return nRet;
        }

        /// <summary>
        /// SpcDecodePEM
        /// </summary>
        /// <param name="inData"></param>
        /// <param name="outDataStr"></param>
        /// <param name="outData"></param>
        /// <returns></returns>
        public static uint SpcDecodePEM(string inData, out string outDataStr, out byte[] outData)
        {
            // Reuses the byte overload and also exposes the decoded bytes as UTF-8 text. On
            // failure the string is empty and outData is the empty array set by the inner call.
            uint nRet = SpcDecodePEM(inData, out outData);
            if (nRet != 0)
            {
                outDataStr = string.Empty;
                return nRet;
            }
            outDataStr = utf8Encoding.GetString(outData);
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetSignCert")]
        private static extern uint SpcGetSignCertNative([MarshalAs(UnmanagedType.LPArray)] byte[] szCert, ref uint nCertLen);

        /// <summary>
        /// SpcGetSignCert
        /// </summary>
        /// <param name="certByteArray"></param>
        /// <returns></returns>
        public static uint SpcGetSignCert(out byte[] certByteArray)
        {
            // The native call overwrites nCertLen with the certificate's real size, which sets the
            // length of the returned array.
            uint nCertLen = 4096;
            byte[] szCert = new byte[(int)nCertLen];
            uint nRet = SpcGetSignCertNative(szCert, ref nCertLen);
            if (nRet != 0)
            {
                certByteArray = new byte[0];
                return nRet;
            }
            certByteArray = new byte[(int)nCertLen];
            Array.Copy(szCert, certByteArray, (long)nCertLen);
            return nRet;
        }

        /// <summary>
        /// SpcGetSignCert
        /// </summary>
        /// <param name="certPEM"></param>
        /// <param name="certByteArray"></param>
        /// <returns></returns>
        public static uint SpcGetSignCert(out string certPEM, out byte[] certByteArray)
        {
            // Fetches the raw certificate first; if that fails, no encoding is attempted and both
            // outputs are empty.
            uint nRet = SpcGetSignCert(out certByteArray);
            if (nRet != 0)
            {
                certPEM = string.Empty;
                certByteArray = new byte[0];
                return nRet;
            }
            // If encoding fails, certByteArray keeps the raw certificate, certPEM is empty, and
            // the encoder's code is returned.
            nRet = SpcEncodePEM(certByteArray, out certPEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetEnvCert")]
        private static extern uint SpcGetEnvCertNative([MarshalAs(UnmanagedType.LPArray)] byte[] szEnvCert, ref uint nEnvCertLen);

        /// <summary>
        /// SpcGetEnvCert
        /// </summary>
        /// <param name="envCertByteArray"></param>
        /// <returns></returns>
        public static uint SpcGetEnvCert(out byte[] envCertByteArray)
        {
            uint nEnvCertLen = 4096;
            byte[] szEnvCert = new byte[(int)nEnvCertLen];
            uint nRet = SpcGetEnvCertNative(szEnvCert, ref nEnvCertLen);
            if (nRet != 0)
            {
                envCertByteArray = new byte[0];
                return nRet;
            }
            envCertByteArray = new byte[(int)nEnvCertLen];
            Array.Copy(szEnvCert, envCertByteArray, (long)nEnvCertLen);
            return nRet;
        }

        /// <summary>
        /// SpcGetEnvCert
        /// </summary>
        /// <param name="envCertPEM"></param>
        /// <param name="envCertByteArray"></param>
        /// <returns></returns>
        public static uint SpcGetEnvCert(out string envCertPEM, out byte[] envCertByteArray)
        {
            // Mirrors the SpcGetSignCert pair, reading through SpcGetEnvCertNative instead.
            uint nRet = SpcGetEnvCert(out envCertByteArray);
            if (nRet != 0)
            {
                envCertPEM = string.Empty;
                envCertByteArray = new byte[0];
                return nRet;
            }
            nRet = SpcEncodePEM(envCertByteArray, out envCertPEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        /// <summary>
        /// StringBuilder parameters marshal as writable character buffers sized from the builder's
        /// capacity.
        /// </summary>
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetValidTimeFromCert")]
        private static extern uint SpcGetValidTimeFromCert([MarshalAs(UnmanagedType.LPArray)] byte[] szCert, uint nCertLen, StringBuilder szStartTime, StringBuilder szEndTime);

        /// <summary>
        /// GetValidTimeFromCert
        /// </summary>
        /// <param name="cert"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static uint GetValidTimeFromCert(byte[] cert, out DateTime startTime, out DateTime endTime)
        {
            // Each builder gets a 14-character capacity, the exact length of the yyyyMMddHHmmss
            // pattern: four year digits, then two each for month, day, hour, minute and second.
            StringBuilder sbStart = new StringBuilder(14);
            StringBuilder sbend = new StringBuilder(14);
            // Both outputs start at DateTime.MinValue, so a failed native call still leaves them
            // defined.
            startTime = DateTime.MinValue;
            endTime = DateTime.MinValue;
            // A null certificate is passed with length 0 instead of throwing here, leaving the
            // native side to report it through its status.
            uint nRet = SpcGetValidTimeFromCert(cert, (uint)(cert == null ? 0 : cert.Length), sbStart, sbend);
            if (nRet != 0)
            {
                return nRet;
            }
            // Only the first 14 characters are parsed. A shorter string makes Substring throw
            // ArgumentOutOfRangeException, and digits that are not a valid date make ParseExact
            // throw FormatException, so these cases surface as exceptions rather than status
            // codes. The null provider means current-culture format info is used.
            startTime = DateTime.ParseExact(((string)sbStart.ToString()).Substring(0, 14), "yyyyMMddHHmmss", null);
            endTime = DateTime.ParseExact(((string)sbend.ToString()).Substring(0, 14), "yyyyMMddHHmmss", null);
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcGetCertPubKey")]
        private static extern uint SpcGetCertPubKey([MarshalAs(UnmanagedType.LPArray)] byte[] szCert, uint nCertLen, byte[] szPubKey, ref uint nPubKeyLen);

        /// <summary>
        /// GetCertPubKey
        /// </summary>
        /// <param name="cert"></param>
        /// <param name="pubKey"></param>
        /// <returns></returns>
        public static uint GetCertPubKey(byte[] cert, out byte[] pubKey)
        {
            // Fixed 129-byte capacity. The native call shrinks nPubKeyLen to the bytes it used,
            // and only those are copied. cert.Length is read directly, so a null cert throws
            // NullReferenceException before any native call.
            uint nPubKeyLen = 129;
            byte[] szPubKey = new byte[(int)nPubKeyLen];
            uint nRet = SpcGetCertPubKey(cert, (uint)cert.Length, szPubKey, ref nPubKeyLen);
            if (nRet != 0)
            {
                pubKey = new byte[0];
                return nRet;
            }
            pubKey = new byte[(int)nPubKeyLen];
            Array.Copy(szPubKey, pubKey, (long)nPubKeyLen);
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcSignData")]
        private static extern uint SpcSignDataNative([MarshalAs(UnmanagedType.LPArray)] byte[] szInData, uint nInDataLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szSignData, ref uint nSignDataLen);

        /// <summary>
        /// SpcSignBytesData
        /// </summary>
        /// <param name="inData"></param>
        /// <param name="SignDataPEM"></param>
        /// <param name="SignDataByteArray"></param>
        /// <returns></returns>
        public static uint SpcSignBytesData(byte[] inData, out string SignDataPEM, out byte[] SignDataByteArray)
        {
            // The signature buffer is the input length plus INIT_LEN. The native side reports the
            // real signature length, which sizes SignDataByteArray before it is encoded.
            uint nInDataLen = (uint)inData.Length;
            uint nSignDataLen = nInDataLen + INIT_LEN;
            byte[] szSignData = new byte[(int)nSignDataLen];
            uint nRet = SpcSignDataNative(inData, nInDataLen, szSignData, ref nSignDataLen);
            if (nRet != 0)
            {
                SignDataPEM = string.Empty;
                SignDataByteArray = new byte[0];
                return nRet;
            }
            SignDataByteArray = new byte[(int)nSignDataLen];
            Array.Copy(szSignData, SignDataByteArray, (long)nSignDataLen);
            // If encoding fails, the raw signature is kept, SignDataPEM is empty, and the
            // encoder's code is returned.
            nRet = SpcEncodePEM(SignDataByteArray, out SignDataPEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        /// <summary>
        /// SpcSignData
        /// </summary>
        /// <param name="inData"></param>
        /// <param name="SignDataPEM"></param>
        /// <param name="SignDataByteArray"></param>
        /// <returns></returns>
        public static uint SpcSignData(string inData, out string SignDataPEM, out byte[] SignDataByteArray)
        {
            // Text overload: the UTF-8 bytes of inData are what gets signed, which matches how
            // SpcVerifySignData encodes the text it checks.
            byte[] szInData = utf8Encoding.GetBytes(inData);
            uint nInDataLen = (uint)szInData.Length;
            uint nSignDataLen = nInDataLen + INIT_LEN;
            byte[] szSignData = new byte[(int)nSignDataLen];
            uint nRet = SpcSignDataNative(szInData, nInDataLen, szSignData, ref nSignDataLen);
            if (nRet != 0)
            {
                SignDataPEM = string.Empty;
                SignDataByteArray = new byte[0];
                return nRet;
            }
            SignDataByteArray = new byte[(int)nSignDataLen];
            Array.Copy(szSignData, SignDataByteArray, (long)nSignDataLen);
            nRet = SpcEncodePEM(SignDataByteArray, out SignDataPEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        /// <summary>
        /// SpcSignPemData
        /// </summary>
        /// <param name="inPemData"></param>
        /// <param name="SignDataPEM"></param>
        /// <returns></returns>
        public static uint SpcSignPemData(string inPemData, out string SignDataPEM)
        {
            // inPemData is treated as Base64. It is decoded with Convert.FromBase64String and
            // signed, and the signature is returned as plain Base64 from Convert.ToBase64String,
            // not through SpcEncodePEM. The buffer is sized from the GB2312 byte count of the text
            // plus 2048. For valid Base64, which is all ASCII, that is at least the decoded length
            // plus 2048.
            byte[] szInData = gb2312Encoding.GetBytes(inPemData);
            byte[] szSignData = new byte[(szInData.Length + 2048)];
            // Stays null, not empty, whenever no signature is produced, including a nonzero native
            // status.
            SignDataPEM = null;
            uint nSignDataLen = (uint)(szInData.Length + 2048);
            uint nRet;
            try
            {
                byte[] inData = Convert.FromBase64String(inPemData);
                if ((nRet = SpcSignDataNative(inData, (uint)inData.Length, szSignData, ref nSignDataLen)) == 0)
                {
                    byte[] szSignDataNew = new byte[nSignDataLen];
                    Array.Copy(szSignData, szSignDataNew, (long)nSignDataLen);
                    SignDataPEM = Convert.ToBase64String(szSignDataNew);
                }
            }
            catch
            {
                // Any exception inside the try, such as FormatException from invalid Base64,
                // becomes status 30100 and leaves SignDataPEM null. A null inPemData throws
                // earlier, in GetBytes, outside the try.
                nRet = 30100;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcSignDataNoHash")]
        private static extern uint SpcSignDataNoHashNative([MarshalAs(UnmanagedType.LPArray)] byte[] szInData, uint nInDataLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szSignData, ref uint nSignDataLen);

        /// <summary>
        /// SpcSignDataNoHash
        /// </summary>
        /// <param name="inHash"></param>
        /// <param name="SignDataPEM"></param>
        /// <param name="SignDataByteArray"></param>
        /// <returns></returns>
        public static uint SpcSignDataNoHash(byte[] inHash, out string SignDataPEM, out byte[] SignDataByteArray)
        {
            // inHash goes straight to the no-hash native signer, so the caller supplies the exact
            // value to be signed; capacity is its length plus 2048.
            uint nInDataLen = (uint)inHash.Length;
            uint nSignDataLen = (uint)(inHash.Length + 2048);
            byte[] szSignData = new byte[(int)nSignDataLen];
            uint nRet = SpcSignDataNoHashNative(inHash, nInDataLen, szSignData, ref nSignDataLen);
            if (nRet != 0)
            {
                SignDataPEM = string.Empty;
                SignDataByteArray = new byte[0];
                return nRet;
            }
            SignDataByteArray = new byte[(int)nSignDataLen];
            Array.Copy(szSignData, SignDataByteArray, (long)nSignDataLen);
            nRet = SpcEncodePEM(SignDataByteArray, out SignDataPEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        /// <summary>
        /// SpcSignDataNoHash0
        /// </summary>
        /// <param name="inData"></param>
        /// <param name="SignDataPEM"></param>
        /// <param name="SignDataByteArray"></param>
        /// <returns></returns>
        public static uint SpcSignDataNoHash0(string inData, out string SignDataPEM, out byte[] SignDataByteArray)
        {
            // The UTF-8 bytes of the string are passed as the hash input, with no digest step on
            // the managed side.
            return SpcSignDataNoHash(utf8Encoding.GetBytes(inData), out SignDataPEM, out SignDataByteArray);
        }

        /// <summary>
        /// Lengths are all by value, since only the status comes back. byte[] parameters still
        /// marshal as pointers to array data without MarshalAs.
        /// </summary>
        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcVerifySignData")]
        private static extern uint SpcVerifySignDataNative(byte[] szCert, uint nCertLen, byte[] szInData, uint nInDataLen, byte[] szSignData, uint nSignDataLen);

        /// <summary>
        /// SpcVerifySignData
        /// </summary>
        /// <param name="certDataPEM"></param>
        /// <param name="inData"></param>
        /// <param name="signDataPEM"></param>
        /// <returns></returns>
        public static uint SpcVerifySignData(string certDataPEM, string inData, string signDataPEM)
        {
            byte[] szCert;
            // The certificate and the signature both arrive in encoded text form and are decoded
            // first; the first decode that fails returns its code and the verifier is never
            // called.
            uint nRet = SpcDecodePEM(certDataPEM, out szCert);
            if (nRet != 0)
            {
                return nRet;
            }
            // The signed content is taken as UTF-8 bytes, the same conversion SpcSignData applies.
            byte[] szInData = utf8Encoding.GetBytes(inData);
            byte[] szSignData;
            nRet = SpcDecodePEM(signDataPEM, out szSignData);
            if (nRet != 0)
            {
                return nRet;
            }
            int szCertLen = szCert.Length;
            int szInDataLen = szInData.Length;
            int szSignDataLen = szSignData.Length;
            // The verifier's status is returned as is; callers test it against 0 like every other
            // status in this class.
            return SpcVerifySignDataNative(szCert, (uint)szCertLen, szInData, (uint)szInDataLen, szSignData, (uint)szSignDataLen);
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcSHA1Digest")]
        private static extern uint SpcSHA1DigestNative(byte[] szInfo, uint nInfoLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szSha1, ref uint nSha1Len);

        /// <summary>
        /// SpcSHA1Digest
        /// </summary>
        /// <param name="szInfo"></param>
        /// <param name="szSha1PEM"></param>
        /// <param name="szSha1ByteArray"></param>
        /// <returns></returns>
        public static uint SpcSHA1Digest(string szInfo, out string szSha1PEM, out byte[] szSha1ByteArray)
        {
            // The UTF-8 bytes of szInfo are digested into a 256-byte buffer. The real digest
            // length is written back, and only that prefix is kept and then encoded.
            byte[] szInfoNew = utf8Encoding.GetBytes(szInfo);
            uint nInfoLen = (uint)szInfoNew.Length;
            uint nSha1Len = 256;
            byte[] szSha1 = new byte[(int)nSha1Len];
            uint nRet = SpcSHA1DigestNative(szInfoNew, nInfoLen, szSha1, ref nSha1Len);
            if (nRet != 0)
            {
                szSha1PEM = string.Empty;
                szSha1ByteArray = new byte[0];
                return nRet;
            }
            szSha1ByteArray = new byte[(int)nSha1Len];
            Array.Copy(szSha1, szSha1ByteArray, (long)nSha1Len);
            nRet = SpcEncodePEM(szSha1ByteArray, out szSha1PEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcVerifySignDataNoHash")]
        private static extern uint SpcVerifySignDataNoHashNative(byte[] szCert, uint nCertLen, byte[] szInData, uint nInDataLen, byte[] szSignData, uint nSignDataLen);

        /// <summary>
        /// SpcVerifySignDataNoHash
        /// </summary>
        /// <param name="certDataPEM"></param>
        /// <param name="inHash"></param>
        /// <param name="signDataPEM"></param>
        /// <returns></returns>
        public static uint SpcVerifySignDataNoHash(string certDataPEM, byte[] inHash, string signDataPEM)
        {
            byte[] szCert;
            uint nRet = SpcDecodePEM(certDataPEM, out szCert);
            if (nRet != 0)
            {
                return nRet;
            }
            // inHash is used as given, without decoding, unlike the certificate and signature,
            // which are decoded from text.
            byte[] szInData = inHash;
            byte[] szSignData;
            nRet = SpcDecodePEM(signDataPEM, out szSignData);
            if (nRet != 0)
            {
                return nRet;
            }
            int szCertLen = szCert.Length;
            int szInDataLen = szInData.Length;
            int szSignDataLen = szSignData.Length;
            if ((nRet = SpcVerifySignDataNoHashNative(szCert, (uint)szCertLen, szInData, (uint)szInDataLen, szSignData, (uint)szSignDataLen)) != 0)
            {
                return nRet;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcRSAEncrypt")]
        private static extern uint SpcRSAEncryptNative([MarshalAs(UnmanagedType.LPArray)] byte[] szCert, uint nCertLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szInData, uint nInDataLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szOutData, ref uint nOutDataLen);

        /// <summary>
        /// SpcRSAEncrypt
        /// </summary>
        /// <param name="szCert"></param>
        /// <param name="szInData"></param>
        /// <param name="szOutDataByteArray"></param>
        /// <param name="szOutDataPEM"></param>
        /// <returns></returns>
        public static uint SpcRSAEncrypt(byte[] szCert, byte[] szInData, out byte[] szOutDataByteArray, out string szOutDataPEM)
        {
            uint nInDataLen = (uint)szInData.Length;
            // Encryption capacity is INIT_LEN alone, whatever the input length, so the native
            // result must fit in 2048 bytes.
            uint nOutDataLen = INIT_LEN;
            byte[] szOutData = new byte[(int)nOutDataLen];
            uint nRet = SpcRSAEncryptNative(szCert, (uint)szCert.Length, szInData, nInDataLen, szOutData, ref nOutDataLen);
            if (nRet != 0)
            {
                szOutDataByteArray = new byte[0];
                szOutDataPEM = string.Empty;
                return nRet;
            }
            szOutDataByteArray = new byte[(int)nOutDataLen];
            Array.Copy(szOutData, szOutDataByteArray, (long)nOutDataLen);
            // Encoding failure keeps the ciphertext bytes, leaves the text empty and returns the
            // encoder's code.
            nRet = SpcEncodePEM(szOutDataByteArray, out szOutDataPEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcRSADecrypt")]
        private static extern uint SpcRSADecryptNative([MarshalAs(UnmanagedType.LPArray)] byte[] szInData, uint nInDataLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szOutData, ref uint nOutDataLen);

        /// <summary>
        /// SpcRSADecrypt
        /// </summary>
        /// <param name="szInData"></param>
        /// <param name="szOutDataByteArray"></param>
        /// <param name="szOutDataPEM"></param>
        /// <returns></returns>
        public static uint SpcRSADecrypt(byte[] szInData, out byte[] szOutDataByteArray, out string szOutDataPEM)
        {
            uint nInDataLen = (uint)szInData.Length;
            // Decryption capacity is the input length plus INIT_LEN, so 256 input bytes give a
            // 2304-byte buffer.
            uint nOutDataLen = nInDataLen + INIT_LEN;
            byte[] szOutData = new byte[(int)nOutDataLen];
            uint nRet = SpcRSADecryptNative(szInData, nInDataLen, szOutData, ref nOutDataLen);
            if (nRet != 0)
            {
                szOutDataByteArray = new byte[0];
                szOutDataPEM = string.Empty;
                return nRet;
            }
            szOutDataByteArray = new byte[(int)nOutDataLen];
            Array.Copy(szOutData, szOutDataByteArray, (long)nOutDataLen);
            // The decrypted bytes are also encoded to text; if that fails the bytes are kept and
            // the encoder's code is returned.
            nRet = SpcEncodePEM(szOutDataByteArray, out szOutDataPEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcSM2Encrypt")]
        private static extern uint SpcSM2EncryptNative([MarshalAs(UnmanagedType.LPArray)] byte[] szCert, uint nCertLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szInData, uint nInDataLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szOutData, ref uint nOutDataLen);

        /// <summary>
        /// SpcSM2Encrypt
        /// </summary>
        /// <param name="szCert"></param>
        /// <param name="szInData"></param>
        /// <param name="szOutDataByteArray"></param>
        /// <param name="szOutDataPEM"></param>
        /// <returns></returns>
        public static uint SpcSM2Encrypt(byte[] szCert, byte[] szInData, out byte[] szOutDataByteArray, out string szOutDataPEM)
        {
            uint nInDataLen = (uint)szInData.Length;
            // Same fixed 2048-byte output capacity as SpcRSAEncrypt.
            uint nOutDataLen = INIT_LEN;
            byte[] szOutData = new byte[(int)nOutDataLen];
            uint nRet = SpcSM2EncryptNative(szCert, (uint)szCert.Length, szInData, nInDataLen, szOutData, ref nOutDataLen);
            if (nRet != 0)
            {
                szOutDataByteArray = new byte[0];
                szOutDataPEM = string.Empty;
                return nRet;
            }
            szOutDataByteArray = new byte[(int)nOutDataLen];
            Array.Copy(szOutData, szOutDataByteArray, (long)nOutDataLen);
            nRet = SpcEncodePEM(szOutDataByteArray, out szOutDataPEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        [DllImport("SPSecureAPI.dll", EntryPoint = "SpcSM2Decrypt")]
        private static extern uint SpcSM2DecryptNative([MarshalAs(UnmanagedType.LPArray)] byte[] szInData, uint nInDataLen, [MarshalAs(UnmanagedType.LPArray)] byte[] szOutData, ref uint nOutDataLen);

        /// <summary>
        /// SpcSM2Decrypt
        /// </summary>
        /// <param name="szInData"></param>
        /// <param name="szOutDataByteArray"></param>
        /// <param name="szOutDataPEM"></param>
        /// <returns></returns>
        public static uint SpcSM2Decrypt(byte[] szInData, out byte[] szOutDataByteArray, out string szOutDataPEM)
        {
            uint nInDataLen = (uint)szInData.Length;
            // Same input-plus-2048 sizing as SpcRSADecrypt.
            uint nOutDataLen = nInDataLen + INIT_LEN;
            byte[] szOutData = new byte[(int)nOutDataLen];
            uint nRet = SpcSM2DecryptNative(szInData, nInDataLen, szOutData, ref nOutDataLen);
            if (nRet != 0)
            {
                szOutDataByteArray = new byte[0];
                szOutDataPEM = string.Empty;
                return nRet;
            }
            szOutDataByteArray = new byte[(int)nOutDataLen];
            Array.Copy(szOutData, szOutDataByteArray, (long)nOutDataLen);
            nRet = SpcEncodePEM(szOutDataByteArray, out szOutDataPEM);
            if (nRet != 0)
            {
                return nRet;
            }
            return nRet;
        }

        public const string ErrCodeKey = "errCode";

        public const string ErrMessageKey = "errMsg";

        /// <summary>
        /// Static readonly fields are created before their first use by any method here. UTF-8 is
        /// used for data and PINs sent to the library and for encoded text read back.
        /// </summary>
        public static readonly Encoding utf8Encoding = System.Text.Encoding.UTF8;

        //GB2312编码格式
        public static readonly Encoding gb2312Encoding = System.Text.Encoding.GetEncoding("gb2312");

        public static readonly Encoding gbkEncoding = System.Text.Encoding.GetEncoding("gbk");
    }
}
