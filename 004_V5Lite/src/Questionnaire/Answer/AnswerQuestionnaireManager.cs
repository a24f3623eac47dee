/*
 * Drives the participant side of a quick questionnaire. It reacts to start, result-aggregation,
 * aggregation-end, pause, resume and finish notifications by building, updating or removing the
 * answer UI, and it sends the chosen option back through LibV5Lite. A start notification builds
 * option data through AnswerQuestionnaireHelper and creates one view model plus a grid per option.
 * It wires each option's view model events to that option's count and animation grids, then wraps
 * the result in a movable container placed in the centre of the UI container. m_questionnaireVM
 * and m_enqueteId are shared by all later handlers, so a questionnaire must have been created
 * before SetAnswerNumber, OpenAnswerNumberUi or PauseQuestionnaire are called. Two permission bits
 * on m_permissions, Approval and ViewResult, decide what is shown.
 */
namespace V5Lite.Questionnaire.Answer
{
    using libv5liteWrapper;
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// アンケート回答時のUIの制御処理
    /// </summary>
    class AnswerQuestionnaireManager : ANotifyChangeState
    {
        #region メンバー変数

        //アンケート画面ON/OFF時のアニメーション時間
        private const int m_animationDurationMSec = 300;

        /// <summary>
        /// エラーが発生した場合のイベント
        /// </summary>
        public Action<string> OnQuestionnaireErrorOccuredEvent;

        //会議室を開くインスタンス
        private LibV5Lite m_libV5Lite;

        /// <summary>
        /// Host surface into which the questionnaire container is added and from which Clear
        /// removes it.
        /// </summary>
        private IUIContainer m_uiContainer;

        /// <summary>
        /// Permission bits that are checked on every notification, so a change takes effect at the
        /// next event, not on the UI already shown.
        /// </summary>
        private FeatureFlags m_permissions;

        //アンケートUI
        private MovableUiContainer m_questionnaireUi;
        //アンケートUIのViewModel
        private MovableUiContainerVM m_questionnaireUiVM;

        /// <summary>
        /// Id of the questionnaire built most recently; it is passed along with every answer sent
        /// from AnswerOption.
        /// </summary>
        private string m_enqueteId;

        /// <summary>
        /// Replaced each time a UI is built, including preview builds, and not cleared on finish,
        /// so later notifications act on the most recent one.
        /// </summary>
        private AnswerQuestionnaireVM m_questionnaireVM;

        /// <summary>
        /// Created once on the first answer and reused afterwards, so its Ack and Nack handlers are
        /// subscribed only once.
        /// </summary>
        private AnswerEnqueteRequest m_answerEnqueteRequest;
        private Vrms5.EnqueteAnswerRequest m_enqueteAnswerRequest;

        #endregion

        #region 生成

        public AnswerQuestionnaireManager(
            LibV5Lite libV5Lite,
            IUIContainer uiContainer,
            FeatureFlags permissions)
        {
            this.m_libV5Lite = libV5Lite;
            this.m_uiContainer = uiContainer;
            this.m_permissions = permissions;

            // The handler below only marshals to the UI thread and logs, so permission changes do
            // not rebuild the UI.
            this.m_permissions.QuickEnquete.OnChange += this.QuickEnquete_OnChange;
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// アンケートUIをクリアする
        /// </summary>
        public void Clear()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.Clear()");

            // Only removes the UI from the container; m_questionnaireVM and m_enqueteId stay set.
            this.m_uiContainer.Remove();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.Clear()");
        }

        #endregion

        #region フック

