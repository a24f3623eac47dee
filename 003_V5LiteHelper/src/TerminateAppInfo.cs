/*
 * Carries the name of the application to terminate as a single-field value; ToString appends that
 * name to the struct's type name.
 */
using System.IO.Pipes;


namespace V5LiteHelper
{
    /// <summary>
    /// アプリケーションを終了します。
    /// </summary>
    /// <remarks>
    /// EXEのコマンドラインパラメータではなく、名前付きパイプで渡す。
    /// </remarks>
    public struct TerminateAppInfo
    {
        public string AppName;

        public TerminateAppInfo(string appName)
        {
            this.AppName = appName;
        }

        public override string ToString()
        {
            return $"{base.ToString()} AppName:{AppName}";
        }
    }
}
