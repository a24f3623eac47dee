/*
 * Holds the state of the questionnaire-making screen for data binding. This state covers the
 * question text, which of three radio buttons picks the option kind, the option count list and its
 * selection, the button enable flags, and the visibility of a base grid and a save grid. User
 * actions arrive through five commands that the constructor builds. Three of those commands only
 * invoke an Action field that the owner assigns, while the pre-save and cancel commands swap the
 * two grids themselves. Property setters call back to the owner when the question or the radio
 * selection changes. The owner reads the chosen kind through GetOptionKind and returns to the base
 * grid with ChangeToMakeView.
 */
using System;
using System.Collections.ObjectModel;
using V5Lite.Questionnaire;

namespace V5Lite.Questionnaire.Make
{
    internal class MakeQuestionnaireVM : BindableBase
    {
        //---------------------------------------------
        // Property
        //---------------------------------------------
        // 選択肢が数字のみの時の最大値
        private const int kMaxOptionNumberOfOnlyNumber = 10;

        // 新規作成Viewから選択肢説明Viewへ移動するための処理
        public System.Action AddOptionDescriptionEvent;
        // 回答開始
        public System.Action StartQuestionnaireEvent;
        // アンケート保存
        public System.Action SaveQuestionnaireEvent;
        // Questionの変更
        public System.Action QuestionChangedEvent;
        // 選択肢形式の変更
        public System.Action<QuestionnaireKindEnum> OptionKindChangedEvent;
        // Radio3 設定/アンチェック
        public System.Action<bool> OptionWithTextCheckedEvent;

        private bool questinnaireCreateIsEnabled;
        public bool QuestinnaireCreateIsEnabled
        {
            get
            {
                return this.questinnaireCreateIsEnabled;
            }
            set
            {
                SetProperty(ref this.questinnaireCreateIsEnabled, value);
            }
        }

        private bool questinnaireDetailCreateIsEnabled;
        public bool QuestinnaireDetailCreateIsEnabled
        {
            get
            {
                return this.questinnaireDetailCreateIsEnabled;
            }
            set
            {
                SetProperty(ref this.questinnaireDetailCreateIsEnabled, value);
            }
        }


        private string question;
        public string Question
        {
            get
            {
                return this.question;
            }
            set
            {
                SetProperty(ref this.question, value);
                // QuestionChangedEvent runs on every assignment, not only when SetProperty stores
                // a new value, because SetProperty's return value is ignored here.
                if (QuestionChangedEvent != null)
                {
                    QuestionChangedEvent();     // コールバック
                }
            }
        }

        /// <summary>
        /// One entry of the option count list: Number is the count and Text is what the list shows.
        /// The constructor builds entries as (i, i.ToString()), for example (3, "3").
        /// </summary>
        public class OptionNumberItem
        {
            public int Number { get; set; }
            public string Text { get; set; }

            public OptionNumberItem(int number, string text)
            {
                this.Number = number;
                this.Text = text;
            }
        }
        private ObservableCollection<OptionNumberItem> optionNumbers;
        public ObservableCollection<OptionNumberItem> OptionNumbers
        {
            get { return optionNumbers; }
            set { SetProperty(ref optionNumbers, value); }
        }

        /// <summary>
        /// Zero-based index into OptionNumbers, so index 2 selects the item whose Number is 3.
        /// </summary>
        private int optionNumberSelectedIndex;
        public int OptionNumberSelectedIndex
        {
            get
            {
                return this.optionNumberSelectedIndex;
            }
            set
            {
                SetProperty(ref this.optionNumberSelectedIndex, value);
            }
        }

        /// <summary>
        /// The three radio flags pick the option kind: Radio1 is YesNo, Radio2 is OnlyNumber and
        /// Radio3 is NumberWithText. GetOptionKind reads these backing fields directly rather than
        /// the properties.
        /// </summary>
        private bool radio1;
        public bool Radio1
        {
            get { return this.radio1; }
            set 
            {
                // When SetProperty returns false the setter stops here, so no callback runs for
                // that assignment.
                if (SetProperty(ref this.radio1, value) == false)
                {
                    return;
                }
                // Only a true value reports a kind; setting the flag to false calls nothing.
                if (value == true && OptionKindChangedEvent != null)
                {
                    OptionKindChangedEvent(QuestionnaireKindEnum.YesNo);
                }
            }
        }

        private bool radio2;
        public bool Radio2
        {
            get { return this.radio2; }
            set
            {
                if (SetProperty(ref this.radio2, value) == false)
                {
                    return;
                }
                if (value == true && OptionKindChangedEvent != null)
                {
                    OptionKindChangedEvent(QuestionnaireKindEnum.OnlyNumber);
                }
            }
        }

