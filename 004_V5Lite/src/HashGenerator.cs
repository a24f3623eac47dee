/*
 * Builds salted, iterated SHA-1 password records. Generate draws an iteration count from the cost
 * range and builds a random salt. It then hashes the text plus the salt again and again, feeding
 * each lowercase hex digest back in. The count, the salt length and each salt character all come
 * from nextRandom, which uses the shared crypto provider with rejection sampling so every value in
 * range is equally likely.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace V5Lite
{
    public class HashGenerator
    {
        /// <summary>
        /// These are the salt length bounds, and nextRandom treats the upper one as exclusive, so
        /// salts are 20 or 21 characters long.
        /// </summary>
        private const int MIN_LENGTH = 20;
        private const int MAX_LENGTH = 22;
        private int maxCost, minCost;
        /** ソルトの文字種 */
        private static string soltCharSet = "./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        private Random randomGenerator = getCryptoRandom();
        private RNGCryptoServiceProvider cryptoGenerator = new RNGCryptoServiceProvider();

        /**
         * コンストラクタ。
         * @param  minCost ハッシュ値を計算を繰り返す回数
         * @param  maxCost ハッシュ値を計算を繰り返す回数
         */
        public HashGenerator(int minCost, int maxCost)
        {
            this.minCost = minCost;
            this.maxCost = maxCost;
        }

        /**
         * パスワードデータを作成する。
         * @param  passwd パスワード
         * @return パスワードデータ
         */
        public V5PasswdInfoCli Generate(String passwd)
        {
            // Only String.Empty is caught here, and it yields null instead of a record.
            if (passwd == String.Empty)
            {
                return null;
            }
            else
            {
                V5PasswdInfoCli info = new V5PasswdInfoCli();
                info.passwd = passwd;
                info.hashType = vrms5cli.V5HashType_tag.V5PASSWDTYPE_HASH_SHA1;
                // maxCost is exclusive: with costs 1000 and 1000 the range is zero and the count
                // is exactly 1000, while a minCost above maxCost throws
                // ArgumentOutOfRangeException.
                info.hashCount = (uint)nextRandom(minCost, maxCost);
                info.salt = generateSolt(MIN_LENGTH, MAX_LENGTH, soltCharSet);

                HashAlgorithm hash = new SHA1CryptoServiceProvider();
                StringBuilder result = new StringBuilder();
                for (int i = 0; i < info.hashCount; i++)
                {
                    // Each round hashes the previous round's output with the same salt appended,
                    // and the first round uses the plain password.
                    byte[] value = Encoding.UTF8.GetBytes(info.passwd + info.salt);
                    byte[] hashed = hash.ComputeHash(value);
                    // Clearing the builder lets each round's hex replace the last, with 20 SHA-1
                    // bytes becoming 40 hex characters.
                    result.Length = 0;
                    result.Capacity = hashed.Length * 2;
                    for (int j = 0; j < hashed.Length; j++)
                    {
                        result.AppendFormat("{0:x2}", hashed[j]);
                    }
                    info.passwd = result.ToString();
                }
                return info;
            }
        }

        /**
         * 指定した文字種のランダムな文字列を作成する。
         * @param  minLength 作成する文字列の最小長
         * @param  maxLength 作成する文字列の最大長
         * @param  charset 文字種
         * @return 作成した文字列
         */
        private string generateSolt(int minLength, int maxLength, string charset)
        {
            int chatsetLength = charset.Length;
            StringBuilder tmp = new StringBuilder();
            int length = nextRandom(minLength, maxLength);
            tmp.Capacity = length;
            for (int i = 0; i < length; i++)
            {
                // The 64-character set gives indexes 0 to 63.
                tmp.Append(charset[nextRandom(0, chatsetLength)]);
            }
            return tmp.ToString();
        }

        /**
         * 指定範囲 [minValue, maxValue) の乱数を暗号学的乱数生成器から取得する。
         * @param  minValue 最小値
         * @param  maxValue 最大値（含まない）
         * @return 乱数
         */
        private int nextRandom(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentOutOfRangeException("minValue");
            }
            // Widening to long keeps the difference from overflowing when the bounds are far
            // apart, such as int.MinValue to int.MaxValue.
            uint range = (uint)((long)maxValue - minValue);
            if (range == 0)
            {
                return minValue;
            }
            // This is the largest multiple of range that fits in a uint, and draws at or above it
            // are retried. For range 64, uint.MaxValue % 64 is 63, so limit is 4294967232 and the
            // top 64 values are rejected.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] bytes = new byte[4];
            uint value;
            do
            {
                cryptoGenerator.GetBytes(bytes);
                value = BitConverter.ToUInt32(bytes, 0);
            } while (value >= limit);
            return (int)((long)minValue + value % range);
        }

        /**
         * 暗号学的に安全な乱数を取得する。
         * @return 暗号学的に安全な乱数
         */
        private static Random getCryptoRandom()
        {
            RNGCryptoServiceProvider seedGenerator = new RNGCryptoServiceProvider();

            byte[] bytes = new byte[4];
            seedGenerator.GetBytes(bytes);

            int seed = BitConverter.ToInt32(bytes, 0);

            return new Random(seed);
        }
    }
}
