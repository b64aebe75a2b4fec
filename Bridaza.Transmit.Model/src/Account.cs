/*
 * Holds one user's login name and password plus the location of a PFX certificate file. The
 * passwordMd5 getter turns the plain password into a lowercase hexadecimal MD5 digest of its UTF-8
 * bytes. pfxPath joins a per-user keystore folder, fixed in the constructor, with pfxName.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Bridaza.Transmit.Model
{
    public class Account
    {
        public String name
        {
            get;set;
        }

        public String password
        {
            get;set;
        }

        public String passwordMd5
        {
            get
            {
                MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
                // A null password makes GetBytes throw, so the digest is only available once
                // password is set.
                byte[] bs = Encoding.UTF8.GetBytes(password);
                byte[] bs2 = md5CSP.ComputeHash(bs);

                String str = "";
                // Each of the 16 digest bytes becomes two lowercase hex digits through "x2", so
                // byte 0x0A adds "0a" and the result is always 32 characters long.
                for (int i = 0; i < bs2.Length; i++)
                {
                    str += bs2[i].ToString("x2");
                }
                return str;
            }
        }
                
        private  String certificateFilePath;
        public String pfxPath
        {
            get
            {
                // No separator is added here because the folder built in the constructor already
                // ends with one, so pfxName is expected to be a bare file name.
                return this.certificateFilePath + pfxName;
            }
        }

        public String pfxPassword
        {
            get;set;
        }

        public String pfxName
        {
            get;set;
        }

        public Account()
        {

            // Local application data folder, then Transmit, Configure and Keystore, ending with a
            // separator.
            this.certificateFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                + System.IO.Path.DirectorySeparatorChar+"Transmit"
                +System.IO.Path.DirectorySeparatorChar + "Configure"
                +System.IO.Path.DirectorySeparatorChar + "Keystore"
                +System.IO.Path.DirectorySeparatorChar;


        }


    }
}
