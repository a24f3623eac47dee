/*
 * Keeps the tile collection ParticipantImageFrames in step with RenderingTargets and lays the
 * tiles out inside the current video area size. ParticipantImageTable holds one ParticipantImage
 * per display name, and ParticipantImageFrameTable maps each shown name to its tile; the local
 * participant's image stays in the first table while its tile comes and goes. Each Updated event
 * adds, renumbers and removes tiles and then re-runs the layout, and a size change re-runs the
 * layout alone. Incoming video renderers are attached to the image with the same display name, and
 * static image downloads follow the isVisible flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Layout.MassVideoLayout;
using V5Lite.Models;
using V5LiteCommon;

namespace V5Lite.MassVideoLayout
{
    /// <summary>
    /// All table and collection work happens under lockObj; Monitor locks are reentrant, so the
    /// nested locks taken by the helpers on the same thread do not block.
    /// </summary>
    public class VideoAreaVM
    {
        private RXLibVM5 RXLibVM5 { get; set; }

        private RenderingTargets RenderingTargets { get; set; }

        private ReactiveProperty<Size> VideoAreaSize { get; set; }

        /// <summary>
        /// A new size flows through VideoAreaSize into ReLayout; an equal size does nothing,
        /// because ReactiveProperty skips unchanged values.
        /// </summary>
        public void SetVideoAreaSize(Size newSize)
        {
            VideoAreaSize.Value = newSize;
        }

        private Dictionary<string, ParticipantImageFrameVM> ParticipantImageFrameTable { get; set; }

        public ReactiveCollection<ParticipantImageFrameVM> ParticipantImageFrames { get; private set; }

        /// <summary>
        /// An image can outlive its tile: the local participant's entry is kept when its tile is
        /// removed, so it can be reused when the tile returns.
        /// </summary>
        private Dictionary<string, ParticipantImage> ParticipantImageTable { get; set; }

        private FrameSizeBasedLayoutOptimizer LayoutOptimizer { get; set; }

        private ParticipantStaticImageDownloadManager ParticipantStaticImageDownloadManager { get; set; }

        private object lockObj = new object();

        public VideoAreaVM(RXLibVM5 rxLibVM5,
                           ReadOnlyReactiveProperty<bool> isVisible,
                           RenderingTargets renderingTargets,
                           Size videoAreaSize)
        {
            if (rxLibVM5 == null)
            {
                throw new ArgumentNullException("rxLibVM5 is null.");
            }

            if (renderingTargets == null)
            {
                throw new ArgumentNullException("feature is null.");
            }

            RXLibVM5 = rxLibVM5;
            RenderingTargets = renderingTargets;

            LayoutOptimizer = new FrameSizeBasedLayoutOptimizer();

            ParticipantStaticImageDownloadManager = new ParticipantStaticImageDownloadManager(rxLibVM5);
            ParticipantStaticImageDownloadManager.Start();

            ParticipantImageFrameTable = new Dictionary<string, ParticipantImageFrameVM>();
            ParticipantImageFrames = new ReactiveCollection<ParticipantImageFrameVM>();
            ParticipantImageTable = new Dictionary<string, ParticipantImage>();

            VideoAreaSize = new ReactiveProperty<Size>(videoAreaSize);
            // ReactiveProperty replays its current value on subscribe, so ReLayout runs here
            // before any tile exists; later passes come from InitializeParticipantImageFrames and
            // Updated.
            VideoAreaSize.Do(size =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "VideoAreaVM#VideoAreaSize changed : {0}", size);
                })
                .Subscribe(ReLayout);

            // Watches only later additions to the participant list; anyone already present gets an
            // image through AddParticipantImageFrame on the next line.
            InitializeParticipantImages();
            InitializeParticipantImageFrames(RenderingTargets.GetRenderingTargetParticipants());

            RenderingTargets.Updated += RenderingTargets_Updated;

            // A renderer that arrives before a matching image exists is not stored, so attachment
            // needs the image to be registered first.
            RXLibVM5.V5Library.VideoSubscriber.VideoRendererAddedEvent += VideoRendererAdded;

            // 可視/不可視
            isVisible.Subscribe(x =>
            {
                if (x)
                {
                    ParticipantStaticImageDownloadManager.Resume();
                }
                else
                {
                    ParticipantStaticImageDownloadManager.Suspend();
                }
            });
        }

        /// <summary>
        /// Stops the download manager when this view model is collected; nothing else here calls
        /// Stop.
        /// </summary>
        ~VideoAreaVM()
        {
            // 静止画像ダウンロード監視終了
            ParticipantStaticImageDownloadManager.Stop();
        }

        private void VideoRendererAdded(vrms5cli.IVideoRenderer renderer)
        {
            if (renderer == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, "VideoAreaVM#VideoRendererAdded renderer is null.");
                return;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoAreaVM#VideoRendererAdded MediaType : {0}, DisplayName : {1}",
                                  renderer.getMediaType(), renderer.getDisplayName());

            // Only Video renderers are attached; any other media type is logged above and ignored.
            if (renderer.getMediaType() != vrms5cli.IVideoRenderer.MediaType.Video)
            {
                return;
            }

            lock (lockObj)
            {
                string displayName = renderer.getDisplayName();
                // The renderer is matched by its display name against ParticipantImageTable; when
                // no image has that name yet, the renderer is dropped without being kept.
                if (IsRegisteredParticipantImage(displayName))
                {
                    ParticipantImageTable[displayName].AttachRenderer(renderer);
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoAreaVM#VideoRendererAdded Renderer attatched to {0}", displayName);
                }
            }
        }
        private void InitializeParticipantImages()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoAreaVM#InitializeParticipantImage");

            RXLibVM5.ParticipantFeature.Participants.CollectionChangedAsObservable()
                .Subscribe(changed =>
                {
                    if (changed == null)
                    {
                        return;
                    }

                    // Removes and resets have no NewItems and stop here; additions and
                    // replacements continue.
                    if (changed.NewItems == null)
                    {
                        return;
                    }

                    lock (lockObj)
                    {
                        foreach (object item in changed.NewItems)
                        {
                            if (item != null)
                            {
                                ParticipantItem p = (ParticipantItem)item;

                                // 自分の分はここで作る
                                if (p.IsSelf)
                                {
                                    // Only the local participant gets an image here, ahead of any
                                    // tile, and only once: an entry already under that name, such
                                    // as one made by AddParticipantImageFrame, is left untouched.
                                    if (IsRegisteredParticipantImage(p.DisplayName) == false)
                                    {
                                        Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoAreaVM#InitializeParticipantImage handled self. displayName = {0}"
                                                                , p.DisplayName);

                                        ParticipantImage participantImage = new ParticipantImage(RXLibVM5, p);
                                        participantImage.AttachParticipantStaticImageDownloadManager(ParticipantStaticImageDownloadManager);
                                        ParticipantImageTable[participantImage.DisplayName] = participantImage;
                                    }
                                }
                            }
                        }
                    }
                });
        }

        private void InitializeParticipantImageFrames(IList<ParticipantItem> participants)
        {
            if (participants == null)
            {
                throw new ArgumentNullException("participants is null.");
            }

            lock (lockObj)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoAreaVM#InitializeParticipantImageFrames initialize with {0} participants."
                    , participants.Count());

                // Both the tile table and the collection are cleared so the rebuild starts from
                // nothing, while ParticipantImageTable is kept and reused by
                // AddParticipantImageFrame.
                ParticipantImageFrameTable.Clear();
                foreach (ParticipantImageFrameVM frame in ParticipantImageFrames)
                {
                    frame.Dispose();
                }
                ParticipantImageFrames.Clear();

                // Updateで戻ってくるRenderingTargetsには自分が末尾に入っているので
                // 自分自身のRenderingOrderIndexは特に指定しない
                foreach (ParticipantItem participant in participants)
                {
                    AddParticipantImageFrame(participant);
                }

                ReLayout(VideoAreaSize.Value);
            }
        }

        private void AddParticipantImageFrame(ParticipantItem addedParticipant, int renderingOrderIndex = -1)
        {
            if (addedParticipant == null)
            {
                throw new ArgumentNullException("participant is null.");
            }

            if (string.IsNullOrEmpty(addedParticipant.DisplayName))
            {
                throw new ArgumentException("participant#DisplayName is null or empty");
            }

            lock (lockObj)
            {
                string displayName = addedParticipant.DisplayName;
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoAreaVM#AddParticipantImageFrame DisplayName:{0}", displayName);

                // A duplicate display name is skipped, so only the first participant with a given
                // name gets a tile.
                if (IsRegisteredParticipantImageFrame(displayName))
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoAreaVM#AddParticipantImageFrame {0} is already exist.", displayName);
                    return;
                }

                // -1 means append: with three tiles present, the new tile gets index 3. Any other
                // value, such as the list position passed by RenderingTargets_Updated, is used as
                // it is.
                int index = renderingOrderIndex != -1 ? renderingOrderIndex : ParticipantImageFrames.Count;

                bool newImageFlag = false;
                ParticipantImage participantImage;
                // An existing image, such as the local one made in InitializeParticipantImages, is
                // reused; otherwise a new one is created and wired to the download manager.
                if (IsRegisteredParticipantImage(displayName))
                {
                    newImageFlag = false;
                    participantImage = ParticipantImageTable[displayName];
                }
                else
                {
                    newImageFlag = true;
                    participantImage = new ParticipantImage(RXLibVM5, addedParticipant);
                    participantImage.AttachParticipantStaticImageDownloadManager(ParticipantStaticImageDownloadManager);
                }

                RegisterParticipantImageFrame(participantImage, index);

                // NOTE:共有は代入を処理の最後にしたほうが良さそう
                if (newImageFlag)
                {
                    // The new image enters the table only after its tile is registered, so if
                    // registration throws, the image is not left in the table without a tile.
                    ParticipantImageTable[participantImage.DisplayName] = participantImage;
                }
            }
        }

        private void RegisterParticipantImageFrame(ParticipantImage participantImage, int orderIndex)
        {
            if (participantImage == null)
            {
                throw new ArgumentNullException("participantImage is null.");
            }

            // AddParticipantImageFrame already maps -1 to the tile count, so only another negative
            // index reaches this throw.
            if (orderIndex < 0)
            {
                throw new ArgumentException("orderIndex is negative number.");
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "VideoAreaVM#RegisterParticipantImageFrame DisplayName : {0}, orderIndex : {1}",
                                  participantImage.DisplayName, orderIndex);

            lock (lockObj)
            {
                var frame = new ParticipantImageFrameVM(RXLibVM5, participantImage, orderIndex);

                ParticipantImageFrames.Add(frame);

                ParticipantImageFrameTable[frame.DisplayName.Value] = frame;
            }
        }

        private void RemoveParticipantImageFrame(string removedName)
        {
            lock (lockObj)
            {
                if (IsRegisteredParticipantImageFrame(removedName) == false)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoAreaVM#RemoveParticipantImageFrame {0} was not found.", removedName);

                    return;
                }

                if (IsRegisteredParticipantImage(removedName))
                {
                    var participantImage = ParticipantImageTable[removedName];
                    // A remote participant's image is disposed and forgotten; the local one stays
                    // in the table for reuse when its tile comes back.
                    if (participantImage.IsSelf == false)
                    {
                        // 自分の分はDisposeしない
                        participantImage.Dispose();
                        ParticipantImageTable.Remove(removedName);
                    }
                }

                // ToList copies the matches first, because removing from ParticipantImageFrames
                // while enumerating it would throw; every tile with the name is removed and
                // disposed.
                foreach (ParticipantImageFrameVM removeItem in ParticipantImageFrames.Where(frame => { return frame.DisplayName.Value == removedName; }).ToList())
                {
                    ParticipantImageFrames.Remove(removeItem);
                    removeItem.Dispose();
                }

                Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoAreaVM#RemoveParticipantImageFrame {0} was removed.", removedName);

                ParticipantImageFrameTable.Remove(removedName);
            }
        }

        private void RenderingTargets_Updated()
        {
            lock (lockObj)
            {
                // Worked case: tiles [A, B, self], with A leaving and C joining, give targets [B,
                // C, self]. B gets index 0, C is added with index 1, self gets 2, and A is then
                // removed, so the remaining indexes run from 0 to 2 and match the layout slots.
                IList<ParticipantItem> renderingTargets = RenderingTargets.GetRenderingTargetParticipants();

                // 追加
                for (int index = 0; index < renderingTargets.Count; ++index)
                {
                    var target = renderingTargets[index];
                    var displayName = target.DisplayName;

                    if (IsRegisteredParticipantImageFrame(displayName))
                    {
                        var frame = ParticipantImageFrameTable[displayName];
                        Logging.Instance.Log(VM5LoggingBase.Level.Debug, "VideoAreaVM#RenderingTargets_Updated {0} RenderingOrderIndex Updated {1} -> {2}", displayName, frame.RenderingOrderIndex.Value, index);
                        frame.RenderingOrderIndex.Value = index;

                    }
                    else
                    {
                        AddParticipantImageFrame(target, index);
                    }
                }

                // 退席
                foreach (var keyName in ParticipantImageFrameTable.Keys.ToList())
                {
                    // Any tile whose name is missing from the new list is removed, which covers
                    // both participants who left and participants who stopped being targets.
                    if (renderingTargets.Where(p => p.DisplayName == keyName).Count() == 0)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Debug, "VideoAreaVM#RenderingTargets_Updated Remove {0}", keyName);
                        RemoveParticipantImageFrame(keyName);
                    }
                }

                ReLayout(VideoAreaSize.Value);
            }
        }

        private void ReLayout(Size size)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "VideoAreaVM#ReLayout");

            // Size.IsEmpty is true only for Size.Empty, so a 0 by 0 area still goes on to the
            // optimizer.
            if (size.IsEmpty)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "VideoAreaVM#ReLayout size is empty.");
                return;
            }

            lock (lockObj)
            {
                // レイアウト
                Rect[] layouts = LayoutOptimizer.OptimizeLayout(size, ParticipantImageFrames.Count);

                // RenderingOrderIndexとPlacementOrderIndexが同じ数値になるようにSort
                ParticipantImageFrameVM[] renderFrames = ParticipantImageFrames.OrderBy(p => { return p.RenderingOrderIndex.Value; }).ToArray();

                // Slot i goes to the tile with the i-th lowest index, and OrderBy is stable for
                // ties. For example, tiles with indexes 2, 0 and 1, in collection order, receive
                // layouts[2], layouts[0] and layouts[1].
                for (int i = 0; i < layouts.Count(); ++i)
                {
                    renderFrames[i].SetLocationAndSize(layouts[i]);
                }
            }
        }

        private bool IsRegisteredParticipantImageFrame(string displayName)
        {
            lock (lockObj)
            {
                // Dictionary.ContainsKey throws on a null key, so null is answered as not
                // registered before the lookup.
                if (displayName == null)
                {
                    return false;
                }

                return ParticipantImageFrameTable.ContainsKey(displayName);
            }
        }

        private bool IsRegisteredParticipantImage(string displayName)
        {
            lock (lockObj)
            {
                if (displayName == null)
                {
                    return false;
                }

                return ParticipantImageTable.ContainsKey(displayName);
            }
        }
    }
}
