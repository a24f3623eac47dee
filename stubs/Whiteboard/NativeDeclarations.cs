// Stand-in for the native declarations that the C++/CLI whiteboard wrapper (002 libvm5wbWrapper) only points at:
// the engine's C++ classes (vrms5::core::whiteboard), boost::shared_ptr blocks, MSVC std::string, msclr handles and
// the native callback interfaces. Opaque declarations only; the engine's behaviour stands in WhiteboardEngine.cs.
using System.Runtime.InteropServices;

namespace vrms5.core.whiteboard
{
	public struct WhiteboardClient { }
	public struct IDocumentEditor
	{
		public struct SubscribedDocumentData { }
		public struct PageSummary { }
	}
	public struct IPageEditor { }
	public struct IViewerCanvas { }
	public struct IHotDocumentItem { }
	public struct IHotThumbnail { }
	public struct IColdDocumentItem { }
	public struct IColdThumbnail { }
	public enum WBHotDocumentState_tag { }

	/// <summary>Kinds of editable annotations, as the engine tags them (ViewerCanvasCli.GetAnnotationClis).</summary>
	public enum WBEditAnnotationType_tag
	{
		WBEDITANNOTATION_FREEHAND,
		WBEDITANNOTATION_SHAPE,
		WBEDITANNOTATION_TEXT,
		WBEDITANNOTATION_EDITABLETEXT,
		WBEDITANNOTATION_POINTER,
		WBEDITANNOTATION_BACKGROUND
	}
}

namespace boost
{
	[StructLayout(LayoutKind.Sequential, Size = 8)] public struct RefCountedDocumentBlock { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] public struct RefCountedBlock { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] public struct RefCountedDocumentEditorBlock { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] public struct NativeCanvasBlock { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] public struct px { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] public struct sd { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] public struct se { }
	public struct NativeAnnotationEdit { }
}

namespace std
{
	/// <summary>MSVC x86 std::string: 16-byte inline buffer or heap pointer, size, reserved capacity.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	public unsafe struct NativeString
	{
		[StructLayout(LayoutKind.Sequential, Size = 16)]
		public struct Bx { public fixed sbyte _Buf[16]; }
		public Bx _Bx;
		public uint _Mysize;
		public uint _Myres;
	}
}

namespace msclr
{
	[StructLayout(LayoutKind.Sequential, Size = 4)] public struct NativeValue { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] public struct qi { }
}

namespace libvm5wbWrapper
{
	using System.Collections.Generic;

	// The engine's callback interfaces, which the wrapper's *CallbackCli helpers implement; the engine stand-in calls them.
	internal abstract class ColdListCallbackBase { public virtual void OnCallback(bool success, IList<ColdDocumentItemCli> documents) { } }
	internal abstract class DocumentEventCallbackBase { public virtual void OnCallback(IList<HotDocumentItemCli> documents) { } }
	internal abstract class WillOpenDocumentCallbackBase { public virtual void OnCallback(string oldDocumentID, string newDocumentID) { } }
	internal abstract class UploadResponseCallbackBase { public virtual void OnCallback(bool success, string documentIDOrReason, string title) { } }
	internal abstract class LiveServerEventCallbackBase { public virtual void OnCallback(string text) { } }
	internal abstract class NoticeCreationFailedCallbackBase { public virtual void OnCallback(string reason, string title) { } }
	internal abstract class BoolCallbackBase { public virtual void OnCallback(bool success) { } }
	internal abstract class VoidCallbackBase { public virtual void OnCallback() { } }
	internal abstract class ThumbnailEventCallbackBase { public virtual void OnCallback(PageEditorCli thumbnail) { } }
	internal abstract unsafe class pv { public virtual void OnCallback(vrms5.core.whiteboard.WBHotDocumentState_tag* state) { } }
	internal abstract class ScaleChangeCallbackBase { public virtual void OnCallback(float scale) { } }
	internal abstract unsafe class TransformChangeCallbackBase { public virtual void OnCallback(WBFloatPoint* point) { } }
	internal abstract class AnnotationEventHandlerBase { public virtual void OnCallback(IAnnotationCli annotation) { } }
	public struct WBFloatPoint { public float X; public float Y; }

	/// <summary>Stand-in for msclr::lock: holds the monitor of the given object until disposed.</summary>
	internal struct Locker : System.IDisposable
	{
		private readonly object m_Lock;
		public Locker(object lockObject) { m_Lock = lockObject; System.Threading.Monitor.Enter(m_Lock); }
		public void Dispose() { System.Threading.Monitor.Exit(m_Lock); }
	}
}
