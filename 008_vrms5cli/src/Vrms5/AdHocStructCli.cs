/*
 * Builds managed objects from native event structures by reading each field at a fixed byte offset
 * from the pointer given to a constructor. Most string fields are 24-byte native std::string
 * objects, located with NativeStdString.CStr and converted from UTF-8 by Utf8UnicodeConverter, so
 * consecutive strings sit 24 bytes apart. Several translator structures hold 4-byte char pointers
 * instead. Composite classes pass offsets inside one native block to their member classes'
 * constructors, so a member's size and its parent's offsets must change together. Parameterless
 * constructors leave fields at their defaults for callers to fill, and the remaining classes only
 * hold fields.
 */
using System;
using vrms5cli;
using libv5liteWrapper;

namespace Vrms5
{
    /// <summary>
    /// 質問回答情報(回答者)のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class EnqueteAnswerAggregate
    {
        public String ParticipantID;				///< 回答者の参加者ID
        public String DisplayName;					///< 回答者の表示名
        public UInt32 AnswerNumber;					///< 回答番号
        public String InputData;						///< 回答

        /// <summary>
        /// Builds an answer from managed values; nothing is read from native memory here.
        /// </summary>
        public EnqueteAnswerAggregate(String participantID, String displayName, UInt32 answerNumber, String inputData)
        {
            ParticipantID = participantID;
            DisplayName = displayName;
            AnswerNumber = answerNumber;
            InputData = inputData;
        }

        /// <summary>
        /// The pointer must reference a live native answer record of at least 96 bytes: four
        /// consecutive 24-byte std::string fields holding participant ID at 0, display name at 24,
        /// answer number at 48 and input data at 72.
        /// </summary>
        unsafe public EnqueteAnswerAggregate(V5EnqueteAnswerAggregate_tag* answer)
        {
            // Casting to a byte pointer makes the added offsets count single bytes rather than
            // multiples of the structure's size.
            byte* ptr = (byte*)answer;
            // CStr chooses between the string's inline buffer and its heap pointer by capacity, so
            // the same call works for short and long text.
            ParticipantID = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(ptr));
            DisplayName = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(ptr + 24));
            // The answer number is stored natively as text and parsed by ToInt32: "12" gives 12,
            // text with no leading digits throws FormatException and the object is never built,
            // and "-1" parses to -1, which the uint cast turns into 4294967295.
            AnswerNumber = (uint)NativeStdString.ToInt32(ptr + 48);
            InputData = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(ptr + 72));
        }
    };

    /// <summary>
    /// 質問回答情報(未回答者)のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class EnqueteAnswerUnanswered
    {
        public String ParticipantID;				///< 未回答者の参加者ID
        public String DisplayName;					///< 未回答者の表示名

        public EnqueteAnswerUnanswered(String participantID, String displayName)
        {
            ParticipantID = participantID;
            DisplayName = displayName;
        }

        /// <summary>
        /// Uses the same first two fields as the answered record: participant ID string at 0 and
        /// display name string at 24.
        /// </summary>
        unsafe public EnqueteAnswerUnanswered(V5EnqueteAnswerUnanswered_tag* unAnswer)
        {
            byte* ptr = (byte*)unAnswer;
            ParticipantID = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(ptr));
            DisplayName = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(ptr + 24));
        }
    };

    /// <summary>
    /// 質問回答情報(属性)のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class EnqueteAttributeLabel
    {
        public String Label;						///< 各設問の属性
        public int SortNumber;						///< 属性ソート番号

        public EnqueteAttributeLabel(String label, int sortNumber)
        {
            Label = label;
            SortNumber = sortNumber;
        }

        /// <summary>
        /// Reads a label std::string at offset 0 and then a 4-byte int sort number at offset 24,
        /// directly after the 24-byte string.
        /// </summary>
        unsafe public EnqueteAttributeLabel(V5EnqueteAttributeLabel_tag* attrLagel)
        {
            Label = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(attrLagel));
            SortNumber = *(int*)((byte*)attrLagel + 24);
        }
    };
}
namespace Vrms5
{
    /// <summary>
    /// 選択者情報クラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5SelectedParticipantsCli
    {
        /// <summary>
        /// The participant count is the native block's first 4 bytes read as an int and
        /// reinterpreted as unsigned, so -1 would read as 4294967295. Composite classes below point
        /// this constructor at the count inside their own blocks.
        /// </summary>
        unsafe public V5SelectedParticipantsCli(V5SelectedParticipants_tag* selectedParticipants)
        {
            numParticipants = (uint)(*(int*)selectedParticipants);
        }
        /// <summary>
        /// Leaves numParticipants at 0 for callers that set it themselves.
        /// </summary>
        public V5SelectedParticipantsCli()
        {
        }
        public UInt32 numParticipants;///< 対象の参加者数
    };

