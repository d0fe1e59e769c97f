/*
 * Computes a Luhn-style sum over fixed-width bit groups of a 64-bit value, tests that sum for
 * divisibility by ten, and hashes the value's eight bytes with MD5.
 */
using Microsoft.VisualBasic;
using System;
using System.Text;

namespace BrimeDor.Shared
{
    public class CheckSum
    {
        public static long CalcSum(long l, int xk)
        {
            int i;
            long l2 = l;
            // For xk = 3 this gives 21 groups covering the low 63 bits, with odd-position groups
            // doubled; for 43 the groups 3 and doubled 5 give 3 + (10 - 9) = 4.
            int cnt = (int)Math.Round(64.0d / xk);

            int sub = cnt % 2;
            int rc = 0;
            for (i = 0; i <= cnt - 1; i++)
            {
                int k = (int)(l2 & (long)Math.Round(Math.Pow(2, xk) - 1));
                l2 >>= xk;

                if (i % 2 == sub)
                {
                    k *= 2;
                }
                if (k > 9)
                {
                    k -= 9;
                }
                rc += k;

            }
            return rc;
        } // CalcSum()
        public static bool GetChecksum(long l)
        {
            const long xmod = 10;
            long xsum = CalcSum(l, 3);
            if (xsum % xmod == 0)
                return true;
            else
                return false;
        } // GetChecksum()
        public static byte[] GetHash(long l)
        {
            // The byte order follows the machine's endianness.
            var ldat = BitConverter.GetBytes(l);

            System.Security.Cryptography.HashAlgorithm HA = new System.Security.Cryptography.MD5CryptoServiceProvider();

            byte[] Result = HA.ComputeHash(ldat);
            return Result;
        } // GetHash()
    }
}
