/*
 * Wraps a DocumentEditorCli in a WeakReference, so holding this object does not stop the editor
 * from being collected. Target rereads the reference on each call.
 */
using System;
using System.Runtime.CompilerServices;
using vrms5tools;
using System.Windows;
using System.Windows.Controls;
namespace libvm5wbWrapper
{
    /// <summary>
    /// ForEachPageContainerのCppクラスとやり取りするためのCliクラス
    /// </summary>
    public class DocumentEditorWeakRef
    {
        /// <summary> C++クラスのポインタ
        /// WeakReferenceにすることで参照カウントを増やさないようにする．
        /// </summary>
        private System.WeakReference m_Object;

        /// <summary>
        /// コンストラクター
        /// @param[in] DocumentEditorのCLIクラスのポインタ
        /// </summary>
        public DocumentEditorWeakRef(DocumentEditorCli obj)
        {
            m_Object = new System.WeakReference(obj);
        }
        public DocumentEditorCli Target
        {
            // Returns null once the editor has been collected, so callers must check the result
            // before using it.
            get { return (DocumentEditorCli)m_Object.Target; }
        }
    }
}
