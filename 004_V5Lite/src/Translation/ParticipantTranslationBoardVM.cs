/*
 * View model for a translation drawer that owns a participant list view model and two language
 * pickers, one for the source language and one for the target. It keeps the Start, Stop and Change
 * button flags in step with the selected participant row and the picked languages. Selecting a row
 * refreshes both pickers, preselects the row's languages or the defaults, and recomputes the
 * buttons. Each order command builds an info object with ack and nack callbacks, fills in the
 * languages and participant ids, and can abort; otherwise it closes the menu and passes the object
 * to the executant. Nack callbacks show a failure message on the UI dispatcher.
 */
using libv5liteWrapper;
using System;
using System.Linq;
using System.Reactive.Linq;
using V5Lite.Models;
using V5Lite.Controls.Popups.Common;
using V5LiteCommon;
using Reactive.Bindings;

namespace V5Lite.Translation
{
    public class ParticipantTranslationBoardVM : BindableBase, IDisposable
    {
        /// <summary>
        /// Used here only to reach AmplitudeManager and tag each order command with an event type.
        /// </summary>
        private RXLibVM5 rxLibVM5;

        /// <summary>
        /// Source code preselected when a row that is not translating is chosen.
        /// </summary>
        private const string FromLangDefaultVCode = "ja";
        /// <summary>
        /// Target placeholder. IsSelectedValidValueExcept excludes it, so while it is selected
        /// Start and Change stay disabled and SetOrderTranslationNewLang returns false.
        /// </summary>
        private const string ToLangDefaultVCode = "select";     // true option for user
        /// <summary>
        /// Replaces the target code in SetOrderTranslationNewLang when the source and target codes
        /// are equal.
        /// </summary>
        private const string ToLangCodeTranscription = "text";  // true option for to use SDK

        private MainWindow mainWindow;
        private TranslationLibExecutant translationLibExecutant;
        /// <summary>
        /// Built from the same langMaster and both pickers; its Refresh runs on every row selection
        /// change.
        /// </summary>
        private LangCodeVMRefresher langCodeVMRefresher;
        private ConferenceParticipantMasterVM conferenceParticipantMasterVM;
        private ParticipantTranslationVM participantTranslationVM;
        private LanguageCodeVM translateLangCodeVM;
        private LanguageCodeVM translateIntoLangCodeVM;

        // StartTranslate / StopTranslate / ChangeTranslateのボタンを非活性にするかどうか
        private bool orderStartButtonIsEnabled;
        /// <summary>
        /// Backing fields for the bindable flags; the setters go through SetProperty so bound
        /// buttons update.
        /// </summary>
        private bool orderStopButtonIsEnabled;
        private bool orderChangeButtonIsEnabled;

        /// <summary>
        /// True when CanTranslateParticipantNumber is 1 or more; the next property is true at 0 or
        /// below, so for any count exactly one of the two is true.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> ExistCanTranslateParticipants { get; private set; }
        public ReadOnlyReactiveProperty<bool> NotExistCanTranslateParticipants { get; private set; }

        public System.Windows.Input.ICommand OrderStartTranslationCommand { get; private set; }
        public bool OrderStartButtonIsEnabled
        {
            get { return this.orderStartButtonIsEnabled; }
            private set { SetProperty(ref orderStartButtonIsEnabled, value); }
        }

        public System.Windows.Input.ICommand OrderStopTranslationCommand { get; private set; }
        public bool OrderStopButtonIsEnabled
        {
            get { return this.orderStopButtonIsEnabled; }
            private set { SetProperty(ref orderStopButtonIsEnabled, value); }
        }

        public System.Windows.Input.ICommand OrderChangeTranslationCommand { get; private set; }
        public bool OrderChangeButtonIsEnabled
        {
            get { return this.orderChangeButtonIsEnabled; }
            private set { SetProperty(ref orderChangeButtonIsEnabled, value); }
        }

