/*
 * Builds view models for editable text annotations and gives each one the page view model and view
 * helper held by this factory. CreateDynamic binds its argument at run time, so the CreateCore
 * overload is chosen by the annotation's actual type.
 */
#region Using Directives

using libvm5wbWrapper;

#endregion

namespace V5Lite.Whiteboard.Body
{
    public class EditableAnnotationVMFactory : AnnotationVMFactory
    {
        private WBPageVM wbPageVM;

        private WBViewHelper wbViewHelper;

        public EditableAnnotationVMFactory(WBPageVM wbPageVM, WBViewHelper wbViewHelper)
        {
            this.wbPageVM = wbPageVM;

            this.wbViewHelper = wbViewHelper;
        }

        protected override DrawAnnotationVM CreateDynamic(dynamic annotationCli)
        {
            return CreateCore(annotationCli);
        }

        protected DrawAnnotationVM CreateCore(EditableTextAnnotationCli annotationCli)
        {
            return new EditableTextAnnotationVM(annotationCli, wbPageVM, wbViewHelper);
        }
    }
}