        private bool radio3;
        public bool Radio3
        {
            get { return this.radio3; }
            set
            {
                if (SetProperty(ref this.radio3, value) == false)
                {
                    return;
                }
                if (value == true && OptionKindChangedEvent != null)
                {
                    OptionKindChangedEvent(QuestionnaireKindEnum.NumberWithText);
                }
                // Unlike the kind callback, this one fires for both true and false, so the owner
                // also learns when Radio3 is cleared.
                if (OptionWithTextCheckedEvent != null)
                {
                    OptionWithTextCheckedEvent(value);
                }
            }
        }


        /// <summary>
        /// Within this class the increment and decrement flags are set only in the constructor:
        /// increment on, decrement off.
        /// </summary>
        private bool incrementButtonIsEnabled;
        public bool IncrementButtonIsEnabled
        {
            get
            {
                return this.incrementButtonIsEnabled;
            }
            set
            {
                SetProperty(ref this.incrementButtonIsEnabled, value);
            }
        }

        private bool decrementButtonIsEnabled;
        public bool DecrementButtonIsEnabled
        {
            get
            {
                return this.decrementButtonIsEnabled;
            }
            set
            {
                SetProperty(ref this.decrementButtonIsEnabled, value);
            }
        }


        private bool addOptionDescriptionButtonIsEnabled;
        public bool AddOptionDescriptionButtonIsEnabled
        {
            get
            {
                return this.addOptionDescriptionButtonIsEnabled;
            }
            set
            {
                SetProperty(ref this.addOptionDescriptionButtonIsEnabled, value);
            }
        }



        /// <summary>
        /// The pre-save and start buttons begin disabled, and nothing in this class enables them.
        /// </summary>
        private bool preSaveButtonIsEnabled;
        public bool PreSaveButtonIsEnabled
        {
            get
            {
                return this.preSaveButtonIsEnabled;
            }
            set
            {
                SetProperty(ref this.preSaveButtonIsEnabled, value);
            }
        }

        private bool startButtonIsEnabled;
        public bool StartButtonIsEnabled
        {
            get
            {
                return this.startButtonIsEnabled;
            }
            set
            {
                SetProperty(ref this.startButtonIsEnabled, value);
            }
        }

