/*
 * Static helpers that work on native objects through raw pointers. Most of them read, write, zero
 * or swap 4-byte fields at fixed byte offsets, or return their argument unchanged so calls can be
 * chained. A few free nodes with fixed-size `delete` calls, walk linked node structures to search
 * them or tear them down, and copy a contiguous element range into a managed `string[]`. The
 * `V5DeviceEventSink` forwarders route native device-list, selection and unselection callbacks to
 * a managed `IV5DeviceEventSinkCli`, which is held through a `GCHandle` stored 4 bytes into the
 * sink. `fde` installs that target and `fdf` clears it, and each forwarder checks for a null
 * target before calling it.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Zeroes the first 4-byte field and returns `self`, so the call can be used inline where the
    /// zeroed object is needed.
    /// </summary>
    internal static unsafe boost.detail.weak_count* eqp(boost.detail.weak_count* self)
    {
        *((int*)self) = 0;
        return self;
    }

    /// <summary>
    /// The body is empty, so calling this has no effect on any of the three arguments.
    /// </summary>
    internal static void equ(boost.detail.sp_any_pointer first, boost.detail.sp_any_pointer second, boost.detail.sp_any_pointer third)
    {
    }

    /// <summary>
    /// Returns `self` unchanged; the tag argument only picks this overload and is never read. The
    /// next two methods follow the same pattern.
    /// </summary>
    internal static unsafe boost.none_t* erk(boost.none_t* self, boost.none_t.init_tag tag)
    {
        return self;
    }

    internal static unsafe boost.optional_ns.in_place_init_t* erl(boost.optional_ns.in_place_init_t* self, boost.optional_ns.in_place_init_t.init_tag tag)
    {
        return self;
    }

    internal static unsafe boost.optional_ns.in_place_init_if_t* erm(boost.optional_ns.in_place_init_if_t* self, boost.optional_ns.in_place_init_if_t.init_tag tag)
    {
        return self;
    }

    internal static unsafe picojson.value* ern(picojson.value* self)
    {
        *((int*)self) = 0;
        return self;
    }

    /// <summary>
    /// Passes the address of `erp` to `_atexit_m` as an unmanaged function pointer; `fci` below
    /// does the same for `fcj`.
    /// </summary>
    internal static unsafe void ero()
    {
        _atexit_m((delegate*<void>)(&erp));
    }

    /// <summary>
    /// Runs `efs` on the object first, then calls `delete` with a 12-byte size only when bit 0 of
    /// `flags` is set. For example, `flags` = 1 calls `efs` and then `delete`, while `flags` = 0 or
    /// 2 only calls `efs`. The same address is returned either way.
    /// </summary>
    internal static unsafe void* ert(std.eg* self, uint flags)
    {
        efs(self);
        if ((flags & 1U) != 0U)
        {
            delete(self, 12U);
        }
        return self;
    }

    /// <summary>
    /// Same shape as `ert`: `err` runs first, and `delete` with 16 bytes follows only when bit 0 of
    /// `flags` is set.
    /// </summary>
    internal static unsafe void* erw(picojson.value *self, uint flags)
    {
        err(self);
        if ((flags & 1) != 0)
        {
            delete((void*)self, 16);
        }
        return self;
    }

    /// <summary>
    /// Copies a contiguous range into a managed array. The int at offset 0 of `from` is the start
    /// address and the int at offset 4 is the end address, and each element takes 24 bytes. Every
    /// element is converted with `Utf8UnicodeConverter.ToUnicode` into the matching array slot.
    /// </summary>
    internal static unsafe string[] erx(std.cd* from)
    {
        uint num = 0U;
        int begin = *(int*)from;
        // The element count is the byte span divided by 24. For example, start 1000 and end 1072
        // give 72 / 24 = 3 elements, read at offsets 0, 24 and 48.
        int count = (*(int*)((nint)from + 4) - begin) / 24;
        int offset;
        std.bx* ptr2;
        string[] result = new string[count];
        num = 0U;
        // Both sides are compared as unsigned values. A zero count skips the loop, and the method
        // returns an empty array. An equal start and end give that empty result.
        if (0U < (uint)count)
        {
            offset = 0;
            do
            {
                ptr2 = (std.bx*)(offset + begin);
                sbyte* ptr3 = (sbyte *)ptr2;
                // When the int at element offset 20 is 16 or more, the characters are read through
                // the pointer stored in the element's first 4 bytes. Otherwise they are read from
                // the element's own bytes, starting at its first byte.
                if (16U <= (uint) *(int *)((void *)((nint) ptr2 + 20)))
                    ptr3 = (sbyte*)(*(int *)ptr2);
                result[(int) num] = libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(ptr3);
                ++num;
                offset += 24;
                // The start address is read again on every pass, and the loop condition recomputes
                // the count from both fields. A change to the range during conversion is therefore
                // picked up by the next test, while `result` keeps the size it had at the start.
                begin = *(int*)from;
            }
            while (num < (uint)((*(int*)((void*)((nint)from + 4)) - begin) / 24));
        }
        return result;
    }

    /// <summary>
    /// Returns the pointer stored in the first 4 bytes of `self`. The accessors `esd`, `esp`,
    /// `est`, `eth`, `etr`, `ets`, `eua`, `eub`, `euq` and `exu` below work the same way with other
    /// result types.
    /// </summary>
    internal static unsafe vrms5.ca* ery(boost.bz* self)
    {
        return (vrms5.ca*)(*(int*)self);
    }

    /// <summary>
    /// Zeroes both 4-byte fields at offsets 0 and 4 and returns `self`; `esg`, `eun`, `eyt` and
    /// `fbf` do the same for their types.
    /// </summary>
    internal static unsafe boost.ew* esc(boost.ew* self)
    {
        *((int*)self) = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe boost.signals2.detail.foreign_weak_ptr_impl_base* esd(boost.fp* self)
    {
        return (boost.signals2.detail.foreign_weak_ptr_impl_base*)(*(int*)self);
    }

    /// <summary>
    /// Stores `p` into the first 4 bytes, which is the field `esd` reads back.
    /// </summary>
    internal static unsafe boost.fp* esf(boost.fp* self, boost.signals2.detail.foreign_weak_ptr_impl_base* p)
    {
        *(int*)self = (int)p;
        return self;
    }

    internal static unsafe boost.et* esg(boost.et* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe void esh(std.ft* self)
    {
        esu(self);
    }

    /// <summary>
    /// Returns the fixed value 32 whatever `self` holds.
    /// </summary>
    internal static unsafe uint esj(std.fj* self)
    {
        return 32U;
    }

    /// <summary>
    /// Tests one bit in an array of 32-bit words that starts at `self`. The word index is `_Pos
    /// &gt;&gt; 5`, which becomes a byte offset of `(_Pos &gt;&gt; 5) * 4`, and the bit inside that
    /// word is `1 &lt;&lt; _Pos`.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool esk(std.fj* self, uint _Pos)
    {
        byte result;
        // C# masks an `int` shift count to its low 5 bits, so `1 << 37` equals `1 << 5` = 32. For
        // `_Pos` = 37, the code reads the word at byte offset 4 and tests its bit 5.
        if ((1 << (int)_Pos & *(int*)((nint)self + (int)((_Pos >> 5) * 4U))) == 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result != 0;
    }

    /// <summary>
    /// Two objects compare as unequal when their first 4-byte fields differ; `esz` is the equality
    /// counterpart.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool esl(std.gj* self, std.gj* _Right)
    {
        return *(int*)self != *(int*)_Right;
    }

    /// <summary>
    /// Copies the first field of `self` into `result` and returns `result`, so the caller owns
    /// where the copy lives.
    /// </summary>
    internal static unsafe std.gl* esm(std.gk* self, std.gl* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    internal static unsafe boost.exception_detail.error_info_container* esp(boost.exception_detail.ie* self)
    {
        return (boost.exception_detail.error_info_container*)(*(int*)self);
    }

    /// <summary>
    /// Hands the first field of `x` to `etg` to apply to `self`. Nothing else from `x` is read.
    /// </summary>
    internal static unsafe boost.exception_detail.ie *esq(boost.exception_detail.ie *self, boost.exception_detail.ie *x)
    {
        etg(self, *(int *)x);
        return self;
    }

    internal static unsafe boost.exception_detail.ie *ess(boost.exception_detail.ie *self)
    {
        *(int *)self = 0;
        return self;
    }

    internal static unsafe boost.signals2.detail.jg* est(boost.ip* self)
    {
        return (boost.signals2.detail.jg*)(*(int*)self);
    }

    /// <summary>
    /// The field at offset 36 is the one that `esw` clears, `eti` sets, `etj` reads and `etk`
    /// compares. This method reports whether that field is zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool esv(std.ft* self)
    {
        return *(int*)((nint)self + 36) == 0;
    }

    internal static unsafe std.ft* esw(std.ft* self)
    {
        *(int*)((nint)self + 36) = 0;
        return self;
    }

    /// <summary>
    /// Same bit test as `esk`: word `_Pos &gt;&gt; 5`, bit `_Pos` masked to 5 bits.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool esy(std.fj* self, uint _Pos)
    {
        byte result;
        if ((1 << (int)_Pos & *(int*)((nint)self + (int)((_Pos >> 5) * 4U))) == 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool esz(std.gj* self, std.gj* _Right)
    {
        return *(int*)self == *(int*)_Right;
    }

    /// <summary>
    /// Records `_Pnode` in the first field; `_Plist` is accepted but not stored. `etm`, `etu`,
    /// `euc` (three-argument form), `eut` (three-argument form) and `evd` (three-argument form) do
    /// the same.
    /// </summary>
    internal static unsafe std.gl* eta(std.gl* self, std.kc* _Pnode, std.kd* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    internal static unsafe std.kd* etb(std.kg* self)
    {
        return (std.kd*)self;
    }

    internal static unsafe std.kf* etc(std.kg* self)
    {
        return (std.kf*)self;
    }

    /// <summary>
    /// Frees the node whose address sits in the first field of `self`, through `ewl`, which deletes
    /// 56 bytes.
    /// </summary>
    internal static unsafe void etd(std.kg* self)
    {
        ewl((std.kf*)self, (std.kc*)(*(int*)self));
    }

    internal static unsafe boost.signals2.mutex* eth(boost.lh* self)
    {
        return (boost.signals2.mutex*)(*(int*)self);
    }

    internal static unsafe void eti(std.ft* self, std.lo* _Ptr)
    {
        *(int*)((nint)self + 36) = (int)_Ptr;
    }

    internal static unsafe std.lo* etj(std.ft* self)
    {
        return (std.lo*)(*(int*)((nint)self + 36));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool etk(std.ft* self)
    {
        // True only when the offset-36 field holds the address of `self` itself, which is a
        // different case from the zero that `esv` tests for.
        return *(int*)((nint)self + 36) == (nint)self;
    }

    internal static unsafe std.gj* etm(std.gj* self, std.kc* _Pnode, std.kd* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    internal static unsafe void etn(std.kg* self, std.kc* _Pnode)
    {
        ewl((std.kf*)self, _Pnode);
    }

    internal static unsafe boost.signals2.detail.jg.invocation_state* etr(boost.mt* self)
    {
        return (boost.signals2.detail.jg.invocation_state*)(*(int*)self);
    }

    internal static unsafe boost.signals2.detail.mw* ets(boost.mq* self)
    {
        return (boost.signals2.detail.mw*)(*(int*)self);
    }

    internal static unsafe void* ett(std.ft* self)
    {
        return self;
    }

    internal static unsafe void* gxz(std.ft* self)
    {
        return self;
    }

    internal static unsafe std.gi* etu(std.gi* self, std.kc* _Pnode, std.kd* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    internal static unsafe std.kc** etw(std.kd* self)
    {
        return (std.kc**)(*(int*)self);
    }

    internal static unsafe std.kf* gxy(std.kg* self)
    {
        return (std.kf*)self;
    }

    /// <summary>
    /// Replaces the first field with whatever `euk` returns for `self`.
    /// </summary>
    internal static unsafe void etx(std.kg* self)
    {
        *(int*)self = (int)euk(self);
    }

    internal static unsafe boost.signals2.detail.mu* eua(boost.nm* self)
    {
        return (boost.signals2.detail.mu*)(*(int*)self);
    }

    internal static unsafe boost.signals2.mutex* eub(boost.lh* self)
    {
        return (boost.signals2.mutex*)(*(int*)self);
    }

    internal static unsafe std.nn* euc(std.nn* self)
    {
        *((int*)self) = 0;
        return self;
    }

    /// <summary>
    /// `eud` and `eue` differ only in the search call: `ewo` here and `ewp` next. Each writes the
    /// node address into `result`.
    /// </summary>
    internal static unsafe std.nn* eud(std.no* self, std.nn* result, std.mv* _Keyval)
    {
        *(int*)result = (int)ewo(self, _Keyval);
        return result;
    }

    internal static unsafe std.nn* eue(std.no* self, std.nn* result, std.mv* _Keyval)
    {
        *(int*)result = (int)ewp(self, _Keyval);
        return result;
    }

    /// <summary>
    /// Copies the field at offset 4 of `self` into `result`; the `std.nr` overload further down
    /// does the same.
    /// </summary>
    internal static unsafe std.nn* euf(std.no* self, std.nn* result)
    {
        *(int*)result = *(int*)((nint)self + 4);
        return result;
    }

    internal static unsafe std.gj* etv(std.gj* self)
    {
        eux((std.gi*)self);
        return self;
    }

    /// <summary>
    /// Returns the address 8 bytes past the pointer stored in `self`, not the value found there.
    /// For example, a stored 0x1000 yields 0x1008. `euj` adds 4 instead, and `evx` and `evy` repeat
    /// this for another type.
    /// </summary>
    internal static unsafe std.kc** eui(std.kd* self)
    {
        return (std.kc**)(*(int*)self + 8);
    }

    internal static unsafe std.kc** euj(std.kd* self)
    {
        return (std.kc**)(*(int*)self + 4);
    }

    /// <summary>
    /// Swaps both 4-byte fields between `self` and `other`, each through a temporary, so neither
    /// value is lost. `exn` is identical for another type.
    /// </summary>
    internal static unsafe void eum(boost.nl* self, boost.nl* other)
    {
        var p = *(int*)self;
        *(int*)self = *(int*)other;
        *(int*)other = p;
        boost.detail.sp_counted_base* v = (boost.detail.sp_counted_base*)(*(int*)((nint)other + 4));
        *(int*)((nint)other + 4) = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = (int)v;
    }

    internal static unsafe boost.nl* eun(boost.nl* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe boost.signals2.detail.jg.invocation_state* euq(boost.mt* self)
    {
        return (boost.signals2.detail.jg.invocation_state*)(*(int*)self);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eur(std.nr* self, std.nr* _Right)
    {
        return *(int*)self != *(int*)_Right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eus(std.nr* self, std.nr* _Right)
    {
        return *(int*)self == *(int*)_Right;
    }

    internal static unsafe std.nr* eut(std.nr* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Returns the address 16 bytes into the node whose address is in `self`. `eve`, `evf`, `evh`
    /// and `exo` use the same offset 16.
    /// </summary>
    internal static unsafe std.ns* euu(std.nn* self)
    {
        return (std.ns*)(*(int*)self + 16);
    }

    internal static unsafe std.nn* euc(std.nn* self, std.nt* _Pnode, std.nu* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    internal static unsafe std.nt** euv(std.nu* self)
    {
        return (std.nt**)(*(int*)self);
    }

    internal static unsafe std.nu* euw(std.nv* self)
    {
        return (std.nu*)((nint)self + 4);
    }

    internal static unsafe std.od *evd(std.od *self)
    {
        *(int *)self = 0;
        return self;
    }

    internal static unsafe std.ns* eve(std.nr* self)
    {
        return (std.ns*)(*(int*)self + 16);
    }

    internal static unsafe std.nr* eut(std.nr* self, std.nt* _Pnode, std.nu* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    internal static unsafe std.ns* evf(std.nn* self)
    {
        return (std.ns*)(*(int*)self + 16);
    }

    internal static unsafe std.od* evd(std.od* self, std.nt* _Pnode, std.nu* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    internal static unsafe std.nr* evg(std.nr* self)
    {
        evo((std.od *)self);
        return self;
    }

    internal static unsafe std.ns* evh(std.nr* self)
    {
        return (std.ns*)(*(int*)self + 16);
    }

    internal static unsafe std.nn* evi(std.nn* self)
    {
        evo((std.od *)self);
        return self;
    }

    internal static unsafe std.nr* euf(std.no* self, std.nr* result)
    {
        *(int*)result = *(int*)((nint)self + 4);
        return result;
    }

    internal static unsafe int* evm(boost.om* self)
    {
        return (int*)((nint)self + 4);
    }

    internal static unsafe int* evn(boost.optional_detail.oq* self)
    {
        return (int*)((nint)self + 4);
    }

    internal static unsafe std.nu* gya(std.nv* self)
    {
        return (std.nu*)((nint)self + 4);
    }

    internal static unsafe std.ot* evp(std.nv* self)
    {
        return (std.ot*)((nint)self + 4);
    }

    /// <summary>
    /// Frees the node whose address is stored at offset 4 of `self`; the allocator argument given
    /// to `ewx` is not used by it.
    /// </summary>
    internal static unsafe void evq(std.nv* self)
    {
        ewx((std.ot*)((nint)self + 4), (std.nt*)(*(int*)((nint)self + 4)));
    }

    internal static unsafe void evt(std.nv* self, std.nt* _Pnode)
    {
        ewx((std.ot*)((nint)self + 4), _Pnode);
    }

    internal static unsafe std.ot* gyb(std.nv* self)
    {
        return (std.ot*)((nint)self + 4);
    }

    internal static unsafe std.nt** evx(std.nu* self)
    {
        return (std.nt**)(*(int*)self + 8);
    }

    internal static unsafe std.nt** evy(std.nu* self)
    {
        return (std.nt**)(*(int*)self + 4);
    }

    /// <summary>
    /// Frees a linked node structure. Starting at `_Rootnode`, it recurses into the link at offset
    /// 8, then follows the link at offset 0 in a loop. It stops at any node whose byte at offset 13
    /// is nonzero, so that node is never freed.
    /// </summary>
    internal static unsafe void evz(std.no* self, std.nt* _Rootnode)
    {
        var p = _Rootnode;
        // A nonzero flag byte at offset 13 on the starting node ends the call at once, with
        // nothing freed.
        if (*(sbyte*)((nint)_Rootnode + 13) == 0)
        {
            var ptr = (std.no*)((nint)self + 4);
            do
            {
                evz(self, (std.nt*)(*(int*)((nint)p + 8)));
                // The offset-0 link is read before the current node is freed, because `ewx`
                // deletes that node's 32 bytes and its links can no longer be read afterwards.
                p = (std.nt*)(*(int*)p);
                ewx((std.ot*)ptr, _Rootnode);
                _Rootnode = p;
            } while (*(sbyte*)((nint)p + 13) == 0);
        }
    }

    /// <summary>
    /// The allocator argument is ignored; the node is freed with a fixed size of 56 bytes.
    /// </summary>
    internal static unsafe void ewl(std.kf* _Al, std.kc* _Ptr)
    {
        delete(_Ptr, 56U);
    }

    /// <summary>
    /// Searches down from the node addressed at offset 4 of `self`, starting at that node's
    /// offset-4 link, and stops at a node whose byte 13 is nonzero. The key of each visited node
    /// sits 16 bytes into it. The result is the last visited node for which `gnx(key, _Keyval)`
    /// returned false, or the starting node if there was none.
    /// </summary>
    internal static unsafe std.nt* ewp(std.no* self, std.mv* _Keyval)
    {
        std.nt* ptr = (std.nt*)(*(int*)((nint)self + 4));
        std.nt* value = (std.nt*)(*(int*)((nint)ptr + 4));
        std.nt* result;
        if (*(sbyte*)((nint)value + 13) != 0)
        {
            result = ptr;
        }
        else
        {
            std.nt* value2;
            do
            {
                // When `gnx` returns true for this node's key, the search moves along the offset-8
                // link without recording the node.
                if (gnx((boost.signals2.detail.of*)self, (std.mv*)((nint)value + 16), _Keyval))
                {
                    value2 = (std.nt*)(*(int*)((nint)value + 8));
                }
                else
                {
                    // Otherwise this node becomes the current candidate and the search moves along
                    // the offset-0 link. A later false from `gnx` overwrites the candidate.
                    ptr = (std.nt*)((nint)value);
                    value2 = (std.nt*)(*(int*)((nint)value));
                }
                value = value2;
            } while (*(sbyte*)((nint)value + 13) == 0);
            result = ptr;
        }
        return result;
    }

    /// <summary>
    /// Copies `_Where` into a local `std.nr` and forwards it to `evu`, which fills `result`.
    /// </summary>
    internal static unsafe std.nn* ewq(std.no* self, std.nn* result, std.nn _Where)
    {
        std.nr position = _Where;
        evu((std.no*)self, result, position);
        return result;
    }

    /// <summary>
    /// Forwards to `eyh` with `false` and a default tag, returning `result` after `eyh` fills it.
    /// </summary>
    internal static unsafe std.pj* ewr(std.no* self, std.pj* result, std.ns* _Val)
    {
        std._Not_a_node_tag tag;
        eyh((std.no*)self, result, false, _Val, tag);
        return result;
    }

    internal static unsafe std.pj* ewv(std.oh* self, std.pj* result, std.mv* _Keyval)
    {
        eyl((std.oh*)self, result, _Keyval);
        return result;
    }

    /// <summary>
    /// The allocator argument is ignored; the node is freed with a fixed size of 32 bytes.
    /// </summary>
    internal static unsafe void ewx(std.ot* _Al, std.nt* _Ptr)
    {
        delete((void*)_Ptr, 32);
    }

    /// <summary>
    /// True when the first 4-byte field is zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool exl(boost.nl* self)
    {
        return *(int*)self == 0;
    }

    internal static unsafe void exn(boost.mt* self, boost.mt* other)
    {
        var p = *(int*)self;
        *(int*)self = *(int*)other;
        *(int*)other = p;
        boost.detail.sp_counted_base* v = (boost.detail.sp_counted_base*)(*(int*)((nint)other + 4));
        *(int*)((nint)other + 4) = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = (int)v;
    }

    /// <summary>
    /// The key lives 16 bytes into a node, the same offset `ewp` uses when it passes keys to `gnx`.
    /// </summary>
    internal static unsafe std.mv* exo(std.no* self, std.nt* _Pnode)
    {
        return (std.mv*)((nint)_Pnode + 16);
    }

    /// <summary>
    /// Comparison used for keys, delegated directly to `gnx` with `self` cast to its parameter
    /// type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool exp(std.no* self, std.mv* _Left, std.mv* _Right)
    {
        return gnx((boost.signals2.detail.of*)self, _Left, _Right);
    }

    /// <summary>
    /// Clears only the first byte, leaving the rest of the object as it was; `exv` does the same.
    /// </summary>
    internal static unsafe boost.om* exr(boost.om* self)
    {
        *(sbyte *)self = 0;
        return self;
    }

    internal static unsafe std.kd* gxx(std.kg* self)
    {
        return (std.kd*)self;
    }

    /// <summary>
    /// Returns `result` without writing to it.
    /// </summary>
    internal static unsafe std.kh* exs(std.gk* self, std.kh* result)
    {
        return result;
    }

    internal static unsafe uint ext(std.gk* self)
    {
        return (uint)(*(int*)((nint)self + 4));
    }

    internal static unsafe boost.signals2.fc* exu(boost.nl* self)
    {
        return (boost.signals2.fc*)(*(int*)self);
    }

    internal static unsafe boost.optional_detail.oq* exv(boost.optional_detail.oq* self)
    {
        *(sbyte*)self = 0;
        return self;
    }

    internal static unsafe boost.signals2.detail.of* exw(std.nv* self)
    {
        return (boost.signals2.detail.of*)self;
    }

    internal static unsafe std.mv* exx(std.no* self, std.ns* _Val)
    {
        return (std.mv*)_Val;
    }

    internal static unsafe std.kh* exy(std.kg* self)
    {
        return (std.kh*)self;
    }

    internal static unsafe boost.et* exz(boost.et* t)
    {
        return t;
    }

    internal static unsafe boost.fn* eya(boost.fn* t)
    {
        return t;
    }

    /// <summary>
    /// Zeroes both fields, then replaces the first with `euk(self)`, so the second field stays
    /// zero. `_Parg` and `_Al` are not read.
    /// </summary>
    internal static unsafe std.kg* eyc(std.kg* self, std.kh* _Parg, std.kf* _Al)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)self = (int)euk(self);
        return self;
    }

    internal static void eye()
    {
    }

    internal static void eyf()
    {
    }

    internal static unsafe std.mv* eyo(std.ns* _Val)
    {
        return (std.mv*)_Val;
    }

    internal static unsafe std.nn* eyp(std.nn* self)
    {
        eyw((std.od *)self);
        return self;
    }

    internal static unsafe boost.signals2.detail.of* gyc(std.nv* self)
    {
        return (boost.signals2.detail.of*)self;
    }

    /// <summary>
    /// Stores the result of `eyv(self)` into the field at offset 4.
    /// </summary>
    internal static unsafe void eyq(std.nv* self)
    {
        *(int*)((nint)self + 4) = (int)eyv(self);
    }

    internal static unsafe void eyr(std.no* self, std._Not_a_node_tag tag)
    {
    }

    /// <summary>
    /// Returns the int at offset 8 of `self` as an unsigned value.
    /// </summary>
    internal static unsafe uint eys(std.no* self)
    {
        return (uint)(*(int*)((nint)self + 8));
    }

    internal static unsafe std.kd* eyt(std.kd* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe std.nr* eyu(std.nr* self)
    {
        eyw((std.od *)self);
        return self;
    }

    /// <summary>
    /// Returns `self` without touching it or `target`; the remaining overloads through `ezl`, along
    /// with `fat` and `fau`, behave the same way.
    /// </summary>
    internal static unsafe boost.detail.sp_any_pointer* eyy(boost.detail.sp_any_pointer* self, boost.ev* target)
    {
        return self;
    }

    internal static unsafe boost.detail.sp_any_pointer* eyz(boost.detail.sp_any_pointer* self, boost.signals2.detail.trackable_pointee* target)
    {
        return self;
    }

    internal static unsafe boost.detail.sp_any_pointer* ezc(boost.detail.sp_any_pointer* self, boost.mq* target)
    {
        return self;
    }

    internal static unsafe boost.detail.sp_any_pointer* ezd(boost.detail.sp_any_pointer* self, boost.signals2.detail.mw* target)
    {
        return self;
    }

    internal static unsafe boost.detail.sp_any_pointer* ezg(boost.detail.sp_any_pointer* self, boost.nl* target)
    {
        return self;
    }

    internal static unsafe boost.detail.sp_any_pointer* ezh(boost.detail.sp_any_pointer* self, boost.signals2.fc* target)
    {
        return self;
    }

    internal static unsafe boost.detail.sp_any_pointer* ezk(boost.detail.sp_any_pointer* self, boost.nm* target)
    {
        return self;
    }

    internal static unsafe boost.detail.sp_any_pointer* ezl(boost.detail.sp_any_pointer* self, boost.signals2.detail.mu* target)
    {
        return self;
    }

    /// <summary>
    /// Stores the address `value` in the first field; `faw`, `fbl` and `fbr` do the same.
    /// </summary>
    internal static unsafe std.qv* ezm(std.qv* self, std.mv* value)
    {
        *(int*)self = (int)value;
        return self;
    }

    /// <summary>
    /// Builds a node through `fax` from the three construction arguments. It then hands `fay` the
    /// position, the address 16 bytes into that node, and the node itself, and `fay` fills
    /// `result`.
    /// </summary>
    internal static unsafe std.nn* ezn(std.no* self, std.nn* result, std.nr _Where, std.piecewise_construct_t* __unnamed002, std.qv* __unnamed003, std.du* __unnamed004)
    {
        var pnode = fax((std.nv*)self, __unnamed002, __unnamed003, __unnamed004);
        fay((std.no*)self, result, _Where, (std.ns*)((nint)pnode + 16), pnode);
        return result;
    }

    /// <summary>
    /// Returns a pointer to whichever pointed-to value is larger. On a tie, `_Left` is returned,
    /// because the test is `&gt;=`.
    /// </summary>
    internal static unsafe uint* ezp(uint* _Left, uint* _Right)
    {
        uint* result;
        if (*_Left >= *_Right)
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }

    /// <summary>
    /// Returns null whatever it is given; each of the three-method groups for `qy`, `qz`, `ra`,
    /// `rd` and `rg` contains such null-returning members.
    /// </summary>
    internal static unsafe void* ezq(boost.detail.qy* self)
    {
        return null;
    }

    internal static unsafe void* ezr(boost.detail.qy* self, type_info* type)
    {
        return null;
    }

    internal static unsafe void* ezs(boost.detail.qy* self, type_info* type)
    {
        return null;
    }

    /// <summary>
    /// Passes the pointer stored at offset 12 to `fav`, which skips a null pointer.
    /// </summary>
    internal static unsafe void ezt(boost.detail.qy* self)
    {
        fav((boost.signals2.detail.mu*)(*(int*)((nint)self + 12)));
    }

    internal static unsafe void* ezv(boost.detail.qz* self)
    {
        return null;
    }

    internal static unsafe void* ezw(boost.detail.qz* self, type_info* type)
    {
        return null;
    }

    internal static unsafe void* ezx(boost.detail.qz* self, type_info* type)
    {
        return null;
    }

    /// <summary>
    /// Passes the int at offset 12 to `far` without converting it to a pointer.
    /// </summary>
    internal static unsafe void ezy(boost.detail.qz* self)
    {
        far(*(int*)((nint)self + 12));
    }

    internal static unsafe void* faa(boost.detail.ra* self)
    {
        return null;
    }

    internal static unsafe void* fab(boost.detail.ra* self, type_info* type)
    {
        return null;
    }

    internal static unsafe void* fac(boost.detail.ra* self, type_info* type)
    {
        return null;
    }

    internal static unsafe void* faf(boost.detail.rd* self)
    {
        return null;
    }

    internal static unsafe void* fag(boost.detail.rd* self, type_info* type)
    {
        return null;
    }

    internal static unsafe void* fah(boost.detail.rd* self, type_info* type)
    {
        return null;
    }

    /// <summary>
    /// Deletes the address stored at offset 12 with a size of 1.
    /// </summary>
    internal static unsafe void fai(boost.detail.rd* self)
    {
        delete((void*)(*(int*)((nint)self + 12)), 1);
    }

    /// <summary>
    /// Returns a fixed constant whatever `self` holds.
    /// </summary>
    internal static unsafe uint fak(std.no* self)
    {
        return 134217727U;
    }

    internal static unsafe boost.mpl.re* fam(boost.qo* self)
    {
        return (boost.mpl.re*)ccr;
    }

    internal static unsafe void fan(boost.signals2.detail.trackable_pointee* x)
    {
        delete((void*)x, 1);
    }

    /// <summary>
    /// Forwards only `_Val` to `fbi`; the two tag arguments just select this overload. `faq` and
    /// `faz` forward to `fbj` and `fbo` in the same way.
    /// </summary>
    internal static unsafe std.kc* fao(std.gk* self, std.fe* _Val, std.gk._Copy_tag __unnamed001, std.ef __unnamed002)
    {
        return fbi((std.kg*)self, (std.fe*)_Val);
    }

    internal static unsafe std.nt* faq(std.no* self, std._Not_a_node_tag __unnamed000, std.ns* _Val)
    {
        return fbj((std.nv*)self, _Val);
    }

    internal static unsafe boost.detail.sp_any_pointer* fat(boost.detail.sp_any_pointer* self, boost.mt* target)
    {
        return self;
    }

    internal static unsafe boost.detail.sp_any_pointer* fau(boost.detail.sp_any_pointer* self, boost.signals2.detail.jg.invocation_state* target)
    {
        return self;
    }

    /// <summary>
    /// A null `x` is skipped. Otherwise `cqw` runs on the object before its 24 bytes are deleted,
    /// because nothing can be read from it once `delete` has run.
    /// </summary>
    internal static unsafe void fav(boost.signals2.detail.mu* x)
    {
        if (x != null)
        {
            cqw((boost.signals2.detail.mu*)x);
            delete((void*)x, 24);
        }
    }

    internal static unsafe std.qv* faw(std.qv* self, std.mv* _This_arg)
    {
        *(int*)self = (int)_This_arg;
        return self;
    }

    internal static unsafe std.nt* faz(std.no* self, std.ns* _Val, std.no._Copy_tag __unnamed001, std.ef __unnamed002)
    {
        return fbo((std.nv*)self, (std.ns*)_Val);
    }

    internal static unsafe void* fba(boost.detail.rg* self)
    {
        return null;
    }

    internal static unsafe void* fbb(boost.detail.rg* self, type_info* type)
    {
        return null;
    }

    internal static unsafe void* fbc(boost.detail.rg* self, type_info* type)
    {
        return null;
    }

    /// <summary>
    /// Passes the pointer at offset 12 to `fbk`, which handles null.
    /// </summary>
    internal static unsafe void fbd(boost.detail.rg* self)
    {
        fbk((boost.signals2.detail.jg.invocation_state*)(*(int*)((nint)self + 12)));
    }

    internal static unsafe std.nu* fbf(std.nu* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe void fbg(std.nv* self, std.nt* _Pnode)
    {
        ewx((std.ot*)((nint)self + 4), _Pnode);
    }

    /// <summary>
    /// Frees `_Newnode` with `ewx` (32 bytes), using the allocator address at offset 4 of `self`,
    /// which `ewx` ignores.
    /// </summary>
    internal static unsafe void eyr(std.no* self, std.nt* _Newnode)
    {
        ewx((std.ot*)((nint)self + 4), (std.nt*)_Newnode);
    }

    /// <summary>
    /// Same null-check, cleanup-then-free order as `fav`, with `crb` and a 16-byte delete.
    /// </summary>
    internal static unsafe void fbk(boost.signals2.detail.jg.invocation_state* x)
    {
        if (x != null)
        {
            crb((boost.signals2.detail.jg.invocation_state*)x);
            delete((void*)x, 16);
        }
    }

    internal static unsafe std.qv* fbl(std.qv* self, std._Exact_args_t __unnamed000, std.mv* _This_arg)
    {
        *(int*)self = (int)_This_arg;
        return self;
    }

    internal static unsafe void fbp(std.kg* self, std.kc* _Pnode)
    {
        ewl((std.kf*)self, _Pnode);
    }

    internal static unsafe std.rj* fbr(std.rj* self, std.mv* _Arg)
    {
        *(int*)self = (int)_Arg;
        return self;
    }

    /// <summary>
    /// Returns `_Node` unchanged and ignores the value pointer.
    /// </summary>
    internal static unsafe std.nt* fbt(std.no* self, std.nt* _Node, std.ns* __unnamed002)
    {
        return _Node;
    }

    internal static unsafe vrms5.ca* fbv(vrms5.ca* t)
    {
        return t;
    }

    internal static unsafe libv5liteWrapper.h.__l2.fa* fbw(libv5liteWrapper.h.__l2.fa* o)
    {
        return o;
    }

    /// <summary>
    /// Reads back the address that `ezm`, `faw` or `fbl` stored in the first field.
    /// </summary>
    internal static unsafe std.mv* fbx(std.qv* _Tuple)
    {
        return (std.mv*)(*(int*)_Tuple);
    }

    internal static unsafe boost.signals2.detail.foreign_void_shared_ptr* fby(boost.signals2.detail.foreign_void_shared_ptr* t)
    {
        return t;
    }

    internal static unsafe libv5liteWrapper.h.__l2.fa* fbz(libv5liteWrapper.h.__l2.fa* o)
    {
        return o;
    }

    internal static unsafe void fci()
    {
        _atexit_m((delegate*<void>)(&fcj));
    }

    /// <summary>
    /// The managed target handle sits 4 bytes into the sink. Each forwarder in this group reads the
    /// target through `fdh` and calls it through `fdg` only when it is not null. A sink whose
    /// target was cleared by `fdf` therefore drops the event without calling anything.
    /// </summary>
    internal static unsafe void fcv(libv5liteWrapper.V5DeviceEventSink *self)
    {
        var ptr = (libv5liteWrapper.V5DeviceEventSink *)((nint)self + 4);
        if (fdh((msclr.anq*) ptr) != null)
        {
            fdg((msclr.anq*)ptr).OnAudioInDeviceListChanged();
        }
    }

    internal static unsafe void fcw(libv5liteWrapper.V5DeviceEventSink *self)
    {
        var ptr = (libv5liteWrapper.V5DeviceEventSink *)((nint)self + 4);
        if (fdh((msclr.anq*) ptr) != null)
        {
            fdg((msclr.anq*) ptr).OnAudioOutDeviceListChanged();
        }
    }

    internal static unsafe void fcx(libv5liteWrapper.V5DeviceEventSink *self)
    {
        var ptr = (libv5liteWrapper.V5DeviceEventSink *)((nint)self + 4);
        if (fdh((msclr.anq*)ptr) != null)
        {
            fdg((msclr.anq*)ptr).OnVideoDeviceListChanged();
        }
    }

    /// <summary>
    /// Converts the device id with `dta` and then `Utf8UnicodeConverter.ToUnicode` before passing
    /// it on. The conversion happens only when a target is present. The two handlers that follow
    /// convert their ids the same way.
    /// </summary>
    internal static unsafe void fcy(libv5liteWrapper.V5DeviceEventSink* self, std.bx* deviceId)
    {
        var ptr = (libv5liteWrapper.V5DeviceEventSink *)((nint)self + 4);
        if (fdh((msclr.anq*) ptr) != null)
            fdg((msclr.anq*)ptr).OnAudioInDeviceSelected(libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(dta(deviceId)));
    }

    internal static unsafe void fcz(libv5liteWrapper.V5DeviceEventSink* self, std.bx* deviceId)
    {
        var ptr = (libv5liteWrapper.V5DeviceEventSink*)((nint)self + 4);
        if (fdh((msclr.anq*)ptr) != null)
            fdg((msclr.anq*)ptr).OnAudioOutDeviceSelected(libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(dta(deviceId)));
    }

    internal static unsafe void fda(libv5liteWrapper.V5DeviceEventSink* self, std.bx* deviceId)
    {
        var ptr = (libv5liteWrapper.V5DeviceEventSink*)((nint)self + 4);
        if (fdh((msclr.anq*)ptr) != null)
            fdg((msclr.anq*)ptr).OnVideoDeviceSelected(libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(dta(deviceId)));
    }

    internal static unsafe void fdb(libv5liteWrapper.V5DeviceEventSink* self)
    {
        var ptr = (libv5liteWrapper.V5DeviceEventSink*)((nint)self + 4);
        if (fdh((msclr.anq*)ptr) != null)
            fdg((msclr.anq*)ptr).OnAudioInDeviceUnselected();
    }

    internal static unsafe void fdc(libv5liteWrapper.V5DeviceEventSink* self)
    {
        var ptr = (libv5liteWrapper.V5DeviceEventSink*)((nint)self + 4);
        if (fdh((msclr.anq*)ptr) != null)
            fdg((msclr.anq*)ptr).OnAudioOutDeviceUnselected();
    }

    internal static unsafe void fdd(libv5liteWrapper.V5DeviceEventSink* self)
    {
        var ptr = (libv5liteWrapper.V5DeviceEventSink*)((nint)self + 4);
        if (fdh((msclr.anq*)ptr) != null)
            fdg((msclr.anq*)ptr).OnVideoDeviceUnselected();
    }

    /// <summary>
    /// Points the sink's `GCHandle` at `iV5DeviceEventSinkCli`; the forwarders reach the managed
    /// sink only after this has been called.
    /// </summary>
    internal static unsafe void fde(libv5liteWrapper.V5DeviceEventSink* self,  libv5liteWrapper.IV5DeviceEventSinkCli iV5DeviceEventSinkCli)
        => fdi((msclr.anq*)((nint)self + 4), iV5DeviceEventSinkCli);
    /// <summary>
    /// Sets the handle target to null, which makes every forwarder's null check fail so events stop
    /// reaching managed code.
    /// </summary>
    internal static unsafe void fdf(libv5liteWrapper.V5DeviceEventSink* self)
        => fdi((msclr.anq*)((nint)self + 4), null);

    /// <summary>
    /// Turns the int at `self` into a `GCHandle` and returns its `Target` as the managed sink. A
    /// zero stored value makes the `IntPtr`-to-`GCHandle` conversion throw
    /// `InvalidOperationException`.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.IV5DeviceEventSinkCli fdg(msclr.anq* self)
    {
        return (libv5liteWrapper.IV5DeviceEventSinkCli) ((GCHandle)new IntPtr(*(int*)self)).Target;
    }

    /// <summary>
    /// Same code as `fdg`; the forwarders use this call for the null test and `fdg` for the actual
    /// call.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe libv5liteWrapper.IV5DeviceEventSinkCli fdh(msclr.anq* self)
    {
        return (libv5liteWrapper.IV5DeviceEventSinkCli) ((GCHandle)new IntPtr(*(int*) self)).Target;
    }

    /// <summary>
    /// Rebinds the existing `GCHandle` to `t` by assigning `Target`, instead of allocating a new
    /// handle. The stored int at `self` is therefore unchanged, and `fdg` and `fdh` see the new
    /// target through it.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe msclr.anq* fdi(msclr.anq* self, libv5liteWrapper.IV5DeviceEventSinkCli t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
        handle.Target = t;
        return self;
    }
}
