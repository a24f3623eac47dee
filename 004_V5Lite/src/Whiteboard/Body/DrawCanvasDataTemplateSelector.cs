/*
 * Chooses the XAML template for each annotation view model by its runtime type, using template
 * properties that are set from XAML. The type tests run in order and the first match wins, so a
 * class derived from a type listed earlier gets that earlier template. Any item that matches none
 * of the tests, including null or an object that is not a DrawAnnotationVM, gets
 * EllipseDataTemplate.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// DataTemplate 選択クラス
    ///
    /// データテンプレートはファイルパスを属性値に持つが、そのファイルパスを
    /// 動的に取得するプロパティは定義されていないため、静的なテンプレートを
    /// 複数用意しDataTemplate 選択処理で切り替えている。
    /// </summary>
    public class DrawCanvasDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PenDataTemplate { get; set; }

        public DataTemplate EllipseDataTemplate { get; set; }

        public DataTemplate RectangleDataTemplate { get; set; }

        public DataTemplate TriangleDataTemplate { get; set; }

        public DataTemplate StarDataTemplate { get; set; }

        public DataTemplate LineDataTemplate { get; set; }

        public DataTemplate CrossDataTemplate { get; set; }

        public DataTemplate TextDataTemplate { get; set; }

        public DataTemplate EditableTextDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The as cast gives null for items of any other type. An is test on null is false, so
            // such items reach the final fallback.
            var p = item as DrawAnnotationVM;
            if (p is PenAnnotationVM)
            {
                return PenDataTemplate;
            }
            else if (p is EllipseAnnotationVM)
            {
                return EllipseDataTemplate;
            }
            else if (p is RectangleAnnotationVM)
            {
                return RectangleDataTemplate;
            }
            else if (p is TriangleAnnotationVM)
            {
                return TriangleDataTemplate;
            }
            else if (p is StarAnnotationVM)
            {
                return StarDataTemplate;
            }
            else if (p is LineAnnotationVM)
            {
                return LineDataTemplate;
            }
            else if (p is CrossAnnotationVM)
            {
                return CrossDataTemplate;
            }
            else if (p is TextAnnotationVM)
            {
                return TextDataTemplate;
            }
            else if (p is EditableTextAnnotationVM)
            {
                return EditableTextDataTemplate;
            }
            else
            {
                // This is the fallback for every unmatched item, so those items still render with
                // the ellipse template rather than with no template.
                return EllipseDataTemplate;
            }
        }
    }
}
