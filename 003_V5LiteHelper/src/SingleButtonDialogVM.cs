/*
 * View model for a dialog with one message and one button. The message and label are exposed as
 * reactive properties for binding, and pressing the button runs the close command supplied by the
 * caller. The properties and the command are registered in Disposable, which Dispose(true)
 * releases.
 */
using System;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using System.ServiceModel;


namespace V5LiteHelper
{
    /// <summary>
    /// ボタンが一つのダイアログ用ViewModel
    /// </summary>
    public class SingleButtonDialogVM : V5LiteHelper.Dialog.DialogBase
    {
        public ReactiveProperty<string> Message { get; private set; }
        public ReactiveProperty<string> ButtonLabel { get; private set; }

        public ReactiveCommand ButtonCommand
        {
            get;
            private set;
        }

        public SingleButtonDialogVM( string message, string buttonLabel, ReactiveCommand closeCommand )
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[In] SingleButtonDialogVM" );

            //メッセージ、ボタンのテキスト情報を保持するプロパティ
            Message = new ReactiveProperty<string>( message ).AddTo( Disposable );
            ButtonLabel = new ReactiveProperty<string>( buttonLabel ).AddTo( Disposable );

            //ボタンが押されたというメッセージを発行するだけのReactiveCommand
            ButtonCommand = new ReactiveCommand().AddTo( Disposable );

            //ボタンが押されたらDialogを閉じる
            ButtonCommand.Subscribe( _ =>
            {
                // The dialog does not close itself; closing is left to the caller's command.
                closeCommand.Execute();
            } );
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[Out] SingleButtonDialogVM" );
        }

        protected override void Dispose( bool diposing )
        {
            // Disposable is released only when disposing is true, that is, on explicit disposal.
            if ( diposing )
            {
                //リソースの解放
                Disposable.Dispose();
            }
            base.Dispose( diposing );
        }

    }
}
