// 替代品(stub):期貨商憑證元件 Dornerel.API.Future.Client.ucClient 的小型可用替代實作,
// 依呼叫端(DornerelBrokerLogin)寫成,不是期貨商的元件。
// 憑證為執行程式旁 Cert 資料夾的 <IDNO>.pfx(無密碼)。
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Dornerel.API.Future.Client
{
    /// <summary>
    /// 憑證元件:憑證狀態與簽章
    /// </summary>
    public class ucClient
    {
        /// <summary>
        /// 讀取身分證字號的憑證
        /// </summary>
        /// <param name="idno">身分證字號</param>
        /// <param name="retMsg">錯誤訊息</param>
        /// <returns>憑證,沒有憑證時為null</returns>
        private static X509Certificate2 LoadCert(string idno, out string retMsg)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cert", idno + ".pfx");
            retMsg = string.Empty;
            try
            {
                return new X509Certificate2(path, string.Empty, X509KeyStorageFlags.Exportable);
            }
            catch (Exception ex) when (ex is CryptographicException || ex is IOException)
            {
                retMsg = $"找不到憑證或無法讀取:{path} {ex.Message}";
                return null;
            }
        }//LoadCert(string idno, out string retMsg) end

        /// <summary>
        /// 查詢憑證狀態
        /// </summary>
        /// <returns>"000"成功,"999"沒有憑證</returns>
        public string GetCertStatus(string idno, out string certPubkeySha, out string expiryDate, out string retMsg)
        {
            certPubkeySha = expiryDate = string.Empty;
            X509Certificate2 cert = LoadCert(idno, out retMsg);
            if (cert == null)
            {
                return "999";
            }
            using (SHA1 sha1 = SHA1.Create())
            {
                certPubkeySha = BitConverter.ToString(sha1.ComputeHash(cert.GetPublicKey())).Replace("-", "");
            }
            expiryDate = cert.NotAfter.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            return "000";
        }//GetCertStatus end

        /// <summary>
        /// 以憑證簽章(RSA SHA-256 PKCS#1,Base64)
        /// </summary>
        /// <returns>"120"成功,"999"沒有憑證</returns>
        public string GetSignature(string idno, string clearText, out string signature, out string certSN, out string retMsg)
        {
            signature = certSN = string.Empty;
            X509Certificate2 cert = LoadCert(idno, out retMsg);
            if (cert == null)
            {
                return "999";
            }
            using (RSA rsa = cert.GetRSAPrivateKey())
            {
                signature = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(clearText), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
            certSN = cert.SerialNumber;
            return "120";
        }//GetSignature end
    }//class ucClient end
}//namespace Dornerel.API.Future.Client end
