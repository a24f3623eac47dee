/*
 * Relays notifications from the native conference library to a managed event sink. Each handler
 * takes the native sink object as `this_` and reads a managed sink reference stored 4 bytes into
 * it. If that reference is empty, the handler returns at once. Otherwise it turns the native
 * arguments (std::string-style strings, vectors, structs, window handles) into managed values and
 * calls the matching method on the sink. Error, status, conference-info and statistics payloads
 * are built by a converter object read 8 bytes into the same native object. Other payloads are
 * built by constructors of managed wrapper types that take the native pointer directly.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using libv5liteWrapper;

internal unsafe partial class Module1
{
    /// <summary>
    /// Returns which alternative the log entry behind this shared pointer holds.
    /// OnTranscribeLogUpdate treats 0 as a state-log record and 1 as a speech record.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int TransLogVariant_Index(boost.shared_ptr_V5TransLogVariant* item);
    /// <summary>
    /// Returns the address of a pointer, not the record itself, so callers must dereference once to
    /// reach the V5TransStateLogInfo_tag. This is only meaningful when TransLogVariant_Index has
    /// returned 0 for the same entry.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern VM5TransStateLogInfo_tag** TransLogVariant_GetStateLogInfo(boost.shared_ptr_V5TransLogVariant* item);
    /// <summary>
    /// Like TransLogVariant_GetStateLogInfo, this yields a pointer to a pointer that the caller
    /// dereferences. It is only meaningful when TransLogVariant_Index has returned 1 for the entry.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern VM5TransSpeechInfo_tag** TransLogVariant_GetSpeechInfo(boost.shared_ptr_V5TransLogVariant* item);

    /// <summary>
    /// std::string の文字列先頭ポインタを取得する
    /// </summary>
    /// <param name="str">文字列</param>
    private static unsafe sbyte* GetStringData(utl_basic_string* str)
    {
        // The 32-bit value at byte 20 of the string object is compared with 16. Below 16, the
        // characters are stored inside the object's own first bytes. From 16 upward, the first
        // field holds a pointer to separately allocated characters. For example, a 5-character ID
        // with that value at 15 is read in place, while a 40-character URI is read through the
        // pointer. The result is a NUL-terminated byte pointer, which
        // Utf8UnicodeConverter.ToUnicode then decodes.
        if (16u > *(uint*)((byte*)str + 20))
        {
            // Inline case: the string object's own address is the start of the text.
            return (sbyte*)str;
        }
        // Heap case: the first pointer-sized field holds the text's address.
        return *(sbyte**)str;
    }

    /// <summary>
    /// システムから受け取ったVRMS4会議状態通知情報をC#に中継する
    /// </summary>
    /// <param name="conferenceStatus">通知情報</param>
    internal static unsafe void V5ConferenceEventSink_OnConferenceStatusUpdated(V5ConferenceEventSink* this_, V5ConferenceStatus_tag* conferenceStatus)
    {
        // Every handler starts by taking the managed sink reference that lives 4 bytes into the
        // native sink object. The same offset is used throughout, so a change in the native
        // object's layout must be made in every handler.
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        // With no managed sink held, the notification is dropped before any conversion work, so
        // nothing is allocated and no converter is touched.
        if (GetEventSinkHandle(csbase) == null)	return;

        // The converter lives 8 bytes into the native object, just after the sink reference. Only
        // handlers that need BuildV5… methods read it.
        libv5liteWrapper.V5ConferenceInfoConverter uMemberCnv = GetConferenceInfoConverter((msclr.auto_gcroot_V5ConferenceInfoConverter*)((byte*)this_ + 8));
        // The converter copies the native status into a managed V5ConferenceStatusCli, so the sink
        // receives its own managed object rather than the native pointer.
        V5ConferenceStatusCli conSt = uMemberCnv.BuildV5ConferenceStatus(conferenceStatus);
        // The sink method runs directly on the thread that invoked this handler, and any exception
        // it throws propagates back into this call.
        GetEventSink(csbase).OnConferenceStatusUpdated(conSt);
    }

    /// <summary>
    /// システムから受け取ったVRMS4同時ビュー通知情報をC#に中継する
    /// </summary>
    /// <param name="uri">URI</param>
    internal static unsafe void V5ConferenceEventSink_OnWatchShare(V5ConferenceEventSink* this_, utl_basic_string* uri)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The URI is taken from the std::string-style object through GetStringData and decoded as
        // UTF-8 into a managed string.
        string uriArg = Utf8UnicodeConverter.ToUnicode(GetStringData(uri));
        GetEventSink(csbase).OnWatchShare(uriArg);
    }

    /// <summary>
    /// システムから受け取ったVRMS4同時ビュー解除通知情報をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnUnwatchShare(V5ConferenceEventSink* this_)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        GetEventSink(csbase).OnUnwatchShare();
    }

    /// <summary>
    /// システムから受け取ったVRMS4相手選択状態通知情報をC#に中継する
    /// </summary>
    /// <param name="selectedURI">端末識別値</param>
    internal static unsafe void V5ConferenceEventSink_OnSelectedParticipantsUpdated(V5ConferenceEventSink* this_, vector_utl_basic_string* selectedURI)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // Only the number of selected URIs reaches the sink; the strings themselves are not
        // converted. The count is the byte distance between the vector's end pointer (second
        // field) and its begin pointer (first field), divided by the element size. For example, 72
        // bytes between them with 24-byte elements gives 3. An empty vector gives 0.
        int cnt = (int)((((byte**)selectedURI)[1] - *(byte**)selectedURI) / sizeof(utl_basic_string));
        GetEventSink(csbase).OnSelectedParticipantsUpdated(cnt);
    }

    /// <summary>
    /// システムから受け取ったVRMS4会議最新情報取得完了通知情報をC#に中継する
    /// </summary>
    /// <param name="conferenceInfo">通知情報</param>
    internal static unsafe void V5ConferenceEventSink_OnReconnectConference(V5ConferenceEventSink* this_, V5ConferenceInfo_tag* conferenceInfo)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        libv5liteWrapper.V5ConferenceInfoConverter uMemberCnv = GetConferenceInfoConverter((msclr.auto_gcroot_V5ConferenceInfoConverter*)((byte*)this_ + 8));
        // The full conference info is rebuilt by the converter, in the same way as the status in
        // OnConferenceStatusUpdated.
        V5ConferenceInfoCli conInfo = uMemberCnv.BuildV5ConferenceInfo(conferenceInfo);
        GetEventSink(csbase).OnReconnectConference(conInfo);
    }

    /// <summary>
    /// システムから受け取ったVRMS4非同期処理エラー通知情報をC#に中継する
    /// </summary>
    /// <param name="errInfo">エラー情報</param>
    internal static unsafe void V5ConferenceEventSink_OnAsyncError(V5ConferenceEventSink* this_, V5ErrorInfo_tag* errInfo)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        libv5liteWrapper.V5ConferenceInfoConverter uMemberCnv = GetConferenceInfoConverter((msclr.auto_gcroot_V5ConferenceInfoConverter*)((byte*)this_ + 8));
        // The native error struct becomes a managed V5ErrorInfoCli through the shared converter.
        // The same conversion is used by the other error-reporting handlers below.
        V5ErrorInfoCli errorInfo = uMemberCnv.BuildV5ErrorInfo(errInfo);
        GetEventSink(csbase).OnAsyncError(errorInfo);
    }

    /// <summary>
    /// システムから受け取ったVRMS4招待メール送信完了情報をC#に中継する
    /// </summary>
    /// <param name="errInfo">エラー情報</param>
    internal static unsafe void V5ConferenceEventSink_OnInviteMailIsSent(V5ConferenceEventSink* this_, V5ErrorInfo_tag* errInfo, sbyte* status, sbyte* mailAddress)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        libv5liteWrapper.V5ConferenceInfoConverter uMemberCnv = GetConferenceInfoConverter((msclr.auto_gcroot_V5ConferenceInfoConverter*)((byte*)this_ + 8));
        V5ErrorInfoCli errorInfo = uMemberCnv.BuildV5ErrorInfo(errInfo);
        // The status bytes go through the string(sbyte*) constructor, which decodes with the
        // platform's default ANSI code page, not through Utf8UnicodeConverter. Non-ASCII status
        // text would therefore be decoded differently from the mail address on the next line.
        string stateArg = new string(status);
        // The mail address is decoded as UTF-8 from a plain NUL-terminated pointer, so
        // GetStringData is not involved here.
        string mailAddrArg = Utf8UnicodeConverter.ToUnicode(mailAddress);
        GetEventSink(csbase).OnInviteMailIsSent(errorInfo, stateArg, mailAddrArg);
    }

    /// <summary>
    /// システムから受け取ったVRMS4フローティングウィンドウ通知情報をC#に中継する
    /// </summary>
    /// <param name="window">対象のウィンドウ</param>
    internal static unsafe void V5ConferenceEventSink_OnFloatingWindow(V5ConferenceEventSink* this_, HWND__* window)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The native window handle is passed on only as a number; no ownership or lifetime of the
        // window moves to the managed side.
        IntPtr handle = (IntPtr)window;
        GetEventSink(csbase).OnFloatingWindow(handle);
    }

    /// <summary>
    /// システムから受け取ったVRMS4参加拒否通知情報をC#に中継する
    /// </summary>
    /// <param name="participant">参加者情報</param>
    internal static unsafe void V5ConferenceEventSink_OnRcvRejectParticipant(V5ConferenceEventSink* this_, V5Participant_tag* participant)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The participant wrapper is built straight from the native pointer by its constructor,
        // without the converter object.
        V5ParticipantCli tentativeArg = new V5ParticipantCli(participant);
        GetEventSink(csbase).OnRcvRejectParticipant(tentativeArg);
    }

    /// <summary>
    /// システムから受け取ったVRMS4経過タイマー開始通知情報をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnPastTimeStart(V5ConferenceEventSink* this_)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        GetEventSink(csbase).OnPastTimeStart();
    }

    /// <summary>
    /// システムから受け取ったVRMS4経過タイマー停止通知情報をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnPastTimeStop(V5ConferenceEventSink* this_)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        GetEventSink(csbase).OnPastTimeStop();
    }

    /// <summary>
    /// システムから受け取ったVRMS4名称変更失敗通知をC#に中継する
    /// </summary>
    /// <param name="nowConferenceName">現在の会議名</param>
    internal static unsafe void V5ConferenceEventSink_OnConferenceNameChangeFailed(V5ConferenceEventSink* this_, sbyte* nowConferenceName)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The current conference name arrives as a plain UTF-8 C string and is decoded before
        // dispatch.
        string stateArg = Utf8UnicodeConverter.ToUnicode(nowConferenceName);
        GetEventSink(csbase).OnConferenceNameChangeFailed(stateArg);
    }

    /// <summary>
    /// システムから受け取ったVRMS4メンテナンス中通知をC#に中継する
    /// </summary>
    /// <param name="maintenanceStartTime">メンテナンス開始時刻</param>
    /// <param name="maintenanceEndTime">メンテナンス終了時刻</param>
    internal static unsafe void V5ConferenceEventSink_OnNowMaintenance(V5ConferenceEventSink* this_, Int64 maintenanceStartTime, Int64 maintenanceEndTime)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // Both 64-bit times are forwarded unchanged; no unit conversion or range check happens
        // here.
        GetEventSink(csbase).OnNowMaintenance(maintenanceStartTime, maintenanceEndTime);
    }

    /// <summary>
    /// システムから受け取ったVRMS4会議統計情報通知情報をC#に中継する
    /// </summary>
    /// <param name="confStatInfo">会議統計情報通知状態</param>
    internal static unsafe void V5ConferenceEventSink_OnConferenceStatisticsNotice(V5ConferenceEventSink* this_, V5ConferenceStatisticsInfo* confStatInfo)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        libv5liteWrapper.V5ConferenceInfoConverter uMemberCnv = GetConferenceInfoConverter((msclr.auto_gcroot_V5ConferenceInfoConverter*)((byte*)this_ + 8));
        // Statistics use the converter's BuildV5ConferenceStatisticsInfoCli, so any change to the
        // native statistics struct is handled there, not in this handler.
        V5ConferenceStatisticsInfoCli conInfoCli = uMemberCnv.BuildV5ConferenceStatisticsInfoCli(confStatInfo);
        GetEventSink(csbase).OnConferenceStatisticsNotice(conInfoCli);
    }

    /// <summary>
    /// システムから受け取ったVRMS4会議終了時刻超過をC#に中継する
    /// </summary>
    /// <param name="minutes">超過した分数</param>
    internal static unsafe void V5ConferenceEventSink_OnConferenceEndTimeOverNotice(V5ConferenceEventSink* this_, int minutes)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The minutes value is forwarded as received, with no check of its range or sign.
        GetEventSink(csbase).OnConferenceEndTimeOverNotice(minutes);
    }

    /// <summary>
    /// システムから受け取ったVRMS4ライブラリ致命的エラー通知をC#に中継する
    /// </summary>
    /// <param name="errInfo">エラー情報</param>
    internal static unsafe void V5ConferenceEventSink_OnLibFatalError(V5ConferenceEventSink* this_, V5ErrorInfo_tag* errInfo)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        libv5liteWrapper.V5ConferenceInfoConverter uMemberCnv = GetConferenceInfoConverter((msclr.auto_gcroot_V5ConferenceInfoConverter*)((byte*)this_ + 8));
        // Fatal errors use the same error conversion as OnAsyncError, so the sink receives the
        // same V5ErrorInfoCli type for both.
        V5ErrorInfoCli errorInfo = uMemberCnv.BuildV5ErrorInfo(errInfo);
        GetEventSink(csbase).OnLibFatalError(errorInfo);
    }

    /// <summary>
    /// システムから受け取ったVRMS4録画状態結果通知情報をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnResultRecordStatus(V5ConferenceEventSink* this_, V5ResultRecordStatusInfo_tag* recStatus)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;
        // The record-status wrapper is constructed from the native pointer inside the call
        // expression, so no local copy is kept.
        GetEventSink(csbase).OnResultRecordStatus(new V5ResultRecordStatusInfoCli(recStatus));
    }

    /// <summary>
    /// システムから受け取ったVRMS4共有会議支持ポインティング許可通知をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnSharingWindowPointingApproval(V5ConferenceEventSink* this_, utl_basic_string* uri, V5Size_tag* size)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;
        // V5RemoteDesktopInfo is built from the raw string object and size struct pointers; its
        // constructor does the decoding, not GetStringData here.
        GetEventSink(csbase).OnSharingWindowPointingApproval(new V5RemoteDesktopInfo(uri, size));
    }

    /// <summary>
    /// システムから受け取ったVRMS4共有会議支持ポインティング不許可通知をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnSharingWindowPointingDisapproval(V5ConferenceEventSink* this_, utl_basic_string* uri)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;
        // Disapproval carries only the URI, decoded the same way as in OnWatchShare.
        string uriArg = Utf8UnicodeConverter.ToUnicode(GetStringData(uri));
        GetEventSink(csbase).OnSharingWindowPointingDisapproval(uriArg);
    }

    //shared_countを解放する
    internal static unsafe void SharedPtr_Release(boost.shared_ptr_base* this_)
    {
        // The reference counter object sits 4 bytes into the shared pointer, after the stored
        // object pointer. ReleaseSharedCount is handed that counter, not the shared pointer
        // itself.
        boost.detail.shared_count* shareCount = (boost.detail.shared_count*)((byte*)this_ + 4);
        ReleaseSharedCount(shareCount);
    }

    /// <summary>
    /// システムから受け取ったアンケート一覧取得失敗通知をC#に中継する
    /// </summary>
    /// <param name="errInfo">エラー情報</param>
    internal static unsafe void V5ConferenceEventSink_OnEnqueteListIsFailed(V5ConferenceEventSink* this_, V5ErrorInfo_tag* errInfo)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        libv5liteWrapper.V5ConferenceInfoConverter uMemberCnv = GetConferenceInfoConverter((msclr.auto_gcroot_V5ConferenceInfoConverter*)((byte*)this_ + 8));
        // A failed survey list fetch is reported with the same error conversion as the other
        // failure handlers.
        V5ErrorInfoCli errorInfo = uMemberCnv.BuildV5ErrorInfo(errInfo);
        GetEventSink(csbase).OnEnqueteListIsFailed(errorInfo);
    }

    /// <summary>
    /// システムから受け取ったアンケート一覧取得成功通知をC#に中継する
    /// </summary>
    /// <param name="enqueteList">アンケート一覧</param>
    internal static unsafe void V5ConferenceEventSink_OnEnqueteListIsSuccess(V5ConferenceEventSink* this_, vector_V5Enquete_tag* enqueteList)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The vector's first field is its begin pointer. It is kept so that the element count and
        // the per-element addresses are both measured from the same base.
        byte* start = *(byte**)enqueteList;
        // The element count is computed from the begin and end pointers. If the vector is empty,
        // the sink receives a zero-length array, not null.
        uint enqueteCnt = (uint)((((byte**)enqueteList)[1] - start) / sizeof(V5Enquete_tag));
        Vrms5.Enquete[] enqueteCliList = new Vrms5.Enquete[enqueteCnt];
        for (uint cnt = 0; cnt < enqueteCnt; cnt++)
        {
            // Each element's address is the base plus index times the native element size,
            // matching the layout the count was computed with.
            V5Enquete_tag* enqute = (V5Enquete_tag*)(start + sizeof(V5Enquete_tag) * cnt);
            // Each Vrms5.Enquete copies what it needs from its native element during construction,
            // so the array holds managed objects only.
            enqueteCliList[cnt] = new Vrms5.Enquete(enqute);
        }
        GetEventSink(csbase).OnEnqueteListIsSuccess(enqueteCliList);
    }

    /// <summary>
    /// システムから受け取ったアンケート詳細取得失敗通知をC#に中継する
    /// </summary>
    /// <param name="errInfo">エラー情報</param>
    internal static unsafe void V5ConferenceEventSink_OnEnqueteDetailIsFailed(V5ConferenceEventSink* this_, V5ErrorInfo_tag* errInfo)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        libv5liteWrapper.V5ConferenceInfoConverter uMemberCnv = GetConferenceInfoConverter((msclr.auto_gcroot_V5ConferenceInfoConverter*)((byte*)this_ + 8));
        V5ErrorInfoCli errorInfo = uMemberCnv.BuildV5ErrorInfo(errInfo);
        GetEventSink(csbase).OnEnqueteDetailIsFailed(errorInfo);
    }

    /// <summary>
    /// システムから受け取ったアンケート詳細取得成功通知をC#に中継する
    /// </summary>
    /// <param name="enquete">アンケート</param>
    /// <param name="attrList">回答属性一覧</param>
    internal static unsafe void V5ConferenceEventSink_OnEnqueteDetailIsSuccess(V5ConferenceEventSink* this_, V5Enquete_tag* enquete, vector_V5EnqueteAttribute_tag* attrList)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The single survey is wrapped before its attribute list, and each is converted
        // independently.
        Vrms5.Enquete enqueteCli = new Vrms5.Enquete(enquete);

        byte* start = *(byte**)attrList;
        // The attribute count comes from the vector's end minus begin over the native element
        // size. An empty list gives a zero-length array.
        uint attrCntArg = (uint)((((byte**)attrList)[1] - start) / sizeof(V5EnqueteAttribute_tag));
        Vrms5.EnqueteAttribute[] attrCliList = new Vrms5.EnqueteAttribute[attrCntArg];
        for (uint cnt = 0; cnt < attrCntArg; cnt++)
        {
            // The stride of sizeof(V5EnqueteAttribute_tag) must match the native vector's element
            // type, or later elements would be read from the wrong address.
            V5EnqueteAttribute_tag* attr = (V5EnqueteAttribute_tag*)(start + sizeof(V5EnqueteAttribute_tag) * cnt);
            attrCliList[cnt] = new Vrms5.EnqueteAttribute(attr);
        }

        // The survey and its attribute array reach the sink in one call, so the sink sees them
        // together.
        GetEventSink(csbase).OnEnqueteDetailIsSuccess(enqueteCli, attrCliList);
    }

    /// <summary>
    /// システムから受け取ったアンケート登録失敗通知をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnCreateEnqueteIsFailed(V5ConferenceEventSink* this_, V5ErrorInfo_tag* errInfo)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        libv5liteWrapper.V5ConferenceInfoConverter uMemberCnv = GetConferenceInfoConverter((msclr.auto_gcroot_V5ConferenceInfoConverter*)((byte*)this_ + 8));
        V5ErrorInfoCli errorInfo = uMemberCnv.BuildV5ErrorInfo(errInfo);
        GetEventSink(csbase).OnCreateEnqueteIsFailed(errorInfo);
    }

    /// <summary>
    /// システムから受け取ったアンケート登録成功通知をC#に中継する
    /// </summary>
    /// <param name="enqueteID">アンケートID</param>
    internal static unsafe void V5ConferenceEventSink_OnCreateEnqueteIsSuccess(V5ConferenceEventSink* this_, utl_basic_string* enqueteID)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;
        // The new survey ID comes from a std::string-style object, so GetStringData picks the
        // inline or heap text before UTF-8 decoding.
        string enqueteIDArg = Utf8UnicodeConverter.ToUnicode(GetStringData(enqueteID));
        GetEventSink(csbase).OnCreateEnqueteIsSuccess(enqueteIDArg);
    }


    /// <summary>
    /// システムから受け取ったアンケート開始通知をC#に中継する
    /// </summary>
    /// <param name="enqueteID">アンケートID</param>
    /// <param name="enqueteInfo">アンケート情報</param>
    /// <param name="attrCount">回答属性数</param>
    /// <param name="attrLabelList">回答属性ラベル一覧</param>
    /// <param name="pauseAnswerEnquete">アンケートが中断状態かどうか</param>
    internal static unsafe void V5ConferenceEventSink_OnEnqueteQuestionStart(V5ConferenceEventSink* this_, utl_basic_string* enqueteID, V5EnqueteInfo_tag* enqueteInfo, uint attrCount, vector_V5EnqueteAttributeLabel_tag* attrLabelList, [MarshalAsAttribute(UnmanagedType.U1)] bool pauseAnswerEnquete)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // Only the label vector is walked here; the other arguments are wrapped at dispatch time.
        byte* start = *(byte**)attrLabelList;
        // The label count is derived from the vector's pointers and is separate from the attrCount
        // argument. The sink receives both values and the two are not compared.
        uint attrLabelCnt = (uint)((((byte**)attrLabelList)[1] - start) / sizeof(V5EnqueteAttributeLabel_tag));
        Vrms5.EnqueteAttributeLabel[] attrLabelCliList = new Vrms5.EnqueteAttributeLabel[attrLabelCnt];
        for (uint cnt = 0; cnt < attrLabelCnt; cnt++)
        {
            // Each label is located by base address plus index times the native label size.
            V5EnqueteAttributeLabel_tag* attrLabel = (V5EnqueteAttributeLabel_tag*)(start + sizeof(V5EnqueteAttributeLabel_tag) * cnt);
            attrLabelCliList[cnt] = new Vrms5.EnqueteAttributeLabel(attrLabel);
        }
        // The ID is decoded after the label array is built. Neither step depends on the other.
        string enqueteIDArg = Utf8UnicodeConverter.ToUnicode(GetStringData(enqueteID));

        // pauseAnswerEnquete is marshalled as a one-byte boolean and passed unchanged. The
        // EnqueteInfo wrapper is created inline from the native pointer.
        GetEventSink(csbase).OnEnqueteQuestionStart(enqueteIDArg, new Vrms5.EnqueteInfo(enqueteInfo), attrCount, attrLabelCliList, pauseAnswerEnquete);
    }

    /// <summary>
    /// システムから受け取ったアンケート中断通知をC#に中継する
    /// </summary>
    /// <param name="enqueteID">アンケートID</param>
    internal static unsafe void V5ConferenceEventSink_OnEnqueteAnswerPause(V5ConferenceEventSink* this_, utl_basic_string* enqueteID)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;
        // A pause notification carries only the survey ID, decoded as UTF-8.
        string enqueteIDArg = Utf8UnicodeConverter.ToUnicode(GetStringData(enqueteID));
        GetEventSink(csbase).OnEnqueteAnswerPause(enqueteIDArg);
    }

    /// <summary>
    /// システムから受け取ったアンケート再開参加通知をC#に中継する
    /// </summary>
    /// <param name="enqueteID">アンケートID</param>
    /// <param name="enqueteInfo">アンケート情報</param>
    /// <param name="attrCount">回答属性数</param>
    /// <param name="attrLabelList">回答属性ラベル一覧</param>
    internal static unsafe void V5ConferenceEventSink_OnEnqueteAnswerResume(V5ConferenceEventSink* this_, utl_basic_string* enqueteID, V5EnqueteInfo_tag* enqueteInfo, uint attrCount, vector_V5EnqueteAttributeLabel_tag* attrLabelList)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;
        if (GetEventSinkHandle(csbase) == null)	return;

        // The labels are converted in the same way as in OnEnqueteQuestionStart, from base pointer
        // and element stride.
        byte* start = *(byte**)attrLabelList;
        // An empty native label vector yields a zero-length managed array.
        uint attrLabelCnt = (uint)((((byte**)attrLabelList)[1] - start) / sizeof(V5EnqueteAttributeLabel_tag));
        Vrms5.EnqueteAttributeLabel[] attrLabelCliList = new Vrms5.EnqueteAttributeLabel[attrLabelCnt];
        for (uint cnt = 0; cnt < attrLabelCnt; cnt++)
        {
            V5EnqueteAttributeLabel_tag* attrLabel = (V5EnqueteAttributeLabel_tag*)(start + sizeof(V5EnqueteAttributeLabel_tag) * cnt);
            attrLabelCliList[cnt] = new Vrms5.EnqueteAttributeLabel(attrLabel);
        }
        string enqueteIDArg = Utf8UnicodeConverter.ToUnicode(GetStringData(enqueteID));

        // Resume passes the same shape of data as question start, except that there is no pause
        // flag.
        GetEventSink(csbase).OnEnqueteAnswerResume(enqueteIDArg, new Vrms5.EnqueteInfo(enqueteInfo), attrCount, attrLabelCliList);
    }

    /// <summary>
    /// システムから受け取ったアンケート集計終了通知をC#に中継する
    /// </summary>
    /// <param name="enqueteID">アンケートID</param>
    internal static unsafe void V5ConferenceEventSink_OnEnqueteAnswerFinish(V5ConferenceEventSink* this_, utl_basic_string* enqueteID)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;
        // A finish notification also carries only the survey ID.
        string enqueteIDArg = Utf8UnicodeConverter.ToUnicode(GetStringData(enqueteID));
        GetEventSink(csbase).OnEnqueteAnswerFinish(enqueteIDArg);
    }

    /// <summary>
    /// システムから受け取ったアンケート回答を全て集計完了完了通知をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnEnqueteAnswerAggregateEnd(V5ConferenceEventSink* this_)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The aggregate-end notification has no payload; only the null-sink check runs before
        // dispatch.
        GetEventSink(csbase).OnEnqueteAnswerAggregateEnd();
    }

    /// <summary>
    /// システムから受け取った入場制限制限状態通知をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnParticipantLimitInfo(V5ConferenceEventSink* this_, V5AppParticipantLimit_tag* participantLimit)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The participant-limit wrapper is constructed directly from the native struct pointer.
        GetEventSink(csbase).OnParticipantLimitInfo(new Vrms5.V5AppParticipantLimitCli(participantLimit));
    }

    /// <summary>
    /// システムから受け取ったCPU負荷警告状態通知をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnCPUUsageWarningInfo(V5ConferenceEventSink* this_, V5AppCPUWarning_tag* cpuWarning)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The CPU warning wrapper is constructed directly from the native struct pointer.
        GetEventSink(csbase).OnCPUUsageWarningInfo(new Vrms5.V5AppCPUWarningCli(cpuWarning));
    }

    /// <summary>
    /// システムから受け取ったストリーム障害状態通知をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnStreamAlarmInfo(V5ConferenceEventSink* this_, V5AppStreamAlarm_teg* appStreamAlarm)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The stream alarm wrapper takes the native pointer as declared in the signature.
        GetEventSink(csbase).OnStreamAlarmInfo(new Vrms5.V5AppStreamAlarmCli(appStreamAlarm));
    }

    /// <summary>
    /// システムから受け取った自身の共有状態通知をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnSelfSharingState(V5ConferenceEventSink* this_, V5SharingState_tag* sharingState)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The sharing state is wrapped from the native pointer and dispatched in the same
        // expression.
        GetEventSink(csbase).OnSelfSharingState(new Vrms5.SharingStateCli(sharingState));
    }

    /// <summary>
    /// システムから受け取ったレガシーデバイス結果通知をC#に中継する
    /// </summary>
    internal static unsafe void V5ConferenceEventSink_OnCalloutLegacyDeviceResult(V5ConferenceEventSink* this_, [MarshalAsAttribute(UnmanagedType.U1)] bool result, utl_basic_string* address)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;
        // The one-byte boolean result is forwarded unchanged, next to the decoded device address.
        string addressArg = Utf8UnicodeConverter.ToUnicode(GetStringData(address));
        GetEventSink(csbase).OnCalloutLegacyDeviceResult(result, addressArg);
    }


    /// <summary>
    /// システムから受け取ったレガシーデバイス招待結果通知をC#に中継する
    /// </summary>
    /// <param name="number">電話番号</param>
    internal static unsafe void V5ConferenceEventSink_OnDialoutFailed(V5ConferenceEventSink* this_, utl_basic_string* number)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;
        // The number is decoded from a std::string-style object, so both the inline and heap
        // storage cases are handled.
        string numberArg = Utf8UnicodeConverter.ToUnicode(GetStringData(number));
        GetEventSink(csbase).OnDialoutFailed(numberArg);
    }

    /// <summary>
    /// システムから受け取ったデフォルトゲートウェイ一覧取得成功通知をC#に中継する
    /// </summary>
    /// <param name="addressList">ゲートウェイ情報配列</param>
    internal static unsafe void V5ConferenceEventSink_OnVideoAddressListUpdate(V5ConferenceEventSink* this_, vector_V5VideoAddress_tag* addressList)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        // The vector's begin pointer is the base for both the count and each element address.
        byte* start = *(byte**)addressList;
        // The address count is end minus begin over the native element size; zero elements give an
        // empty array.
        int addrCnt = (int)((((byte**)addressList)[1] - start) / sizeof(V5VideoAddress_tag));
        V5VideoAddressCli[] addrListArg = new V5VideoAddressCli[addrCnt];

        // The unsigned index is compared with the signed count, so for a count of 0 the body never
        // runs.
        for (uint index = 0; index < addrCnt; ++index)
        {
            V5VideoAddressCli addrCli = new V5VideoAddressCli();
            // Each native address record is found by stride from the base pointer.
            V5VideoAddress_tag* nativeAddress = (V5VideoAddress_tag*)(start + (index * sizeof(V5VideoAddress_tag)));

            // Each string field is reached by a fixed byte offset within the record: 0, 24, 48, 72
            // and 96. That is five consecutive 24-byte string objects, and the fields are read in
            // a different order from how they are laid out.
            utl_basic_string* nativeStr = (utl_basic_string*)nativeAddress;	// 'AddressID' 
            addrCli.AddressId = Utf8UnicodeConverter.ToUnicode(GetStringData(nativeStr));

            nativeStr = (utl_basic_string*)((byte*)nativeAddress + 72);		// 'SIP User Name'
            addrCli.SipUserName = Utf8UnicodeConverter.ToUnicode(GetStringData(nativeStr));

            nativeStr = (utl_basic_string*)((byte*)nativeAddress + 48);		// 'Name'
            addrCli.Name = Utf8UnicodeConverter.ToUnicode(GetStringData(nativeStr));

            nativeStr = (utl_basic_string*)((byte*)nativeAddress + 96);		// 'IP address'
            addrCli.IpAddress = Utf8UnicodeConverter.ToUnicode(GetStringData(nativeStr));

            nativeStr = (utl_basic_string*)((byte*)nativeAddress + 24);		// 'Protocol'
            addrCli.Protocol = Utf8UnicodeConverter.ToUnicode(GetStringData(nativeStr));

            // Each managed record is filled completely before it is stored at the same index as
            // its native element.
            addrListArg[index] = addrCli;
        }

        GetEventSink(csbase).OnVideoAddressListUpdate(addrListArg);
    }

    /// <summary>
    /// システムから受け取った国コード一覧取得成功通知をC#に中継する
    /// </summary>
    /// <param name="codesList">国コード情報配列</param>
    /// <param name="selfCountryCodeIndex">自国国コードのインデックス</param>
    internal static unsafe void V5ConferenceEventSink_OnCountryCodesListUpdate(V5ConferenceEventSink* this_, vector_V5CountryCode_tag* codesList, int selfCountryCodeIndex)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        byte* start = *(byte**)codesList;
        // The number of country entries is computed the same way as the address count above, so an
        // empty vector gives an empty array.
        int listCnt = (int)((((byte**)codesList)[1] - start) / sizeof(V5CountryCode_tag));
        V5CountryCodeCli[] listArg = new V5CountryCodeCli[listCnt];

        for (uint index = 0; index < listCnt; ++index)
        {
            V5CountryCodeCli itemCli = new V5CountryCodeCli();
            // Country records use the same base-plus-stride addressing as the video address
            // records.
            V5CountryCode_tag* nativeItem = (V5CountryCode_tag*)(start + (index * sizeof(V5CountryCode_tag)));

            // The four string fields sit at byte offsets 0, 24, 48 and 72, one after another, and
            // each is decoded from UTF-8 through GetStringData.
            utl_basic_string* nativeStr = (utl_basic_string*)nativeItem;	// 'country id' 
            itemCli.CountryId = Utf8UnicodeConverter.ToUnicode(GetStringData(nativeStr));

            nativeStr = (utl_basic_string*)((byte*)nativeItem + 24);	// 'Region'
            itemCli.Region = Utf8UnicodeConverter.ToUnicode(GetStringData(nativeStr));

            nativeStr = (utl_basic_string*)((byte*)nativeItem + 48);	// 'Name'
            itemCli.Name = Utf8UnicodeConverter.ToUnicode(GetStringData(nativeStr));

            nativeStr = (utl_basic_string*)((byte*)nativeItem + 72);	// 'Code'
            itemCli.Code = Utf8UnicodeConverter.ToUnicode(GetStringData(nativeStr));

            listArg[index] = itemCli;
        }

        // selfCountryCodeIndex is passed unchanged and is not checked against the array's length.
        GetEventSink(csbase).OnCountryCodesListUpdate(listArg, selfCountryCodeIndex);
    }

    /// <summary>
    /// システムから受け取った文字起こしの発言状態一覧更新通知をC#に中継する
    /// </summary>
    /// <param name="type">文字起こし対象言語/翻訳対象言語</param>
    /// <param name="speechSourceLangList">文字起こしの翻訳元発言状態一覧</param>
    /// <param name="speechTransLangList">文字起こしの翻訳先発言状態一覧</param>
    internal static unsafe void V5ConferenceEventSink_OnTranscribeSpeachLangUpdate(V5ConferenceEventSink* this_, VM5SpeechLanguageType_tag type, vector_VM5SpeechLang_tag* speechSourceLangList, vector_VM5SpeechLang_tag* speechTransLangList)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        byte* start = *(byte**)speechSourceLangList;
        // The source and translation lists are counted and converted separately, and either one
        // may be empty.
        uint sourceCnt = (uint)((((byte**)speechSourceLangList)[1] - start) / sizeof(VM5SpeechLang_tag));
        Vrms5.V5TransSpeechLangCli[] sourceListArg = new Vrms5.V5TransSpeechLangCli[sourceCnt];
        for (uint cnt = 0; cnt < sourceCnt; cnt++)
        {
            VM5SpeechLang_tag* transSpeechLang = (VM5SpeechLang_tag*)(start + sizeof(VM5SpeechLang_tag) * cnt);
            // Each language entry is wrapped from its native element address.
            sourceListArg[cnt] = new Vrms5.V5TransSpeechLangCli(transSpeechLang);
        }

        // start is reused for the second vector, so the source loop must finish before this point.
        start = *(byte**)speechTransLangList;
        uint transCnt = (uint)((((byte**)speechTransLangList)[1] - start) / sizeof(VM5SpeechLang_tag));
        Vrms5.V5TransSpeechLangCli[] transListArg = new Vrms5.V5TransSpeechLangCli[transCnt];
        for (uint cnt = 0; cnt < transCnt; cnt++)
        {
            VM5SpeechLang_tag* transSpeechLang = (VM5SpeechLang_tag*)(start + sizeof(VM5SpeechLang_tag) * cnt);
            transListArg[cnt] = new Vrms5.V5TransSpeechLangCli(transSpeechLang);
        }

        // The native language type is cast to the managed enum of the same name, which keeps its
        // numeric value.
        GetEventSink(csbase).OnTranscribeSpeachLangUpdate((vrms5cli.VM5SpeechLanguageType_tag)type, sourceListArg, transListArg);
    }

    /// <summary>
    /// システムから受け取った文字起こしの全発言ログ更新通知をC#に中継する
    /// </summary>
    /// <param name="transLogList">全発言ログ一覧</param>
    internal static unsafe void V5ConferenceEventSink_OnTranscribeLogUpdate(V5ConferenceEventSink* this_, vector_shared_ptr_V5TransLogVariant* transLogList)
    {
        msclr.gcroot_IV5ConferenceEventSink* csbase = (msclr.gcroot_IV5ConferenceEventSink*)((byte*)this_ + 4);
        if (GetEventSinkHandle(csbase) == null)	return;

        byte* start = *(byte**)transLogList;
        // The element size here is that of the shared pointer, not of the log record, because the
        // vector holds shared pointers to variant entries.
        uint transLogCnt = (uint)((((byte**)transLogList)[1] - start) / sizeof(boost.shared_ptr_V5TransLogVariant));
        object[] transLogListArg = new object[transLogCnt];
        for (uint itemCnt = 0; itemCnt < transLogCnt; itemCnt++)
        {
            // This is the address of the shared pointer at position itemCnt; the log record itself
            // is reached through the accessor functions.
            boost.shared_ptr_V5TransLogVariant* top = (boost.shared_ptr_V5TransLogVariant*)(start + itemCnt * sizeof(boost.shared_ptr_V5TransLogVariant));
            // The alternative index decides which wrapper is built. Index 0 produces a
            // V5TransStateLogInfoCli. Index 1 produces a V5TransSpeechInfoCli. Any other value
            // leaves that array slot null.
            if (TransLogVariant_Index(top) == 0)
            {
                // The accessor returns a pointer to a pointer, so one dereference yields the
                // state-log record passed to the wrapper.
                V5TransStateLogInfo_tag* transLog = *TransLogVariant_GetStateLogInfo(top);
                transLogListArg[itemCnt] = new Vrms5.V5TransStateLogInfoCli(transLog);
            }
            else if (TransLogVariant_Index(top) == 1)
            {
                // The speech record is reached with one dereference, as in the state-log branch.
                V5TransSpeechInfo_tag* transSpeechInfo = *TransLogVariant_GetSpeechInfo(top);
                transLogListArg[itemCnt] = new Vrms5.V5TransSpeechInfoCli(transSpeechInfo);
            }
        }

        // The sink receives an object[] that mixes both wrapper types in native order, so it must
        // test each element's type.
        GetEventSink(csbase).OnTranscribeLogUpdate(transLogListArg);
    }
}