    /// <summary>
    /// 通信環境の制限状態情報クラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5ParticipantLimitInfoCli
    {
        /// <summary>
        /// Reads three 4-byte ints at offsets 0, 4 and 8, so this block is 12 bytes long; composite
        /// classes depend on that size when they place the participant count directly after it.
        /// </summary>
        unsafe public V5ParticipantLimitInfoCli(V5ParticipantLimitInfo_tag* participantLimitInfo)
        {
            bandwidthLimit = (uint)(*(int*)participantLimitInfo);
            cpuLimit = (uint)(*(int*)((byte*)participantLimitInfo + 4));
            userLimit = (uint)(*(int*)((byte*)participantLimitInfo + 8));
        }
        public V5ParticipantLimitInfoCli()
        {
        }
        public UInt32 bandwidthLimit;///< 制限している上り下りの帯域の最低値(kbps)
        public UInt32 cpuLimit;///< CPUリソース制限パーセント値（%）
        public UInt32 userLimit;///< FV4E以外のユーザによる制限(0:無効, 1:最低帯域, 2:CPU負荷, 3:帯域&CPU負荷)
    };

    /// <summary>
    /// CPU不足警告通知クラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5CPUWarningInfoCli
    {
        /// <summary>
        /// Reads a 4-byte usage value at offset 0 and nine one-byte flags at offsets 4 to 12. The
        /// 13 bytes round up to 16 for 4-byte alignment, which is why the composite classes start
        /// their next member at offset 16.
        /// </summary>
        unsafe public V5CPUWarningInfoCli(V5CPUWarningInfo_tag* cpuWarningInfo)
        {
            // The enum is cast from the raw int, so a number with no named V5CPUUsage_tag member
            // still produces an enum holding that number instead of failing.
            cpuUsageStatus = (V5CPUUsage_tag)(*(int*)cpuWarningInfo);
            // Each flag is a native one-byte bool; comparing with zero makes any nonzero byte
            // true, not only 1.
            reducedToThirtyFps = (*((byte*)cpuWarningInfo + 4)) != 0;
            reducedToFifteenFps = (*((byte*)cpuWarningInfo + 5)) != 0;
            reducedToSevenFps = (*((byte*)cpuWarningInfo + 6)) != 0;
            reducedToThreeFourthResolution = (*((byte*)cpuWarningInfo + 7)) != 0;
            reducedToHalfResolution = (*((byte*)cpuWarningInfo + 8)) != 0;
            reducedNumberOfDecodeStreams = (*((byte*)cpuWarningInfo + 9)) != 0;
            reducedToHalfEncodeFps = (*((byte*)cpuWarningInfo + 10)) != 0;
            reducedToThreeFourthEncodeResolution = (*((byte*)cpuWarningInfo + 11)) != 0;
            reducedToHalfEncodeResolution = (*((byte*)cpuWarningInfo + 12)) != 0;
        }
        public V5CPUWarningInfoCli()
        {
        }
        public V5CPUUsage_tag cpuUsageStatus;///< 現在のCPU利用状態（非CPU警告利用時の通知で使用）
        public bool reducedToThirtyFps;			///< 受信負荷抑制のため、30fps以下に減少させています。
        public bool reducedToFifteenFps;			///< 受信負荷抑制のため、15fps以下に減少させています。
        public bool reducedToSevenFps;			///< CPUの負荷軽減のため、受信中の相手のビデオフレームが 7フレーム/秒 以下に減少させています。
        public bool reducedToThreeFourthResolution;///< CPUの負荷軽減のため、受信中の相手のビデオの解像度が 3/4 に減少させています。
        public bool reducedToHalfResolution;		///< CPUの負荷軽減のため、受信中の相手のビデオの解像度が 1/2 に減少させています。
        public bool reducedNumberOfDecodeStreams;	///< CPUの負荷軽減のため、受信中の相手のビデオが描画サイズの小さい1/2に減少させています。
        public bool reducedToHalfEncodeFps;		///< 送信映像のフレーム数を30fpsから15fpsに抑制しています。
        public bool reducedToThreeFourthEncodeResolution;///< CPUの負荷軽減のため、送信映像の解像度を 3/4 に減少させています。
        public bool reducedToHalfEncodeResolution;///< CPUの負荷軽減のため、送信映像の解像度を 1/2 に減少させています。
    };

