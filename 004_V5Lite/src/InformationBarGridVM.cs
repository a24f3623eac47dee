/*
 * Keeps a list of notices for an information bar and publishes the one to show, its background
 * colour and its visibility for binding. Items come in through AddInformationBarItem, which keeps
 * at most one item per type and puts the newest at index 0. RemoveInformationBarItem and the close
 * command take items out. After each change, ReloadInformationBar copies index 0 into Information
 * and picks the colour from its level, and IsShow goes false once the list is empty. The desktop
 * sharing state adds a START_DESKTOP_SHARE notice when it turns on and removes it when it turns
 * off.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Media;
using V5Lite.Models;
using V5LiteCommon;

namespace V5Lite
{
    public class InformationBarGridVM : IDisposable
    {
        private RXLibVM5 rxLibVM5;

        /// <summary>
        /// Newest first, and index 0 is the item on display; no two items share a type, because
        /// every add first removes that type.
        /// </summary>
        private ReactiveCollection<InformationBarItem> informationList;

        public ReactiveProperty<Color> Background { get; private set; }

        public ReactiveProperty<InformationBarItem> Information { get; private set; }

        public ReactiveCommand CloseButtonCommand { get; private set; }

        public ReactiveProperty<bool> IsShow { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public InformationBarGridVM(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[In] InformationBarGridVM");

            this.rxLibVM5 = rxLibVM5;

            this.informationList = new ReactiveCollection<InformationBarItem>();

            this.IsShow = new ReactiveProperty<bool>(true).AddTo(this.Disposable);
            this.Background = new ReactiveProperty<Color>(Color.FromRgb(255, 80, 80)).AddTo(this.Disposable);
            this.Information = new ReactiveProperty<InformationBarItem>().AddTo(this.Disposable);

            this.CloseButtonCommand = new ReactiveCommand();
            this.CloseButtonCommand.Subscribe(_ =>
            {
                // Information.Value is null until an item has been added; closing then only hides
                // the bar.
                if (this.Information.Value == null)
                {
                    this.IsShow.Value = false;
                    return;
                }

                // Closing dismisses every item at the shown item's level, not just the shown one.
                // For example, [WARNING CPU, INFO share, WARNING power] shows the CPU warning;
                // closing removes both warnings, so the share notice moves to index 0 and the
                // background turns blue.
                InformationBarLevel level = this.Information.Value.Level;
                // Walking from the end keeps the remaining indices valid while RemoveAt shifts
                // later elements down.
                for (int i = this.informationList.Count - 1; i >= 0; i--)
                {
                    if (this.informationList[i].Level == level)
                    {
                        this.informationList.RemoveAt(i);
                    }
                }

                if (this.informationList.Count <= 0)
                {
                    this.IsShow.Value = false;
                }

                // On an empty list the reload returns early, so Information keeps the last item
                // and only IsShow hides the bar.
                this.ReloadInformationBar();
            });

            // Only true values pass, and each one re-adds the notice; the add replaces any earlier
            // START_DESKTOP_SHARE item instead of stacking a duplicate.
            rxLibVM5.SharingFeature.IsShareDesktopSelf
                .Where(x => x)
                .Subscribe(x => this.AddInformationBarItem(InformationBarLevel.INFO, InformationBarType.START_DESKTOP_SHARE, V5LiteCommon.Properties.Resources.PC_WINDOW_SHARE_DESKTOP_SHARE_STARTED));

            rxLibVM5.SharingFeature.IsShareDesktopSelf
                .Where(x => !x)
                .Subscribe(x => this.RemoveInformationBarItem(InformationBarType.START_DESKTOP_SHARE));

            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] InformationBarGridVM");
        }

        /// <summary>
        /// The finalizer passes false, which releases nothing; the list and its subscriptions are
        /// disposed only through Dispose().
        /// </summary>
        ~InformationBarGridVM()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (this.informationList != null)
                {
                    this.informationList.Dispose();
                }

                this.Disposable.Dispose();
            }
        }

        public void AddInformationBarItem(InformationBarLevel level, InformationBarType type, string msg)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[In] AddInformationBarItem Levlel : {0}, Type : {1}, Message : {2}", level, type, msg);

            // Removing the type first gives replace-and-move-to-front. On a one-item list this can
            // briefly set IsShow to false, and it is set back to true after the insert.
            this.RemoveInformationBarItem(type);

            InformationBarItem item = new InformationBarItem(level, type, msg);
            this.informationList.Insert(0, item);

            this.ReloadInformationBar();
            this.IsShow.Value = true;

            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] AddInformationBarItem");
        }

        public void RemoveInformationBarItem(InformationBarType type)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[In] RemoveInformationBarItem Type : {0}", type);

            for (int i = this.informationList.Count - 1; i >= 0; i--)
            {
                if (this.informationList[i].Type == type)
                {
                    this.informationList.RemoveAt(i);
                }
            }

            // Visibility is cleared only when nothing is left; a removal that leaves items in the
            // list does not change IsShow.
            if (this.informationList.Count <= 0)
            {
                this.IsShow.Value = false;
            }

            this.ReloadInformationBar();

            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] RemoveInformationBarItem");
        }

        private void ReloadInformationBar()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[In] ReloadInformationBar");

            if (this.informationList.Count <= 0)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] ReloadInformationBar informationList is Empty");
                return;
            }

            InformationBarItem top = this.informationList[0];
            // A new copy is assigned instead of the list element. As a distinct reference, it
            // differs from the previous value, so Information raises a change on every reload,
            // even when the same item stays on top.
            this.Information.Value = new InformationBarItem(top.Level, top.Type, top.Message);

            // INFO maps to blue (60,146,230); WARNING, like any other level, maps to red
            // (255,80,80).
            if (this.informationList[0].Level == InformationBarLevel.INFO)
            {
                this.Background.Value = Color.FromRgb(60, 146, 230);
            }
            else
            {
                this.Background.Value = Color.FromRgb(255, 80, 80);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] ReloadInformationBar");
        }

        /// <summary>
        /// An immutable snapshot of one notice: the setters are private and only the constructor
        /// assigns them.
        /// </summary>
        public class InformationBarItem
        {
            public InformationBarLevel Level { get; private set; }

            public InformationBarType Type { get; private set; }

            public string Message { get; private set; }

            public InformationBarItem(InformationBarLevel level, InformationBarType type, string message)
            {
                this.Level = level;
                this.Type = type;
                this.Message = message;
            }
        }

        public enum InformationBarLevel
        {
            INFO = 0,
            WARNING = 1,
        }

        public enum InformationBarType
        {
            RESERVED_TIME = 0,
            NEXT_RESERVED_TIME = 1,
            MAINTENANCE_TIME = 2,
            POWER_SUPPLY_WARNING = 3,
            CPU_USAGE_WARNING = 4,
            NW_BAND_WIDTH_WARNING = 5,
            START_DESKTOP_SHARE = 6,
            RECONNECTING_TO_CONFERENCE_SERVER = 7,
        }
    }
}
