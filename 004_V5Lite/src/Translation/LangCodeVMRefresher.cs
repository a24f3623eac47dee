/*
 * Fills the two language view models from a language master, only once: the source languages as a
 * flat list and the target languages laid out in columns of twenty rows. The constructor only
 * stores references, so the master is read when Refresh is first called. Later calls find the flag
 * set and only log.
 */
using System.Collections.ObjectModel;
using V5LiteCommon;

namespace V5Lite.Translation
{
    class LangCodeVMRefresher
    {
        private const int ToLangMaxRowsInView = 20;
        private TranslationLanguageCodeMaster langMaster = null;
        private LanguageCodeVM translateLangCodeVM = null;
        private LanguageCodeVM translateIntoLangCodeVM = null;
        /// <summary>
        /// Becomes true at the first Refresh call and is never reset, so a new refresher is needed
        /// to read the master again.
        /// </summary>
        private bool isRefreshed;

        public LangCodeVMRefresher(TranslationLanguageCodeMaster langMaster, LanguageCodeVM translateLangCodeVM, LanguageCodeVM translateIntoLangCodeVM)
        {
            this.langMaster = langMaster;
            this.translateLangCodeVM = translateLangCodeVM;
            this.translateIntoLangCodeVM = translateIntoLangCodeVM;
            this.isRefreshed = false;
        }

        // It's executed once.
        public void Refresh()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[In] LangCodeVMRefresher.Refresh()");
            if (!isRefreshed)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[In] LangCodeVMRefresher.Refresh2()");
                // The flag is set before the updates run, so if either update throws, later calls
                // will not retry it.
                isRefreshed = true;

                // Update Collection
                translateLangCodeVM.Update(langMaster.GetFromLang());
                translateIntoLangCodeVM.Update(langMaster.GetToLang(), ToLangMaxRowsInView);
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[Out] LangCodeVMRefresher.Refresh()");
        }
    }
}
