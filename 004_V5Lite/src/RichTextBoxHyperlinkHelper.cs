/*
 * Lets a command be attached to a RichTextBox so that the hyperlinks in its document run it.
 * Setting the attached property calls FixHyperLinks. That method copies the command onto each
 * Hyperlink sitting directly in a top-level Paragraph, and makes the box read-only with its
 * document enabled. It also hooks DataContextChanged, so the same pass runs again whenever the
 * data context changes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;

namespace V5Lite
{
    public class RichTextBoxHyperlinkHelper
    {
        /// <summary>
        /// The change callback runs on every new value; clearing it to null still reaches
        /// FixHyperLinks but changes nothing there.
        /// </summary>
        public static readonly DependencyProperty HyperlinkCommandProperty =
            DependencyProperty.RegisterAttached("HyperlinkCommand", typeof(ICommand), typeof(RichTextBoxHyperlinkHelper),
                new FrameworkPropertyMetadata(null, OnHyperlinkCommandSet));

        public static ICommand GetHyperlinkCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(HyperlinkCommandProperty);
        }

        public static void SetHyperlinkCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(HyperlinkCommandProperty, value);
        }

        private static void OnHyperlinkCommandSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextBox rtb = d as RichTextBox;
            // On any element other than a RichTextBox, the value is stored but has no effect.
            if (rtb == null)
                return;

            RichTextBoxHyperlinkHelper.FixHyperLinks(rtb);
        }

        private static void FixHyperLinks(RichTextBox rtb)
        {
            Logging.Instance.Log(Logging.Level.DEBUG,"[In] FixHyperLinks()");

            ICommand command = GetHyperlinkCommand(rtb);
            if (command != null && rtb.Document != null)
            {
                // Removing before adding keeps one subscription, however many times this runs.
                rtb.DataContextChanged -= new DependencyPropertyChangedEventHandler(rtb_DataContextChanged);
                rtb.DataContextChanged += new DependencyPropertyChangedEventHandler(rtb_DataContextChanged);

                Queue<Block> blocks = new Queue<Block>();
                // Only top-level blocks are queued and nothing is queued later, so Hyperlinks
                // inside lists, sections or spans are left untouched.
                rtb.Document.Blocks.ToList().ForEach(b => blocks.Enqueue(b));

                while (blocks.Count > 0)
                {
                    Block item = blocks.Dequeue();
                    if (item is Paragraph)
                    {
                        foreach (Inline inline1 in (item as Paragraph).Inlines)
                        {
                            if (inline1 is Hyperlink)
                            {
                                (inline1 as Hyperlink).Command = command;
                            }
                        }
                    }
                }

                // IsDocumentEnabled lets the embedded hyperlinks take clicks, and read-only stops
                // edits to the document.
                rtb.IsDocumentEnabled = true;
                rtb.IsReadOnly = true;
            }

            Logging.Instance.Log(Logging.Level.DEBUG,"[Out] FixHyperLinks()");
        }

        private static void rtb_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG,"[In] rtb_DataContextChanged()");

            RichTextBox rtb = sender as RichTextBox;
            if (rtb != null)
                RichTextBoxHyperlinkHelper.FixHyperLinks(rtb);

            Logging.Instance.Log(Logging.Level.DEBUG,"[Out] rtb_DataContextChanged()");
        }
    }
}
