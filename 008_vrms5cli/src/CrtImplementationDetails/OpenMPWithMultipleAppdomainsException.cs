using System;

namespace CrtImplementationDetails
{
    /// <summary>
    /// OpenMPを複数AppDomainからロードした場合に表示する例外Wrapper
    /// </summary>
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        /// <summary>
        /// OpenMPを複数AppDomainからロードした場合に表示する例外Wrapper
        /// </summary>
        /// <param name="info">シリアライズ情報オブジェクト</param>
        /// <param name="context">ストリーミングコンテキスト</param>
        protected OpenMPWithMultipleAppdomainsException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) :
          base(info, context) { }

        /// <summary>
        /// OpenMPを複数AppDomainからロードした場合に表示する例外Wrapper
        /// </summary>
        public OpenMPWithMultipleAppdomainsException()
        {}
    }
}
