namespace V5Lite.Questionnaire {
    /// <summary>
    /// 状態
    /// </summary>
    internal enum QuestionnaireState {
        /// <summary>未接続</summary>
        None,
        /// <summary>変更中</summary>
        ChangingState,
        /// <summary>変更中(一覧に戻る)</summary>
        ChangingToShowingList,
        /// <summary>一覧表示中</summary>
        ShowingList,
        /// <summary>作成中</summary>
        Making,
        /// <summary>プレビュー送信中</summary>
        Previewing,
        /// <summary>質問中</summary>
        Questioning,
        /// <summary>回答中</summary>
        Answering,
    }
}
