/*
 * Keeps a shared ObservableCollection of participant translation rows in step with the conference.
 * Refresh takes the full list of participants allowed to translate. It removes rows whose ID is
 * absent from that list and adds missing ones as non-translating rows with empty language fields,
 * leaving existing rows untouched. InsertIfNotUpdate applies a translation change to the row with
 * a matching ID, or adds a row when none exists. Rows are matched by ParticipantId alone, and the
 * collection passed to the constructor is changed in place.
 */
using Vrms5;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Collections.ObjectModel;

namespace V5Lite.Translation
{
    /// <summary>
    /// Value type carrying just the ID and display name that decide which rows belong in the list.
    /// </summary>
    public struct Participant
    {
        public string ParticipantId;
        public string Name;

        public Participant(string participantId, string name)
        {
            this.ParticipantId = participantId;
            this.Name = name;
        }
    }

    public class ParticipantTranslationListHelper
    {
        /// <summary>
        /// Supplied by the caller and kept by reference, so every insert and removal made here
        /// shows up in the caller's collection at once.
        /// </summary>
        private ObservableCollection<ParticipantTranslationItem> participantTranslations;

        public ParticipantTranslationListHelper(ObservableCollection<ParticipantTranslationItem> participantTranslations)
        {
            this.participantTranslations = participantTranslations;
        }

        /// <summary>
        /// 一覧を最新の状態に更新する
        /// </summary>
        /// <param name="newAllTranslationParticipants">現在会議にいる翻訳権限のある参加者一覧</param>
        public void Refresh(List<Participant> newAllTranslationParticipants)
        {
            // Deletion runs before insertion, and a participant already present keeps its row and
            // its language settings; only absent IDs get a fresh row.
            DeleteExcept(newAllTranslationParticipants);
            InsertThisIfNotExist(newAllTranslationParticipants);
        }

        /// <summary>
        /// 情報がなければ新しい情報として挿入する
        /// </summary>
        /// <param name="participantId">参加者ID</param>
        /// <param name="name">参加者表示名</param>
        /// <param name="isTranslating">転記・翻訳しているか</param>
        /// <param name="fromLangVCode">転記・翻訳元言語Vコード</param>
        /// <param name="fromLangName">転記・翻訳元言語表示名</param>
        /// <param name="toLangVCode">転記・翻訳先言語Vコード</param>
        /// <param name="toLangName">転記・翻訳先言語表示名</param>
        public void InsertIfNotUpdate(string participantId, string name, bool isTranslating, string fromLangVCode, string fromLangName, string toLangVCode, string toLangName)
        {
            // The name is used only when a new row is added; an existing row keeps the name it was
            // created with.
            if(!UpdateItem(participantId, isTranslating, fromLangVCode, fromLangName, toLangVCode, toLangName))
            {
                InsertNewItem(participantId, name, isTranslating, fromLangVCode, fromLangName, toLangVCode, toLangName);
            }
        }

        private ParticipantTranslationItem SelectItem(string participantId)
        {
            // Returns the first row whose ID matches, or null when there is none.
            return this.participantTranslations.FirstOrDefault(x => x.ParticipantId == participantId);
        }

        private void InsertNewItem(string participantId, string name)
        {
            // Rows added from the participant list start as not translating, so GetNameRowSpan
            // gives them a span of 2.
            bool isTranslating = false;
            int nameRowSpan = ParticipantTranslationHelper.GetNameRowSpan(isTranslating);
            this.participantTranslations.Add(new ParticipantTranslationItem(participantId, name, isTranslating, string.Empty, string.Empty, string.Empty, string.Empty, nameRowSpan));
        }

        private void InsertNewItem(string participantId, string name, bool isTranslating, string fromLangVCode, string fromLangName, string toLangVCode, string toLangName)
        {
            int nameRowSpan = ParticipantTranslationHelper.GetNameRowSpan(isTranslating);
            this.participantTranslations.Add(new ParticipantTranslationItem(participantId, name, isTranslating, fromLangVCode, fromLangName, toLangVCode, toLangName, nameRowSpan));
        }

        private void InsertThisIfNotExist(List<Participant> newAllParticipants)
        {
            foreach (Participant newAllParticipant in newAllParticipants)
            {
                // The lookup runs again after each insert, so an ID that appears twice in the
                // input yields a single row, named from its first entry.
                if (SelectItem(newAllParticipant.ParticipantId) == null)
                {
                    InsertNewItem(newAllParticipant.ParticipantId, newAllParticipant.Name);
                }
            }
        }

        private bool UpdateItem(string participantId, bool isTranslating, string fromLangVCode, string fromLangName, string toLangVCode, string toLangName)
        {
            bool isExist = false;
            ParticipantTranslationItem selectedItem = SelectItem(participantId);
            if (selectedItem != null)
            {
                ParticipantTranslationItem participantTranslationItem = selectedItem;
                participantTranslationItem.IsTranslating = isTranslating;
                // The span is recomputed with the flag, so a row switching to translating drops
                // from 2 rows to 1.
                participantTranslationItem.NameRowSpan = ParticipantTranslationHelper.GetNameRowSpan(isTranslating);
                participantTranslationItem.FromLangVCode = fromLangVCode;
                participantTranslationItem.FromLangName = fromLangName;
                participantTranslationItem.ToLangVCode = toLangVCode;
                participantTranslationItem.ToLangName = toLangName;
                isExist = true;
            }
            return(isExist);
        }

        private void DeleteExcept(List<Participant> newAllParticipants)
        {
            bool existInNewAllParticipants(ParticipantTranslationItem x) =>
                newAllParticipants.Any(y => y.ParticipantId == x.ParticipantId);

            foreach (ParticipantTranslationItem item in
                this.participantTranslations.Where(x => !existInNewAllParticipants(x)).ToList())
            {
                this.participantTranslations.Remove(item);
            }
        }
    }
}
