/*
 * Backs the screen that lists existing questionnaires so the user can pick one or create a new
 * one. The owner assigns QuestionnairesAll, which also becomes the shown list. Typing into
 * QuestionnaireName replaces Questionnaires with the items of QuestionnairesAll that match the
 * text. Picking a row enables the preview and start buttons, whose commands pass the selected
 * item's Id to the owner's callbacks. The create command calls its callback with no argument.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;

namespace V5Lite.Questionnaire
{
    internal class QuestionnaireCreateOrSelectVM : BindableBase
    {
        //---------------------------------------------
        // Property
        //---------------------------------------------
        // Previewボタンが押されたら呼び出し
        public System.Action<string> PreviewQuestionnaireEvent;
        // Startボタンが押されたら呼び出し
        public System.Action<string> StartQuestionnaireEvent;
        // Createボタンが押されたら呼び出し
        public System.Action CreateQuestionnaireEvent;

        private string questionnaireName;
        public string QuestionnaireName
        {
            get
            {
                return this.questionnaireName;
            }
            set
            {
                SetProperty(ref this.questionnaireName, value);

                // Filters the full list, not the current view, so deleting typed characters widens
                // the result again. QuestionnairesAll must be assigned first. ToList runs the
                // query at once and keeps the order of QuestionnairesAll.
                var matched = from x in questionnairesAll
                        where x.Contains(value)
                        select x;

                // Replacing the collection instead of editing it leaves QuestionnairesAll
                // untouched.
                this.Questionnaires
                    = new ObservableCollection<QuestionnaireItem>(matched.ToList());
            }
        }


        private ObservableCollection<QuestionnaireItem> questionnairesAll;
        // 存在する全てのアンケートを保持
        public ObservableCollection<QuestionnaireItem> QuestionnairesAll
        {
            get
            {
                return this.questionnairesAll;
            }
            set
            {
                // This is a plain assignment without SetProperty. The visible list then refers to
                // this same collection object until a name filter replaces it.
                this.questionnairesAll = value;
                this.Questionnaires = questionnairesAll;
            }
        }

        private ObservableCollection<QuestionnaireItem> questionnaires;
        public ObservableCollection<QuestionnaireItem> Questionnaires
        {
            get
            {
                return this.questionnaires;
            }
            set
            {
                SetProperty(ref this.questionnaires, value);
            }
        }


        private int selectedIndex;
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }
            set
            {
                SetProperty(ref this.selectedIndex, value);
                // Only a value other than -1 touches the flag. A selection enables preview and
                // start, while -1 leaves the flag as it was.
                if (this.selectedIndex != -1)
                {
                    this.PreviewStartIsEnabled = true;
                }
            }
        }

        private bool previewStartIsEnabled;
        public bool PreviewStartIsEnabled
        {
            get
            {
                return this.previewStartIsEnabled;
            }
            set
            {
                SetProperty(ref this.previewStartIsEnabled, value);
            }
        }


        // プレビューボタンのコマンド
        public System.Windows.Input.ICommand PreviewQuestionnaireCommand { get; set; }

        // スタートボタンのコマンド
        public System.Windows.Input.ICommand StartQuestionnaireCommand { get; set; }

        // Createボタンのコマンド
        public System.Windows.Input.ICommand CreateQuestionnaireCommand { get; set; }


        public QuestionnaireCreateOrSelectVM()
        {
            this.PreviewQuestionnaireCommand = new DelegateCommand(this.PreviewQuestionnaire);
            this.StartQuestionnaireCommand = new DelegateCommand(this.StartQuestionnaire);
            this.CreateQuestionnaireCommand = new DelegateCommand(this.CreateQuestionnaire);

            // Starting at -1 means no row is chosen. Because -1 does not reset the flag, the flag
            // is cleared explicitly on the next line.
            this.SelectedIndex = -1;
            this.PreviewStartIsEnabled = false;
        }


        // アンケートのプレビューコマンド
        private void PreviewQuestionnaire(object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireCreateOrSelectVM.PreviewQuestionnaire()");

            var index = this.SelectedIndex;
            // SelectedIndex points into Questionnaires, the filtered list, so the bound check uses
            // that list's Count. An out-of-range index ends the handler without calling the owner.
            if (index < 0 || index >= questionnaires.Count)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireCreateOrSelectVM.PreviewQuestionnaire()1");
                return;
            }

            // Only the Id string is passed to the owner.
            var previewId = this.questionnaires[index].Id;

            if (PreviewQuestionnaireEvent != null)
            {
                PreviewQuestionnaireEvent(previewId);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireCreateOrSelectVM.PreviewQuestionnaire()");
        }


        // アンケートの開始コマンド
        private void StartQuestionnaire(object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireCreateOrSelectVM.StartQuestionnaire()");
            var index = this.SelectedIndex;
            // Uses the same guard as PreviewQuestionnaire; the log marker ending in 1 marks this
            // early exit.
            if (index < 0 || index >= questionnaires.Count)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireCreateOrSelectVM.StartQuestionnaire()1");
                return;
            }

            var questionnaireId = this.questionnaires[index].Id;

            if (StartQuestionnaireEvent != null)
            {
                StartQuestionnaireEvent(questionnaireId);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireCreateOrSelectVM.StartQuestionnaire()");
        }

        // アンケートの作成
        private void CreateQuestionnaire(object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireCreateOrSelectVM.CreateQuestionnaire()");

            if (CreateQuestionnaireEvent != null)
            {
                CreateQuestionnaireEvent();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireCreateOrSelectVM.CreateQuestionnaire()");
        }
    }
}
