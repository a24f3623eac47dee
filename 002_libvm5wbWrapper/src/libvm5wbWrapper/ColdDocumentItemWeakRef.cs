/*
 * Holds a ColdDocumentItemCli through a WeakReference, so the thumbnail callback keeping this
 * wrapper does not keep the item alive.
 */
using System;
using vrms5tools;
using System.Windows;
namespace libvm5wbWrapper
{
    /// <summary>
    /// ThumbnailEventCallbackのCLIクラス
    /// </summary>
    public class ColdDocumentItemWeakRef
    {
        /// <summary> C++クラスのポインタ
        ///           WeakReferenceにすることで参照カウントを増やさないようにする．
        /// </summary>
        private System.WeakReference m_Object;

        /// <summary>
        /// コンストラクター
        /// @param[in] DocumentItemのCLIクラスのポインタ
        /// </summary>
        public ColdDocumentItemWeakRef(ColdDocumentItemCli obj)
        {
            m_Object = new System.WeakReference(obj);
        }
        public ColdDocumentItemCli Target
        {
            // The cast passes null through, so a collected item yields null instead of throwing.
            get { return (ColdDocumentItemCli)m_Object.Target; }
        }

    }
}
