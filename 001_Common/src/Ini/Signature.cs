/*
 * Computes and checks MD5-based signatures for license text. CalcSig picks one of two fixed
 * prefixes depending on whether the content is a local enhancement. GetSig hashes the prefix plus
 * the content encoded with LicenseConstants.ISO_8859_1, and Array2HexString renders the 16-byte
 * hash as 32 lowercase hex characters. CheckSig recomputes the signature and compares it with the
 * given one.
 */
using Common.Utilities;
using System;
using System.Security.Cryptography;

namespace Common.Ini
{
    public static class Signature
    {
        private const string BUFFER_INITIAL_VALUE = "BufferInitValue";
        private const string BUFFER_INITIAL_VALUE_LOCAL_ENHANCEMENT = "BufferInitValueForLocalEnhacedFile";

        public static string CalcSig(string buffer, bool isLocalEnhancement)
        {
            if (!isLocalEnhancement)
            {
                return GetSig(buffer, BUFFER_INITIAL_VALUE);
            }

            return GetSig(buffer, BUFFER_INITIAL_VALUE_LOCAL_ENHANCEMENT);
        }

        public static bool CheckSig(string buffer, string signature, bool isLocalEnhancement)
        {
            bool res = false;
            String sig = CalcSig(buffer, isLocalEnhancement);
            // A null signature never matches; the comparison is case-sensitive, so an uppercase
            // hex signature fails.
            if (null != signature && 0 == signature.CompareTo(sig))
            {
                res = true;
            }

            return res;
        }

        private static string GetSig(String content, String prefix)
        {
            String res = "";
            String tmp = prefix + content;
            byte[] data = LicenseConstants.ISO_8859_1.GetBytes(tmp);
            try
            {
                using (MD5 md5 = MD5.Create())
                {
                    Byte[] tmp2 = md5.ComputeHash(data);

                    res = Array2HexString(tmp2);
                }
            }
            catch (Exception ex)
            {
                // On a hashing failure the error is logged and the empty result is returned, which
                // CheckSig then compares like any other value.
                Logger.GetLog?.Invoke().Error(ex.Message, ex);
            }

            return res;
        }

        private static String Array2HexString(Byte[] arr)
        {
            char[] c = new char[arr.Length * 2];
            char[] hexDigits ="0123456789abcdef".ToCharArray();
            Int32 b;
            Int32 idx = 0;
            byte tmp;
            for (Int32 i = 0; i < arr.Length; i++)
            {
                tmp = arr[i];
                // High nibble first: a byte 0x3A becomes 3 and then a.
                b = (tmp & 0xF0) >> 4;
                c[idx] = hexDigits[b];
                idx++;
                b = tmp & 0x0F;
                c[idx] = hexDigits[b];
                idx++;
            }

            return new String(c);
        }
    }

}
