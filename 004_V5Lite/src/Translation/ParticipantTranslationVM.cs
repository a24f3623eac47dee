/*
 * Drives the list of participants who may translate and the selection within it. Changes to the
 * conference participants or to the self participant rebuild the list's membership through
 * ParticipantTranslationListHelper.Refresh. Transcription state and operation notifications update
 * each row's translating flag and its source and target languages through InsertIfNotUpdate.
 * Language codes become display names through TranslationLanguageCodeMaster, with "select"
 * standing for no choice. Selection is an index into ParticipantTranslateList, and every
 * assignment to SelectedIndex raises OnSelectionChangedEvent with the row at that index. All
 * subscriptions live in one CompositeDisposable that Dispose() releases.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using V5Lite.Models;
using Vrms5;
using V5LiteCommon;
using System.Collections.Generic;

namespace V5Lite.Translation
{
    public class ParticipantTranslationVM : BindableBase, IDisposable
    {
        private RXLibVM5 rxLibVM5;
        private TranslationFeature TranslationFeature { get; set; }
        /// <summary>
        /// Current conference participant collection; OnParticipants reads its Value when it
        /// rebuilds the list.
        /// </summary>
        private ReadOnlyReactiveProperty<ObservableCollection<V5Lite.Models.ConferenceFeature.Participant>> participants;
        private ConferenceParticipantMasterVM conferenceParticipantMasterVM;
        private TranslationLanguageCodeMaster translationLanguageCodeMaster;
        /// <summary>
        /// Set to the row count after each rebuild in OnParticipants; rows that transcription
        /// notifications add later are not counted until the next rebuild.
        /// </summary>
        public ReactiveProperty<int> CanTranslateParticipantNumber { get; private set; }
        /// <summary>
        /// Receives the selected row, or null when the index is negative.
        /// </summary>
        public event Action<ParticipantTranslationItem> OnSelectionChangedEvent = null;

        private ObservableCollection<ParticipantTranslationItem> participantTranslateList;
        public ObservableCollection<ParticipantTranslationItem> ParticipantTranslateList
        {
            get
            {
                return this.participantTranslateList;
            }
            private set
            {
                SetProperty(ref this.participantTranslateList, value);
            }
        }

        /// <summary>
        /// Starts at -2 so that the first Clear, run by the constructor, changes it to -1; any
        /// negative value means no selection.
        /// </summary>
        private int participantTranslationListSelectedIndex = -2;

        public int SelectedIndex
        {
            get
            {
                return this.participantTranslationListSelectedIndex;
            }
            set
            {
                // OnSelectionChanged runs after every assignment, even when the value is
                // unchanged, because the result of SetProperty is not checked.
                SetProperty(ref this.participantTranslationListSelectedIndex, value);
                OnSelectionChanged();
            }
        }

        private void OnSelectionChanged()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.OnSelectionChanged()");

            ParticipantTranslationItem selectedItem = GetSelectedItem();
            if (this.OnSelectionChangedEvent != null)
            {
                this.OnSelectionChangedEvent(selectedItem);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[Out] ParticipantTranslationVM.OnSelectionChanged()");
        }

        public ParticipantTranslationVM(RXLibVM5 rxLibVM5, ConferenceParticipantMasterVM conferenceParticipantMasterVM, TranslationLanguageCodeMaster translationLanguageCodeMaster)
        {
            this.rxLibVM5 = rxLibVM5;
            // TranslationFeature is read from rxLibVM5 once here, and its two transcription
            // streams are subscribed below.
            this.TranslationFeature = this.rxLibVM5.TranslationFeature;
            this.conferenceParticipantMasterVM = conferenceParticipantMasterVM;
            this.translationLanguageCodeMaster = translationLanguageCodeMaster;

            participantTranslateList = new ObservableCollection<ParticipantTranslationItem>();
            this.CanTranslateParticipantNumber = new ReactiveProperty<int>().AddTo(Disposable);

            // State and operation notifications are moved onto the UI dispatcher before they touch
            // participantTranslateList.
            this.TranslationFeature.TranscribeStateInfo.ObserveOnUIDispatcher().Subscribe(OnTranscribeStateInfo).AddTo(Disposable);

            this.TranslationFeature.TranscribeOperateInfo.ObserveOnUIDispatcher().Subscribe(OnTranscribeOperateInfo).AddTo(Disposable);

            // The participants observable is wrapped so that OnParticipants can read its latest
            // collection synchronously through Value.
            this.participants = this.rxLibVM5.ConferenceFeature.Participants.ToReadOnlyReactiveProperty().AddTo(Disposable);
            this.participants.ObserveOnUIDispatcher().Subscribe(x =>
            {
                OnParticipants();
            }).AddTo(Disposable);

            // A change of self participant also rebuilds the list, because the self entry is added
            // separately from the permission-filtered participants.
            this.rxLibVM5.ConferenceFeature.SelfParticipant
                .Do(a =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "ParticipantTranslationVM ConferenceFeature.SelfParticipant changed. SelfParticipant : {0}", a);
                }).Subscribe(_ =>
                {
                    OnParticipants();
                }).AddTo(Disposable);

            this.Clear();
        }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        ~ParticipantTranslationVM()
        {
            this.Dispose(false);
        }
 
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Only an explicit Dispose releases the subscriptions; the finalizer passes false, which
        /// does nothing here.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }

        public void Clear()
        {
            // Assigning the property rather than the field raises OnSelectionChangedEvent, here
            // with null.
            this.SelectedIndex = -1;
        }

        public string GetSelectedParticipantId()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.GetSelectedParticipantId()");

            string ret = null;
            // A non-negative index is read straight from the list, so it has to be below the
            // list's current count.
            if (this.SelectedIndex >= 0)
            {
                ret = this.ParticipantTranslateList[this.SelectedIndex].ParticipantId;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[Out] ParticipantTranslationVM.GetSelectedParticipantId()");

            return ret;
        }

        public ParticipantTranslationItem GetSelectedItem()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.GetSelectedItem()");

            ParticipantTranslationItem ret = null;
            // Returns the row object itself, so later notifications that update this participant
            // change the returned item too.
            if (this.SelectedIndex >= 0)
            {
                ret = this.ParticipantTranslateList[this.SelectedIndex];
            }

            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[Out] ParticipantTranslationVM.GetSelectedItem()");

            return ret;
        }

        /// <summary>
        /// A null from or to is shown as no selection. An empty code in from is
        /// passed to GetName unchanged.
        /// </summary>
        private void UpdateParticipantTranslateList(string participantId, string name, bool isTranslating, V5TransStateCli from, V5TransStateCli to)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.UpdateParticipantTranslateList()");

            // toがnullだったら(参加者がWeb版から転記を削除したケース)選択なしに変更する
            // VM5 からは toが null になったり、from も to も null な状態が通知されるかもしれないので
            // この場合は「選択なし」としてUIに反映する
            if (to != null && string.IsNullOrEmpty(to.evsatorCode))
            {
                // Changes the notification's own object: an empty target code becomes "select"
                // with its display name, so the code read below is "select" as well.
                to.evsatorCode = "select";
                to.displayName = this.translationLanguageCodeMaster.GetName(to.evsatorCode);
            }

            // A missing side is shown as "select"; for example, from null and to with an empty
            // code gives both codes "select" and both names from GetName("select").
            string fromLangVCode = from != null ? from.evsatorCode : "select";
            string fromLangName = this.translationLanguageCodeMaster.GetName(fromLangVCode);
            string toLangVCode = to != null ? to.evsatorCode : "select";
            string toLangName = this.translationLanguageCodeMaster.GetName(toLangVCode);

            // A new helper is built over the same collection on each call; it holds nothing but
            // that reference.
            var participantTranslationListHelper = new ParticipantTranslationListHelper(this.participantTranslateList);
            participantTranslationListHelper.InsertIfNotUpdate(participantId, name, isTranslating, fromLangVCode, fromLangName, toLangVCode, toLangName);

            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[Out] ParticipantTranslationVM.UpdateParticipantTranslateList()");
        }

        private void OnTranscribeOperateInfo(V5TransOperateInfoCli operateInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.OnTranscribeOperateInfo()");

            // ID and display name come from the target side, or from the source side when to is null.
            var target = operateInfo.to ?? operateInfo.from;
            string participantId = target?.participantID;
            string name = target?.displayName;
            // True only for the Translation and Message operation types; any other type marks the
            // row as not translating and widens its name span to 2.
            var isTranslating = ParticipantTranslationHelper.IsTranslating(operateInfo.type);

            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.OnTranscribeOperateInfo() {0}, FromIsNull:{1}, ToIsNull:{2}", participantId, operateInfo.from == null, operateInfo.to == null);
            if (operateInfo.from != null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.OnTranscribeOperateInfo() From:{0}:{1}", operateInfo.from.evsatorCode, operateInfo.from.msApiCode);
            }
            if (operateInfo.to != null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.OnTranscribeOperateInfo() To:{0}:{1}", operateInfo.to.evsatorCode, operateInfo.to.msApiCode);
            }

            // When both sides are null there is no ID to match, so the notification is only
            // logged.
            if (target != null)
            {
                UpdateParticipantTranslateList(participantId, name, isTranslating, operateInfo.from, operateInfo.to);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[Out] ParticipantTranslationVM.OnTranscribeOperateInfo()");
        }

        public void OnTranscribeStateInfo(V5TransStateInfoCli[] stateInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.OnTranscribeStateInfo()");

            for (int i = 0; i < stateInfo.Length; i++)
            {
                // ID and display name come from the target side, or from the source side when to is null.
                var target = stateInfo[i].to ?? stateInfo[i].from;
                if (target == null)
                {
                    continue;
                }
                string participantId = target.participantID;
                string name = target.displayName;
                // State entries are always treated as translation operations, so every row touched
                // here is marked as translating.
                var isTranslating = ParticipantTranslationHelper.IsTranslating(vrms5cli.VM5TransOperationType_tag.VM5TransOperationType_tag_Translation);

                // Entries with at least one side are applied in array order, so a later entry for
                // the same ID overwrites an earlier one.
                UpdateParticipantTranslateList(participantId, name, isTranslating, stateInfo[i].from, stateInfo[i].to);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[Out] ParticipantTranslationVM.OnTranscribeStateInfo()");
        }

        private void OnParticipants()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[In] ParticipantTranslationVM.OnParticipants()");

            List<Participant> participants = new List<Participant>();
            // The four permission flags are combined with AND, and the current combined value
            // decides whether the local participant is listed.
            var IsCurrentTranslate = rxLibVM5.PermissionFeature.IsTranslationSystemAvailabilityEnabled.CombineLatest(
            rxLibVM5.PermissionFeature.IsTranslationUserAvailabilityEnabled,
            rxLibVM5.PermissionFeature.IsTranslationRoomAvailabilityEnabled,
            rxLibVM5.PermissionFeature.IsTranslationTranscribeClientEnabled,
            (a, b, c, d) => a && b && c && d).ToReadOnlyReactiveProperty().Value;

            if (IsCurrentTranslate)
            {
                // The local participant goes first and is skipped when GetSelfParticipant returns
                // null.
                V5ParticipantCli selfParkticipantCli = this.conferenceParticipantMasterVM.GetSelfParticipant();
                if (selfParkticipantCli != null)
                {
                    participants.Add(new Participant(selfParkticipantCli.id, selfParkticipantCli.displayName));
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "ParticipantTranslationVM.OnParticipants() self done");

            // 翻訳可能な参加者を抽出します
            // 翻訳可能の条件：(参加者が翻訳転記権限を持つ・参加者が翻訳表示権限を持つ・参加者が翻訳設定権限を持つ・参加者が翻訳表示拒否を持たない)
            for (int i = 0; i < this.participants.Value.Count; i++)
            {
                var participantId = this.participants.Value[i].ID;
                var name = this.participants.Value[i].DisplayName;
                var flags = this.participants.Value[i].Permissions;

                var canTranslateScribe = flags[vrms5cli.V5ConferencePermissionIndex.V5ConferencePermissionIndex_Translation_Transcribe];
                var canTranslateLanguage = flags[vrms5cli.V5ConferencePermissionIndex.V5ConferencePermissionIndex_Translation_Language];
                var canTranslateView = flags[vrms5cli.V5ConferencePermissionIndex.V5ConferencePermissionIndex_Translation_View];
                var canTranslateViewDenys = flags[vrms5cli.V5ConferencePermissionIndex.V5ConferencePermissionIndex_Translation_ViewDenys];
                Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "ParticipantTranslationVM.OnParticipants() other permissions:{0}:{1}:{2}:{3}:{4}", canTranslateScribe, canTranslateLanguage, canTranslateView, canTranslateViewDenys, participantId);
                // All four flags, including the ViewDenys flag, must be true for a participant to
                // be listed.
                if (canTranslateScribe && canTranslateLanguage && canTranslateView && canTranslateViewDenys)
                {
                    participants.Add(new Participant(participantId, name));
                }
            }

            // Rows missing from the built list are removed and new IDs are added, while rows
            // already present keep their language settings; if the self ID also appears among the
            // participants, it still gets only one row.
            var participantTranslationListHelper = new ParticipantTranslationListHelper(this.participantTranslateList);
            participantTranslationListHelper.Refresh(participants);

            this.CanTranslateParticipantNumber.Value = this.ParticipantTranslateList.Count;

            Logging.Instance.Log(VM5LoggingBase.Level.InfoHigh, "[Out] ParticipantTranslationVM.OnParticipants()");
        }

        public void SetLineWidth(double lineWidth)
        {
            // Only rows present now are changed; rows added afterwards keep whatever width they
            // were created with.
            foreach (var participantTranslation in this.participantTranslateList)
                participantTranslation.LineWidth = lineWidth;
        }
    }
}
