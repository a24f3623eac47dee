using Reactive.Bindings;  // リアクティブプロパティを使うのに必要
using Reactive.Bindings.Extensions;  // AddTo を使うのに必要
using System.Reactive.Linq;
using System.Windows;
using V5Lite.Models;
using Vrms5;

namespace V5Lite.DebugMode
{
    /// <summary>
    /// Exposes the mass video layout flag for the common debug grid.
    /// </summary>
    public class CommonGridVM
    {

        private RXLibVM5 rxLibVM5;

        // --------------------------------------------------
        // プロパティ
        // --------------------------------------------------

        // 大量ビデオで参加者を静止画表示
        public ReactiveProperty<bool> IsParticipantStaticImageOnly { get; private set; }

        // --------------------------------------------------
        // コンストラクタ
        // --------------------------------------------------

        public CommonGridVM(RXLibVM5 rxLibVM5)
        {

            this.rxLibVM5 = rxLibVM5;

            // The same ReactiveProperty instance is shared, not copied, so toggling it here
            // changes the live setting in MassVideoLayoutFeature at once.
            this.IsParticipantStaticImageOnly = this.rxLibVM5.MassVideoLayoutFeature.IsParticipantStaticImageOnly;

        } // end of the constructor


    } // end of the class

} // end of the namespace