    /// <summary>
    /// 通信状態制限問い合わせのクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5StreamAlarmInfoCli
    {
        /// <summary>
        /// Reads fifteen one-byte flags at offsets 0 to 14, each nonzero byte becoming true. The 15
        /// bytes round up to 16 inside V5AppStreamAlarmCli, which places the next member at offset
        /// 16.
        /// </summary>
        unsafe public V5StreamAlarmInfoCli(V5StreamAlarmInfo_teg* streamAlarmInfo)
        {
            cpuUsage = (*(byte*)streamAlarmInfo) != 0;
            txBandWidth = (*((byte*)streamAlarmInfo + 1)) != 0;
            txDownSamplingResolutionBandWidth = (*((byte*)streamAlarmInfo + 2)) != 0;
            txDownSamplingFPSBandWidth = (*((byte*)streamAlarmInfo + 3)) != 0;
            txDownSamplingResolutionCPU = (*((byte*)streamAlarmInfo + 4)) != 0;
            txReducedFPSCPU = (*((byte*)streamAlarmInfo + 5)) != 0;
            rxSourcesReducedBandWidth = (*((byte*)streamAlarmInfo + 6)) != 0;
            lowPowerCPURxSourcesReduced = (*((byte*)streamAlarmInfo + 7)) != 0;
            rxFPSReducedCPU = (*((byte*)streamAlarmInfo + 8)) != 0;
            rxResolutionReducedCPU = (*((byte*)streamAlarmInfo + 9)) != 0;
            rxSourcesReducedCPU = (*((byte*)streamAlarmInfo + 10)) != 0;
            guiSafeModeEnabled = (*((byte*)streamAlarmInfo + 11)) != 0;
            acdc = (*((byte*)streamAlarmInfo + 12)) != 0;
            powerSaver = (*((byte*)streamAlarmInfo + 13)) != 0;
            usingProxy = (*((byte*)streamAlarmInfo + 14)) != 0;
        }
        public V5StreamAlarmInfoCli()
        {
        }
        public bool cpuUsage;						///< CPU使用率が高い状態か
        public bool txBandWidth;					///< 送信時黄色
        public bool txDownSamplingResolutionBandWidth;///< 最低帯域制限により送信解像度低下
        public bool txDownSamplingFPSBandWidth;	///< 最低帯域制限により送信フレームレート低下
        public bool txDownSamplingResolutionCPU;	///< CPU負荷により送信解像度低下
        public bool txReducedFPSCPU;				///< CPU負荷により送信フレームレート低下
        public bool rxSourcesReducedBandWidth;	///< 最低帯域制限により受信ソース数低下
        public bool lowPowerCPURxSourcesReduced;	///< 受信負荷抑制によりフレームレート・解像度変更
        public bool rxFPSReducedCPU;				///< CPU負荷により受信フレームレート変更
        public bool rxResolutionReducedCPU;		///< CPU負荷により受信解像度変更
        public bool rxSourcesReducedCPU;			///< CPU負荷により受信ソース数低下
        public bool guiSafeModeEnabled;			///< GUIセーフモードを利用しているか
        public bool acdc;							///< ACアダプタを使用して動作しているかどうか
        public bool powerSaver;					///< 省画面ビデオを利用しているかどうか
        public bool usingProxy;					///< プロキシ接続を利用しているかどうか
    };

    /// <summary>
    /// 参加者数上限超過警告のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5AppParticipantLimitCli
    {
        /// <summary>
        /// The native block begins with the 12-byte limit info, and the participant count follows
        /// at offset 12. Both member objects read from this one block, so the pointer must cover at
        /// least 16 bytes.
        /// </summary>
        unsafe public V5AppParticipantLimitCli(V5AppParticipantLimit_tag* appParticipantLimit)
        {
            participantLimitInfo = new V5ParticipantLimitInfoCli((V5ParticipantLimitInfo_tag*)appParticipantLimit);
            selectedParticipants = new V5SelectedParticipantsCli((V5SelectedParticipants_tag*)((byte*)appParticipantLimit + 12));
        }
        /// <summary>
        /// Sets both members to null explicitly; readers must check them before use.
        /// </summary>
        public V5AppParticipantLimitCli()
        {
            participantLimitInfo = null;
            selectedParticipants = null;
        }
        public V5ParticipantLimitInfoCli participantLimitInfo;			///< 通信環境の制限情報
        public V5SelectedParticipantsCli selectedParticipants;			///< 対象の参加者情報
    };

