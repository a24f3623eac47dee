/*
 * Tracks one occupant renderer and tells VideoRenderer instances when they gain or lose that role.
 */
using System.Runtime.InteropServices;

namespace vrms5cli {
    // IVideoSubscriber の残りの実装 (自画面ラベル・レイアウト領域・占有者・共有機能スイッチ)
    public partial class VideoSubscriber {
        private IVideoRenderer occupant;

        public VideoSubscriber() {
            videoRendererAddedSignalConnection = new vrms5cli.signals.Connection();
        }

        public virtual void setSelfDisplayLabel(string labelText) {
        }
        public virtual void setLayoutArea(V5VideoRectCli rect) {
        }
        /// <summary>
        /// 占有者を切り替える。前の占有者と新しい占有者に占有状態の変化を通知する
        /// </summary>
        public virtual void setOccupant(IVideoRenderer newOccupant) {
            // Implementations other than VideoRenderer are stored but not told. Setting A then B
            // tells A false and B true. Setting A again tells A true once more and no false.
            // Setting null tells only the old occupant false.
            IVideoRenderer old = occupant;
            occupant = newOccupant;
            if (old != null && old != newOccupant && old is VideoRenderer oldRenderer) {
                oldRenderer.setOccupant(false);
            }
            if (newOccupant is VideoRenderer newRenderer) {
                newRenderer.setOccupant(true);
            }
        }
        public virtual void changeSharingFunctionSwitch([MarshalAs(UnmanagedType.U1)] bool value) {
        }
    }
}