        /// <summary>
        /// Wires three selection events to handlers that recompute the buttons, creates the
        /// commands, and starts with all buttons disabled until a row selection arrives.
        /// </summary>
        public ParticipantTranslationBoardVM(RXLibVM5 rxLibVM5, TranslationLibExecutant translationLibExecutant, ConferenceParticipantMasterVM conferenceParticipantMasterVM, MainWindow mainWindow, TranslationLanguageCodeMaster langMaster)
        {
            this.rxLibVM5 = rxLibVM5;
            this.translationLibExecutant = translationLibExecutant;
            this.conferenceParticipantMasterVM = conferenceParticipantMasterVM;
            this.mainWindow = mainWindow;

            this.translateLangCodeVM = new LanguageCodeVM();
            this.translateLangCodeVM.OnSelectionChangedEvent += OnFromLangCodeSelectionChanged;

            this.translateIntoLangCodeVM = new LanguageCodeVM();
            this.translateIntoLangCodeVM.OnSelectionChangedEvent += OnToLangCodeSelectionChanged;

            this.participantTranslationVM = new ParticipantTranslationVM(this.rxLibVM5, this.conferenceParticipantMasterVM, langMaster);
            this.participantTranslationVM.OnSelectionChangedEvent += OnParticipantTranslationSelectionChanged;

            // Must come after both pickers exist, because it receives them.
            this.langCodeVMRefresher = new LangCodeVMRefresher(langMaster, this.translateLangCodeVM, this.translateIntoLangCodeVM);

            this.OrderStopTranslationCommand = new DelegateCommand(this.OrderStopTranslation);
            this.OrderChangeTranslationCommand = new DelegateCommand(this.OrderChangeTranslation);
            this.OrderStartTranslationCommand = new DelegateCommand(this.OrderStartTranslation);

            // RefreshButtonState is what later switches these flags on, according to the selected
            // row and languages.
            this.OrderStopButtonIsEnabled = false;
            this.OrderChangeButtonIsEnabled = false;
            this.OrderStartButtonIsEnabled = false;

            this.ExistCanTranslateParticipants = this.participantTranslationVM.CanTranslateParticipantNumber
                .Select(i => i >= 1)
                .ToReadOnlyReactiveProperty();
            this.NotExistCanTranslateParticipants = this.participantTranslationVM.CanTranslateParticipantNumber
                .Select(i => i <= 0)
                .ToReadOnlyReactiveProperty();
        }

        /// <summary>
        /// The finalizer passes false, so it disposes nothing; only an explicit Dispose() releases
        /// participantTranslationVM.
        /// </summary>
        ~ParticipantTranslationBoardVM()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Only the owned list view model is disposed, and the null-conditional call tolerates a
        /// null field.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if ( diposing )
                this.participantTranslationVM?.Dispose();
        }

        /// <summary>
        /// Accessors that hand each child view model to the view that binds it.
        /// </summary>
        public ParticipantTranslationVM GetDataContextForParticipantTranslationListBox()
        {
            return this.participantTranslationVM;
        }

        public object GetDataContextForTranslateCode()
        {
            return this.translateLangCodeVM;
        }

        public object GetDataContextForTranslateIntoCode()
        {
            return this.translateIntoLangCodeVM;
        }

        /// <summary>
        /// Resets the list and both pickers but does not touch the button flags directly.
        /// </summary>
        public void Clear()
        {
            this.participantTranslationVM.Clear();
            this.translateLangCodeVM.Clear();
            this.translateIntoLangCodeVM.Clear();
        }

        /// <summary>
        /// Runs when the list selection changes. The pickers are refreshed first so that SelectItem
        /// works on current entries. A null item clears both pickers and returns early, skipping
        /// the exit log; RefreshButtonState then reads the selection from participantTranslationVM,
        /// not from item.
        /// </summary>
        private void OnParticipantTranslationSelectionChanged(ParticipantTranslationItem item)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.OnParticipantTranslationSelectionChanged()");
            
            this.langCodeVMRefresher.Refresh();

            if (item == null)
            {
                this.translateLangCodeVM.Clear();    
                this.translateIntoLangCodeVM.Clear();
                this.RefreshButtonState();
                return;
            }
            else if (item.IsTranslating)
            {
                // A translating row shows its current pair, so IsNotChangedBoth is true and only
                // Stop is enabled until the user picks something else.
                this.translateLangCodeVM.SelectItem(item.FromLangVCode);
                this.translateIntoLangCodeVM.SelectItem(item.ToLangVCode);
            }
            else
            {
                // A row that is not translating gets the default source and the target
                // placeholder, so Start stays disabled until a real target is picked.
                this.translateLangCodeVM.SelectItem(FromLangDefaultVCode);
                this.translateIntoLangCodeVM.SelectItem(ToLangDefaultVCode);
            }
            
