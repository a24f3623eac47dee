/*
 * Declares operations to start sharing a desktop, an application window or a whiteboard, and to
 * stop sharing; except ClearNextTarget, each passes an observable of bool to the caller's handler
 * instead of returning a value.
 */
using System;
using System.Drawing;
using vrms5cli;

namespace V5Lite.Models {
    interface ISharingAPILauncher {
        void ShareSysDesktop(PcWindowForShare shareTarget,
                                      bool pointerEnabled,
                                        Action<IObservable<bool>> observableHandler);
        void ShareAppWindow(PcWindowForShare shareTarget,
                             Action<IObservable<bool>> observableHandler);
        void ShareWhiteboard(Size size,        
                                Action<IObservable<bool>> observableHandler);
        void ClearNextTarget();       
        /// <summary>
        /// Stopping selects by sharing type rather than by a window or size.
        /// </summary>
        void Unshare(VM5WillSharingType_tag type,
                        Action<IObservable<bool>> observableHandler);
    }
}
