/*
 * Builds an RSACryptoServiceProvider from a binary public-key blob, given either as bytes or as
 * Base64 text that the string overload decodes and passes on. The byte parser walks the blob in a
 * fixed order: an outer header, a 15-byte prefix that must match exactly, a second header, a zero
 * byte, a third header, the modulus with its length, and then the exponent. Any mismatch, and any
 * exception while reading or importing, yields null instead of a key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace PublicKeyConvert
{
    public class PEMKeyLoader
    {

        /// <summary>
        /// The length check runs first so that b[i] stays in range.
        /// </summary>
        private static bool CompareBytearrays(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return false;
            int i = 0;
            foreach (byte c in a)
            {
                if (c != b[i])
                    return false;
                i++;
            }
            return true;
        }

        public static RSACryptoServiceProvider CryptoServiceProviderFromPublicKeyInfo(byte[] x509key)
        {
            byte[] SeqOID = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };
            byte[] seq = new byte[15];

            if (x509key == null || x509key.Length == 0)
                return null;
            int i = x509key.Length;

            MemoryStream ms = new MemoryStream(x509key);
            BinaryReader binr = new BinaryReader(ms);

            byte bt = 0;
            ushort twobytes = 0;

            try
            {

                // ReadUInt16 is little-endian, so the first stream byte becomes the low byte of
                // twobytes. The two accepted forms differ only in whether one or two length bytes
                // follow, and those bytes are skipped without being checked.
                twobytes = binr.ReadUInt16();
                if (twobytes == 0x8130)
                    binr.ReadByte();
                else if (twobytes == 0x8230)
                    binr.ReadInt16();
                else
                    return null;

                // At the end of the stream ReadBytes can return fewer than 15 bytes, and the
                // length check in CompareBytearrays then rejects them.
                seq = binr.ReadBytes(15);
                if (!CompareBytearrays(seq, SeqOID))
                    return null;

                twobytes = binr.ReadUInt16();
                if (twobytes == 0x8103)
                    binr.ReadByte();
                else if (twobytes == 0x8203)
                    binr.ReadInt16();
                else return null;

                bt = binr.ReadByte();
                if (bt != 0x00)
                    return null;

                twobytes = binr.ReadUInt16();
                if (twobytes == 0x8130)
                    binr.ReadByte();
                else if (twobytes == 0x8230)
                    binr.ReadInt16();
                else return null;

                twobytes = binr.ReadUInt16();
                byte lowbyte = 0x00;
                byte highbyte = 0x00;

                if (twobytes == 0x8102)
                    lowbyte = binr.ReadByte();
                else if (twobytes == 0x8202)
                {
                    highbyte = binr.ReadByte();
                    lowbyte = binr.ReadByte();
                }
                else
                    return null;

                // On a little-endian machine this gives highbyte * 256 + lowbyte, so 0x01, 0x01
                // yields 257.
                byte[] modint = { lowbyte, highbyte, 0x00, 0x00 };
                int modsize = BitConverter.ToInt32(modint, 0);

                // A leading zero byte is consumed and not counted, so in that example 256 modulus
                // bytes are read.
                int firstbyte = binr.PeekChar();
                if (firstbyte == 0x00)
                {
                    binr.ReadByte();
                    modsize -= 1;
                }

                byte[] modulus = binr.ReadBytes(modsize);

                // The next byte must be 0x02, and then one byte gives the exponent length, from 0
                // to 255.
                if (binr.ReadByte() != 0x02)
                    return null;
                int expbytes = binr.ReadByte();
                byte[] exponent = binr.ReadBytes(expbytes);
                // Only Modulus and Exponent are set, so the provider holds a public key alone.
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();

                RSAParameters rsakeyinfo = new RSAParameters();
                rsakeyinfo.Modulus = modulus;
                rsakeyinfo.Exponent = exponent;
                rsa.ImportParameters(rsakeyinfo);

                return rsa;
            }
            catch (Exception)
            {
                // Truncated input reads past the end or leaves a short modulus or exponent.
                return null;
            }
            finally { binr.Close(); }
        }

        /// <summary>
        /// Only a Base64 FormatException is caught here, because the byte overload already turns
        /// parse failures into null.
        /// </summary>
        public static RSACryptoServiceProvider CryptoServiceProviderFromPublicKeyInfo(string base64EncodedKey)
        {
            try
            {
                return CryptoServiceProviderFromPublicKeyInfo(Convert.FromBase64String(base64EncodedKey));
            }
            catch (FormatException) { }
            return null;
        }
    }
}
