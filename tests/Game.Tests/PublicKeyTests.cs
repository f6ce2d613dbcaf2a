/*
 * Checks PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo, which builds an RSA key from an
 * X.509 SubjectPublicKeyInfo given as raw bytes or as Base64 text. Keys exported by .NET must
 * verify a SHA-256 PKCS#1 signature made with the private half. Altered, truncated, null or empty
 * input must give null rather than throw.
 */
using System.Security.Cryptography;
using PublicKeyConvert;

public class PublicKeyTests
{
    static readonly byte[] Data = System.Text.Encoding.UTF8.GetBytes("receipt");

    [Fact]
    public void PublicKeyInfoVerifiesTheSignature()
    {
        // 1024 은 길이 1바이트, 2048 은 2바이트
        foreach (int bits in new[] { 1024, 2048 })
        {
            using RSA rsa = RSA.Create(bits);
            byte[] info = rsa.ExportSubjectPublicKeyInfo();
            // The signature comes from the full key pair, while the loaded key holds only the
            // exported public part.
            byte[] signature = rsa.SignData(Data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            foreach (RSA key in new RSA[] { PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo(info), PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo(Convert.ToBase64String(info)) })
            {
                Assert.True(key.VerifyData(Data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                // Rejecting different data shows that the loaded key really checks signatures
                // instead of accepting everything.
                Assert.False(key.VerifyData(new byte[] { 1 }, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
        }
    }

    [Fact]
    public void MalformedKeyGivesNull()
    {
        using RSA rsa = RSA.Create(2048);
        byte[] info = rsa.ExportSubjectPublicKeyInfo();
        // 바깥 SEQUENCE, 알고리즘, BIT STRING, 안 SEQUENCE, 모듈러스 INTEGER 의 태그, 0 이 아닌 미사용 비트
        foreach (int at in new[] { 0, 5, 19, 23, 24, 28 })
        {
            byte[] bad = (byte[])info.Clone();
            // Each clone has one byte changed by XOR with 0x40, so that structure no longer reads
            // as expected.
            bad[at] ^= 0x40;
            Assert.Null(PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo(bad));
        }
        // 잘린 입력
        foreach (int length in new[] { 1, 10, 20, 100, info.Length - 1 })
            Assert.Null(PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo(info.Take(length).ToArray()));
        Assert.Null(PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo((byte[])null));
        Assert.Null(PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo(new byte[0]));
        // The string overload treats empty text and text that is not Base64 the same way as the
        // byte overload treats bad input.
        Assert.Null(PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo(""));
        Assert.Null(PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo("not base64!"));
    }
}
