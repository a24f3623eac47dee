/*
 * Prepares a password record for the native interface. Generate picks a random iteration count
 * within the cost bounds given to the constructor and a random salt, then hashes password plus
 * salt with SHA-1 repeatedly, storing the lowercase hex digest back into the passwd field each
 * round. Every random choice comes from NextCryptoInt, which draws from a shared
 * RNGCryptoServiceProvider and uses rejection sampling so each value in the range is equally
 * likely. The returned V5PasswdInfoCli carries the final digest together with the hash type, count
 * and salt.
 */
using System;
using System.Linq;
using System.Text;

using System.Security.Cryptography;

namespace V5LiteHelper
{
    /// <summary>
    /// パスワードの生成・ハッシュ化クラス
    /// </summary>
    class HashGenerator
    {
        /// <summary>
        /// These are salt-length bounds for NextCryptoInt, whose upper bound is exclusive, so salts
        /// are 20 or 21 characters long.
        /// </summary>
        private const int MIN_LENGTH = 20;
        private const int MAX_LENGTH = 22;
        private int maxCost;
        private int minCost;
        /// <summary>
        /// The set has 64 characters, and 2^32 is divisible by 64, so picking an index with
        /// NextCryptoInt(0, 64) never needs a retry.
        /// </summary>
        private static string soltCharSet = "./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        private Random randomGenerator = GetCryptoRandom();
        private static readonly RNGCryptoServiceProvider cryptoProvider = new RNGCryptoServiceProvider();

        public HashGenerator( int minCost, int maxCost )
        {
            this.minCost = minCost;
            this.maxCost = maxCost;
        }

        /// <summary>
        /// パスワードを生成する
        /// </summary>
        public V5PasswdInfoCli Generate( string passwd )
        {
            //無パスワードは設定できない
            if ( passwd == string.Empty )
            {
                return null;
            }

            //Native API用のパスワードオブジェクトを生成
            V5PasswdInfoCli newPasswd = new V5PasswdInfoCli();
            newPasswd.passwd = passwd;
            newPasswd.hashType = vrms5cli.V5HashType_tag.V5HashTypeSha1;//ハッシュ化アルゴリズム
            // The upper bound is exclusive: with minCost 1000 and maxCost 2000 the count is 1000
            // to 1999. Equal bounds give exactly that value, and minCost greater than maxCost
            // throws ArgumentOutOfRangeException.
            newPasswd.hashCount = (uint)NextCryptoInt( this.minCost, this.maxCost );//ハッシュ化回数は指定の範囲からランダムに決定する
            newPasswd.salt = GenerateSolt( MIN_LENGTH, MAX_LENGTH, soltCharSet );//ソルトをランダムに生成

            //ハッシュ化のアルゴリズムを指定
            HashAlgorithm algo;
            algo = new SHA1CryptoServiceProvider();

            StringBuilder builder = new StringBuilder();

            //パスワードに対してハッシュ計算を行う
            for ( int i = 0; i < newPasswd.hashCount; i++ )
            {
                // The first round hashes the plain password plus salt. Each later round hashes the
                // previous round's 40-character hex output concatenated with the same salt.
                byte[] bytes = Encoding.UTF8.GetBytes( newPasswd.passwd + newPasswd.salt );
                byte[] hash = algo.ComputeHash( bytes );
                // The builder is reused across rounds: Length = 0 clears it, and Capacity is sized
                // for two hex digits per byte, which is 40 for SHA-1.
                builder.Length = 0;
                builder.Capacity = hash.Length * 2;
                for ( int j = 0; j < hash.Length; j++ )
                {
                    builder.AppendFormat( "{0:x2}", hash[j] );
                }
                newPasswd.passwd = builder.ToString();
            }

            return newPasswd;
        }

        /// <summary>
        /// ソルトを生成する
        /// </summary>
        private string GenerateSolt( int minLength, int maxLength, string charset )
        {
            //ソルト生成に使う文字列数を取得
            int charNum = charset.Length;

            StringBuilder sb = new StringBuilder();
            //ソルトの文字列数をランダムに決定
            int solt_length = NextCryptoInt( minLength, maxLength );
            sb.Capacity = solt_length;
            //ソルトをランダムで生成
            for ( int i = 0; i < solt_length; i++ )
            {
                sb.Append( charset[NextCryptoInt( 0, charNum )] );
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns a value in [minValue, maxValue). Draws at or above limit are discarded so that
        /// value % range is uniform. For range 3, 2^32 % 3 = 1, so limit is 4294967295 and only the
        /// single draw 4294967295 is retried. The long casts keep maxValue - minValue from
        /// overflowing when the bounds span most of the int range.
        /// </summary>
        private static int NextCryptoInt( int minValue, int maxValue )
        {
            if ( minValue > maxValue )
            {
                throw new ArgumentOutOfRangeException( "minValue" );
            }
            if ( minValue == maxValue )
            {
                return minValue;
            }

            ulong range = (ulong)( (long)maxValue - minValue );
            ulong limit = ( (ulong)uint.MaxValue + 1 ) - ( ( (ulong)uint.MaxValue + 1 ) % range );
            byte[] buffer = new byte[4];
            ulong value;
            do
            {
                cryptoProvider.GetBytes( buffer );
                value = BitConverter.ToUInt32( buffer, 0 );
            } while ( value >= limit );

            return (int)( minValue + (long)( value % range ) );
        }

        private static Random GetCryptoRandom()
        {
            RNGCryptoServiceProvider cryptoServiceProvider = new RNGCryptoServiceProvider();
            byte[] seed = new byte[4];
            cryptoServiceProvider.GetBytes( seed );

            return new Random( BitConverter.ToInt32( seed, 0 ) );
        }
    }
}
