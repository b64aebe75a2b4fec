/*
 * Wraps a card security API so that each public method runs one complete session: it initializes
 * the environment, performs its card calls in a fixed order, and then clears the environment. A
 * nonzero return code from any step, including the final clear, yields a failed ResultType. Every
 * early return after a failed card call clears the environment first. Success results carry their
 * outputs through addData in the order they are added.
 */
using System;
using Bridaza.Transmit.Utils.IcSign;

namespace IcSignSM2
{
    public class SecurityComponentSM2
    {
        /// <summary>
        /// 获取卡户（用户）信息（经过UTF-8编码再转BASE64码的）
        /// ResultType.Data[0] 获取卡户（用户）信息（经过UTF-8编码再转BASE64）
        /// </summary>
        /// <returns></returns>
        public static Bridaza.Transmit.Utils.IcSign.ResultType cardUserInfo()
        {
            // Initialization must succeed before any card call. If it fails, the environment is
            // still cleared before the code is turned into an error result.
            uint ret = WSSPSecureAPISM2.SpcInitEnvEx();
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                return createErrResultType(ret);
            }
            string spcUsrInfo;

            ret = WSSPSecureAPISM2.SpcGetCardUserInfo(out spcUsrInfo);
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                return createErrResultType(ret);
            }
            // The clear is checked as well. If it returns nonzero, the user info already read is
            // dropped and an error result is returned instead.
            ret = WSSPSecureAPISM2.SpcClearEnv();
            if (ret != 0)
            {
                return createErrResultType(ret);
            }

            ResultType rt = new ResultType();
            rt.Result = true;
            // On success Data[0] is the info string exactly as the card call returned it.
            rt.addData(spcUsrInfo);
            return rt;
        }

        /// <summary>
        /// SHA1摘要
        /// </summary>
        /// <param name="szInfo"></param>
        /// <returns></returns>
        public static Bridaza.Transmit.Utils.IcSign.ResultType SpcSHA1Digest(string szInfo)
        {
            uint ret = WSSPSecureAPISM2.SpcInitEnvEx();
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                return createErrResultType(ret);
            }
            String pszSerial;
            byte[] pucDigestVal;
            ret = WSSPSecureAPISM2.SpcSHA1Digest(szInfo, out pszSerial, out pucDigestVal);
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                return createErrResultType(ret);
            }
            ret = WSSPSecureAPISM2.SpcClearEnv();
            if (ret != 0)
            {
                return createErrResultType(ret);
            }
            ResultType rt = new ResultType();
            rt.Result = true;
            // On success Data[0] holds the raw digest bytes, not a string.
            rt.addData(pucDigestVal);
            return rt;
        }

        public static Bridaza.Transmit.Utils.IcSign.ResultType signData(string passwd, string inputData)
        {
            uint ret = WSSPSecureAPISM2.SpcInitEnvEx();
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                return createErrResultType(ret);
            }

            ResultType rt = new ResultType();
            // The PIN is verified before the certificate number is read and before signing. A
            // wrong PIN gets this fixed message rather than text looked up from the return code.
            ret = WSSPSecureAPISM2.SpcVerifyPIN(passwd);
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                rt.Result = false;
                rt.addError("IC_CARD:密码不正确");
                return rt;
            }

            String szCertSerial = string.Empty;
            ret = WSSPSecureAPISM2.SpcGetCertNo(out szCertSerial);
            // An empty serial counts as a failure even when the call returned 0.
            if (ret != 0 || szCertSerial == string.Empty)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                rt.Result = false;
                rt.addError("IC_CARD:读取卡证书序号失败！");
                return rt;
            }
            
            string szSignature;
            byte[] pucCert;
            // inputData must be Base64 text. Invalid or null input makes Convert.FromBase64String
            // throw here instead of returning an error result.
            ret = WSSPSecureAPI.SpcSignDataNoHash(Convert.FromBase64String(inputData), out szSignature, out pucCert);
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                rt.Result = false;
                rt.addError("IC_CARD:加签失败！");
                return rt;
            }

            // A failure while clearing the environment fails the whole call, as elsewhere here.
            ret = WSSPSecureAPISM2.SpcClearEnv();

            if (ret != 0)
            {
                 rt = createErrResultType(ret);
            }
            else
            {
                // A new result is built so that on success Data[0] is the signature and Data[1] is
                // the certificate serial read earlier.
                rt = new ResultType();
                rt.Result = true;
                rt.addData(szSignature);
                rt.addData(szCertSerial);
            }
            return rt;
        }
        
        /// <summary>
        /// 使用BASE64格式的HASH值+ IC卡密码进行签名
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        public static Bridaza.Transmit.Utils.IcSign.ResultType SignDataNoHashAsPEM(string passwd, string inputData)
        {
            uint ret = WSSPSecureAPISM2.SpcInitEnvEx();
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                return createErrResultType(ret);
            }

            // 校验IC卡密码
            ret = WSSPSecureAPISM2.SpcVerifyPIN(passwd);
            // Unlike signData, a PIN failure here reports the message looked up from the return
            // code.
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                return createErrResultType(ret);
            }

            String pszSignature;
            byte[] pucCert;
            // inputData is passed on unchanged as a string, with no Base64 decoding in this
            // method.
            ret = WSSPSecureAPISM2.SpcSignDataNoHash0(inputData, out pszSignature, out pucCert);
            if (ret != 0)
            {
                WSSPSecureAPISM2.SpcClearEnv();
                return createErrResultType(ret);
            }
            ret = WSSPSecureAPISM2.SpcClearEnv();
            if (ret != 0)
            {
                return createErrResultType(ret);
            }
            ResultType rt = new ResultType();
            rt.Result = true;
            // On success Data[0] is the signature string. The certificate bytes returned by the
            // signing call are not added to the result.
            rt.addData(pszSignature);
            return rt;
        }

        private static ResultType createErrResultType(uint errCode)
        {
            // The error text comes from the return code through SpcGetErrMsg. That text becomes
            // the result's error, with Result set to false.
            String msg = WSSPSecureAPI.SpcGetErrMsg(errCode);
            ResultType rt = new ResultType();
            rt.Result = false;
            rt.addError(msg);
            return rt;
        }
    }
}
