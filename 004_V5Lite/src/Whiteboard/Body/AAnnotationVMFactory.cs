/*
 * Base for factories that turn an IAnnotationCli into its drawing VM. Create passes the CLI as
 * dynamic, so the CreateDynamic overload is chosen at run time from the CLI's concrete type. A
 * null CLI yields null. A CLI type with no matching overload raises RuntimeBinderException, which
 * is caught, so the result is also null.
 */
using libvm5wbWrapper;
using Microsoft.CSharp.RuntimeBinder;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 書き込み画面_Body
    /// 描画VMのファクトリの基底クラス
    /// </summary>
    public abstract class AAnnotationVMFactory
    {
        /// <summary>
        /// ボタン押下で描画VMを作成する処理
        /// </summary>
        /// <param name="annotationCli"></param>
        /// <returns></returns>
        protected abstract DrawAnnotationVM CreateDynamic(dynamic annotationCli);

        /// <summary>
        /// オーバーロード解決の為のラッパー
        /// </summary>
        /// <param name="annotationCli"></param>
        /// <returns></returns>
        public DrawAnnotationVM Create(IAnnotationCli annotationCli)
        {
            if(annotationCli == null)
            {
                return null;
            }

            DrawAnnotationVM ret = null;
            try
            {
                // The cast to dynamic defers overload resolution until the concrete CLI type is
                // known.
                ret = this.CreateDynamic(annotationCli as dynamic);
            }
            catch (RuntimeBinderException)
            {
                //説明：作ろうとしているCLIに対応する描画VMが無い時に起こる
            }

            return ret;
        }
    }
}
