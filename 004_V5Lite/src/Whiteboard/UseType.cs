namespace V5Lite.Whiteboard
{
	/// <summary>
	/// 用途
	/// </summary>
	public enum UseType
	{
		/// <summary>
		/// 外部ブラウザ アップロード中の表示用
		/// </summary>
		ColdPreview,
		/// <summary>
		/// 内部ブラウザ アップロード中の表示用
		/// </summary>
		HotPreview,
		/// <summary>
		/// ページ表示
		/// </summary>
		NormalPage,
		/// <summary>
		/// ページサムネイル表示
		/// </summary>
		PageThumbnail,
		/// <summary>
		/// オリジナルライブラリを使用した場合の表示
		/// </summary>
		Legacy
	}
}