    /// <summary>
    /// CPU不足警告のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5AppCPUWarningCli
    {
        /// <summary>
        /// Layout: the 16-byte CPU warning block at 0, the 12-byte limit block at 16, and the
        /// participant count at 28 (16 + 12). The pointer must therefore cover at least 32 bytes.
        /// </summary>
        unsafe public V5AppCPUWarningCli(V5AppCPUWarning_tag* appCPUWarning)
        {
            cpuWarningInfo = new V5CPUWarningInfoCli((V5CPUWarningInfo_tag*)appCPUWarning);
            participantLimitInfo = new V5ParticipantLimitInfoCli((V5ParticipantLimitInfo_tag*)((byte*)appCPUWarning + 16));
            selectedParticipants = new V5SelectedParticipantsCli((V5SelectedParticipants_tag*)((byte*)appCPUWarning + 28));
        }
        /// <summary>
        /// Leaves all three members null for callers that assemble the warning themselves.
        /// </summary>
        public V5AppCPUWarningCli()
        {
            cpuWarningInfo = null;
            participantLimitInfo = null;
            selectedParticipants = null;
        }
        public V5CPUWarningInfoCli cpuWarningInfo;						///< CPU不足警告通知情報
        public V5ParticipantLimitInfoCli participantLimitInfo;			///< 通信環境の制限状態情報
        public V5SelectedParticipantsCli selectedParticipants;			///< 対象の参加者情報
    };

    /// <summary>
    /// 全参加者の通信状態制限状態結果のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5AppStreamAlarmCli
    {
        /// <summary>
        /// Uses the same offsets as V5AppCPUWarningCli: the alarm flags round up to 16 bytes, the
        /// limit info starts at 16 and the participant count at 28.
        /// </summary>
        unsafe public V5AppStreamAlarmCli(V5AppStreamAlarm_teg* appStreamAlarm)
        {
            streamAlarmInfo = new V5StreamAlarmInfoCli((V5StreamAlarmInfo_teg*)appStreamAlarm);
            participantLimitInfo = new V5ParticipantLimitInfoCli((V5ParticipantLimitInfo_tag*)((byte*)appStreamAlarm + 16));
            selectedParticipants = new V5SelectedParticipantsCli((V5SelectedParticipants_tag*)((byte*)appStreamAlarm + 28));
        }
        /// <summary>
        /// Leaves all three members at their default of null, so code that reads them must check
        /// first.
        /// </summary>
        public V5AppStreamAlarmCli()
        {
        }
        public V5StreamAlarmInfoCli streamAlarmInfo;						///< 通信状態制限問い合わせ
        public V5ParticipantLimitInfoCli participantLimitInfo;			///< 通信環境の制限状態情報
        public V5SelectedParticipantsCli selectedParticipants;			///< 対象の参加者情報
    };

    /// <summary>
    /// 共有パタン結果のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class SharingStateCli
    {
        public SharingStateCli()
        {
        }

        /// <summary>
        /// Reads the sharing type as a 4-byte int at offset 0 and the self-rendering flag as the
        /// byte at offset 4, where any nonzero value becomes true.
        /// </summary>
        unsafe public SharingStateCli(V5SharingState_tag* state)
        {
            type = (V5SharingType_tag)(*(int*)state);
            selfRenderingState = (*((byte*)state + 4)) != 0;
        }
        public V5SharingType_tag type;					///< 共有パタン
        public bool selfRenderingState;					///< セルフ描画の状態
    };

    /// <summary>
    /// 共有予定状態結果のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class PublishSharingStateCli
    {
        public PublishSharingStateCli()
        {
        }
        unsafe public PublishSharingStateCli(VM5PublishSharingState_tag* state)
        {
            // The display name is at offset 0 and the participant ID string at 24.
            // The enum field starts after the two 24-byte strings, at 48.
            displayName = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(state));
            pid = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr((byte*)state + 24));
            type = (VM5WillSharingType_tag)(*(int*)((byte*)state + 48));
            // The self-share flag is the single byte directly after the 4-byte enum, at 48 + 4.
            isSelfShare = (*((byte*)state + 52)) != 0;
        }
        public string displayName;						///< 共有選択者表示名
        public string pid;								///< 共有選択者参加者ユーザID
        public VM5WillSharingType_tag type;			///< 共有状態
        public bool isSelfShare;							///< セルフ共有の実施状態
    };
};

/// <summary>
/// ビデオ通信地点情報のクラス
/// @ingroup vrms5vidaddr_group
/// </summary>
public class V5VideoAddressCli
{
    public String AddressId;					///< 地点ID
    public String Protocol;						///< プロトコル種別
    public String Name;							///< 地点名
    public String SipUserName;					///< 地点番号
    public String IpAddress;						///< IPアドレス
};

/// <summary>
/// ビデオ通信地点情報リストのクラス
/// @ingroup vrms5vidaddr_group
/// </summary>
public class V5VideoAddressListCli
{
    public V5VideoAddressCli[] VideoAddressList;		///< ビデオ通信地点情報配列
};