            this.RefreshButtonState();
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.OnParticipantTranslationSelectionChanged()");
        }

        private void OnFromLangCodeSelectionChanged()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.OnFromLangCodeSelectionChanged()");
            
            // Passes the source selection to the target picker's SetDisable, then recomputes the
            // buttons.
            this.translateIntoLangCodeVM.SetDisable(this.translateLangCodeVM.GetSelectedItem());
            this.RefreshButtonState();
            
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.OnFromLangCodeSelectionChanged()");
        }

        private void OnToLangCodeSelectionChanged()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.OnToLangCodeSelectionChanged()");

            // The mirror of the source handler: passes the target selection to the source picker's
            // SetDisable.
            this.translateLangCodeVM.SetDisable(this.translateIntoLangCodeVM.GetSelectedItem());
            this.RefreshButtonState();

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.OnToLangCodeSelectionChanged()");
        }

        /// <summary>
        /// No selected row disables all three buttons and returns early. A translating row never
        /// enables Start: an invalid target disables Stop and Change; an unchanged pair enables
        /// only Stop; otherwise both are enabled. Example: a row translating ja to en whose target
        /// is switched to fr enables Stop and Change. A row that is not translating enables only
        /// Start, and only when the target is valid.
        /// </summary>
        private void RefreshButtonState()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.RefreshButtonState()");

            var participantTranslationItem = this.participantTranslationVM.GetSelectedItem();
            if (participantTranslationItem == null)
            {
                this.OrderStopButtonIsEnabled = false;
                this.OrderChangeButtonIsEnabled = false;
                this.OrderStartButtonIsEnabled = false;
                return;
            }

            // Invalid means the target picker holds no valid value other than the placeholder, for
            // example while the placeholder itself is selected.
            var isNotValidToLangCode = !this.translateIntoLangCodeVM.IsSelectedValidValueExcept(ToLangDefaultVCode);

            if (participantTranslationItem.IsTranslating)
            {
                if(isNotValidToLangCode)
                {
                    this.OrderStopButtonIsEnabled = false;
                    this.OrderChangeButtonIsEnabled = false;
                }
                else if (this.IsNotChangedBoth())
                {
                    this.OrderStopButtonIsEnabled = true;
                    this.OrderChangeButtonIsEnabled = false;
                }
                else
                {
                    this.OrderStopButtonIsEnabled = true;
                    this.OrderChangeButtonIsEnabled = true;
                }
                
                this.OrderStartButtonIsEnabled = false;
            }
            else
            {
                if (isNotValidToLangCode)
                {
                    this.OrderStartButtonIsEnabled = false;
                }
                else
                {
                    this.OrderStartButtonIsEnabled = true;
                }
                
                this.OrderStopButtonIsEnabled = false;
                this.OrderChangeButtonIsEnabled = false;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.RefreshButtonState()");
        }

        /// <summary>
        /// True only when a row is selected and both pickers still hold that row's FromLangVCode
        /// and ToLangVCode; with no row it returns false.
        /// </summary>
        private bool IsNotChangedBoth()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.IsNotChangedBoth()");

            var is_not_changed_both = false;
            var item = this.participantTranslationVM.GetSelectedItem();
            if (item != null)
            {
                var is_not_changed_from_lang = this.translateLangCodeVM.IsSelectded(item.FromLangVCode);
                var is_not_changed_to_lang = this.translateIntoLangCodeVM.IsSelectded(item.ToLangVCode);
                if (is_not_changed_from_lang && is_not_changed_to_lang)
                    is_not_changed_both = true;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.IsNotChangedBoth()");

            return is_not_changed_both;
        }

        /// <summary>
        /// 翻訳指示を実施する。
        /// </summary>
        private void OrderStartTranslation(object obj)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.OrderStartTranslation()");

            // The event type is tagged before any check, so it is set even when the order later
            // aborts.
            this.rxLibVM5.AmplitudeManager.SetEventType("Setting - Start Translate [Drawer]");

            // Steps run in a fixed order: languages, then participant ids, then the
            // self-translation check, then closing the menu and sending. Missing languages return
            // silently with nothing sent. A failed check has already shown its own message.
            OrderTranslationInfo orderTranslationInfo =  new StartOrderTranslationInfo(OrderStart_OnAck, OrderStart_OnNack);

            // 引数（翻訳の言語レコード）をセット
            if (!this.SetOrderTranslationNewLang(orderTranslationInfo)) 
                return;

            // 引数（参加者一覧のレコードのアイテム）をセット
            this.SetOrderTranslationParticipantId(orderTranslationInfo);

            // 翻訳指示を実施できるかをチェック
            // 翻訳指示できなければ、メッセージを出して終了
            if (CanNotStartTranslation(orderTranslationInfo)) 
                return;

            // 続行ならば、翻訳の操作ウインドウを開く
            this.mainWindow.CloseMenu();
            // Only Start opens the translation tab; Stop and Change only close the menu.
            this.mainWindow.ShowTranslationTab();

            // 翻訳指示を実施
            this.translationLibExecutant.Order(orderTranslationInfo);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.OrderStartTranslation()");
        }

        /// <summary>
        /// 翻訳指示解除を実施する。
        /// </summary>
        private void OrderStopTranslation(object obj)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.OrderStopTranslation()");

            this.rxLibVM5.AmplitudeManager.SetEventType("Setting - Stop Translate [Drawer]");

            // Stop takes the languages stored on the selected row, not the picker values, and
            // skips CanNotStartTranslation. It aborts only when no row is selected.
            OrderTranslationInfo orderTranslationInfo =  new StopOrderTranslationInfo(OrderStop_OnAck, OrderStop_OnNack);

            // 引数（翻訳の言語レコード）をセット
            if (!this.SetOrderTranslationOriginalLang(orderTranslationInfo)) 
                return;

            // 引数（参加者一覧レコードのアイテム）をセット
            this.SetOrderTranslationParticipantId(orderTranslationInfo);

            // 続行ならば、翻訳の操作ウインドウを開く
            this.mainWindow.CloseMenu();

            // 指示解除を実施
            this.translationLibExecutant.Order(orderTranslationInfo);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.OrderStopTranslation()");
        }

        /// <summary>
        /// 翻訳を変更する。
        /// </summary>
        private void OrderChangeTranslation(object obj)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.OrderChangeTranslation()");

            this.rxLibVM5.AmplitudeManager.SetEventType("Setting - Change Translate [Drawer]");

            // Follows the same steps and checks as Start, with Change callbacks and without
            // opening the translation tab.
            OrderTranslationInfo orderTranslationInfo =  new ChangeOrderTranslationInfo(OrderChange_OnAck, OrderChange_OnNack);

            // 引数（翻訳の言語レコード）をセット
            if (!this.SetOrderTranslationNewLang(orderTranslationInfo)) 
                return;

            // 引数（参加者一覧のレコードのアイテム）をセット
            this.SetOrderTranslationParticipantId(orderTranslationInfo);

            // 翻訳指示を実施できるかをチェック
            // 翻訳指示できなければ、メッセージを出して終了
            if (CanNotStartTranslation(orderTranslationInfo)) 
                return;

            // 続行ならば、翻訳の操作ウインドウを開く
            this.mainWindow.CloseMenu();

            // 変更を実施
            this.translationLibExecutant.Order(orderTranslationInfo);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.OrderChangeTranslation()");
        }

        /// <summary>
        /// Fails when no source is selected, when the target is missing or still the placeholder,
        /// or when either picker returns a null item. On failure the info object is left without
        /// languages.
        /// </summary>
        private bool SetOrderTranslationNewLang(OrderTranslationInfo orderTranslationInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.SetOrderTranslationLang()");

            // 前提条件チェック
            if (!(this.translateLangCodeVM.IsSelectedValue() && this.translateIntoLangCodeVM.IsSelectedValidValueExcept(ToLangDefaultVCode)))
                return false;

            var fromItem = this.translateLangCodeVM.GetSelectedItem();
            var toItem = this.translateIntoLangCodeVM.GetSelectedItem();
            if (fromItem == null || toItem == null)
                return false;

            // 翻訳元、翻訳先言語のキーを取得
            var fromVCode = fromItem.VCode;
            var fromMCode = fromItem.MCode;
            var toVCode = toItem.VCode;
            var toMCode = toItem.MCode;

            // SDKの仕様変更で、同じ言語キーを指定すると指示が通らない。
            // 同じだった場合は、皆さまが間違えていると判断して、文字起こしにする。
            if (fromVCode == toVCode)
                toVCode = ToLangCodeTranscription;

            // Example: source ja and target ja send "text" as the target VCode, while the target
            // MCode and IsRightToLeft still come from the ja entry.
            orderTranslationInfo.SetFromLang(fromVCode, fromMCode, fromItem.IsRightToLeft);
            orderTranslationInfo.SetToLang(toVCode, toMCode, toItem.IsRightToLeft);
            
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.SetOrderTranslationLang()");
            return true;
        }

        /// <summary>
        /// Resends the row's stored codes with empty MCodes and right-to-left false, since the pair
        /// is not changing; it fails only when no row is selected.
        /// </summary>
        private bool SetOrderTranslationOriginalLang(OrderTranslationInfo orderTranslationInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.SetOrderTranslationLang()");

            // 前提条件チェック
            var participantTranslationItem = this.participantTranslationVM.GetSelectedItem();
            if (participantTranslationItem == null) 
                return false;

            // 翻訳言語に変更がないので、現在の選択項目から翻訳元、翻訳先言語のキーを取得
            var fromVCode = participantTranslationItem.FromLangVCode;
            var toVCode = participantTranslationItem.ToLangVCode;
            
            orderTranslationInfo.SetFromLang(fromVCode, String.Empty, false);
            orderTranslationInfo.SetToLang(toVCode, String.Empty, false);
            
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.SetOrderTranslationLang()");
            return true;
        }

        /// <summary>
        /// The sender is always this client's own participant, and the recipient is the participant
        /// selected in the list.
        /// </summary>
        private void SetOrderTranslationParticipantId(OrderTranslationInfo orderTranslationInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.SetOrderTranslationParticipantId()");

            // 自分の参加者Idを取得
            var selfParticipantId = this.conferenceParticipantMasterVM.GetSelfParticipant().id;

            // 翻訳先の参加者Idを取得
            var participantId = this.participantTranslationVM.GetSelectedParticipantId();

            orderTranslationInfo.SetFromParticipantId(selfParticipantId);
            orderTranslationInfo.SetToParticipantId(participantId);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.SetOrderTranslationParticipantId()");
        }

        /// <summary>
        /// Returns true, meaning abort, only when the order targets this client itself and the
        /// executant reports that voice translation cannot start. In that case it closes the menu
        /// and shows the start failure message. Orders for other participants always pass.
        /// </summary>
        private bool CanNotStartTranslation(OrderTranslationInfo orderTranslationInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.CanNotStartTranslation()");

            if (orderTranslationInfo.IsForMyself() && !this.translationLibExecutant.CanStartVoiceTranslation())
            {
                this.mainWindow.CloseMenu();
                this.mainWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.TRANSLATION_START_ORDER_FAILUER, V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE, MessageBoxButtons.OK);
            
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.CanNotStartTranslation2()");

                return true;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.CanNotStartTranslation()");
            return false;
        }

        private void OrderStart_OnAck()
        {
            // Ack時は、翻訳言語が変わって通知が来るので、ここではなにもやらない。
        }

        private void OrderStart_OnNack()
        {
            // BeginInvoke queues the message box onto the application's UI dispatcher, so it is
            // shown on the UI thread whichever thread reports the failure.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.OrderStart_OnNack()");

                this.mainWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.TRANSLATION_START_ORDER_FAILUER, V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE, MessageBoxButtons.OK);

                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.OrderStart_OnNack()");
            }));
        }

        /// <summary>
        /// Stop needs no action on acknowledgement.
        /// </summary>
        private void OrderStop_OnAck()
        {
        }

        private void OrderStop_OnNack()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.OrderStop_OnNack()");

                // The same dispatch pattern as the start nack, with the stop failure text.
                this.mainWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.TRANSLATION_STOP_ORDER_FAILUER, V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE, MessageBoxButtons.OK);

                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.OrderStop_OnNack()");
            }));
        }

        private void OrderChange_OnAck()
        {
            // Ack時は、翻訳言語が変わって通知が来るので、ここではなにもやらない。
        }

        private void OrderChange_OnNack()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ParticipantTranslationBoardVM.OrderChange_OnNack()");

                // The same dispatch pattern again, with the change failure text.
                this.mainWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.TRANSLATION_CHANGE_ORDER_FAILUER, V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE, MessageBoxButtons.OK);

                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ParticipantTranslationBoardVM.OrderChange_OnNack()");
            }));
        }
    }
}
