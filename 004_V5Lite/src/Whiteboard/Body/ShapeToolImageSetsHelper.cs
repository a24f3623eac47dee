/*
 * Maps each shape tool type to the seven image paths its button uses for the unselected, selected
 * and disabled states, including hover and pressed variants. The table is a private static
 * dictionary shared by every helper instance, and the indexer is the only member that reads it.
 * ShapeButtonVM and ShapeToolComboBoxVM both get their images through that indexer. A tool type
 * that is not in the table yields an image set whose paths are all null, not an exception.
 */
using libvm5wbWrapper;
using System.Collections.Generic;

namespace V5Lite.Whiteboard.Body
{
	/// <summary>
	/// Fixed after construction, because the setters are private and only the constructor assigns
	/// them. Each value is a path string, or null in the helper's fallback set.
	/// </summary>
	public class ImageSet
	{
		/// <summary>
		/// In the table, the three NotSelected paths come from the _up, _over and _down images. The
		/// Selected paths come from _selected, _selectedOver and _selectedDown.
		/// </summary>
		public string NotSelected { get; private set; }
		public string NotSelectedOver { get; private set; }
		public string NotSelectedDown { get; private set; }
		public string Selected { get; private set; }
		public string SelectedOver { get; private set; }
		public string SelectedDown { get; private set; }
		public string Disabled { get; private set; }

		/// <summary>
		/// The parameters are positional and all strings, so swapping two arguments still compiles
		/// but shows the wrong image. The table passes them in declared order, ending with the
		/// disabled path.
		/// </summary>
		public ImageSet(string notSelected, string notSelectedOver, string notSelectedDown, string selected, string selectedOver, string selectedDown, string disabled)
		{
			NotSelected = notSelected;
			NotSelectedOver = notSelectedOver;
			NotSelectedDown = notSelectedDown;
			Selected = selected;
			SelectedOver = selectedOver;
			SelectedDown = selectedDown;
			Disabled = disabled;
		}
	}