        private bool saveQuestionnaireIsEnabled;
        public bool SaveQuestionnaireIsEnabled
        {
            get
            {
                return this.saveQuestionnaireIsEnabled;
            }
            set
            {
                SetProperty(ref this.saveQuestionnaireIsEnabled, value);
            }
        }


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
                // Save is enabled exactly when the name is neither null nor empty.
                // PreSaveQuestionnaire and CancelQuestionnaire set the name to "", which disables
                // save. The check runs on every assignment because the SetProperty result is
                // ignored.
                if (string.IsNullOrEmpty(questionnaireName))
                {
                    this.SaveQuestionnaireIsEnabled = false;
                }
                else
                {
                    this.SaveQuestionnaireIsEnabled = true;
                }
            }
        }


        /// <summary>
        /// BaseGridVisibility and SaveGridVisibility switch together. The constructor,
        /// CancelQuestionnaire and ChangeToMakeView show the base grid and collapse the save grid,
        /// and PreSaveQuestionnaire does the reverse.
        /// </summary>
        private System.Windows.Visibility baseGridVisibility;
        public System.Windows.Visibility BaseGridVisibility
        {
            get
            {
                return this.baseGridVisibility;
            }
            set
            {
                SetProperty(ref this.baseGridVisibility, value);
            }
        }

        private System.Windows.Visibility saveGridVisibility;
        public System.Windows.Visibility SaveGridVisibility
        {
            get
            {
                return this.saveGridVisibility;
            }
            set
            {
                SetProperty(ref this.saveGridVisibility, value);
            }
        }

        // 選択肢 説明づけコマンド
        public System.Windows.Input.ICommand AddOptionDescriptionCommand { get; set; }

        // 回答開始コマンド
        public System.Windows.Input.ICommand StartQuestionnaireCommand { get; set; }

        // アンケート保存画面への移動コマンド
        public System.Windows.Input.ICommand PreSaveQuestionnaireCommand { get; set; }

        // アンケート保存キャンセルコマンド
        public System.Windows.Input.ICommand CancelQuestionnaireCommand { get; set; }

        // アンケート保存コマンド
        public System.Windows.Input.ICommand SaveQuestionnaireCommand { get; set; }


        /// <summary>
        /// Sets the initial screen state, then wires each command to its private handler. Radio1 is
        /// set to true while every callback field is still null, so no OptionKindChangedEvent fires
        /// during construction.
        /// </summary>
        public MakeQuestionnaireVM()
        {
            this.BaseGridVisibility = System.Windows.Visibility.Visible;
            this.SaveGridVisibility = System.Windows.Visibility.Collapsed;

            // 初期状態の設定
            this.Radio1 = true;
            this.IncrementButtonIsEnabled = true;
            this.DecrementButtonIsEnabled = false;
            this.AddOptionDescriptionButtonIsEnabled = true;

            // Builds items 1 to 10 in a local collection and assigns it once, so bindings receive
            // the full list in a single property change.
            var numbers = new ObservableCollection<OptionNumberItem>();
            for (int i = 1; i <= MakeQuestionnaireVM.kMaxOptionNumberOfOnlyNumber; i++)
            {
                numbers.Add(new OptionNumberItem(i, i.ToString()));
            }
            this.OptionNumbers = numbers;
            this.OptionNumberSelectedIndex = 2; // Number=3 を選択
            this.PreSaveButtonIsEnabled = false;
            this.StartButtonIsEnabled 
                = false;

            // Each handler ignores the command parameter.
            this.AddOptionDescriptionCommand = new DelegateCommand(this.AddOptionDescription);

            this.StartQuestionnaireCommand = new DelegateCommand(this.StartQuestionnaire);

            this.PreSaveQuestionnaireCommand = new DelegateCommand(this.PreSaveQuestionnaire);

            this.CancelQuestionnaireCommand = new DelegateCommand(this.CancelQuestionnaire);

            this.SaveQuestionnaireCommand = new DelegateCommand(this.SaveQuestionnaire);

        }

        //---------------------------------------------
        // Method
        //---------------------------------------------

        // 形式を取得する
        public QuestionnaireKindEnum GetOptionKind()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireVM.GetOptionKind()");

            // YesNo is also the result when no radio flag is true.
            var kind 
                = QuestionnaireKindEnum.YesNo;

            // The first true flag wins, checked in the order 1, 2, 3.
            if (this.radio1 == true)
            {
                kind = QuestionnaireKindEnum.YesNo;
            }
            else if (this.radio2 == true)
            {
                kind = QuestionnaireKindEnum.OnlyNumber;
            }
            else if (this.radio3 == true)
            {
                kind = QuestionnaireKindEnum.NumberWithText;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireVM.GetOptionKind()");
            return kind;
        }


        // 選択肢説明づけ
        void AddOptionDescription(object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireVM.AddOptionDescription()");

            // Each of the three forwarding handlers does nothing beyond logging when its Action
            // field is unassigned.
            if (this.AddOptionDescriptionEvent != null)
            {
                this.AddOptionDescriptionEvent();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireVM.AddOptionDescription()");
        }

        // 回答開始
        void StartQuestionnaire(object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireVM.StartQuestionnaire()");

            if (this.StartQuestionnaireEvent != null)
            {
                this.StartQuestionnaireEvent();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireVM.StartQuestionnaire()");
        }

        // アンケート保存画面へ
        void PreSaveQuestionnaire(object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireVM.PreSaveQuestionnaire()");

            // Hidden, not Collapsed, keeps the base grid's layout space while the save grid shows.
            // The name is reset to "" so the save button starts disabled.
            this.BaseGridVisibility = System.Windows.Visibility.Hidden;
            this.SaveGridVisibility = System.Windows.Visibility.Visible;
            this.QuestionnaireName = "";
            
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireVM.PreSaveQuestionnaire()");
        }

        // アンケート保存キャンセルコマンド
        void CancelQuestionnaire(object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireVM.CancelQuestionnaire()");

            // Restores the constructor's grid state and clears the typed name, which also disables
            // save.
            this.BaseGridVisibility = System.Windows.Visibility.Visible;
            this.SaveGridVisibility = System.Windows.Visibility.Collapsed;
            this.QuestionnaireName = "";

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireVM.CancelQuestionnaire()");
        }

        /// <summary>
        /// Performs the same grid switch as CancelQuestionnaire, but is public for the owner and
        /// does not clear QuestionnaireName, so the save button keeps its state.
        /// </summary>
        public void ChangeToMakeView()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireVM.ChangeToMakeView()");

            this.BaseGridVisibility = System.Windows.Visibility.Visible;
            this.SaveGridVisibility = System.Windows.Visibility.Collapsed;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireVM.ChangeToMakeView()");
        }


        // アンケート保存コマンド
        void SaveQuestionnaire(object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireVM.SaveQuestionnaire()");

            // Only invokes the owner's callback; this handler neither reads QuestionnaireName nor
            // changes grid visibility.
            if (this.SaveQuestionnaireEvent != null)
            {
                this.SaveQuestionnaireEvent();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireVM.SaveQuestionnaire()");
        }

    }
}
