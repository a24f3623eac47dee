/*
 * Joins a conference through LibV5Lite and checks questionnaires and translation end to end. A
 * poll started on the engine builds the participant's answer view model, whose answer travels back
 * through the engine and returns as counts. The questioner's list counts answers against the
 * participants. The translation test feeds engine languages into the language master and sends an
 * order that the engine acknowledges and logs. Objects whose constructors would need the running
 * application are made uninitialized and filled directly.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Threading;
using libv5liteWrapper;
using V5Lite.Models;
using V5Lite.Questionnaire;
using V5Lite.Questionnaire.Answer;
using V5Lite.Questionnaire.Question;
using V5Lite.Translation;
using Vrms5;
using vrms5cli;
using Xunit;

namespace V5Lite.Tests
{
    public class QuestionnaireTranslationTests
    {
        /// <summary>
        /// Starts the engine, begins a session and joins as 'me'. That name reappears as the sender
        /// in the translation log.
        /// </summary>
        private static LibV5Lite Join(V5ConferenceEventSinkCli sink)
        {
            var lib = new LibV5Lite(new EventISinkClis { iV5ConferenceEventSinkCli = sink });
            lib.StartLogic(IntPtr.Zero, default(Rect), null, null, null);
            lib.BeginSession("https://portal.invalid/", "token", "1.0", "uuid");
            Assert.Equal(V5CODE_tag.V5OK, lib.JoinConference("me", null));
            return lib;
        }

        [Fact]
        public void PollStartedThroughTheEngineIsAnsweredAndCounted()
        {
            var sink = new V5ConferenceEventSinkCli(Dispatcher.CurrentDispatcher);
            var lib = Join(sink);
            QuestionnaireQuestionStartArgs started = null;
            QuestionnaireAnswerAggregateArgs aggregate = null;
            sink.QuestionnaireQuestionStart.Subscribe(x => started = x);
            sink.QuestionnaireAnswerAggregate.Subscribe(x => aggregate = x);

            // QuestionType 2 is the value the helper maps to OnlyNumber below. Three unlabeled
            // attributes give three options.
            var info = new EnqueteInfo { Title = "lunch", Question = "how many?", QuestionType = 2 };
            var attrs = new[] { new EnqueteAttribute { Label = "" }, new EnqueteAttribute { Label = "" }, new EnqueteAttribute { Label = "" } };
            Assert.True(lib.RequestStartEnquete(new RequestStartEnqueteRequest(), "q1", info, 3, attrs));
            ConferenceTests.PumpUntil(() => started != null);

            // The participant's answer UI is built from what the engine announced, as AnswerQuestionnaireManager does.
            var kind = AnswerQuestionnaireHelper.GetQuestionnaireKind(started.EnqueteInfo.QuestionType);
            var answerVM = new AnswerQuestionnaireVM(kind, started.EnqueteInfo.Question,
                AnswerQuestionnaireHelper.GetQuestionnaireOptionItems(kind, started.AttrCount, started.AttrLabelList), false);
            // The option id chosen in the view model becomes the AnswerNumber sent back to the
            // engine.
            answerVM.AnswerOptionEvent += id => lib.AnswerEnquete(new AnswerEnqueteRequest(), started.EnqueteID, new EnqueteAnswerRequest { AnswerNumber = Convert.ToUInt32(id) });
            Assert.Equal(QuestionnaireKindEnum.OnlyNumber, kind);
            Assert.Equal(3, answerVM.Options.Count);

            // Answering the option at index 1 puts the single answer into that index's count,
            // giving [0, 1, 0] after the aggregate arrives.
            answerVM.GetVM(1).AnswerCommand.Execute(null);
            ConferenceTests.PumpUntil(() => aggregate != null);

            // Copies the aggregate counts onto the options in order.
            answerVM.SetAnswerNumber(aggregate.AggregateList);
            Assert.Equal(new[] { 0, 1, 0 }, answerVM.Options.Select(o => o.AnswerNumber));
            Assert.Equal(1, answerVM.GetVM(1).AnswerSum);

            // The questioner's list counts who answered what.
            var userAnswers = new QuestionnaireUserAnswerVM(null);
            // One answer from the aggregate plus one unanswered participant, p2, makes two users
            // of whom one has answered.
            userAnswers.OnEnqueteAnswerAggregateForQuestioner(info.QuestionType, aggregate.AnswerList, new EnqueteAnswerUnanswered[] { new EnqueteAnswerUnanswered("p2", "other") }, false);
            Assert.Equal(1, userAnswers.AnsweredNumber);
            Assert.Equal(2, userAnswers.UserNumber);
            Assert.Equal("2", userAnswers.UserAnswers[0].Answer);
        }

        [Fact]
        public void OldVersionAnswerListFollowsTheRosterWhenTheParticipantsChange()
        {
            // Made uninitialized so the roster can be written straight into the private
            // participants field, which the answer list reads through this master.
            var master = (ConferenceParticipantMasterVM)FormatterServices.GetUninitializedObject(typeof(ConferenceParticipantMasterVM));
            var roster = typeof(ConferenceParticipantMasterVM).GetField("participants", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            roster.SetValue(master, new[] { new V5ParticipantCli { id = "p1", displayName = "me" } });
            var userAnswers = new QuestionnaireUserAnswerVM(master);
            userAnswers.OnEnqueteAnswerAggregateForQuestioner(2, new[] { new EnqueteAnswerAggregate("p1", "me", 1, "") }, new EnqueteAnswerUnanswered[0], true);

            // Bob joins: he is listed as not answered, as the roster-driven path gives.
            roster.SetValue(master, new[] { new V5ParticipantCli { id = "p1", displayName = "me" }, new V5ParticipantCli { id = "p2", displayName = "Bob" } });
            // OnParticipants rereads the roster, so Bob is counted as a user without an answer
            // while p1's answer stays counted.
            userAnswers.OnParticipants();
            Assert.Equal(2, userAnswers.UserNumber);
            Assert.Equal(1, userAnswers.AnsweredNumber);
        }

        private static V5TransSpeechLangCli Lang(string label, string evsatorCode, string msApiCode, bool rightToLeft)
        {
            // Skips the engine type's constructor so that its four fields can be set directly.
            var lang = (V5TransSpeechLangCli)FormatterServices.GetUninitializedObject(typeof(V5TransSpeechLangCli));
            lang.label = label;
            lang.evsatorCode = evsatorCode;
            lang.msApiCode = msApiCode;
            lang.isWritingDirectionRightToLeft = rightToLeft;
            return lang;
        }

        [Fact]
        public void LanguageListIsBuiltFromTheEngineLanguagesAndAnOrderIsAckedAndLogged()
        {
            var sink = new V5ConferenceEventSinkCli(Dispatcher.CurrentDispatcher);
            var lib = Join(sink);
            // TranslationFeature's ObserveOn(Dispatcher) is missing from Mono, so the master is fed from the sink's stream.
            var master = (TranslationLanguageCodeMaster)FormatterServices.GetUninitializedObject(typeof(TranslationLanguageCodeMaster));
            // The master's handler is subscribed by method group, so each language update from the
            // sink reaches it directly.
            sink.TranscribeSpeachLangUpdate.Subscribe(master.OnTranscribeSpeachLangUpdate);
            object[] log = null;
            sink.TranscribeLogUpdate.Subscribe(x => log = x);

            // The same three entries serve as both source and target lists. Only the ar entry is
            // marked right-to-left.
            var langs = new[] { Lang("日本語", "ja", "ja-JP", false), Lang("English", "en", "en-US", false), Lang("العربية", "ar", "ar-EG", true) };
            sink.OnTranscribeSpeachLangUpdate(VM5SpeechLanguageType_tag.VM5SpeechLanguageType_Normal, langs, langs);
            ConferenceTests.PumpUntil(() => master.GetToLang() != null);
            // The target list starts with the ToLangSelectVCode entry, followed by the engine
            // languages in their given order.
            Assert.Equal(TranslationLanguageCodeMaster.ToLangSelectVCode, master.GetToLang()[0].VCode);
            Assert.Equal(new[] { "ja", "en", "ar" }, master.GetToLang().Skip(1).Select(l => l.VCode));
            Assert.True(master.GetFromLang().Single(l => l.VCode == "ar").IsRightToLeft);

            bool acked = false;
            // The first callback records the acknowledgement; the second, the refusal path, fails
            // the test at once.
            var order = new StartOrderTranslationInfo(() => acked = true, () => Assert.True(false, "nack"));
            var selfId = sink.ConferenceInfo.selfParticipant.id;
            // Both ends are the own participant, which makes IsForMyself true.
            order.SetFromParticipantId(selfId);
            order.SetToParticipantId(selfId);
            order.SetFromLang("ja", "ja-JP", false);
            order.SetToLang("en", "en-US", false);
            Assert.True(order.IsForMyself());
            // The order's request objects go to the engine, which acknowledges them and then logs
            // one start entry.
            Assert.True(lib.TranscribeOperateRequest(order.TranscribeOperateRequestObject, order.V5TransOperateRequestInfoCli));
            ConferenceTests.PumpUntil(() => acked && log != null);

            var entry = Assert.IsType<V5TransStateLogInfoCli>(Assert.Single(log));
            Assert.Equal(VM5TransOperationType_tag.V5TransOperationTypeStart, entry.type);
            Assert.Equal("me", entry.from.displayName);
            // The logged target code en maps back to its label English through the master.
            Assert.Equal("English", master.GetName(entry.to.evsatorCode));
        }
    }
}
