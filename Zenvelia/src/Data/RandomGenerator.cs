/*
 * Produces uniformly distributed integers in a half-open range from cryptographically strong
 * random bytes, drawing four bytes per attempt.
 */
using System;
using System.Security.Cryptography;

namespace Zenvelia.Data
{
    public class RandomGenerator
    {
        private readonly RNGCryptoServiceProvider csp;

        public RandomGenerator()
        {
            csp = new RNGCryptoServiceProvider();
        }
        public int Next(int minValue, int maxExclusiveValue)
        {
            if (minValue >= maxExclusiveValue)
                throw new ArgumentOutOfRangeException("minValue must be lower than maxExclusiveValue");

            // Computed in long so that ranges wider than int.MaxValue cannot overflow. x is the
            // largest multiple of range not above uint.MaxValue, and draws at or above it are
            // redrawn so every remainder is equally likely. For Next(1, 7): range is 6, x is
            // 4294967292, and the top four values are redrawn.
            long range = (long)maxExclusiveValue - minValue;
            long x = (long)uint.MaxValue / range * range;

            uint result;
            do
            {
                result = GetRandomUInt();
            } while (result >= x);

            return (int)(minValue + (result % range));
        }


        private uint GetRandomUInt()
        {
            return BitConverter.ToUInt32(GenerateRandomBytes(4), 0);
        }
        private byte[] GenerateRandomBytes(int bytesNumber)
        {
            byte[] buffer = new byte[bytesNumber];
            csp.GetBytes(buffer);

            return buffer;
        }
    }
}
