/*
 * Plain data holder that pairs a certificate name with its BouncyCastle public and private key
 * parameters, with no behaviour of its own.
 */
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Pkcs;
namespace Bridaza.Transmit.Model
{
    public class X509KeysPair
    {
        public string CertName { get; set; }
        public AsymmetricKeyParameter PublicKey { get; set; }
        public AsymmetricKeyParameter PrivateKey { get; set; }
    }
}
