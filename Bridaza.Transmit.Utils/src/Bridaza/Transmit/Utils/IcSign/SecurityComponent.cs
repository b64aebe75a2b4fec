/*
 * Wraps WSSPSecureAPI calls for a PIN-protected card and turns each numeric return code into a
 * ResultType or bool, with 0 treated as success. signData verifies the PIN, reads the certificate
 * number and signs Base64-decoded input, but it neither opens nor clears the environment.
 * getCertNo opens the environment, verifies the PIN, reads the number and clears the environment
 * on each return path. initEnvEx and clearEnv expose the open and clear steps on their own.
 */
using System;

namespace Bridaza.Transmit.Utils.IcSign
{
    public class SecurityComponent
    {
      /// <summary>
      /// 使用客户UKey 对数据做一次合作框架签名动作
      /// </summary>
      /// <param name="passwd">客户密码(虚拟机)</param>
      /// <param name="inputData">待签名的数据</param>
      /// <returns> retlist 0.签名原始数据 1:卡号</returns>
      public static ResultType signData(string passwd, string inputData)
      {
        ResultType result = new ResultType();
        //CheckPwd
        UInt32 retCode = WSSPSecureAPI.SpcVerifyPIN(passwd);
        if (retCode != 0)
        {
          result.Result = false;
          result.addError("IC_CARD:密码不正确");
          return result;
        }

        String cardId = String.Empty;
        retCode = WSSPSecureAPI.SpcGetCertNo(out cardId);

        // An empty certificate number counts as a failure even when the call returns 0.
        if (retCode != 0 || cardId == String.Empty)
        {
          result.Result = false;
          result.addError("IC_CARD:读取卡证书序号失败！");
          return result;
        }

        String ey;
        byte[] signatureRes;
        // Convert.FromBase64String throws on null or malformed input, so such input surfaces as an
        // exception rather than as an error result.
        retCode = WSSPSecureAPI.SpcSignDataNoHash(Convert.FromBase64String(inputData), out ey , out signatureRes);
        if ( 0!= retCode){
          result.Result = false;
          result.addError("IC_CARD:加签失败！");
          return result;
        }

        // On success, Data holds the signer output at index 0 and the certificate number at index
        // 1, and Error stays empty.
        ResultType retT = new ResultType();
        retT.Result = true;
        retT.addData(ey);
        retT.addData(cardId);
        result = retT;
        return result;
      }

      /// <summary>
      /// Builds a failed result whose single error is the message the library returns for errCode.
      /// </summary>
      private static ResultType createErrResultType(uint errCode)
      {
          String error = WSSPSecureAPI.SpcGetErrMsg(errCode);
        ResultType result = new ResultType();
        result.Result = false;
        result.addError(error);
        return result;
      }

      /// <summary>
      /// using ic card get cert number
      /// </summary>
      public static ResultType getCertNo(string passwd)
      {
        String cardId = String.Empty;

        UInt32 retCode = WSSPSecureAPI.SpcInitEnvEx();
        ResultType result = new ResultType();
        if (retCode != 0)
        {
            WSSPSecureAPI.SpcClearEnv();
          result.Result = false;
          result.addError("IC_CARD:打开卡失败。");
          return result;
        }
        
        retCode = WSSPSecureAPI.SpcVerifyPIN(passwd);
        if (retCode != 0)
        {
            WSSPSecureAPI.SpcClearEnv();
          result.Result = false;
          result.addError("IC_CARD:密码不正确");
          return result;
        }

        retCode = WSSPSecureAPI.SpcGetCertNo(out cardId);

        if (retCode != 0 || cardId == String.Empty)
        {
            WSSPSecureAPI.SpcClearEnv();
          result.Result = false;
          result.addError("IC_CARD:读取卡证书序号失败！");
          return result;
        }


        // Clearing the environment can itself fail. In that case the result carries that error in
        // place of the certificate number that was already read.
        retCode = WSSPSecureAPI.SpcClearEnv();
        if (0 != retCode)
        {
          result = createErrResultType(retCode);
        }
        else
        {
          ResultType retT = new ResultType();
          retT.Result = true;
          retT.addData(cardId);
          result = retT;
        }
        return result;
      }

      public static bool initEnvEx(String passwd)
      {
          UInt32 retCode = WSSPSecureAPI.SpcInitEnvEx();
        if (0 != retCode)
        {
            WSSPSecureAPI.SpcClearEnv();
          return false;
        }
        return true;
      }

      public static bool clearEnv()
      {
          UInt32 retCode = WSSPSecureAPI.SpcClearEnv();
        if (0 != retCode)
        {
          return false;
        }
        return true;
      }
    }
}
