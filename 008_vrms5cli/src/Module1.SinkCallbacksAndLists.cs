internal partial class Module1 {
    /// <summary>
    /// Forwards native conference events to a managed sink object and gives raw access to native
    /// buffers laid out as three 32-bit address words. Each SinkOn method reads the handle value
    /// stored 4 bytes into the native sink, resolves it to the managed interface, and when that
    /// target is not null forwards the event, wrapping any payload in a Cli object or converting it
    /// to a string first. The GcRoot helpers create, retarget, read and free that handle, so
    /// GcRootInit must fill the slot before SinkSetEventSink, SinkClearEventSink or any callback
    /// runs, and GcRootFree ends its use. The remaining helpers treat a buffer header as first
    /// element, end of used elements and end of storage, and compute element addresses and counts
    /// from fixed element sizes. A 12-byte-element iterator and a 16-byte-element reserve routine
    /// follow the same header layout.
    /// </summary>
    internal static unsafe void SinkOnTranscribeOperateReceived(libv5liteWrapper.V5ConferenceEventSink* sink, VM5TransOperateReceived_tag* operationRequest) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            var args = new Vrms5.V5TransOperateReceivedCli(operationRequest);
            GcRootGet((msclr.ako*) root).OnTranscribeOperateReceived(args);
        }
    }

    /// <summary>
    /// Same dispatch pattern as every SinkOn method: locate the handle slot, test its target, then
    /// wrap the payload and forward it.
    /// </summary>
    internal static unsafe void SinkOnTranscribeOperateInfo(libv5liteWrapper.V5ConferenceEventSink* sink, VM5TransOperateInfo_tag* operateInfo) {
        // The handle slot is the word 4 bytes into the native sink, the same word SinkSetEventSink
        // and SinkClearEventSink write through GcRootAssign; all of these offsets must stay in
        // step or callbacks would read an unrelated word.
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        // A null target means no managed sink is attached, for example after SinkClearEventSink,
        // and the event is dropped without building a wrapper.
        if (GcRootTarget((msclr.ako*) root) != null) {
            // The wrapper is only built after the null check, so a detached sink costs no
            // allocation.
            var args = new Vrms5.V5TransOperateInfoCli(operateInfo);
            GcRootGet((msclr.ako*) root).OnTranscribeOperateInfo(args);
        }
    }

    /// <summary>
    /// Events with no payload skip wrapping and forward the call after the same null check.
    /// </summary>
    internal static unsafe void SinkOnJoinToLobbySuccess(libv5liteWrapper.V5ConferenceEventSink* sink) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            GcRootGet((msclr.ako*) root).OnJoinToLobbySuccess();
        }
    }

    internal static unsafe void SinkOnConfirmJoinParticipant(libv5liteWrapper.V5ConferenceEventSink* sink, VM5ConfirmJoinParticipant_tag* participant) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            var args = new Vrms5.VM5ConfirmJoinParticipantCli(participant);
            GcRootGet((msclr.ako*) root).OnConfirmJoinParticipant(args);
        }
    }

    internal static unsafe void SinkOnCancelJoinParticipant(libv5liteWrapper.V5ConferenceEventSink* sink, VM5CancelJoinParticipant_tag* participant) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            var args = new Vrms5.VM5CancelJoinParticipantCli(participant);
            GcRootGet((msclr.ako*) root).OnCancelJoinParticipant(args);
        }
    }

    internal static unsafe void SinkOnResultJoinParticipant(libv5liteWrapper.V5ConferenceEventSink* sink, VM5ResultJoinParticipant_tag* participant) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            var args = new Vrms5.VM5ResultJoinParticipantCli(participant);
            GcRootGet((msclr.ako*) root).OnResultJoinParticipant(args);
        }
    }

    /// <summary>
    /// Start and stop sharing take the same native payload type and the same wrapper class; only
    /// the managed method called differs.
    /// </summary>
    internal static unsafe void SinkOnStartSharing(libv5liteWrapper.V5ConferenceEventSink* sink, VM5PublishSharingState_tag* state) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            var args = new Vrms5.PublishSharingStateCli(state);
            GcRootGet((msclr.ako*) root).OnStartSharing(args);
        }
    }

    internal static unsafe void SinkOnStopSharing(libv5liteWrapper.V5ConferenceEventSink* sink, VM5PublishSharingState_tag* state) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            var args = new Vrms5.PublishSharingStateCli(state);
            GcRootGet((msclr.ako*) root).OnStopSharing(args);
        }
    }

    internal static unsafe void SinkOnRemoteMuteControlInfo(libv5liteWrapper.V5ConferenceEventSink* sink, VM5RemoteMuteControlInfo_tag* deviceMuteInfo) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            var args = new Vrms5.VM5RemoteMuteControlInfoCli(deviceMuteInfo);
            GcRootGet((msclr.ako*) root).OnRemoteMuteControlInfo(args);
        }
    }

    /// <summary>
    /// Show and move cursor events share the VM5RcvOverlayCursorCli wrapper, so a change to that
    /// wrapper affects both.
    /// </summary>
    internal static unsafe void SinkOnShowOverlayCursor(libv5liteWrapper.V5ConferenceEventSink* sink, VM5RcvOverlayCursor_tag* position) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            var args = new Vrms5.VM5RcvOverlayCursorCli(position);
            GcRootGet((msclr.ako*) root).OnShowOverlayCursor(args);
        }
    }

    internal static unsafe void SinkOnMoveOverlayCursor(libv5liteWrapper.V5ConferenceEventSink* sink, VM5RcvOverlayCursor_tag* position) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            var args = new Vrms5.VM5RcvOverlayCursorCli(position);
            GcRootGet((msclr.ako*) root).OnMoveOverlayCursor(args);
        }
    }

    /// <summary>
    /// The payload here is a native string object that is read by its memory layout and handed over
    /// as a managed string, not wrapped.
    /// </summary>
    internal static unsafe void SinkOnHideOverlayCursor(libv5liteWrapper.V5ConferenceEventSink* sink, std.bx* pid) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            // Start by assuming the characters sit inline at the very start of the object.
            var str = (sbyte*) pid;
            // The 32-bit word at offset 20 chooses where the bytes live: at 16 or more, the first
            // word holds a pointer to separately stored characters. With that word at 15, str
            // stays at pid; at 31, str becomes the address read from pid's first word.
            if (16u <= (uint) *(int*) ((nint) pid + 20)) {
                str = (sbyte*) *(int*) pid;
            }

            // ToUnicode builds the managed string from the chosen bytes, so the handler never sees
            // the native object.
            string text = libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(str);
            GcRootGet((msclr.ako*) root).OnHideOverlayCursor(text);
        }
    }

    /// <summary>
    /// Approval and disapproval are separate payload-less events rather than one event with a flag.
    /// </summary>
    internal static unsafe void SinkOnSendOverlayCursorApproval(libv5liteWrapper.V5ConferenceEventSink* sink) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            GcRootGet((msclr.ako*) root).OnSendOverlayCursorApproval();
        }
    }

    internal static unsafe void SinkOnSendOverlayCursorDisapproval(libv5liteWrapper.V5ConferenceEventSink* sink) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            GcRootGet((msclr.ako*) root).OnSendOverlayCursorDisapproval();
        }
    }

    internal static unsafe void SinkOnReconnectRunning(libv5liteWrapper.V5ConferenceEventSink* sink) {
        var root = (libv5liteWrapper.V5ConferenceEventSink*) ((nint) sink + 4);
        if (GcRootTarget((msclr.ako*) root) != null) {
            GcRootGet((msclr.ako*) root).OnReconnectRunning();
        }
    }

    /// <summary>
    /// Retargets the existing handle in the slot 4 bytes in; no handle is allocated here, so
    /// GcRootInit must have run on that slot first.
    /// </summary>
    internal static unsafe void SinkSetEventSink(libv5liteWrapper.V5ConferenceEventSink* sink, libv5liteWrapper.IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli) {
        GcRootAssign((msclr.ako*) ((nint) sink + 4), iV5ConferenceEventSinkCli);
    }

    /// <summary>
    /// Detaches by setting the handle target to null while leaving the handle allocated, so a later
    /// SinkSetEventSink can reuse it and callbacks in between find null and do nothing.
    /// </summary>
    internal static unsafe void SinkClearEventSink(libv5liteWrapper.V5ConferenceEventSink* sink) {
        GcRootAssign((msclr.ako*) ((nint) sink + 4), null);
    }

    /// <summary>
    /// Reads the 32-bit value stored at root, rebuilds the GCHandle from it and casts its target to
    /// the sink interface; GCHandle.FromIntPtr throws on a zero value, so this cannot be used after
    /// GcRootFree.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.IV5ConferenceEventSinkCli GcRootGet(msclr.ako* root) {
        return (libv5liteWrapper.IV5ConferenceEventSinkCli) System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*) root)).Target;
    }

    /// <summary>
    /// Performs exactly the same lookup as GcRootGet; the SinkOn methods use it for the null test
    /// and then resolve the handle a second time to call the handler.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.IV5ConferenceEventSinkCli GcRootTarget(msclr.ako* root) {
        return (libv5liteWrapper.IV5ConferenceEventSinkCli) System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*) root)).Target;
    }

    /// <summary>
    /// Changes what an existing handle refers to without reallocating it, so the stored handle
    /// value stays the same; returns root so the call can be chained.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe msclr.ako* GcRootAssign(msclr.ako* root, libv5liteWrapper.IV5ConferenceEventSinkCli target) {
        var handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*) root));
        handle.Target = target;
        return root;
    }

    /// <summary>
    /// Releases the handle and writes 0 into the slot, after which GcRootInit must run again before
    /// any Get, Target or Assign call on that slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void GcRootFree(msclr.ako* root) {
        System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*) root)).Free();
        *(int*) root = 0;
    }

    /// <summary>
    /// Allocates a new handle for target and stores its value as a 32-bit int, overwriting whatever
    /// the slot held before, so it belongs once per slot ahead of the matching GcRootFree.
    /// </summary>
    internal static unsafe msclr.ako* GcRootInit(msclr.ako* root, libv5liteWrapper.IV5ConferenceEventSinkCli target) {
        var intPtr = (System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(target);
        *(int*) root = (int) intPtr.ToPointer();
        return root;
    }

    /// <summary>
    /// An iterator is a single address word, and two iterators differ exactly when those words
    /// differ; the U1 attribute marshals the result as one byte.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FnIteratorNotEquals(std.fm* self, std.fm* _Right) {
        return !(*(int*) self == *(int*) _Right ? true : false);
    }

    /// <summary>
    /// Advances by 12 bytes, the element size this iterator shares with FnDestroyRange and
    /// FnVectorCapacity; an iterator at 1000 moves to 1012.
    /// </summary>
    internal static unsafe std.fm* FnIteratorIncrement(std.fm* self) {
        *(int*) self = *(int*) self + 12;
        return self;
    }

    /// <summary>
    /// Returns the stored address as the element pointer with no check against the end of the
    /// buffer.
    /// </summary>
    internal static unsafe boost.fn* FnIteratorDereference(std.fm* self) {
        return (boost.fn*) *(int*) self;
    }

    /// <summary>
    /// Produces an iterator holding address 0, which compares equal only to another zero iterator.
    /// </summary>
    internal static unsafe std.fm* FnIteratorInit(std.fm* self) {
        *(int*) self = 0;
        return self;
    }

    /// <summary>
    /// Copies the end-of-used word at offset 4 into result; with FnVectorBegin it yields the range
    /// from the first element up to, but not including, that end.
    /// </summary>
    internal static unsafe std.fm* FnVectorEnd(std.eu* self, std.fm* result) {
        *(int*) result = *(int*) ((nint) self + 4);
        return result;
    }

    /// <summary>
    /// Copies the first-element word at offset 0 into result; for an empty buffer it equals the
    /// word FnVectorEnd copies.
    /// </summary>
    internal static unsafe std.fm* FnVectorBegin(std.eu* self, std.fm* result) {
        *(int*) result = *(int*) self;
        return result;
    }

    internal static unsafe void FnVectorDestroy(std.eu* self) {
        eem(self);
    }

    /// <summary>
    /// The element address is the first word plus _Pos times the 76-byte element size, with no
    /// bounds check, so _Pos must be below SpeechLangCount; a start of 5000 and _Pos 2 give 5152.
    /// </summary>
    internal static unsafe VM5SpeechLang_tag* SpeechLangAt(std.aki* self, uint _Pos) {
        return (VM5SpeechLang_tag*) ((int) (_Pos * 76) + *(int*) self);
    }

    /// <summary>
    /// The count is the byte distance from the first word to the end word at offset 4, divided by
    /// 76; equal words give 0, and a 228-byte span gives 3.
    /// </summary>
    internal static unsafe uint SpeechLangCount(std.aki* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 76);
    }

    /// <summary>
    /// Same layout with 96-byte elements; the At and Count helpers of each pair must use the same
    /// size, or indexes would land in the middle of an element.
    /// </summary>
    internal static unsafe V5CountryCode_tag* CountryCodeAt(std.akh* self, uint _Pos) {
        return (V5CountryCode_tag*) ((int) (_Pos * 96) + *(int*) self);
    }

    internal static unsafe uint CountryCodeCount(std.akh* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 96);
    }

    internal static unsafe V5VideoAddress_tag* VideoAddressAt(std.akg* self, uint _Pos) {
        return (V5VideoAddress_tag*) ((int) (_Pos * 120) + *(int*) self);
    }

    internal static unsafe uint VideoAddressCount(std.akg* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 120);
    }

    /// <summary>
    /// Each At and Count pair from here on repeats the pattern with its own element size, here 48
    /// bytes, so a 144-byte span holds 3 entries.
    /// </summary>
    internal static unsafe V5EnqueteAnswerUnanswered_tag* EnqueteUnansweredAt(std.akf* self, uint _Pos) {
        return (V5EnqueteAnswerUnanswered_tag*) ((int) (_Pos * 48) + *(int*) self);
    }

    internal static unsafe uint EnqueteUnansweredCount(std.akf* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 48);
    }

    internal static unsafe V5EnqueteAnswerAggregate_tag* EnqueteAggregateAt(std.ake* self, uint _Pos) {
        return (V5EnqueteAnswerAggregate_tag*) ((int) (_Pos * 96) + *(int*) self);
    }

    internal static unsafe uint EnqueteAggregateCount(std.ake* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 96);
    }

    /// <summary>
    /// Elements are 4-byte ints, so _Pos 3 is 12 bytes past the first word.
    /// </summary>
    internal static unsafe int* IntAt(std.akd* self, uint _Pos) {
        return (int*) ((int) (_Pos * 4) + *(int*) self);
    }

    /// <summary>
    /// Power-of-two sizes divide by shifting; subtraction binds before the shift, so this is the
    /// span shifted right by 2, and a 40-byte span is 10 ints.
    /// </summary>
    internal static unsafe uint IntCount(std.akd* self) {
        return (uint) (*(int*) ((nint) self + 4) - *(int*) self >> 2);
    }

    internal static unsafe V5EnqueteAttributeLabel_tag* EnqueteAttributeLabelAt(std.akc* self, uint _Pos) {
        return (V5EnqueteAttributeLabel_tag*) ((int) (_Pos * 28) + *(int*) self);
    }

    internal static unsafe uint EnqueteAttributeLabelCount(std.akc* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 28);
    }

    internal static unsafe V5EnqueteAttribute_tag* EnqueteAttributeAt(std.adf* self, uint _Pos) {
        return (V5EnqueteAttribute_tag*) ((int) (_Pos * 72) + *(int*) self);
    }

    internal static unsafe uint EnqueteAttributeCount(std.adf* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 72);
    }

    internal static unsafe V5Enquete_tag* EnqueteAt(std.akb* self, uint _Pos) {
        return (V5Enquete_tag*) ((int) (_Pos * 84) + *(int*) self);
    }

    internal static unsafe uint EnqueteCount(std.akb* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 84);
    }

    /// <summary>
    /// Elements are 8 bytes here, and the matching count shifts the span right by 3.
    /// </summary>
    internal static unsafe boost.akp* BoostPtrAt(std.akk* self, uint _Pos) {
        return (boost.akp*) ((int) (_Pos * 8) + *(int*) self);
    }

    internal static unsafe uint BoostPtrCount(std.akk* self) {
        return (uint) (*(int*) ((nint) self + 4) - *(int*) self >> 3);
    }

    /// <summary>
    /// The statistics lists follow the same header layout, each with its own element size, here 88
    /// bytes.
    /// </summary>
    internal static unsafe V5VidyoUserStatisticsInfo* UserStatisticsAt(std.fu* self, uint _Pos) {
        return (V5VidyoUserStatisticsInfo*) ((int) (_Pos * 88) + *(int*) self);
    }

    internal static unsafe uint UserStatisticsCount(std.fu* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 88);
    }

    internal static unsafe V5VidyoLocalSpeakerStatisticsInfo* LocalSpeakerStatisticsAt(std.fv* self, uint _Pos) {
        return (V5VidyoLocalSpeakerStatisticsInfo*) ((int) (_Pos * 88) + *(int*) self);
    }

    internal static unsafe uint LocalSpeakerStatisticsCount(std.fv* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 88);
    }

    internal static unsafe V5VidyoLocalMicrophoneStatisticsInfo* LocalMicrophoneStatisticsAt(std.fw* self, uint _Pos) {
        return (V5VidyoLocalMicrophoneStatisticsInfo*) ((int) (_Pos * 112) + *(int*) self);
    }

    internal static unsafe uint LocalMicrophoneStatisticsCount(std.fw* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 112);
    }

    internal static unsafe V5VidyoLocalVideoSourceStatisticsInfo* LocalVideoSourceStatisticsAt(std.fx* self, uint _Pos) {
        return (V5VidyoLocalVideoSourceStatisticsInfo*) ((int) (_Pos * 128) + *(int*) self);
    }

    /// <summary>
    /// Shifting right by 7 divides by 128, matching the 128-byte step in
    /// LocalVideoSourceStatisticsAt; a 384-byte span gives 3.
    /// </summary>
    internal static unsafe uint LocalVideoSourceStatisticsCount(std.fx* self) {
        return (uint) (*(int*) ((nint) self + 4) - *(int*) self >> 7);
    }

    internal static unsafe V5VidyoRemoteSpeakerStreamStatisticsInfo* RemoteSpeakerStreamStatisticsAt(std.fy* self, uint _Pos) {
        return (V5VidyoRemoteSpeakerStreamStatisticsInfo*) ((int) (_Pos * 80) + *(int*) self);
    }

    internal static unsafe uint RemoteSpeakerStreamStatisticsCount(std.fy* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 80);
    }

    internal static unsafe V5VidyoRemoteRendererStreamStatisticsInfo* RemoteRendererStreamStatisticsAt(std.fz* self, uint _Pos) {
        return (V5VidyoRemoteRendererStreamStatisticsInfo*) ((int) (_Pos * 120) + *(int*) self);
    }

    internal static unsafe uint RemoteRendererStreamStatisticsCount(std.fz* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 120);
    }

    /// <summary>
    /// Room entries are the largest here at 440 bytes, so an 880-byte span counts as 2.
    /// </summary>
    internal static unsafe V5VidyoRoomStatisticsInfo* RoomStatisticsAt(std.ga* self, uint _Pos) {
        return (V5VidyoRoomStatisticsInfo*) ((int) (_Pos * 440) + *(int*) self);
    }

    internal static unsafe uint RoomStatisticsCount(std.ga* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 440);
    }

    internal static unsafe V5VidyoMediaConnectionTransportStatisticsInfo* MediaConnectionTransportStatisticsAt(std.gb* self, uint _Pos) {
        return (V5VidyoMediaConnectionTransportStatisticsInfo*) ((int) (_Pos * 244) + *(int*) self);
    }

    internal static unsafe uint MediaConnectionTransportStatisticsCount(std.gb* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 244);
    }

    internal static unsafe V5VidyoParticipantStatisticsInfo* ParticipantStatisticsAt(std.gc* self, uint _Pos) {
        return (V5VidyoParticipantStatisticsInfo*) ((int) (_Pos * 132) + *(int*) self);
    }

    internal static unsafe uint ParticipantStatisticsCount(std.gc* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 132);
    }

    internal static unsafe V5VidyoRemoteMicrophoneStatisticsInfo* RemoteMicrophoneStatisticsAt(std.gd* self, uint _Pos) {
        return (V5VidyoRemoteMicrophoneStatisticsInfo*) ((int) (_Pos * 128) + *(int*) self);
    }

    internal static unsafe uint RemoteMicrophoneStatisticsCount(std.gd* self) {
        return (uint) (*(int*) ((nint) self + 4) - *(int*) self >> 7);
    }

    internal static unsafe V5VidyoRemoteVideoSourceStatisticsInfo* RemoteVideoSourceStatisticsAt(std.ge* self, uint _Pos) {
        return (V5VidyoRemoteVideoSourceStatisticsInfo*) ((int) (_Pos * 200) + *(int*) self);
    }

    internal static unsafe uint RemoteVideoSourceStatisticsCount(std.ge* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 200);
    }

    internal static unsafe V5VidyoLocalRendererStreamStatisticsInfo* LocalRendererStreamStatisticsAt(std.gf* self, uint _Pos) {
        return (V5VidyoLocalRendererStreamStatisticsInfo*) ((int) (_Pos * 64) + *(int*) self);
    }

    /// <summary>
    /// Shifting right by 6 divides by 64, matching LocalRendererStreamStatisticsAt.
    /// </summary>
    internal static unsafe uint LocalRendererStreamStatisticsCount(std.gf* self) {
        return (uint) (*(int*) ((nint) self + 4) - *(int*) self >> 6);
    }

    /// <summary>
    /// String entries are 24 bytes each; the element returned has the same type that
    /// SinkOnHideOverlayCursor reads by layout.
    /// </summary>
    internal static unsafe std.bx* StringAt(std.cd* self, uint _Pos) {
        return (std.bx*) ((int) (_Pos * 24) + *(int*) self);
    }

    internal static unsafe uint StringCount(std.cd* self) {
        return (uint) ((*(int*) ((nint) self + 4) - *(int*) self) / 24);
    }

    /// <summary>
    /// Shifting right by 4 divides by 16, the same element size JsonValueReserve uses when it sets
    /// the storage end.
    /// </summary>
    internal static unsafe uint JsonValueCount(std.eg* self) {
        return (uint) (*(int*) ((nint) self + 4) - *(int*) self >> 4);
    }

    /// <summary>
    /// All teardown of this buffer is left to efs.
    /// </summary>
    internal static unsafe void JsonValueDestroy(std.eg* self) {
        efs(self);
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe std.akm* PassThrough(std.akm* _Val) {
        return _Val;
    }

    /// <summary>
    /// Returns the address of the end-of-used word at offset 4, the word the Count helpers subtract
    /// from; writing through it changes the reported count.
    /// </summary>
    internal static unsafe boost.akp** BoostPtrLastRef(std.akr* self) {
        return (boost.akp**) ((nint) self + 4);
    }

    /// <summary>
    /// Returns the address of the first-element word, so a caller can read or replace the buffer
    /// start.
    /// </summary>
    internal static unsafe boost.akp** BoostPtrFirstRef(std.akr* self) {
        return (boost.akp**) self;
    }

    /// <summary>
    /// Each LastRef and FirstRef pair returns the addresses of word 4 and word 0 of its header;
    /// anything written through them is what the matching At and Count helpers then read.
    /// </summary>
    internal static unsafe VM5SpeechLang_tag** SpeechLangLastRef(std.akw* self) {
        return (VM5SpeechLang_tag**) ((nint) self + 4);
    }

    internal static unsafe VM5SpeechLang_tag** SpeechLangFirstRef(std.akw* self) {
        return (VM5SpeechLang_tag**) self;
    }

    internal static unsafe V5CountryCode_tag** CountryCodeLastRef(std.akx* self) {
        return (V5CountryCode_tag**) ((nint) self + 4);
    }

    internal static unsafe V5CountryCode_tag** CountryCodeFirstRef(std.akx* self) {
        return (V5CountryCode_tag**) self;
    }

    internal static unsafe V5VideoAddress_tag** VideoAddressLastRef(std.aky* self) {
        return (V5VideoAddress_tag**) ((nint) self + 4);
    }

    internal static unsafe V5VideoAddress_tag** VideoAddressFirstRef(std.aky* self) {
        return (V5VideoAddress_tag**) self;
    }

    internal static unsafe V5EnqueteAnswerUnanswered_tag** EnqueteUnansweredLastRef(std.akz* self) {
        return (V5EnqueteAnswerUnanswered_tag**) ((nint) self + 4);
    }

    internal static unsafe V5EnqueteAnswerUnanswered_tag** EnqueteUnansweredFirstRef(std.akz* self) {
        return (V5EnqueteAnswerUnanswered_tag**) self;
    }

    internal static unsafe V5EnqueteAnswerAggregate_tag** EnqueteAggregateLastRef(std.ala* self) {
        return (V5EnqueteAnswerAggregate_tag**) ((nint) self + 4);
    }

    internal static unsafe V5EnqueteAnswerAggregate_tag** EnqueteAggregateFirstRef(std.ala* self) {
        return (V5EnqueteAnswerAggregate_tag**) self;
    }

    internal static unsafe int** IntLastRef(std.alb* self) {
        return (int**) ((nint) self + 4);
    }

    internal static unsafe int** IntFirstRef(std.alb* self) {
        return (int**) self;
    }

    internal static unsafe V5EnqueteAttributeLabel_tag** EnqueteAttributeLabelLastRef(std.alc* self) {
        return (V5EnqueteAttributeLabel_tag**) ((nint) self + 4);
    }

    internal static unsafe V5EnqueteAttributeLabel_tag** EnqueteAttributeLabelFirstRef(std.alc* self) {
        return (V5EnqueteAttributeLabel_tag**) self;
    }

    internal static unsafe V5EnqueteAttribute_tag** EnqueteAttributeLastRef(std.adh* self) {
        return (V5EnqueteAttribute_tag**) ((nint) self + 4);
    }

    internal static unsafe V5EnqueteAttribute_tag** EnqueteAttributeFirstRef(std.adh* self) {
        return (V5EnqueteAttribute_tag**) self;
    }

    internal static unsafe V5Enquete_tag** EnqueteLastRef(std.ald* self) {
        return (V5Enquete_tag**) ((nint) self + 4);
    }

    internal static unsafe V5Enquete_tag** EnqueteFirstRef(std.ald* self) {
        return (V5Enquete_tag**) self;
    }

    /// <summary>
    /// The exact inverse of FnIteratorNotEquals: true only when both address words match.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FnIteratorEquals(std.fm* self, std.fm* _Right) {
        return *(int*) self == *(int*) _Right ? true : false;
    }

    /// <summary>
    /// Sets the iterator to _Parg; _Pvector is not used, so no container is recorded.
    /// </summary>
    internal static unsafe std.fm* FnIteratorInit(std.fm* self, boost.fn* _Parg, std._Container_base0* _Pvector) {
        *(int*) self = (int) _Parg;
        return self;
    }

    /// <summary>
    /// Returns the end-of-used word at offset 4; FnLastRefConst returns the same address.
    /// </summary>
    internal static unsafe boost.fn** FnLastRef(std.jk* self) {
        return (boost.fn**) ((nint) self + 4);
    }

    internal static unsafe boost.fn** FnLastRefConst(std.jk* self) {
        return (boost.fn**) ((nint) self + 4);
    }

    internal static unsafe boost.fn** FnFirstRef(std.jk* self) {
        return (boost.fn**) self;
    }

    /// <summary>
    /// Reinterprets the header at the same address, so the base view shares all three words.
    /// </summary>
    internal static unsafe std.jl* FnVectorAsBase(std.jk* self) {
        return (std.jl*) self;
    }

    internal static unsafe std.jm* FnVectorAsAllocator(std.jk* self) {
        return (std.jm*) self;
    }

    internal static unsafe V5VidyoUserStatisticsInfo** UserStatisticsLastRef(std.jp* self) {
        return (V5VidyoUserStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoUserStatisticsInfo** UserStatisticsFirstRef(std.jp* self) {
        return (V5VidyoUserStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoLocalSpeakerStatisticsInfo** LocalSpeakerStatisticsLastRef(std.jq* self) {
        return (V5VidyoLocalSpeakerStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoLocalSpeakerStatisticsInfo** LocalSpeakerStatisticsFirstRef(std.jq* self) {
        return (V5VidyoLocalSpeakerStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoLocalMicrophoneStatisticsInfo** LocalMicrophoneStatisticsLastRef(std.jr* self) {
        return (V5VidyoLocalMicrophoneStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoLocalMicrophoneStatisticsInfo** LocalMicrophoneStatisticsFirstRef(std.jr* self) {
        return (V5VidyoLocalMicrophoneStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoLocalVideoSourceStatisticsInfo** LocalVideoSourceStatisticsLastRef(std.js* self) {
        return (V5VidyoLocalVideoSourceStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoLocalVideoSourceStatisticsInfo** LocalVideoSourceStatisticsFirstRef(std.js* self) {
        return (V5VidyoLocalVideoSourceStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoRemoteSpeakerStreamStatisticsInfo** RemoteSpeakerStreamStatisticsLastRef(std.jt* self) {
        return (V5VidyoRemoteSpeakerStreamStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoRemoteSpeakerStreamStatisticsInfo** RemoteSpeakerStreamStatisticsFirstRef(std.jt* self) {
        return (V5VidyoRemoteSpeakerStreamStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoRemoteRendererStreamStatisticsInfo** RemoteRendererStreamStatisticsLastRef(std.ju* self) {
        return (V5VidyoRemoteRendererStreamStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoRemoteRendererStreamStatisticsInfo** RemoteRendererStreamStatisticsFirstRef(std.ju* self) {
        return (V5VidyoRemoteRendererStreamStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoRoomStatisticsInfo** RoomStatisticsLastRef(std.jv* self) {
        return (V5VidyoRoomStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoRoomStatisticsInfo** RoomStatisticsFirstRef(std.jv* self) {
        return (V5VidyoRoomStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoMediaConnectionTransportStatisticsInfo** MediaConnectionTransportStatisticsLastRef(std.jw* self) {
        return (V5VidyoMediaConnectionTransportStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoMediaConnectionTransportStatisticsInfo** MediaConnectionTransportStatisticsFirstRef(std.jw* self) {
        return (V5VidyoMediaConnectionTransportStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoParticipantStatisticsInfo** ParticipantStatisticsLastRef(std.jx* self) {
        return (V5VidyoParticipantStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoParticipantStatisticsInfo** ParticipantStatisticsFirstRef(std.jx* self) {
        return (V5VidyoParticipantStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoRemoteMicrophoneStatisticsInfo** RemoteMicrophoneStatisticsLastRef(std.jy* self) {
        return (V5VidyoRemoteMicrophoneStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoRemoteMicrophoneStatisticsInfo** RemoteMicrophoneStatisticsFirstRef(std.jy* self) {
        return (V5VidyoRemoteMicrophoneStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoRemoteVideoSourceStatisticsInfo** RemoteVideoSourceStatisticsLastRef(std.jz* self) {
        return (V5VidyoRemoteVideoSourceStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoRemoteVideoSourceStatisticsInfo** RemoteVideoSourceStatisticsFirstRef(std.jz* self) {
        return (V5VidyoRemoteVideoSourceStatisticsInfo**) self;
    }

    internal static unsafe V5VidyoLocalRendererStreamStatisticsInfo** LocalRendererStreamStatisticsLastRef(std.ka* self) {
        return (V5VidyoLocalRendererStreamStatisticsInfo**) ((nint) self + 4);
    }

    internal static unsafe V5VidyoLocalRendererStreamStatisticsInfo** LocalRendererStreamStatisticsFirstRef(std.ka* self) {
        return (V5VidyoLocalRendererStreamStatisticsInfo**) self;
    }

    internal static unsafe std.bx** StringLastRef(std.kb* self) {
        return (std.bx**) ((nint) self + 4);
    }

    internal static unsafe std.bx** StringFirstRef(std.kb* self) {
        return (std.bx**) self;
    }

    /// <summary>
    /// Returns self and ignores _Al, so no allocator state is copied.
    /// </summary>
    internal static unsafe std.kf* CopyAllocator(std.kf* self, std.kf* _Al) {
        return self;
    }

    internal static unsafe std.kj* CopyJsonAllocator(std.kj* self, std.kj* _Al) {
        return self;
    }

    /// <summary>
    /// The JSON value buffer uses the same header layout: end-of-used word at offset 4, with
    /// identical plain and const variants.
    /// </summary>
    internal static unsafe picojson.value** JsonValueLastRef(std.kk* self) {
        return (picojson.value**) ((nint) self + 4);
    }

    internal static unsafe picojson.value** JsonValueLastRefConst(std.kk* self) {
        return (picojson.value**) ((nint) self + 4);
    }

    internal static unsafe picojson.value** JsonValueFirstRef(std.kk* self) {
        return (picojson.value**) self;
    }

    internal static unsafe picojson.value** JsonValueFirstRefConst(std.kk* self) {
        return (picojson.value**) self;
    }

    internal static unsafe std.kj* JsonVectorAsAllocator(std.kk* self) {
        return (std.kj*) self;
    }

    /// <summary>
    /// Clears all three header words before anything else, so any earlier buffer address is dropped
    /// rather than reused.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool JsonValueReserve(std.eg* self, uint _Newcapacity) {
        *(int*) self = 0;
        *(int*) ((nint) self + 4) = 0;
        *(int*) ((nint) self + 8) = 0;
        // A zero capacity returns false and leaves the empty header with all three words at 0.
        if (_Newcapacity == 0) {
            return false;
        }

        // Capacities above 268435455 call ehj before any allocation is attempted.
        if (268435455 < _Newcapacity) {
            ehj();
        }

        // After allocating through ehn, start and end both point at the block, since nothing is
        // used yet, and the storage end is ptr plus 16 bytes per slot; capacity 3 at 2000 gives
        // words 2000, 2000 and 2048.
        picojson.value* ptr = ehn((std.kj*) self, _Newcapacity);
        *(int*) self = (int) ptr;
        *(int*) ((nint) self + 4) = (int) ptr;
        *(int*) ((nint) self + 8) = (int) ((int) _Newcapacity * 16 + (nint) ptr);
        return true;
    }

    /// <summary>
    /// Like the other AsBase helpers, this is a cast at the same address, so the base view reads
    /// the same words.
    /// </summary>
    internal static unsafe std.ale* BoostPtrVectorAsBase(std.akr* self) {
        return (std.ale*) self;
    }

    internal static unsafe std.alg* VectorValueAsBase(std.alf* self) {
        return (std.alg*) self;
    }

    internal static unsafe std.aku* VectorBaseAsStorage(std.alg* self) {
        return (std.aku*) self;
    }

    internal static unsafe std.alh* SpeechLangVectorAsBase(std.akw* self) {
        return (std.alh*) self;
    }

    internal static unsafe std.ali* CountryCodeVectorAsBase(std.akx* self) {
        return (std.ali*) self;
    }

    internal static unsafe std.alj* VideoAddressVectorAsBase(std.aky* self) {
        return (std.alj*) self;
    }

    internal static unsafe std.alk* EnqueteUnansweredVectorAsBase(std.akz* self) {
        return (std.alk*) self;
    }

    internal static unsafe std.all* EnqueteAggregateVectorAsBase(std.ala* self) {
        return (std.all*) self;
    }

    internal static unsafe std.alm* IntVectorAsBase(std.alb* self) {
        return (std.alm*) self;
    }

    internal static unsafe std.aln* EnqueteAttributeLabelVectorAsBase(std.alc* self) {
        return (std.aln*) self;
    }

    internal static unsafe std.adw* EnqueteAttributeVectorAsBase(std.adh* self) {
        return (std.adw*) self;
    }

    internal static unsafe std.alo* EnqueteVectorAsBase(std.ald* self) {
        return (std.alo*) self;
    }

    /// <summary>
    /// Returns the pointer it was given.
    /// </summary>
    internal static unsafe std.lk* SelfReference(std.lk* self) {
        return self;
    }

    internal static unsafe std.jl* FnValueAsBase(std.ln* self) {
        return (std.jl*) self;
    }

    internal static unsafe std.jm* FnValueAsAllocator(std.ln* self) {
        return (std.jm*) self;
    }

    /// <summary>
    /// The body is empty, so any two iterators are accepted without checking.
    /// </summary>
    internal static unsafe void FnIteratorCompatible(std.fm* self, std.fm* _Right) {
    }

    /// <summary>
    /// Returns the end-of-storage word at offset 8, the same word FnVectorCapacity reads; the const
    /// variant is identical.
    /// </summary>
    internal static unsafe boost.fn** FnEndRef(std.jk* self) {
        return (boost.fn**) ((nint) self + 8);
    }

    internal static unsafe boost.fn** FnEndRefConst(std.jk* self) {
        return (boost.fn**) ((nint) self + 8);
    }

    internal static unsafe boost.fn** FnFirstRefConst(std.jk* self) {
        return (boost.fn**) self;
    }

    internal static unsafe std.jl* FnVectorAsBaseConst(std.jk* self) {
        return (std.jl*) self;
    }

    /// <summary>
    /// The body is empty, so no iterators are tracked or invalidated.
    /// </summary>
    internal static unsafe void FnVectorOrphanAll(std.jk* self) {
    }

    /// <summary>
    /// Calls gev on each 12-byte element from _First up to but not including _Last, so a 36-byte
    /// range makes 3 calls; equal pointers make none, and _Last must be reachable in 12-byte steps
    /// because the loop stops only on exact equality.
    /// </summary>
    internal static unsafe void FnDestroyRange(std.eu* self, boost.fn* _First, boost.fn* _Last) {
        var current = _First;
        if (_First != _Last) {
            do {
                gev(current);
                current = (boost.fn*) ((nint) current + 12);
            } while (current != _Last);
        }
    }

    /// <summary>
    /// Capacity is the span from the first word to the storage-end word at offset 8, divided by 12,
    /// and does not depend on how many elements are in use; 120 bytes give 10.
    /// </summary>
    internal static unsafe uint FnVectorCapacity(std.eu* self) {
        return (uint) ((*(int*) ((nint) self + 8) - *(int*) self) / 12);
    }

    /// <summary>
    /// Casts at the same address, giving the base view of the statistics list header.
    /// </summary>
    internal static unsafe std.lp* UserStatisticsVectorAsBase(std.jp* self) {
        return (std.lp*) self;
    }

    internal static unsafe std.lq* LocalSpeakerStatisticsVectorAsBase(std.jq* self) {
        return (std.lq*) self;
    }

    internal static unsafe std.lr* LocalMicrophoneStatisticsVectorAsBase(std.jr* self) {
        return (std.lr*) self;
    }

    internal static unsafe std.ls* LocalVideoSourceStatisticsVectorAsBase(std.js* self) {
        return (std.ls*) self;
    }

    internal static unsafe std.lt* RemoteSpeakerStreamStatisticsVectorAsBase(std.jt* self) {
        return (std.lt*) self;
    }

    internal static unsafe std.lu* RemoteRendererStreamStatisticsVectorAsBase(std.ju* self) {
        return (std.lu*) self;
    }

    /// <summary>
    /// Casts at the same address, like the other AsBase helpers; the header words are shared, not
    /// copied.
    /// </summary>
    internal static unsafe std.lv* RoomStatisticsVectorAsBase(std.jv* self) {
        return (std.lv*) self;
    }
}
