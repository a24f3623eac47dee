// Stand-in for the native page editor (vrms5::core::whiteboard::IPageEditor) behind PageEditorCli:
// the page's canvases, its undo history, scale, position and background.
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace libvm5wbWrapper
{
	public partial class PageEditorCli
	{
		// One undoable edit: the annotations it put on the canvas and the ones it took off.
		private sealed class Edit
		{
			public readonly List<IAnnotationCli> Added = new List<IAnnotationCli>();
			public readonly List<IAnnotationCli> Removed = new List<IAnnotationCli>();
		}

		private readonly List<Edit> m_History = new List<Edit>();

		/// <summary>Content ID of the page's background on the content server; null for a blank page.</summary>
		internal string ContentID;

		/// <summary>
		/// Takes back the last finished edit of the drawing canvas (a drawn annotation, a placed text, a clear).
		/// </summary>
		public void Undo()
		{
			Edit last;
			lock (m_History)
			{
				if (m_History.Count == 0)
					return;
				last = m_History[m_History.Count - 1];
				m_History.RemoveAt(m_History.Count - 1);
			}
			foreach (IAnnotationCli annotation in last.Added)
				m_Canvas.AnnotationRemoved.OnCallback(annotation);
			foreach (IAnnotationCli annotation in last.Removed)
				m_Canvas.AnnotationAdded.OnCallback(annotation);
		}

		/// <summary>
		/// Removes every annotation of the drawing canvas, as one edit that Undo brings back.
		/// </summary>
		public void ClearCanvas()
		{
			IList<IAnnotationCli> annotations = m_Canvas.Annotations;
			if (annotations.Count == 0)
				return;
			Edit edit = new Edit();
			edit.Removed.AddRange(annotations);
			lock (m_History)
				m_History.Add(edit);
			foreach (IAnnotationCli annotation in annotations)
				m_Canvas.AnnotationRemoved.OnCallback(annotation);
		}

		/// <summary>An annotation being drawn appears on the canvas at once; it becomes an edit when finished.</summary>
		internal void ShowAnnotation(ViewerCanvasCli canvas, IAnnotationCli annotation)
		{
			canvas.AnnotationAdded.OnCallback(annotation);
		}

		internal void HideAnnotation(ViewerCanvasCli canvas, IAnnotationCli annotation)
		{
			canvas.AnnotationRemoved.OnCallback(annotation);
		}

		internal void FinishAnnotation(IAnnotationCli annotation)
		{
			Edit edit = new Edit();
			edit.Added.Add(annotation);
			lock (m_History)
				m_History.Add(edit);
		}

		internal void SetScale(double scale)
		{
			m_Scale = scale;
			m_ScaleChangeCallback.OnCallback((float)scale);
		}

		internal unsafe void MoveBy(Point delta)
		{
			m_Location = new Point(m_Location.X + delta.X, m_Location.Y + delta.Y);
			WBFloatPoint point = new WBFloatPoint { X = (float)m_Location.X, Y = (float)m_Location.Y };
			m_TransformChangeCallback.OnCallback(&point);
		}

		/// <summary>
		/// Fetches the page's content through the conference program's downloader; the file it reports becomes the
		/// background, a PDF or else a bitmap by its first bytes (an empty path means the download failed and the page stays blank).
		/// </summary>
		internal void LoadBackground(IDownloaderCli downloader, string documentID)
		{
			if (downloader == null || string.IsNullOrEmpty(ContentID))
				return;
			downloader.Download(ContentID, documentID, delegate (string localPath)
			{
				if (string.IsNullOrEmpty(localPath))
					return;
				foreach (IAnnotationCli old in m_BackgroundCanvas.Annotations)
					m_BackgroundCanvas.AnnotationRemoved.OnCallback(old);
				char[] head = new char[4];
				using (StreamReader reader = new StreamReader(localPath))
					reader.Read(head, 0, head.Length);
				WBBackgroundType_tag type = new string(head) == "%PDF" ? WBBackgroundType_tag.WBBackgroundType_PDF : WBBackgroundType_tag.WBBackgroundType_BMP;
				m_BackgroundCanvas.AnnotationAdded.OnCallback(new BackgroundAnnotationCli(ContentID, localPath, type));
			});
		}
	}
}
