/*
 * Builds the view model that matches a native whiteboard annotation object. CreateDynamic hands
 * its argument to CreateCore as a dynamic value, so the overload is picked at run time from the
 * object's actual type: freehand, text or shape. Shapes are then split further by their shape
 * type.
 */
using libvm5wbWrapper;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
  public class AnnotationVMFactory : AAnnotationVMFactory
  {
    /// <summary>
    /// An argument whose runtime type matches none of the three CreateCore overloads makes the
    /// runtime binder throw rather than return null.
    /// </summary>
    protected override DrawAnnotationVM CreateDynamic(dynamic annotationCli)
    {
      return this.CreateCore(annotationCli);
    }

    protected DrawAnnotationVM CreateCore(FreehandAnnotationCli annotationCli)
    {
      return new PenAnnotationVM(annotationCli);
    }

    protected DrawAnnotationVM CreateCore(TextAnnotationCli annotationCli)
    {
      return new TextAnnotationVM(annotationCli);
    }

    /// <summary>
    /// Filled shape types pass true as the second constructor argument, while line and cross have
    /// only one form. Any shape type outside the ten listed cases yields null, so callers must
    /// expect a null result.
    /// </summary>
    protected DrawAnnotationVM CreateCore(ShapeAnnotationCli annotationCli)
    {
      DrawAnnotationVM wbannotationVM = null;
      switch (annotationCli.ShapeType)
      {
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_ELIPSE_FILL:
          wbannotationVM = new EllipseAnnotationVM(annotationCli, true);
          break;
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_ELLIPSE:
          wbannotationVM = new EllipseAnnotationVM(annotationCli);
          break;
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_RECTANGLE_FILL:
          wbannotationVM = new RectangleAnnotationVM(annotationCli, true);
          break;
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_RECTANGLE:
          wbannotationVM = new RectangleAnnotationVM(annotationCli);
          break;
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_TRIANGLE_FILL:
          wbannotationVM = new TriangleAnnotationVM(annotationCli, true);
          break;
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_TRIANGLE:
          wbannotationVM = new TriangleAnnotationVM(annotationCli);
          break;
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_STAR_FILL:
          wbannotationVM = new StarAnnotationVM(annotationCli, true);
          break;
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_STAR:
          wbannotationVM = new StarAnnotationVM(annotationCli);
          break;
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_LINE:
          wbannotationVM = new LineAnnotationVM(annotationCli);
          break;
        case WhiteboardShapeToolType_tag.WHITEBOARD_SHAPE_TOOL_TYPE_CROSS:
          wbannotationVM = new CrossAnnotationVM(annotationCli);
          break;
        default:
          wbannotationVM = null;
          break;
      }

      return wbannotationVM;
    }
  }
}