/// <summary>
/// 国別番号情報のクラス
/// @ingroup vrms5vidaddr_group
/// </summary>
public class V5CountryCodeCli
{
    public String CountryId;
    public String Region;
    public String Name;
    public String Code;
};

/// @ingroup vrms5lite_trans_group
namespace Vrms5
{
    /// <summary>
    /// トランスレータ操作情報
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransOperateRequestCli
    {
        public String participantID;						///< 参加者ID
        public String evsatorCode;							///< ベースサーバ利用時の言語コード
        public String msApiCode;							///< Microsoft Translator API利用時の言語コード
        public bool isWritingDirectionRightToLeft;			///< 表示文章を右から左に表示するか
    };

    /// <summary>
    /// トランスレータ操作情報
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransOperateRequestInfoCli
    {
        public VM5TransOperationType_tag type;				///< 翻訳の操作
        public V5TransOperateRequestCli from;				///< 字幕を作成しているユーザの操作情報
        public V5TransOperateRequestCli to;				///< 操作したユーザ自身の操作情報
    };

    /// <summary>
    /// 翻訳結果操作情報
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransMessageRequestCli
    {
        public String message;							///< 翻訳文
        public String evsatorCode;						///< ベースサーバ利用時の言語コード
        public String msApiCode;						///< Microsoft Translator API利用時の言語コード
        public bool isWritingDirectionRightToLeft;		///< 表示文章を右から左に表示するか
    };

    /// <summary>
    /// 翻訳結果操作情報
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransMessageRequestInfoCli
    {
        public V5TransMessageRequestCli from;				///< 字幕を作成しているユーザが操作した翻訳文情報
        public V5TransMessageRequestCli to;				///< 操作したユーザ自身が操作した翻訳文情報
    };