        /// <summary>
        /// GUIの権限変更時に呼び出されます
        /// </summary>
        /// <param name="bits"></param>
        private void QuickEnquete_OnChange(IBitArrayObserver bits)
        {
            // Permission change notifications may come from another thread, so the work is queued
            // to the WPF dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.QuickEnquete_OnChange()");


                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.QuickEnquete_OnChange()");

            }));
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// アンケートUIを生成します(仕様書:2.(1)~(3))
        /// </summary>
        /// <param name="enqueteId"></param>
        /// <param name="question"></param>
        /// <param name="kind"></param>
        /// <param name="questionnaireElement"></param>
        /// <returns></returns>
        private AnswerQuestionnaireGrid CreateAnswerQuestionnaireUiCore(
            string enqueteId,
            QuestionnaireKindEnum kind,
            string question,
            List<QuestionnaireOptionElement> questionnaireElement,
            bool pauseAnswerEnquete,
            bool isPreview
            )
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.CreateAnswerQuestionnaireUiCore()");

            // Stored before the view model is built so that AnswerOption sends answers for this
            // questionnaire.
            this.m_enqueteId = enqueteId;
            // 仕様書:2.(1)~(3) アンケートUIを生成
            var questionnaireUi = new AnswerQuestionnaireGrid();
            this.m_questionnaireVM = new AnswerQuestionnaireVM(kind, question,
                questionnaireElement,
                isPreview);
            // In preview the selection event is left unsubscribed, so clicking an option never
            // sends an answer.
            if (!isPreview)
            {
                this.m_questionnaireVM.AnswerOptionEvent += this.AnswerOption;
            }
            questionnaireUi.DataContext = this.m_questionnaireVM;

            // 仕様書:2.(4) アンケート選択肢UI生成処理
            // アンケートの種別によって生成するボタンUIのレイアウトを変更します
            if ((kind == QuestionnaireKindEnum.YesNo) ||
                 (kind == QuestionnaireKindEnum.OnlyNumber))
            {
                // 仕様書:5.(3) アンケート分布図UIの挿入
                // 「はい・いいえ回答」「数字のみ回答」の場合は説明なしの選択肢UIを使います

                double optionHeight;
                double optionNumberHeight;
                // Heights differ by kind: yes/no options are 60 high with a 250-high count area,
                // number-only options are 40 high with a 270-high count area.
                if (kind == QuestionnaireKindEnum.YesNo)
                {
                    optionHeight = 60;
                    optionNumberHeight = 250;
                }
                else
                {
                    optionHeight = 40;
                    optionNumberHeight = 270;
                }

                // GetVM(i) is expected to return the view model for questionnaireElement[i], so
                // both lists must have the same length and order.
                for (var i = 0; i < questionnaireElement.Count; i++)
                {
                    var option = new AnswerQuestionnaireOptionWithoutDescriptionGrid(
                                           m_animationDurationMSec, m_animationDurationMSec, optionHeight);
                    var optionNumber = new AnswerNumberGrid(optionNumberHeight, m_animationDurationMSec, m_animationDurationMSec);
                    option.AnswerNumberUi.Child = optionNumber;

                    // 解答項目の開閉アニメーションイベント
                    this.m_questionnaireVM.GetVM(i).AnswerNumberUpdatedEvent += optionNumber.QuestionnairAnswerNumberUpdated;
                    // Both the option grid and its count grid follow the open and close events,
                    // subscribed in opposite orders for opening and closing.
                    this.m_questionnaireVM.GetVM(i).OpenAnswerNumberUiEvent += option.OpenAnswerNumberUi;
                    this.m_questionnaireVM.GetVM(i).OpenAnswerNumberUiEvent += optionNumber.OpenAnswerNumberUi;
                    this.m_questionnaireVM.GetVM(i).CloseAnswerNumberUiEvent += optionNumber.CloseAnswerNumberUi;
                    this.m_questionnaireVM.GetVM(i).CloseAnswerNumberUiEvent += option.CloseAnswerNumberUi;

                    option.DataContext = this.m_questionnaireVM.GetVM(i);
                    optionNumber.DataContext = this.m_questionnaireVM.GetVM(i);
                    questionnaireUi.Questionnaires.Children.Add(option);
                }
            }
            else
            {
                // 仕様書:5.(3) アンケート分布図UIの挿入
                for (var i = 0; i < questionnaireElement.Count; i++)
                {
                    // The layout with descriptions uses a fixed 270-high count area and passes 0
                    // instead of the animation duration in the second timing argument.
                    var option = new AnswerQuestionnaireOptionGrid();
                    AnswerNumberGrid optionNumber = new AnswerNumberGrid(270, 0, m_animationDurationMSec);
                    option.AnswerNumberUi.Child = optionNumber;

                    // 解答項目の開閉アニメーションイベント
                    this.m_questionnaireVM.GetVM(i).AnswerNumberUpdatedEvent += optionNumber.QuestionnairAnswerNumberUpdated;
                    // Here only the count grid follows the open and close events; the option grid
                    // is not subscribed.
                    this.m_questionnaireVM.GetVM(i).OpenAnswerNumberUiEvent += optionNumber.OpenAnswerNumberUi;
                    this.m_questionnaireVM.GetVM(i).CloseAnswerNumberUiEvent += optionNumber.CloseAnswerNumberUi;

                    option.DataContext = this.m_questionnaireVM.GetVM(i);
                    optionNumber.DataContext = this.m_questionnaireVM.GetVM(i);
                    questionnaireUi.Questionnaires.Children.Add(option);
                }
            }

            // 仕様書:2.(7) アンケート回答中の会議の状況
            this.PauseQuestionnaire(pauseAnswerEnquete);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.CreateAnswerQuestionnaireUiCore()");

            return questionnaireUi;
        }

        /// <summary>
        /// アンケートUIに含まれるアンケート選択肢UIの高さが変更となった場合に呼び出します
        /// </summary>
        /// <param name="newHeight"></param>
        private void OnContentHeightChanged(double newHeight)
        {
            // Fails if m_questionnaireUi has not been set; StartAnswerQuestionnaire assigns it
            // just after subscribing this handler.
            this.m_questionnaireUi.OnContentHeightChanged(newHeight);
        }

        //アンケートを作成してUIに表示する
        private void StartAnswerQuestionnaire(
            string enqueteID,
            QuestionnaireKindEnum kind,
            string questionnaireTitle,
            string question,
            List<QuestionnaireOptionElement> questionnaireElement,
            bool pauseAnswerEnquete
            )
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.StartAnswerQuestionnaire()");

            // isPreview is false here, so option clicks on this UI send answers.
            var questionnaireGrid = this.CreateAnswerQuestionnaireUiCore(enqueteID, kind, question, questionnaireElement, pauseAnswerEnquete, false);

            // アンケート選択肢UIの高さを監視するイベントの設定(仕様書:5.(1)①アンケート選択肢UI生成処理)
            questionnaireGrid.OnContentHeightChangedEvent += this.OnContentHeightChanged;

            // UIコンテナを設定
            this.m_questionnaireUiVM = new MovableUiContainerVM(false, questionnaireTitle, "BorderBackGround");
            this.m_questionnaireUi = new MovableUiContainer(this.m_uiContainer);
            this.m_questionnaireUi.DataContext = this.m_questionnaireUiVM;
            this.m_questionnaireUi.AddContent(questionnaireGrid);

            // アンケートUIを表示(仕様書:2.(9)アンケートUIの表示)
            // UIの中央に表示
            this.m_uiContainer.AddCenter(this.m_questionnaireUi);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.StartAnswerQuestionnaire()");
        }

        /// <summary>
        /// アンケートUIを生成します(仕様書:2.(1)~(9))
        /// </summary>
        /// <param name="enqueteId"></param>
        /// <param name="enqueteInfo"></param>
        /// <param name="attributeCount"></param>
        /// <param name="attrList"></param>
        /// <returns></returns>
        public AnswerQuestionnaireGrid CreateAnswerQuestionnaireUi(
            string enqueteId,
            Vrms5.EnqueteInfo enqueteInfo,
            uint attributeCount,
            Vrms5.EnqueteAttribute[] attrList,
            bool pauseAnswerEnquete,
            bool isPreview)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.CreateAnswerQuestionnaireUi()");

            // Unlike OnEnqueteQuestionStart, this path skips the permission checks and state
            // change and reads labels from EnqueteAttribute.
            var kind = AnswerQuestionnaireHelper.GetQuestionnaireKind(enqueteInfo.QuestionType);
            var questionnaireElement = AnswerQuestionnaireHelper.GetQuestionnaireOptionItems(kind, attributeCount, attrList);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.CreateAnswerQuestionnaireUi()");

            // Returns the bare grid without a movable container, so the caller is responsible for
            // placing it; it still replaces m_questionnaireVM and m_enqueteId.
            return CreateAnswerQuestionnaireUiCore(enqueteId, kind, enqueteInfo.Question, questionnaireElement, pauseAnswerEnquete, isPreview);
        }

        public void SetAnswerNumber(int[] answerNumbers)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.SetAnswerNumber()");

            // The array is passed on unchanged; how counts map to options is decided by the view
            // model.
            this.m_questionnaireVM.SetAnswerNumber(answerNumbers);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.SetAnswerNumber()");
        }

        /// <summary>
        /// アンケート結果確認画面を開きます
        /// </summary>
        public void OpenAnswerNumberUi()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.OpenAnswerNumberUi()");

            // Without the ViewResult permission the result area stays closed, although callers may
            // already have set IsOpenAnswerState.
            if (this.m_permissions[vrms5cli.V5QuickEnquetePermissionIndex.V5QuickEnqueteFeatureIndex_ViewResult])
            {
                this.m_questionnaireVM.OpenAnswerNumberUi();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OpenAnswerNumberUi()");
        }

        private void CloseAnswerNumberUi()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.CloseAnswerNumberUi()");

            this.m_questionnaireVM.CloseAnswerNumberUi();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.CloseAnswerNumberUi()");
        }

        /// <summary>
        /// アンケート内の「回答中の会議の状況」の表示状態を変更します
        /// </summary>
        /// <param name="pause"></param>
        public void PauseQuestionnaire(bool pause)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.PauseQuestionnaire()");

            // Without Approval permission the pause state is always shown as not paused, whatever
            // value was requested.
            if (!this.m_permissions[vrms5cli.V5QuickEnquetePermissionIndex.V5QuickEnqueteFeatureIndex_Approval])
            {
                // 「会議中断時アンケート回答中の会議の状況」の表示権限なし
                // →常に「会議中断なし」の表示とする
                this.m_questionnaireVM.CloseQuestionnaire(false);
            }
            else
            {
                this.m_questionnaireVM.CloseQuestionnaire(pause);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.PauseQuestionnaire()");
        }

        /// <summary>
        /// アンケートの選択肢が選択された場合の処理を行います(仕様書:7.回答の実行処理)
        /// </summary>
        /// <param name="optionId">選択した解答項目のインデックス</param>
        private void AnswerOption(string optionId)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.AnswerOption()");

            // Created lazily so that repeated answers reuse one request object and its handlers
            // are not added twice.
            if (this.m_answerEnqueteRequest == null)
            {
                this.m_answerEnqueteRequest = new AnswerEnqueteRequest();
                this.m_answerEnqueteRequest.OnAck += OnAck_AnswerEnqueteRequest;
                this.m_answerEnqueteRequest.OnNack += OnNack_AnswerEnqueteRequest;
            }

            // A new answer payload is built for every selection.
            this.m_enqueteAnswerRequest = new Vrms5.EnqueteAnswerRequest();
            // Option ids come from the helper as "1", "2", …; choosing the second option therefore
            // sends 2. Convert.ToUInt32 throws on text that is not a number.
            this.m_enqueteAnswerRequest.AnswerNumber = Convert.ToUInt32(optionId);

            // Only a false return from AnswerEnquete is handled here; the result of the request
            // itself arrives later through OnAck or OnNack.
            if (!this.m_libV5Lite.AnswerEnquete(this.m_answerEnqueteRequest, this.m_enqueteId, this.m_enqueteAnswerRequest))
            {
                // The message is the internal-error resource text followed by the code Q01 in
                // brackets on a new line.
                var error = string.Format(
                    "{0}\n[{1}]",
                    Properties.Resources.ERROR_APP_INTERNAL,
                    "Q01");
                // The null check prevents an exception when nothing has subscribed to the error
                // event.
                if (this.OnQuestionnaireErrorOccuredEvent != null)
                {
                    this.OnQuestionnaireErrorOccuredEvent(error);
                }
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.AnswerOption()");
        }

        /// <summary>
        /// アンケートの解答要求に成功した場合の処理をここに記述
        /// </summary>
        private void OnAck_AnswerEnqueteRequest()
        {
            // Acknowledgements can arrive off the UI thread, so handling is queued to the
            // dispatcher; it currently only logs.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.OnAck_AnswerEnqueteRequest()");


                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnAck_AnswerEnqueteRequest()");

            }));
        }

        /// <summary>
        /// アンケートの解答要求に失敗した場合の処理をここに記述
        /// </summary>
        private void OnNack_AnswerEnqueteRequest()
        {
            // Handled the same way as the acknowledgement: queued to the dispatcher and only
            // logged.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.OnNack_AnswerEnqueteRequest()");


                Logging.Instance.Log(Logging.Level.DEBUG, "[On] AnswerQuestionnaireManager.OnNack_AnswerEnqueteRequest()");

            }));
        }

        /// <summary>
        /// アンケートの質問を開始する通知がモデレータからあった場合に呼び出される処理
        /// 仕様書2.アンケートの開始
        /// </summary>
        /// <param name="enqueteID"></param>
        /// <param name="enqueteInfo"></param>
        /// <param name="attrCount"></param>
        /// <param name="attrLabelList"></param>
        /// <param name="pauseAnswerEnquete"></param>
        public void OnEnqueteQuestionStart(string enqueteID, Vrms5.EnqueteInfo enqueteInfo, uint attrCount, Vrms5.EnqueteAttributeLabel[] attrLabelList, bool pauseAnswerEnquete)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.OnEnqueteQuestionStart()");

            // 仕様書:2.(1)アンケートの開始に関する権限の判定
            // 「アンケート結果確認」「会議中断時のアンケート回答中の会議の状況確認」
            // のいずれかの機能に触る権限を持ってないときにはアンケートを始めない
            if (!this.m_permissions[vrms5cli.V5QuickEnquetePermissionIndex.V5QuickEnqueteFeatureIndex_Approval] &&
                !this.m_permissions[vrms5cli.V5QuickEnquetePermissionIndex.V5QuickEnqueteFeatureIndex_ViewResult])
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteQuestionStart()1");
                return;
            }

            // Listeners are told that answering has started before the UI is built.
            this.NoticeChangeState(QuestionnaireState.Answering);

            // Without Approval the pause flag from the notification is ignored; PauseQuestionnaire
            // would also force false later.
            if (!this.m_permissions[vrms5cli.V5QuickEnquetePermissionIndex.V5QuickEnqueteFeatureIndex_Approval])
            {
                // 設問項目からの付加情報を見て中断画面表示の判断をしない様にさせる
                pauseAnswerEnquete = false;
            }

            // 仕様書:3.(1)アンケートのタイトルは既定の文言とする
            string questionnaireTitle = Properties.Resources.QUESTIONNAIRE_LABEL;

            string question = enqueteInfo.Question;
            var kind = AnswerQuestionnaireHelper.GetQuestionnaireKind(enqueteInfo.QuestionType);

            // Uses the EnqueteAttributeLabel overload, so labels come from attrLabelList for the
            // number-with-text kind only.
            var questionnaireElement = AnswerQuestionnaireHelper.GetQuestionnaireOptionItems(kind, attrCount, attrLabelList);

            // 仕様書:2.(2)アンケートUIの生成~(9)UIの表示
            this.StartAnswerQuestionnaire(
                enqueteID,
                kind,
                questionnaireTitle,
                question,
                questionnaireElement,
                pauseAnswerEnquete);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteQuestionStart()");
        }

        /// <summary>
        /// アンケート終了の通知があったとき
        /// 仕様書:8. アンケート終了時の処理
        /// </summary>
        /// <param name="enqueteID"></param>
        public void OnEnqueteAnswerFinish(string enqueteID)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.OnEnqueteAnswerFinish()");

            // アンケート回答時のアンケートUIをOFFにする
            this.NoticeChangeState(QuestionnaireState.None);
            this.Clear();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerFinish()");
        }

        /// <summary>
        /// アンケート結果の通知があったとき
        /// 仕様書:4. アンケート集計結果表示 - アンケート集計を開始する通知があったとき
        /// </summary>
        /// <param name="enqueteID"></param>
        /// <param name="enqueteInfo"></param>
        /// <param name="numAnswers"></param>
        /// <param name="aggregateList"></param>
        /// <param name="attrCount"></param>
        /// <param name="answerList"></param>
        public void OnEnqueteAnswerAggregate(string enqueteID, Vrms5.EnqueteInfo enqueteInfo,
            int numAnswers, int[] aggregateList, uint attrCount, Vrms5.EnqueteAnswerAggregate[] answerList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.OnEnqueteAnswerAggregate()");

            // 仕様書:4.(0)アンケートの集計結果表示に関する権限の判定
            // 結果確認の権限がない場合は表示しない
            if (!this.m_permissions[vrms5cli.V5QuickEnquetePermissionIndex.V5QuickEnqueteFeatureIndex_ViewResult])
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerAggregate()1");
                return;
            }

            // A null view model means this client never built a questionnaire UI, so there is
            // nothing to update.
            if (this.m_questionnaireVM == null)
            {
                // ここに来た時は自分でアンケートを開始してないので表示しない
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerAggregate()2");
                return;
            }

            // The flag is set before opening, so later aggregate notifications only update counts
            // and do not reopen the area.
            if (!this.m_questionnaireVM.IsOpenAnswerState)
            {
                // 結果確認画面がまだ開いていなければ開く
                this.m_questionnaireVM.IsOpenAnswerState = true;
                this.OpenAnswerNumberUi();
            }

            // Counts are applied whether the area was just opened or was already open.
            this.SetAnswerNumber(aggregateList);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerAggregate()");
        }

        public void OnEnqueteAnswerAggregateEnd()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.OnEnqueteAnswerAggregateEnd()");

            if (this.m_questionnaireVM == null)
            {
                // まあここの判定入らないはずだけど安全策
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerAggregateEnd()1");
                return;
            }

            // No permission check is made here, so the result area is closed and the flag reset
            // even if it was never opened.
            this.m_questionnaireVM.IsOpenAnswerState = false;
            this.CloseAnswerNumberUi();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerAggregateEnd()");
        }

        /// <summary>
        /// アンケート回答中断の通知があったとき
        /// 仕様書:5.(4)アンケート回答中の会議の状況の切り替わり時
        /// </summary>
        /// <param name="enqueteID"></param>
        public void OnEnqueteAnswerPause(string enqueteID)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.OnEnqueteAnswerPause()");

            // Pause notifications are dropped without Approval permission, matching
            // PauseQuestionnaire, which would show not paused anyway.
            if (!this.m_permissions[vrms5cli.V5QuickEnquetePermissionIndex.V5QuickEnqueteFeatureIndex_Approval])
            {
                //権限が無いと解答してない人から来た中断通知を表示しない
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerPause()1");
                return;
            }

            // Works on m_questionnaireVM, so a questionnaire UI must already exist.
            this.PauseQuestionnaire(true);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerPause()");
        }

        /// <summary>
        /// アンケート回答継続の通知があったとき
        /// 仕様書:5.(4)アンケート回答中の会議の状況の切り替わり時
        /// </summary>
        /// <param name="enqueteID"></param>
        /// <param name="enqueteInfo"></param>
        /// <param name="attrCount"></param>
        /// <param name="attrLabelList"></param>
        public void OnEnqueteAnswerResume(string enqueteID, Vrms5.EnqueteInfo enqueteInfo, uint attrCount, Vrms5.EnqueteAttributeLabel[] attrLabelList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerQuestionnaireManager.OnEnqueteAnswerResume()");

            // Resume follows the same permission rule as pause.
            if (!this.m_permissions[vrms5cli.V5QuickEnquetePermissionIndex.V5QuickEnqueteFeatureIndex_Approval])
            {
                //権限が無いと解答してない人から来た中断通知を表示しない
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerResume()1");
                return;
            }

            this.PauseQuestionnaire(false);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerQuestionnaireManager.OnEnqueteAnswerResume()");
        }

        #endregion

    } // AnswerQuestionnaireManager
}
