/*
 * View model for non-editable text that copies position, color, weight and text from a
 * TextAnnotationCli once at construction, with no subscription to later CLI changes.
 */
using libvm5wbWrapper;
using Reactive.Bindings;
using System;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 編集不可能な描画状態のVM
    /// </summary>
    public class TextAnnotationVM : DrawAnnotationVM
    {
        public ReactiveProperty<String> Text { get; private set; }
        public TextAnnotationVM(TextAnnotationCli textAnnotationCli) 
        {
            this.X = textAnnotationCli.X;
            this.Y = textAnnotationCli.Y;
            this.StrokeColor = textAnnotationCli.Color;
            this.StrokeThickness = textAnnotationCli.Weight;
            this.Text = new ReactiveProperty<string>(textAnnotationCli.Text, ReactivePropertyMode.Default);
        }
    }
}