    /// <summary>
    /// 加者音声情報
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransSpeechLangCli
    {
        /// <summary>
        /// Unlike the pointer-based translator structures, this one holds three 24-byte std::string
        /// fields: label at 0, evsatorCode at 24 and msApiCode at 48. The right-to-left flag is the
        /// byte at 72.
        /// </summary>
        unsafe public V5TransSpeechLangCli(VM5SpeechLang_tag* lang)
        {
            label = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(lang));
            evsatorCode = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr((byte*)lang + 24));
            msApiCode = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr((byte*)lang + 48));
            isWritingDirectionRightToLeft = *((byte*)lang + 72) != 0;
        }
        public String label;								///< 音声に対応する言語名
        public String evsatorCode;							///< ベースサーバ利用時の言語コード
        public String msApiCode;							///< Microsoft Translator API利用時の言語コード
        public bool isWritingDirectionRightToLeft;		///< 表示文章を右から左に表示するか
    };

    /// <summary>
    /// トランスレータ操作状態
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransOperateCli
    {
        public String displayName;						///< 操作したユーザ
        public String participantID;						///< 参加者ID
        public String evsatorCode;							///< ベースサーバ利用時の言語コード
        public String msApiCode;							///< Microsoft Translator API利用時の言語コード
        public bool isWritingDirectionRightToLeft;		///< 表示文章を右から左に表示するか
        public V5TransOperateCli() { } // filled by the engine stand-in
		unsafe public V5TransOperateCli(VM5TransOperate_tag* operate)
		{
			// This struct holds plain 4-byte char pointers rather than std::string, so fields step
			// by 4. The participant ID pointer is at offset 4.
			displayName   = Utf8UnicodeConverter.ToUnicode(*(sbyte**)operate);
			participantID = Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)operate + 4));
			evsatorCode     = Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)operate + 8));
			msApiCode     = Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)operate + 12));
			// The flag byte follows the four pointers (4 × 4 = 16). With 4-byte alignment the
			// block spans 20 bytes, the stride that V5TransOperateReceivedCli and
			// V5TransStateInfoCli use for their second block.
			isWritingDirectionRightToLeft = *((byte*)operate + 16) != 0;
		}
	};

    /// <summary>
    /// 操作通知
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransOperateReceivedCli
    {
        public V5TransOperateReceivedCli() { } // filled by the engine stand-in
        /// <summary>
        /// Reads a 4-byte operation type at offset 0, then two 20-byte operate blocks at 4 and 24
        /// (4 + 20).
        /// </summary>
        unsafe public V5TransOperateReceivedCli(VM5TransOperateReceived_tag* operate)
        {
            type = (VM5TransOperationType_tag)(*(int*)operate);
            fromOperate = new V5TransOperateCli((VM5TransOperate_tag*)((byte*)operate + 4));
            toOperate = new V5TransOperateCli((VM5TransOperate_tag*)((byte*)operate + 24));
        }
        public VM5TransOperationType_tag type;				///< 翻訳の操作
        public V5TransOperateCli fromOperate;				///< 字幕を作成しているユーザの操作情報
        public V5TransOperateCli toOperate;				///< 操作したユーザ自身の操作情報
    };

    /// <summary>
    /// トランスレータ操作状態
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransStateCli
    {
        public String displayName;						///< 操作したユーザ
        public String participantID;						///< 参加者ID
        public String evsatorCode;							///< ベースサーバ利用時の言語コード
        public String msApiCode;							///< Microsoft Translator API利用時の言語コード
        public bool isWritingDirectionRightToLeft;		///< 表示文章を右から左に表示するか
        public V5TransStateCli() { } // filled by the engine stand-in
        /// <summary>
        /// Uses the same layout as V5TransOperateCli: UTF-8 char pointers at 0, 4, 8 and 12, the
        /// direction byte at 16, and 20 bytes in all after rounding.
        /// </summary>
        unsafe public V5TransStateCli(VM5TransState_tag* state)
        {
            displayName = Utf8UnicodeConverter.ToUnicode(*(sbyte**)state);
            participantID = Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)state + 4));
            evsatorCode = Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)state + 8));
            msApiCode = Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)state + 12));
            isWritingDirectionRightToLeft = *((byte*)state + 16) != 0;
        }
    };
    /// <summary>
    /// 操作結果通知
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransStateInfoCli
    {
        public V5TransStateCli from;						///< 字幕を作成しているユーザの操作状態
        public V5TransStateCli to;							///< 操作したユーザ自身の操作状態
        /// <summary>
        /// Two 20-byte state blocks lie back to back, so the second one starts at offset 20.
        /// </summary>
        unsafe public V5TransStateInfoCli(VM5TransStateInfo_tag* stateInfo)
        {
            from = new V5TransStateCli((VM5TransState_tag*)stateInfo);
            to = new V5TransStateCli((VM5TransState_tag*)((byte*)stateInfo + 20));
        }
    };

    /// <summary>
    /// トランスレータ操作状態の履歴
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransStateLogCli
    {
        public String displayName;						///< 操作をした参加者の表示名
        public String evsatorCode;							///< ベースサーバ利用時の言語コード
        public String msApiCode;							///< Microsoft Translator API利用時の言語コード
        public bool isWritingDirectionRightToLeft;		///< 表示文章を右から左に表示するか
        public V5TransStateLogCli() { } // filled by the engine stand-in
        /// <summary>
        /// Reads three char pointers at 0, 4 and 8 and the direction byte at 12; rounded up, each
        /// log block takes 16 bytes.
        /// </summary>
        unsafe public V5TransStateLogCli(VM5TransStateLog_tag* stateLog)
        {
            displayName = Utf8UnicodeConverter.ToUnicode(*(sbyte**)stateLog);
            evsatorCode = Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)stateLog + 4));
            msApiCode = Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)stateLog + 8));
            isWritingDirectionRightToLeft = *((byte*)stateLog + 12) != 0;
        }
    };

    /// <summary>
    /// トランスレータ操作状態の履歴情報
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransStateLogInfoCli
    {
        public long timestamp;							///< 操作した時刻 (ループタイム)
        public VM5TransOperationType_tag type;			///< 翻訳の操作
        public V5TransStateLogCli from;					///< 字幕を作成しているユーザの操作状態
        public V5TransStateLogCli to;						///< 操作したユーザ自身の操作状態
        public V5TransStateLogInfoCli() { } // filled by the engine stand-in
        /// <summary>
        /// Reads an 8-byte timestamp at 0 and the operation type int at 8, then two 16-byte log
        /// blocks at 12 and 28 (12 + 16).
        /// </summary>
        unsafe public V5TransStateLogInfoCli(VM5TransStateLogInfo_tag* stateLogInfo)
        {
            timestamp = *(long*)stateLogInfo;
            type = (VM5TransOperationType_tag)(*(int*)((byte*)stateLogInfo + 8));
            from = new V5TransStateLogCli((VM5TransStateLog_tag*)((byte*)stateLogInfo + 12));
            to = new V5TransStateLogCli((VM5TransStateLog_tag*)((byte*)stateLogInfo + 28));
        }
    };

    /// <summary>
    /// 発声者の翻訳情報
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransSpeechCli
    {
        public String message;							///< 翻訳文
        public bool isWritingDirectionRightToLeft;		///< 表示文章を右から左に表示するか
        /// <summary>
        /// Reads one char pointer at 0 and the direction byte at 4, so each speech block spans 8
        /// bytes after rounding.
        /// </summary>
        unsafe public V5TransSpeechCli(VM5TransSpeech_tag* speech)
        {
            message = Utf8UnicodeConverter.ToUnicode(*(sbyte**)speech);
            isWritingDirectionRightToLeft = *((byte*)speech + 4) != 0;
        }
    };

    /// <summary>
    /// 発話情報の通知情報
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransSpeechInfoCli
    {
        public String displayName;						///< 翻訳先の参加者表示名
        public long timestamp;							///< 発話を受信した時刻 (ループタイム)
        public V5TransSpeechCli from;						///< 翻訳の翻訳情報
        public V5TransSpeechCli to;						///< 翻訳先の参加者の翻訳情報
		/// <summary>
		/// The fields are read out of declaration order: the timestamp is the 8-byte value at 0,
		/// the display name pointer sits at 8, and the two 8-byte speech blocks start at 12 and 20.
		/// </summary>
		unsafe public V5TransSpeechInfoCli(VM5TransSpeechInfo_tag* speechInfo)
		{
			displayName = Utf8UnicodeConverter.ToUnicode(*(sbyte**)((byte*)speechInfo + 8));
			timestamp   = *(Int64*)speechInfo;
			from        = new V5TransSpeechCli((VM5TransSpeech_tag*)((byte*)speechInfo + 12));
			to          = new V5TransSpeechCli((VM5TransSpeech_tag*)((byte*)speechInfo + 20));
		}
	};

    /// <summary>
    /// 操作通知
    /// @ingroup vrms5lite_group
    /// </summary>
    public class V5TransOperateInfoCli
    {
        public V5TransOperateInfoCli() { } // filled by the engine stand-in
        /// <summary>
        /// Shares its head with V5TransStateLogInfoCli (timestamp at 0, type at 8), but its parts
        /// are 20-byte state blocks, so the second one begins at 32 (12 + 20) instead of 28.
        /// </summary>
        unsafe public V5TransOperateInfoCli(VM5TransOperateInfo_tag* stateInfo)
        {
            type = (VM5TransOperationType_tag)(*(int*)((byte*)stateInfo + 8));
            timestamp = *(long*)stateInfo;
            from = new V5TransStateCli((VM5TransState_tag*)((byte*)stateInfo + 12));
            to = new V5TransStateCli((VM5TransState_tag*)((byte*)stateInfo + 32));
        }
        public VM5TransOperationType_tag type;				///< 翻訳の操作
        public long timestamp;							///< 操作を受信した時刻 (ループタイム)
        public V5TransStateCli from;						///< 字幕を作成しているユーザの操作状態
        public V5TransStateCli to;							///< 操作したユーザ自身の操作状態
    };
};

