using System;
using System.ComponentModel;
using System.Reactive;
using System.Runtime.CompilerServices;

namespace V5Lite
{
    /// <summary>
    /// INotifyPropertyChangedの実装クラス
    /// </summary>
    /// <remarks>
    /// .Net4.5, C#5.0で使えるCallerMemberNameAttributeを使って
    /// プロパティの実装を簡略化している
    /// </remarks>
	public abstract class BindableBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティを設定する。変化したかどうかを返す。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="field"></param>
        /// <param name="value"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
		protected Boolean SetProperty<T>(ref T field, T value, [CallerMemberName] String propertyName = null)
		{
			// Object.Equals also handles null on either side. When the value is unchanged, no
			// event is raised and false is returned, so callers can skip dependent work.
			if (Object.Equals(field, value)) { return false; }
			field = value;
			// The handler is read into a local first, so a handler removed between the null check
			// and the call cannot cause a null invocation.
			var h = this.PropertyChanged;
			if (h != null) { h(this, new PropertyChangedEventArgs(propertyName)); }
			return true;
		}

        /// <summary>
        /// プロパティが設定された時に発生するイベントを発生させる
        /// </summary>
        /// <remarks>
        /// 設定された事を報告する
        /// プロパティをセットした後に呼び出して通知する
        /// </remarks>
        /// <param name="propertyName">プロパティ名</param>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Used for properties that are not set through SetProperty, such as computed ones. It
            // copies the handler to a local the same way.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // プロパティ値として何もセットしない
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
	}
}
