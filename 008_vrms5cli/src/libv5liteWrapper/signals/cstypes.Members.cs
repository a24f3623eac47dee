/*
 * Provides the managed side of native interop types: a UTF-8 decoder for NUL-terminated native
 * strings, a 32-bit permission bit array observer, the permission flag set built from nine
 * observers, and the owner of a native signal connection. A BitArrayObserver either gets its bits
 * from a native permission group and is connected to native change signals through a weak
 * reference, or it starts all false and takes new bits through Update, which raises its change
 * event.
 */
using System;
using System.Collections;
using System.Text;

namespace libv5liteWrapper
{
    /// <summary>
    /// conversion
    /// </summary>
    public partial class Utf8UnicodeConverter
    {
        /// <summary>
        /// NUL 終端の UTF-8 文字列を文字列に変換する
        /// </summary>
        unsafe public static string ToUnicode(sbyte* utf8)
        {
            int length = 0;
            // Counts bytes up to the first zero. For the bytes 'a', 'b', 0 the length is 2, and a
            // leading zero gives an empty string.
            while (utf8[length] != 0)
            {
                length++;
            }
            return new string(utf8, 0, length, Encoding.UTF8);
        }
    }

    public partial class BitArrayObserver
    {
        /// <summary>
        /// ネイティブの権限ビット列を持たない観測者。32 ビットすべて false で始まる
        /// </summary>
        public BitArrayObserver()
        {
            target = new BitArray(32);
        }

        /// <summary>
        /// 権限ビット列を置き換えて変更を通知する。count を超えるビットは false のまま
        /// </summary>
        public void Update(BitArray bits)
        {
            // A fresh 32-bit array replaces target, so a caller still holding the previous array
            // keeps its old bits. More than 32 input bits make Set throw
            // ArgumentOutOfRangeException before target changes, so no change is raised.
            BitArray new_target = new BitArray(32);
            for (int i = 0; i < bits.Count; i++)
            {
                new_target.Set(i, bits.Get(i));
            }
            target = new_target;
            raise_OnChange(this);
        }

        /// <summary>
        /// ネイティブのビット列の変更シグナルにこの観測者をつなぐ
        /// </summary>
        private static unsafe void listen(BitArrayObserver self, boost.bz* @unmanaged)
        {
            // Only a WeakReference reaches the native side, so the connection by itself does not
            // keep the observer alive. AutoDisconnect owns the returned connection.
            self.m_onChangeConnection = new signals.AutoDisconnect(Module1.ConnectObserver(@unmanaged, new WeakReference<BitArrayObserver>(self)));
        }
    }

    public partial class FeatureFlags
    {
        /// <summary>
        /// ネイティブの権限フラグから 9 つの権限グループの観測者を作る
        /// </summary>
        public unsafe FeatureFlags(V5NativeFeaturePermissions_tag* flags)
        {
            unmanaged = new vrms5tools.FeatureFlagsSharedPtr(Module1.GetFeatureFlags(flags));
            // Group indices 0 to 8 fill the fields in the order written here.
            conferenceOperation = new BitArrayObserver(Module1.GetPermissionGroup(flags, 0));
            quickEnquete = new BitArrayObserver(Module1.GetPermissionGroup(flags, 1));
            sharing = new BitArrayObserver(Module1.GetPermissionGroup(flags, 2));
            cameraDevice = new BitArrayObserver(Module1.GetPermissionGroup(flags, 3));
            microphoneDevice = new BitArrayObserver(Module1.GetPermissionGroup(flags, 4));
            speakerDevice = new BitArrayObserver(Module1.GetPermissionGroup(flags, 5));
            roomSetting = new BitArrayObserver(Module1.GetPermissionGroup(flags, 6));
            whiteboard = new BitArrayObserver(Module1.GetPermissionGroup(flags, 7));
            feature = new BitArrayObserver(Module1.GetPermissionGroup(flags, 8));
        }

        /// <summary>
        /// ネイティブの権限フラグを持たない権限フラグ。どのビットも false で始まる
        /// </summary>
        public FeatureFlags()
        {
            conferenceOperation = new BitArrayObserver();
            quickEnquete = new BitArrayObserver();
            sharing = new BitArrayObserver();
            cameraDevice = new BitArrayObserver();
            microphoneDevice = new BitArrayObserver();
            speakerDevice = new BitArrayObserver();
            roomSetting = new BitArrayObserver();
            whiteboard = new BitArrayObserver();
            feature = new BitArrayObserver();
        }
    }
}

namespace libv5liteWrapper.signals
{
    public partial class AutoDisconnect
    {
        public unsafe AutoDisconnect(boost.signals2.connection* connection)
        {
            p = connection;
        }
    }
}