/// @ingroup vrms5lite_onetooneloopservice_group
namespace Vrms5
{
    /// <summary>
    /// 1to1Loop実行確認通知情報のクラス
    /// @ingroup vrms5OneToOneLoopApi_group
    /// </summary>
    public class VM5ConfirmJoinParticipantCli
    {
        /// <summary>
        /// Reads two consecutive 24-byte std::string fields: the display name at 0 and the token at
        /// 24.
        /// </summary>
        unsafe public VM5ConfirmJoinParticipantCli(VM5ConfirmJoinParticipant_tag* participant)
        {
            displayName = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(participant));
            token = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr((byte*)participant + 24));
        }
        public VM5ConfirmJoinParticipantCli()
        {
        }
        public String displayName;
        public String token;
    };

	/// <summary>
	/// 1to1Loop実行キャンセル通知情報のクラス
	/// @ingroup vrms5OneToOneLoopApi_group
	/// </summary>
	public class VM5CancelJoinParticipantCli
	{
		/// <summary>
		/// Reads the display name and token strings as in the confirm notice, then the result enum
		/// as a 4-byte int at offset 48, directly after the two strings.
		/// </summary>
		unsafe public VM5CancelJoinParticipantCli(VM5CancelJoinParticipant_tag* participant)
		{
			displayName = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(participant));
			token = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr((byte*)participant + 24));
			result = (VM5ConfirmJoinResult_tag)(*(int*)((byte*)participant + 48));
		}
		public VM5CancelJoinParticipantCli()
		{
		}
		public String displayName;
		public String token;
		public VM5ConfirmJoinResult_tag result;
	};

	/// <summary>
	/// 1to1Loop結果通知情報のクラス
	/// @ingroup vrms5OneToOneLoopApi_group
	/// </summary>
	public class VM5ResultJoinParticipantCli
	{
		/// <summary>
		/// Uses the same layout as the cancel notice: two 24-byte strings, then the result int at
		/// 48.
		/// </summary>
		unsafe public VM5ResultJoinParticipantCli(VM5ResultJoinParticipant_tag* participant)
		{
			displayName = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(participant));
			token = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr((byte*)participant + 24));
			result = (VM5ConfirmJoinResult_tag)(*(int*)((byte*)participant + 48));
		}
		public VM5ResultJoinParticipantCli()
		{
		}
		public String displayName;
		public String token;
		public VM5ConfirmJoinResult_tag result;
	};

	/// <summary>
	/// 1to1Loop実行確認通知情報のクラス
	/// @ingroup vrms5OneToOneLoopApi_group
	/// </summary>
	public class VM5AcceptJoinParticipantCli
	{
		public String displayName;
		public String token;
		public VM5ConfirmJoinResult_tag result;
	};

	/// <summary>
	/// リモートミュートコントール通知情報のクラス
	/// @ingroup vrms5OneToOneLoopApi_group
	/// </summary>
	public class VM5RemoteMuteControlInfoCli
	{
		/// <summary>
		/// Reads the display name string at 0, the device type as a 4-byte int at 24, and the mute
		/// state as the byte at 28, where any nonzero value becomes true.
		/// </summary>
		unsafe public VM5RemoteMuteControlInfoCli(VM5RemoteMuteControlInfo_tag* info)
		{
			displayName = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(info));
			device = (VM5RemoteMuteControlDeviceType_tag)(*(int*)((byte*)info + 24));
			muteState = (*((byte*)info + 28)) != 0;
		}
		public VM5RemoteMuteControlInfoCli()
		{
		}
		public String displayName;
		public VM5RemoteMuteControlDeviceType_tag device;
		public bool muteState;
	};

	/// <summary>
	/// リモートミュートコントール通知情報のクラス
	/// @ingroup vrms5OneToOneLoopApi_group
	/// </summary>
	public class VM5RemoteMuteControlStateCli
	{
		public VM5RemoteMuteControlDeviceType_tag device;
		public bool muteState;
		public String[] targets;
	};
};

