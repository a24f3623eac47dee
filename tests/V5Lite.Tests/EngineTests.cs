/*
 * Checks that FeatureFlags keeps a separate bit array per permission group. Updating the sharing
 * group raises its OnChange with that same observer and sets only the sharing flag that the set
 * bit maps to.
 */
using System.Collections;
using libv5liteWrapper;
using vrms5cli;
using Xunit;

namespace V5Lite.Tests
{
    public class EngineTests
    {
        [Fact]
        public void PermissionBitsAreReadFromTheirOwnGroupAndAChangeIsNoticed()
        {
            var flags = new FeatureFlags();
            IBitArrayObserver changed = null;
            flags.Sharing.OnChange += o => changed = o;

            // A three-bit array with only index 2 set. Index 2 is the bit the sharing-desktop flag
            // reads.
            var bits = new BitArray(3);
            bits.Set(2, true);
            ((BitArrayObserver)flags.Sharing).Update(bits);

            Assert.Same(flags.Sharing, changed);
            Assert.True(flags[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_SHARING_DESKTOP]);
            Assert.False(flags[V5DesktopSharePermissionIndex.V5_PERMISSION_BIT_IDX_DESKTOP_SHARE_OWNER]);
            // bit 2 of another group stays unset
            Assert.False(flags[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_ROOM_LOCK]);
            Assert.False(flags[V5WhiteboardPermissionIndex.V5_PERMISSION_BIT_IDX_WHITEBOARD_PORTAL_STORAGE_USABLE]);
        }
    }
}
