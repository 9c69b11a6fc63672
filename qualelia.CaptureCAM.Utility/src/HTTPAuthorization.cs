/*
 * Builds credential strings for HTTP and web-service authentication. It covers a SHA-1 password
 * digest over nonce, creation time and secret, MD5 Digest access responses with and without the
 * qop fields, and Basic credentials. Each method is a stateless pure function of its arguments.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// All methods encode text as UTF-8 before hashing or Base64.
    /// </summary>
    public static class HTTPAuthorization
    {
        /// <summary>
        /// Returns Base64(SHA1(nonce bytes + UTF-8 created + UTF-8 secret)), joined with no
        /// separators, in the form of a WS-Security UsernameToken password digest. The nonce goes
        /// in as raw bytes, not as its Base64 text.
        /// </summary>
        public static string ComputePasswordDigest(string secret, byte[] nonceInBytes, string created)
        {
            byte[] createdInBytes = Encoding.UTF8.GetBytes(created);
            // A null or empty secret adds zero bytes, so the digest then covers only the nonce and
            // the creation time.
            byte[] secretInBytes = string.IsNullOrEmpty(secret) ? new byte[0] : Encoding.UTF8.GetBytes(secret);
            // The buffer is sized to hold exactly the three parts, and the offsets below fill it
            // in order with no gaps.
            byte[] digestInput = new byte[nonceInBytes.Length + createdInBytes.Length + secretInBytes.Length];
            int offset = 0;
            Buffer.BlockCopy(nonceInBytes, 0, digestInput, offset, nonceInBytes.Length);
            offset += nonceInBytes.Length;
            Buffer.BlockCopy(createdInBytes, 0, digestInput, offset, createdInBytes.Length);
            offset += createdInBytes.Length;
            Buffer.BlockCopy(secretInBytes, 0, digestInput, offset, secretInBytes.Length);
            // SHA-1 yields 20 bytes, which Base64 turns into a 28-character string.
            System.Security.Cryptography.SHA1 sha = SHA1.Create();
            byte[] hashed = sha.ComputeHash(digestInput);
            return Convert.ToBase64String(hashed);
        }

        /// <summary>
        /// Digest response without qop: the lowercase hex MD5 of HA1:nonce:HA2. Here HA1 =
        /// MD5(username:realm:password) and HA2 = MD5(method:uri), each written as 32 lowercase hex
        /// characters.
        /// </summary>
        public static string ComputeAuthDigestResponse(string username, string password, string realm, string method, string uri, string nonce)
        {
            // One MD5 instance is reused for all three hashes, since ComputeHash is called once
            // per complete input.
            MD5 md5 = MD5.Create();


            // Computes H(A1) = MD5(A1) = MD5(username:realm:password)
            StringBuilder sb = new StringBuilder();
            sb.Append(username);
            sb.Append(":");
            sb.Append(realm);
            sb.Append(":");
            sb.Append(password);
            byte[] ha1InBytes = Encoding.UTF8.GetBytes(sb.ToString());
            byte[] ha1 = md5.ComputeHash(ha1InBytes);

            sb.Clear();

            sb.Append(method);
            sb.Append(":");
            sb.Append(uri);
            byte[] ha2InBytes = Encoding.UTF8.GetBytes(sb.ToString());
            byte[] ha2 = md5.ComputeHash(ha2InBytes);

            sb.Clear();

            // The hashes are joined as hex text, not raw bytes; "x2" turns byte 0x0A into "0a".
            // The server compares this lowercase form.
            StringBuilder ha1Sb = new StringBuilder();
            foreach (byte h1b in ha1)
                ha1Sb.Append(h1b.ToString("x2"));

            StringBuilder ha2Sb = new StringBuilder();
            foreach (byte h2b in ha2)
                ha2Sb.Append(h2b.ToString("x2"));

            //compute H(KD) = MD5(H(A1):nonce:H(A2)) 
            sb.Clear();
            sb.Append(ha1Sb.ToString());
            sb.Append(":");
            sb.Append(nonce);
            sb.Append(":");
            sb.Append(ha2Sb.ToString());
            byte[] hkdInBytes = Encoding.UTF8.GetBytes(sb.ToString());
            byte[] hkd = md5.ComputeHash(hkdInBytes);
            StringBuilder hkhSb = new StringBuilder();
            foreach (byte hkb in hkd)
                hkhSb.Append(hkb.ToString("x2"));
            return hkhSb.ToString();
        }

        /// <summary>
        /// Same as the overload above, but for a server challenge with qop: nc, cnonce and qop go
        /// between the nonce and HA2 in the final hash.
        /// </summary>
        public static string ComputeAuthDigestResponse(string username, string password, string realm, string method, string uri, string nonce, string nc, string cnonce, string qop)
        {
            MD5 md5 = MD5.Create();


            // Computes H(A1) = MD5(A1) = MD5(username:realm:password)
            StringBuilder sb = new StringBuilder();
            sb.Append(username);
            sb.Append(":");
            sb.Append(realm);
            sb.Append(":");
            sb.Append(password);
            byte[] ha1InBytes = Encoding.UTF8.GetBytes(sb.ToString());
            byte[] ha1 = md5.ComputeHash(ha1InBytes);

            sb.Clear();

            sb.Append(method);
            sb.Append(":");
            sb.Append(uri);
            byte[] ha2InBytes = Encoding.UTF8.GetBytes(sb.ToString());
            byte[] ha2 = md5.ComputeHash(ha2InBytes);

            sb.Clear();

            StringBuilder ha1Sb = new StringBuilder();
            foreach (byte h1b in ha1)
                ha1Sb.Append(h1b.ToString("x2"));

            StringBuilder ha2Sb = new StringBuilder();
            foreach (byte h2b in ha2)
                ha2Sb.Append(h2b.ToString("x2"));

            //compute H(KD) = MD5(H(A1):nonce:H(A2)) 
            sb.Clear();
            sb.Append(ha1Sb.ToString());
            sb.Append(":");
            sb.Append(nonce);
            sb.Append(":");
            // This gives HA1:nonce:nc:cnonce:qop:HA2. For example, nc 00000001, cnonce abc and qop
            // auth add "00000001:abc:auth" between the nonce and HA2.
            sb.AppendFormat("{0}:{1}:{2}", nc, cnonce, qop);
            sb.Append(":");
            sb.Append(ha2Sb.ToString());
            byte[] hkdInBytes = Encoding.UTF8.GetBytes(sb.ToString());
            byte[] hkd = md5.ComputeHash(hkdInBytes);
            StringBuilder hkhSb = new StringBuilder();
            foreach (byte hkb in hkd)
                hkhSb.Append(hkb.ToString("x2"));
            return hkhSb.ToString();
        }

        /// <summary>
        /// Basic credentials, without the "Basic " scheme prefix. For example, user "a" and
        /// password "b" give Base64 of "a:b", which is "YTpi".
        /// </summary>
        public static string ComputeAuthBasicResponse(string username, string password)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(username);
            sb.Append(":");
            sb.Append(password);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(sb.ToString()));
        }
    }

}
