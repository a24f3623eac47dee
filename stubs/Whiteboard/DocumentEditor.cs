// Stand-in for the native document editor (vrms5::core::whiteboard::IDocumentEditor) behind DocumentEditorCli:
// subscribing, paging, zoom and scroll, the drawing tool settings, and mouse input turned into annotations.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace libvm5wbWrapper
{
	public partial class DocumentEditorCli
	{
		private WhiteboardToolType_tag m_Tool = WhiteboardToolType_tag.WB_TOOL_TYPE_NONE;
		private WhiteboardShapeToolType_tag m_ShapeTool = WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_LINE;
		private uint m_Color = 0x000000FFu;	// 0xRRGGBBAA, black
		private double m_Weight = 1.0;
		private double m_FontSize = 12.0;

		private Point m_DragPoint;
		private IAnnotationCli m_Drawing;
		private PointerAnnotationCli m_Pointer;

		/// <summary>Whether this document is being shared (published) in the conference.</summary>
		internal bool IsPublished;

		internal DocumentEditorCli(string documentID, IEnumerable<PageEditorCli> pages)
		{
			m_DocumentID = documentID;
			m_PageEditorList.AddRange(pages);
			m_CurrentPage = m_PageEditorList.Count > 0 ? m_PageEditorList[0] : null;
		}

		private static string NewAnnotationID()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// Answers with the document's summary (OnSubscribeDocument), then with the page shown (OnChangePage).
		/// </summary>
		public void Subscribe()
		{
			List<PageSummaryCli> summaries = new List<PageSummaryCli>();
			foreach (PageEditorCli page in PageEditorList)
				summaries.Add(new PageSummaryCli(page.ID, page.ContentID ?? string.Empty, page.ContentID == null ? string.Empty : "pdf", page.Size));
			PageEditorCli current = m_CurrentPage;
			raise_OnSubscribeDocument(new SubscribeDocumentCli(IsPublished, current != null ? current.ID : string.Empty, summaries));
			if (current != null)
				raise_OnChangePage(current);
		}

		public void ChangePage(string pageId)
		{
			PageEditorCli page = null;
			lock (m_PageEditorList)
			{
				page = m_PageEditorList.Find(x => x.ID == pageId);
				if (page == null)
					return;
				m_CurrentPage = page;
			}
			raise_OnChangePage(page);
		}

		public void NextPage()
		{
			ChangePageBy(1);
		}

		public void PrevPage()
		{
			ChangePageBy(-1);
		}

		private void ChangePageBy(int step)
		{
			string pageId;
			lock (m_PageEditorList)
			{
				int index = m_PageEditorList.IndexOf(m_CurrentPage) + step;
				if (index < 0 || index >= m_PageEditorList.Count)
					return;
				pageId = m_PageEditorList[index].ID;
			}
			ChangePage(pageId);
		}

		/// <summary>
		/// Adds a blank page after the last one and shows it.
		/// </summary>
		internal void AddBlankPage(Size size)
		{
			PageEditorCli page = new PageEditorCli(NewAnnotationID(), size);
			lock (m_PageEditorList)
				m_PageEditorList.Add(page);
			raise_OnPageAdded(page);
			ChangePage(page.ID);
		}

		public void RemovePages(List<string> pageIds)
		{
			List<PageEditorCli> removed;
			bool currentRemoved;
			PageEditorCli current;
			lock (m_PageEditorList)
			{
				int currentIndex = m_PageEditorList.IndexOf(m_CurrentPage);
				removed = m_PageEditorList.FindAll(x => pageIds.Contains(x.ID));
				if (removed.Count == 0)
					return;
				m_PageEditorList.RemoveAll(x => pageIds.Contains(x.ID));
				// The page shown moves to the nearest page left when it was removed.
				currentRemoved = removed.Contains(m_CurrentPage);
				if (currentRemoved)
					m_CurrentPage = m_PageEditorList.Count == 0 ? null : m_PageEditorList[Math.Min(currentIndex, m_PageEditorList.Count - 1)];
				current = m_CurrentPage;
			}
			raise_OnPageRemoved(removed);
			if (currentRemoved && current != null)
				raise_OnChangePage(current);
		}

		public void ChangeScale(double scale)
		{
			PageEditorCli page = m_CurrentPage;
			if (page != null)
				page.SetScale(scale);
		}

		public void ScrollWheel(Point delta)
		{
			PageEditorCli page = m_CurrentPage;
			if (page != null)
				page.MoveBy(delta);
		}

		public void SetTool(WhiteboardToolType_tag tool) { m_Tool = tool; }
		public void SetShapeTool(WhiteboardShapeToolType_tag shapeTool) { m_ShapeTool = shapeTool; }
		public void SetColor(Color color) { m_Color = ColorConverterCli.ToRgba(color); }
		public void SetWeight(double weight) { m_Weight = weight; }
		public void SetFontSize(double fontSize) { m_FontSize = fontSize; }

		/// <summary>With the pointer tool, the pointer appears on the overlay while the mouse is over the page.</summary>
		public void MouseEnter(Point point)
		{
			PageEditorCli page = m_CurrentPage;
			if (page == null || m_Tool != WhiteboardToolType_tag.WB_TOOL_TYPE_POINTER || m_Pointer != null)
				return;
			m_Pointer = new PointerAnnotationCli(NewAnnotationID(), point);
			page.ShowAnnotation(page.OverlayCanvas, m_Pointer);
		}

		/// <summary>The point (in page units) moves the pointer, or extends the freehand stroke being drawn.</summary>
		public void MouseMove(Point point)
		{
			if (m_Pointer != null)
				m_Pointer.Push(point);
			if (m_Drawing is FreehandAnnotationCli)
				m_Drawing.Push(point);
		}

		public void MouseExit(Point point)
		{
			PageEditorCli page = m_CurrentPage;
			PointerAnnotationCli pointer = m_Pointer;
			m_Pointer = null;
			if (page != null && pointer != null)
				page.HideAnnotation(page.OverlayCanvas, pointer);
		}

		/// <summary>
		/// Starts a stroke, a shape or a text box at the point, by the tool set.
		/// </summary>
		public void MouseDown(Point point, WhiteboardMouseModifierFlag_tag modifier)
		{
			PageEditorCli page = m_CurrentPage;
			if (page == null || m_Drawing != null)
				return;
			m_DragPoint = point;
			switch (m_Tool)
			{
				case WhiteboardToolType_tag.WB_TOOL_TYPE_FREE_HAND_DRAW:
					m_Drawing = new FreehandAnnotationCli(NewAnnotationID(), point, m_Color, m_Weight);
					break;
				case WhiteboardToolType_tag.WB_TOOL_TYPE_SHAPE:
					m_Drawing = new ShapeAnnotationCli(NewAnnotationID(), m_ShapeTool, point, m_Color, m_Weight);
					break;
				case WhiteboardToolType_tag.WB_TOOL_TYPE_TEXT:
					EditableTextAnnotationCli text = new EditableTextAnnotationCli(NewAnnotationID(), point, m_Color, m_FontSize);
					text.OnFinish += delegate (EditableTextAnnotationCli edited, bool committed) { FinishText(page, edited, committed); };
					page.ShowAnnotation(page.Canvas, text);
					return;
				default:
					return;
			}
			page.ShowAnnotation(page.Canvas, m_Drawing);
		}

		/// <summary>
		/// The delta is in page units: it extends the stroke or shape, moves the pointer, or pans with the hand tool.
		/// </summary>
		public void MouseDraggedDelta(Point delta, WhiteboardMouseModifierFlag_tag modifier)
		{
			m_DragPoint = new Point(m_DragPoint.X + delta.X, m_DragPoint.Y + delta.Y);
			if (m_Drawing != null)
				m_Drawing.Push(m_DragPoint);
			else if (m_Pointer != null)
				m_Pointer.Push(m_DragPoint);
			else if (m_Tool == WhiteboardToolType_tag.WB_TOOL_TYPE_HAND && m_CurrentPage != null)
				m_CurrentPage.MoveBy(delta);
		}

		public void MouseUp(Point point, WhiteboardMouseModifierFlag_tag modifier)
		{
			IAnnotationCli drawing = m_Drawing;
			m_Drawing = null;
			PageEditorCli page = m_CurrentPage;
			if (drawing == null || page == null)
				return;
			drawing.Commit();
			page.FinishAnnotation(drawing);
		}

		// A committed text box becomes a text annotation (an empty one is dropped); a cancelled one just goes.
		private void FinishText(PageEditorCli page, EditableTextAnnotationCli edited, bool committed)
		{
			page.HideAnnotation(page.Canvas, edited);
			if (!committed || string.IsNullOrEmpty(edited.Text))
				return;
			TextAnnotationCli text = new TextAnnotationCli(NewAnnotationID(), new Point(edited.X, edited.Y), edited.Rgba, edited.Weight, edited.Text);
			page.ShowAnnotation(page.Canvas, text);
			page.FinishAnnotation(text);
		}
	}
}