	public class ShapeToolImageSetsHelper
	{
		/// <summary>
		/// Holds ten entries: Circle, Square, Triangle, Star and Line, plus the Wire forms of
		/// Circle, Square, Triangle, Star and X. These match the ten combo box items one for one.
		/// Each entry names its files by the pattern
		/// WBTool_ButtonShape&lt;Name&gt;_&lt;state&gt;.png under /images. A key left out here
		/// raises no error, but its buttons get the all-null set.
		/// </summary>
		static readonly Dictionary<WhiteboardShapeToolType_tag, ImageSet> ShapeToolImageSets = new Dictionary<WhiteboardShapeToolType_tag, ImageSet>()
		{
			{WhiteboardShapeToolType_tag.WBShapeToolCircle,
				new ImageSet("/images/WBTool_ButtonShapeCircle_up.png", "/images/WBTool_ButtonShapeCircle_over.png", "/images/WBTool_ButtonShapeCircle_down.png",
							 "/images/WBTool_ButtonShapeCircle_selected.png", "/images/WBTool_ButtonShapeCircle_selectedOver.png", "/images/WBTool_ButtonShapeCircle_selectedDown.png",
							 "/images/WBTool_ButtonShapeCircle_disabled.png")
			},
			{WhiteboardShapeToolType_tag.WBShapeToolSquare,
				new ImageSet("/images/WBTool_ButtonShapeSquare_up.png", "/images/WBTool_ButtonShapeSquare_over.png", "/images/WBTool_ButtonShapeSquare_down.png",
							 "/images/WBTool_ButtonShapeSquare_selected.png", "/images/WBTool_ButtonShapeSquare_selectedOver.png", "/images/WBTool_ButtonShapeSquare_selectedDown.png",
							 "/images/WBTool_ButtonShapeSquare_disabled.png")
			},
			{WhiteboardShapeToolType_tag.WBShapeToolTriangle,
				new ImageSet("/images/WBTool_ButtonShapeTriangle_up.png", "/images/WBTool_ButtonShapeTriangle_over.png", "/images/WBTool_ButtonShapeTriangle_down.png",
							 "/images/WBTool_ButtonShapeTriangle_selected.png", "/images/WBTool_ButtonShapeTriangle_selectedOver.png", "/images/WBTool_ButtonShapeTriangle_selectedDown.png",
							 "/images/WBTool_ButtonShapeTriangle_disabled.png")
			},
			{WhiteboardShapeToolType_tag.WBShapeToolStar,
				new ImageSet("/images/WBTool_ButtonShapeStar_up.png", "/images/WBTool_ButtonShapeStar_over.png", "/images/WBTool_ButtonShapeStar_down.png",
							 "/images/WBTool_ButtonShapeStar_selected.png", "/images/WBTool_ButtonShapeStar_selectedOver.png", "/images/WBTool_ButtonShapeStar_selectedDown.png",
							 "/images/WBTool_ButtonShapeStar_disabled.png")
			},
			{WhiteboardShapeToolType_tag.WBShapeToolLine,
				new ImageSet("/images/WBTool_ButtonShapeLine_up.png", "/images/WBTool_ButtonShapeLine_over.png", "/images/WBTool_ButtonShapeLine_down.png",
							 "/images/WBTool_ButtonShapeLine_selected.png", "/images/WBTool_ButtonShapeLine_selectedOver.png", "/images/WBTool_ButtonShapeLine_selectedDown.png",
							 "/images/WBTool_ButtonShapeLine_disabled.png")
			},
			{WhiteboardShapeToolType_tag.WBShapeToolCircleWire,
				new ImageSet("/images/WBTool_ButtonShapeCircleWire_up.png", "/images/WBTool_ButtonShapeCircleWire_over.png", "/images/WBTool_ButtonShapeCircleWire_down.png",
							 "/images/WBTool_ButtonShapeCircleWire_selected.png", "/images/WBTool_ButtonShapeCircleWire_selectedOver.png", "/images/WBTool_ButtonShapeCircleWire_selectedDown.png",
							 "/images/WBTool_ButtonShapeCircleWire_disabled.png")
			},
			{WhiteboardShapeToolType_tag.WBShapeToolSquareWire,
				new ImageSet("/images/WBTool_ButtonShapeSquareWire_up.png", "/images/WBTool_ButtonShapeSquareWire_over.png", "/images/WBTool_ButtonShapeSquareWire_down.png",
							 "/images/WBTool_ButtonShapeSquareWire_selected.png", "/images/WBTool_ButtonShapeSquareWire_selectedOver.png", "/images/WBTool_ButtonShapeSquareWire_selectedDown.png",
							 "/images/WBTool_ButtonShapeSquareWire_disabled.png")
			},
			{WhiteboardShapeToolType_tag.WBShapeToolTriangleWire,
				new ImageSet("/images/WBTool_ButtonShapeTriangleWire_up.png", "/images/WBTool_ButtonShapeTriangleWire_over.png", "/images/WBTool_ButtonShapeTriangleWire_down.png",
							 "/images/WBTool_ButtonShapeTriangleWire_selected.png", "/images/WBTool_ButtonShapeTriangleWire_selectedOver.png", "/images/WBTool_ButtonShapeTriangleWire_selectedDown.png",
							 "/images/WBTool_ButtonShapeTriangleWire_disabled.png")
			},
			{WhiteboardShapeToolType_tag.WBShapeToolStarWire,
				new ImageSet("/images/WBTool_ButtonShapeStarWire_up.png", "/images/WBTool_ButtonShapeStarWire_over.png", "/images/WBTool_ButtonShapeStarWire_down.png",
							 "/images/WBTool_ButtonShapeStarWire_selected.png", "/images/WBTool_ButtonShapeStarWire_selectedOver.png", "/images/WBTool_ButtonShapeStarWire_selectedDown.png",
							 "/images/WBTool_ButtonShapeStarWire_disabled.png")
			},
			{WhiteboardShapeToolType_tag.WBShapeToolXWire,
				new ImageSet("/images/WBTool_ButtonShapeXWire_up.png", "/images/WBTool_ButtonShapeXWire_over.png", "/images/WBTool_ButtonShapeXWire_down.png",
							 "/images/WBTool_ButtonShapeXWire_selected.png", "/images/WBTool_ButtonShapeXWire_selectedOver.png", "/images/WBTool_ButtonShapeXWire_selectedDown.png",
							 "/images/WBTool_ButtonShapeXWire_disabled.png")
			}
		};

		/// <summary>
		/// Looks the tool up and falls back to nullImageSet when it is absent. For example,
		/// WBShapeToolLine gives a set whose NotSelected is /images/WBTool_ButtonShapeLine_up.png,
		/// while a type not in the table gives seven null paths. The stored object itself is
		/// returned, so callers get the same instance for the same key.
		/// </summary>
		public ImageSet this[WhiteboardShapeToolType_tag shapetool]
		{
			get
			{
				var output = nullImageSet;
				if (ShapeToolImageSets.ContainsKey(shapetool))
				{
					output = ShapeToolImageSets[shapetool];
				}
				return output;
			}
		}

		/// <summary>
		/// The field initializer creates this for each helper instance before the constructor body
		/// runs, so the indexer can use it even though it is declared below.
		/// </summary>
		readonly ImageSet nullImageSet = new ImageSet(null, null, null, null, null, null, null);

		public ShapeToolImageSetsHelper() { }
	}
}