/// @ingroup vrms5lite_overlay_group
namespace Vrms5
{
    /// <summary>
    /// オーバーレイポインタカーソル
    /// @ingroup vrms5lite_group
    /// </summary>
    public class VM5OverlayCursorCli
    {
        public VM5OverlayCursorCli()
        {
        }
        public double x;									///< x座標
        public double y;									///< y座標
    };

    /// <summary>
    /// ポインタカーソル受信情報のクラス
    /// @ingroup vrms5lite_group
    /// </summary>
    public class VM5RcvOverlayCursorCli
    {
        /// <summary>
        /// Reads a 24-byte pid string at 0, then x and y as 8-byte doubles at 24 and 32. The
        /// pointer must therefore cover at least 40 bytes.
        /// </summary>
        unsafe public VM5RcvOverlayCursorCli(VM5RcvOverlayCursor_tag* rcvPosition)
        {
            pid = Utf8UnicodeConverter.ToUnicode(NativeStdString.CStr(rcvPosition));
            x = *(double*)((byte*)rcvPosition + 24);
            y = *(double*)((byte*)rcvPosition + 32);
        }
        public String pid;									///< オーバーレイポインタカーソル
        public double x;									///< x座標
        public double y;									///< y座標
    };
}
namespace libv5liteWrapper
{
    /// <summary>
    /// Groups one sink reference per event category. The parameterless constructor leaves every
    /// sink null until a caller assigns it.
    /// </summary>
    public class EventISinkClis
    {
        public EventISinkClis()
        {
        }
        public IV5ConferenceEventSinkCli iV5ConferenceEventSinkCli;				///< 会議接続に関連したイベント通知用コールバック関数群
        public IV5ChatEventSinkCli iV5ChatEventSinkCli;							///< 会議参加者間のチャットメッセージに関連したイベント通知用コールバック関数群
        public IV5DeviceEventSinkCli iV5DeviceEventSinkCli;						///< ローカル端末のデバイス変更に関連したイベント通知用コールバック関数群
        public IVM5VoiceTranslationEventSinkCli iVM5VoiceTranslationEventSinkCli;///< ローカル端末の音声翻訳に関連したイベント通知用コールバック関数群
        public IV5ShareEventSinkCli iV5ShareEventSinkCli;						///< ローカル端末の共有に関連したイベント通知用コールバック関数群
        public IV5AudioEventSinkCli iV5AudioEventSinkCli;						///< ローカル端末の音声に関連したイベント通知用コールバック関数群
    };
};
