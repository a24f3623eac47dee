#region Using Directives

using System;

#endregion

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 差分を生成するクラス
    /// </summary>
    /// <typeparam name="T">計算値の型</typeparam>
    public class DeltaGenerator<T>
    {
        /// <summary>
        /// 初期値
        /// </summary>
        private T v0;

        /// <summary>
        /// v1 - v0 の計算関数
        /// </summary>
        private Func<T, T, T> subtract;

        /// <summary>
        /// 初期値となる値と減算処理を登録する
        /// </summary>
        /// <param name="zeroValue">初期値</param>
        /// <param name="subtract_">減算処理</param>
        public DeltaGenerator(T zeroValue, Func<T, T, T> subtract_)
        {
            // v0 is the baseline that the first Set subtracts from, until Init replaces it.
            v0 = zeroValue;
            subtract = subtract_;
        }

        /// <summary>
        /// 初期位置を再設定する
        /// </summary>
        /// <param name="initialValue">初期位置</param>
        public void Init(T initialValue)
        {
            this.v0 = initialValue;
        }

        /// <summary>
        /// 差分を生成する
        /// </summary>
        /// <param name="v">現在値</param>
        /// <returns>差分</returns>
        public T Set(T v)
        {
            T delta;

            // Returns the change since the previous call and makes v the new baseline. For
            // example, with doubles starting at 0, Set(5) gives 5 and then Set(8) gives 3.
            delta = subtract(v, v0);
            v0 = v;

            return delta;
        }
    }
}
