/*
 * Low-level helpers that work directly on raw native memory laid out as 32-bit words. Most methods
 * only reinterpret a pointer as another struct type, or zero a three-word header at offsets 0, 4
 * and 8. For element sizes of 8, 12, 16, 32 and 56 bytes there is an allocator that clamps
 * overflowing counts and picks dbj or @new by byte size, a matching size calculator, a count
 * limit, and loops that tear down each element of a range. A second pattern tracks a partly built
 * range in a small record. The record is set up first, each append constructs at its current end
 * and advances it, and a release step either empties the range or leaves it for the cleanup loop
 * to destroy.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Only the static type changes. The address comes back as is, so the caller sees the same
    /// bytes through the other struct type; the other one-line casts in this file work the same
    /// way.
    /// </summary>
    internal static unsafe std.lw* egw(std.jw* a)
    {
        return (std.lw*)a;
    }
    internal static unsafe std.lx* egx(std.jx* a)
    {
        return (std.lx*)a;
    }
    internal static unsafe std.ly* egy(std.jy* a)
    {
        return (std.ly*)a;
    }
    internal static unsafe std.lz* egz(std.jz* a)
    {
        return (std.lz*)a;
    }
    internal static unsafe std.ma* eha(std.ka* a)
    {
        return (std.ma*)a;
    }
    internal static unsafe std.mb* ehb(std.kb* a)
    {
        return (std.mb*)a;
    }
    internal static unsafe std.md* ehc(std.mc* a)
    {
        return (std.md*)a;
    }
    internal static unsafe std.md* gxj(std.mc* a)
    {
        return (std.md*)a;
    }
    internal static unsafe std.kd* ehd(std.md* a)
    {
        return (std.kd*)a;
    }
    internal static unsafe std.kf* ehe(std.md* a)
    {
        return (std.kf*)a;
    }
    internal static unsafe std.kj* ehf(std.me* a)
    {
        return (std.kj*)a;
    }
    /// <summary>
    /// Returns the address of the word at offset 8 rather than its contents, so the caller can read
    /// or overwrite that stored value pointer in place; gxn below does the same.
    /// </summary>
    internal static unsafe picojson.value** ehg(std.kk* a)
    {
        return (picojson.value**)((nint)a + 8);
    }
    internal static unsafe std.mf* ehh(std.kk* a)
    {
        return (std.mf*)a;
    }
    internal static unsafe std.mf* gxo(std.kk* a)
    {
        return (std.mf*)a;
    }
    internal static unsafe std.kj* gxf(std.kk* a)
    {
        return (std.kj*)a;
    }
    internal static unsafe void ehi(std.kk* a)
    {
    }
    /// <summary>
    /// Calls erw with 0 on each 16-byte element in the half-open range from _First up to _Last.
    /// _Last must be _First plus a whole multiple of 16 bytes, or the loop never meets it.
    /// </summary>
    internal static unsafe void ehk(std.eg* a, picojson.value* _First, picojson.value* _Last)
    {
        picojson.value* current = _First;
        // The do-while body would run once even for an empty range, so equal bounds are checked
        // first and then nothing is touched.
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                erw(current, 0u);
                current = (picojson.value*)((nint)current + 16);
            }
            while ((nint)current != (nint)_Last);
        }
    }
    /// <summary>
    /// Subtracts the word at offset 0 from the word at offset 8 and shifts right by 4, giving a
    /// count of 16-byte elements. For example, 0x1000 and 0x1040 give 64 &gt;&gt; 4 = 4.
    /// </summary>
    internal static unsafe uint ehl(std.eg* a)
    {
        return (uint)(*(int*)((nint)a + 8) - *(int*)a >> 4);
    }
    /// <summary>
    /// 268435455 is the largest count whose size in 16-byte elements still fits in 32 bits,
    /// matching the clamp in ehn and eju.
    /// </summary>
    internal static unsafe uint ehm(std.eg* a)
    {
        return 268435455u;
    }
    /// <summary>
    /// Allocates room for _Count 16-byte elements; nothing is constructed in the block. The
    /// allocator argument is not used.
    /// </summary>
    internal static unsafe picojson.value* ehn(std.kj* a, uint _Count)
    {
        uint size = _Count * 16u;
        void* block;
        // Above this count the 32-bit multiply wraps, for example 268435456 * 16 = 2^32 becomes 0,
        // so the size is forced to uint.MaxValue instead of a wrapped small value.
        if (268435455u < _Count)
        {
            size = uint.MaxValue;
            block = dbj(size);
        }
        else if (size >= 4096u)
        {
            // Blocks of 4096 bytes or more go to dbj. With 16-byte elements that starts at 256
            // elements, while 255 elements (4080 bytes) still go to @new.
            block = dbj(size);
        }
        else if (size != 0u)
        {
            block = @new(size);
        }
        else
        {
            // A zero count yields null, so callers must not dereference the result when they asked
            // for nothing.
            block = null;
        }
        return (picojson.value*)block;
    }
    internal static unsafe std.ale* ehp(std.alp* a)
    {
        return (std.ale*)a;
    }
    internal static unsafe std.alh* ehq(std.alq* a)
    {
        return (std.alh*)a;
    }
    internal static unsafe std.ali* ehr(std.alr* a)
    {
        return (std.ali*)a;
    }
    internal static unsafe std.alj* ehs(std.als* a)
    {
        return (std.alj*)a;
    }
    internal static unsafe std.alk* eht(std.alt* a)
    {
        return (std.alk*)a;
    }
    internal static unsafe std.all* ehu(std.alu* a)
    {
        return (std.all*)a;
    }
    internal static unsafe std.alm* ehv(std.alv* a)
    {
        return (std.alm*)a;
    }
    internal static unsafe std.aln* ehw(std.alw* a)
    {
        return (std.aln*)a;
    }
    internal static unsafe std.adw* ehx(std.adu* a)
    {
        return (std.adw*)a;
    }
    internal static unsafe std.alo* ehy(std.alx* a)
    {
        return (std.alo*)a;
    }
    internal static unsafe std.jl* gxg(std.ln* a)
    {
        return (std.jl*)a;
    }
    internal static unsafe std.lp* ehz(std.mx* a)
    {
        return (std.lp*)a;
    }
    internal static unsafe std.lq* eia(std.my* a)
    {
        return (std.lq*)a;
    }
    internal static unsafe std.lr* eib(std.mz* a)
    {
        return (std.lr*)a;
    }
    internal static unsafe std.ls* eic(std.na* a)
    {
        return (std.ls*)a;
    }
    internal static unsafe std.lt* eid(std.nb* a)
    {
        return (std.lt*)a;
    }
    internal static unsafe std.lu* eie(std.nc* a)
    {
        return (std.lu*)a;
    }
    internal static unsafe std.lv* eif(std.nd* a)
    {
        return (std.lv*)a;
    }
    internal static unsafe std.lw* eig(std.ne* a)
    {
        return (std.lw*)a;
    }
    internal static unsafe std.lx* eih(std.nf* a)
    {
        return (std.lx*)a;
    }
    internal static unsafe std.ly* eii(std.ng* a)
    {
        return (std.ly*)a;
    }
    internal static unsafe std.lz* eij(std.nh* a)
    {
        return (std.lz*)a;
    }
    internal static unsafe std.ma* eik(std.ni* a)
    {
        return (std.ma*)a;
    }
    internal static unsafe std.mb* eil(std.nj* a)
    {
        return (std.mb*)a;
    }
    internal static unsafe std.mf* eim(std.me* a)
    {
        return (std.mf*)a;
    }
    internal static unsafe std.mf* gxp(std.me* a)
    {
        return (std.mf*)a;
    }
    internal static unsafe std.kj* gxm(std.me* a)
    {
        return (std.kj*)a;
    }
    /// <summary>
    /// Same 16-byte count limit as ehm, reached through the allocator type instead of the
    /// container.
    /// </summary>
    internal static unsafe uint ein(std.kj* A_0)
    {
        return 268435455u;
    }
    internal static unsafe picojson.value** gxn(std.kk* a)
    {
        return (picojson.value**)((nint)a + 8);
    }
    internal static unsafe std.kf* gxl(std.md* a)
    {
        return (std.kf*)a;
    }
    /// <summary>
    /// Same allocation scheme as ehn for 56-byte elements.
    /// </summary>
    internal static unsafe std.kc* eiq(std.kf* a, uint _Count)
    {
        uint size = _Count * 56u;
        void* block;
        // 76695844 * 56 = 4294967264 still fits in 32 bits, while one more element gives
        // 4294967320, which would wrap, hence the clamp.
        if (76695844u < _Count)
        {
            size = uint.MaxValue;
            block = dbj(size);
        }
        else if (size >= 4096u)
        {
            // With 56-byte elements, 73 elements (4088 bytes) use @new and 74 elements (4144
            // bytes) reach the dbj path.
            block = dbj(size);
        }
        else if (size != 0u)
        {
            block = @new(size);
        }
        else
        {
            block = null;
        }
        return (std.kc*)block;
    }
    internal static unsafe std.ns* eis(std.ns* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Returns the address 4 bytes into the object, typed as the inner struct; gxq does the same.
    /// </summary>
    internal static unsafe std.oc* eit(std.ob* a)
    {
        return (std.oc*)((nint)a + 4);
    }
    internal static unsafe std.nu* eiu(std.oc* a)
    {
        return (std.nu*)a;
    }
    internal static unsafe std.jm* eiv(std.jm* a, std.jm* _Al)
    {
        return a;
    }
    internal static unsafe std.jm* gxc(std.jk* a)
    {
        return (std.jm*)a;
    }
    /// <summary>
    /// Sets up a three-word header with room for _Newcapacity 12-byte elements and none in use. It
    /// returns whether a block was allocated.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eiw(std.eu* a, uint _Newcapacity)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        // The header is zeroed before this test, so a zero request leaves an empty header with
        // null pointers and reports false.
        if (_Newcapacity == 0u)
        {
            return false;
        }
        // 357913941 is the largest 12-byte count that fits in 32 bits. Bigger requests go to eiz
        // before any allocation is tried.
        if (_Newcapacity > 357913941u)
        {
            eiz();
        }
        // After allocation, words 0 and 4 both hold the block start, so the in-use range is empty.
        // Word 8 marks the capacity end, for example start + 120 for a capacity of 10.
        boost.fn* ptr = ejb((std.jm*)a, _Newcapacity);
        *(int*)a = (int)ptr;
        *(int*)((nint)a + 4) = (int)ptr;
        *(int*)((nint)a + 8) = (int)((int)_Newcapacity * 12 + (nint)ptr);
        return true;
    }
    /// <summary>
    /// Counts 12-byte elements in use from the words at offsets 4 and 0. It gives 0 straight after
    /// eiw, because eiw sets both words to the block start.
    /// </summary>
    internal static unsafe uint eix(std.eu* a)
    {
        return (uint)((*(int*)((nint)a + 4) - *(int*)a) / 12);
    }
    internal static unsafe std.ns* eiy(std.ns* _Val)
    {
        return _Val;
    }
    internal static unsafe std.jm* gxh(std.ln* a)
    {
        return (std.jm*)a;
    }
    /// <summary>
    /// Same 12-byte limit that eiw checks before it allocates.
    /// </summary>
    internal static unsafe uint eja(std.eu* a)
    {
        return 357913941u;
    }
    /// <summary>
    /// Allocator for 12-byte elements, built like ehn.
    /// </summary>
    internal static unsafe boost.fn* ejb(std.jm* a, uint _Count)
    {
        uint size = _Count * 12u;
        void* block;
        // 357913941 * 12 = 4294967292 fits in 32 bits; any larger count is clamped to
        // uint.MaxValue.
        if (357913941u < _Count)
        {
            size = uint.MaxValue;
            block = dbj(size);
        }
        else if (size >= 4096u)
        {
            // 341 elements (4092 bytes) stay on @new; 342 elements (4104 bytes) reach dbj.
            block = dbj(size);
        }
        else if (size != 0u)
        {
            block = @new(size);
        }
        else
        {
            block = null;
        }
        return (boost.fn*)block;
    }
    /// <summary>
    /// Strict less-than on the two pointed-to ints, so equal values compare false both ways.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ejc(std.oo* a, int* _Left, int* _Right)
    {
        return *_Left < *_Right;
    }
    internal static unsafe std.ot* ejd(std.ot* a, std.ot* _Al)
    {
        return a;
    }
    internal static unsafe std.ok* eje(std.ou* a)
    {
        return (std.ok*)a;
    }
    internal static unsafe std.ok* gxs(std.ou* a)
    {
        return (std.ok*)a;
    }
    internal static unsafe std.ow* ejf(std.ow* a, std.ow* _Al)
    {
        return a;
    }
    internal static unsafe uint ejg(std.jm* A_0)
    {
        return 357913941u;
    }
    internal static unsafe std.oc* gxq(std.ob* a)
    {
        return (std.oc*)((nint)a + 4);
    }
    internal static unsafe std.nu* gxr(std.oc* a)
    {
        return (std.nu*)a;
    }
    internal static unsafe std.ot* ejh(std.oc* a)
    {
        return (std.ot*)a;
    }
    internal static unsafe std.ow* eji(std.ou* a)
    {
        return (std.ow*)a;
    }
    internal static unsafe std.ow* gxu(std.ou* a)
    {
        return (std.ow*)a;
    }
    internal static unsafe std.ot* gxt(std.oc* a)
    {
        return (std.ot*)a;
    }
    internal static unsafe std.aku* ejk(std.aku* _Val)
    {
        return _Val;
    }
    internal static unsafe std.jl* ejl(std.jl* _Val)
    {
        return _Val;
    }
    internal static unsafe boost.fn* ejm(boost.fn* _Ptr)
    {
        return _Ptr;
    }
    internal static unsafe std.kd* ejn(std.kd* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Empties the three-word header by zeroing its begin, end and capacity words. The allocator
    /// argument is ignored.
    /// </summary>
    internal static unsafe std.kk* ejo(std.kk* a, std.kj* _Al)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    /// <summary>
    /// Hands the copy or move of the 16-byte range to elc, passing the container itself
    /// reinterpreted as the allocator.
    /// </summary>
    internal static unsafe picojson.value* ejp(std.eg* a, picojson.value* _First, picojson.value* _Last, picojson.value* _Dest)
    {
        return elc(_First, _Last, _Dest, (std.kj*)a);
    }
    internal static unsafe std.akm* ejq(std.akm* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Zeroes only the first word, then has exr set up the part that starts at offset 4.
    /// </summary>
    internal static unsafe std.mv* ejr(std.mv* a)
    {
        *(int*)a = 0;
        exr((boost.om*)((nint)a + 4));
        return a;
    }
    /// <summary>
    /// Calls gev on each 12-byte element from _First up to _Last. The bounds must differ by a
    /// multiple of 12 bytes.
    /// </summary>
    internal static unsafe void ejs(boost.fn* _First, boost.fn* _Last, std.jm* _Al)
    {
        boost.fn* ptr = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                gev(ptr);
                ptr = (boost.fn*)((nint)ptr + 12);
            }
            while ((nint)ptr != (nint)_Last);
        }
    }
    /// <summary>
    /// Same teardown as ehk, but it takes the range directly; the allocator is unused.
    /// </summary>
    internal static unsafe void ejt(picojson.value* _First, picojson.value* _Last, std.kj* _Al)
    {
        picojson.value* value = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                erw(value, 0u);
                value = (picojson.value*)((nint)value + 16);
            }
            while ((nint)value != (nint)_Last);
        }
    }
    /// <summary>
    /// Byte size for _Count 16-byte elements without allocating, using the same clamp as ehn: 10
    /// gives 160, and 268435456 gives uint.MaxValue.
    /// </summary>
    internal static uint eju(uint _Count)
    {
        uint value = _Count * 16u;
        uint num;
        if (268435455u >= _Count)
        {
            num = value;
        }
        else
        {
            num = uint.MaxValue;
        }
        value = num;
        return value;
    }
    internal static unsafe std.fe* ejw(std.fe* _Val)
    {
        return _Val;
    }
    internal static unsafe std.nu* ejy(std.nu* _Val)
    {
        return _Val;
    }
    internal static unsafe std.kc** eka(std.kc** _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Copies one 32-bit pointer word from a into _Ptr.
    /// </summary>
    internal static unsafe void ekb(std.kf* __unnamed000, std.kc** _Ptr, std.kc** a)
    {
        *(int*)_Ptr = *(int*)a;
    }
    /// <summary>
    /// Swaps the two 32-bit pointer words through a temporary.
    /// </summary>
    internal static unsafe void ekc(boost.signals2.fc** _Left, boost.signals2.fc** _Right)
    {
        boost.signals2.fc* ptr = (boost.signals2.fc*)*(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = (int)ptr;
    }
    /// <summary>
    /// Zeroes the three header words, leaving the container empty.
    /// </summary>
    internal static unsafe std.jk* ekd(std.jk* a, std.jm* _Al)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    /// <summary>
    /// Forwards the 12-byte element copy or move to elq, with the container reinterpreted as the
    /// allocator.
    /// </summary>
    internal static unsafe boost.fn* eke(std.eu* a, boost.fn* _First, boost.fn* _Last, boost.fn* _Dest)
    {
        return elq(_First, _Last, _Dest, (std.jm*)a);
    }
    /// <summary>
    /// Byte size for 56-byte elements, matching eiq: 3 gives 168, and anything above 76695844 gives
    /// uint.MaxValue.
    /// </summary>
    internal static uint ekf(uint _Count)
    {
        uint value = _Count * 56u;
        uint num;
        if (76695844u >= _Count)
        {
            num = value;
        }
        else
        {
            num = uint.MaxValue;
        }
        value = num;
        return value;
    }
    internal static unsafe std.ns* ekg(std.ns* _Val)
    {
        return _Val;
    }
    internal static unsafe std.ok* ekh(std.ok* _Val)
    {
        return _Val;
    }
    internal static unsafe std.ok* eki(std.ok* _Val)
    {
        return _Val;
    }
    internal static unsafe std.ns* ekj(std.ns* _Val)
    {
        return _Val;
    }
    internal static unsafe std.nu* ekk(std.nu* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Byte size for 12-byte elements, matching ejb: 5 gives 60.
    /// </summary>
    internal static uint ekl(uint _Count)
    {
        uint value = _Count * 12u;
        uint num;
        if (357913941u >= _Count)
        {
            num = value;
        }
        else
        {
            num = uint.MaxValue;
        }
        value = num;
        return value;
    }
    internal static unsafe boost.mq* ekm(boost.mq* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Passes the counter word at offset 4 of _Ptr to eqk, which hands a non-zero word to eqe and
    /// does nothing for zero.
    /// </summary>
    internal static unsafe void ekn(std.ow* __unnamed000, boost.mq* _Ptr)
    {
        eqk((boost.detail.shared_count*)((nint)_Ptr + 4));
    }
    internal static unsafe void eko(std.ot* __unnamed000, std.ns* _Ptr)
    {
    }
    /// <summary>
    /// Zeroes the three header words, the same empty state eiw writes before it allocates.
    /// </summary>
    internal static unsafe std.eu* eip(std.eu* a)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    internal static unsafe std.mf* ekt(std.mf* a)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    internal static unsafe std.jk* eku(std.jk* a)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    internal static unsafe std.kd* gxk(std.md* a)
    {
        return (std.kd*)a;
    }
    internal static unsafe boost.signals2.detail.of* ekv(std.ob* a)
    {
        return (boost.signals2.detail.of*)a;
    }
    internal static unsafe uint ekw(std.ow* A_0)
    {
        return 268435455u;
    }
    internal static unsafe std.kh* ekx(std.mc* a)
    {
        return (std.kh*)a;
    }
    /// <summary>
    /// Copies a NUL-terminated byte string into a new calloc block of the same length plus its
    /// terminator. The second and third parameters are unused.
    /// </summary>
    internal static unsafe sbyte* eky(sbyte* _Ptr, sbyte* __unnamed001, _Cvtvec* __unnamed002)
    {
        uint count;
        sbyte* end = _Ptr;
        // Scans forward to the terminating zero. An empty string skips the loop and leaves end at
        // _Ptr.
        if (*_Ptr != 0)
        {
            do
            {
                end = (sbyte*)((nint)end + 1);
            }
            while (*end != 0);
        }
        // Adds one for the terminator: "abc" ends at offset 3, giving a count of 4, and an empty
        // string gives 1.
        count = (uint)(int)((nint)end - (nint)_Ptr + 1);
        sbyte* ptr = (sbyte*)calloc(count, 1u);
        // If calloc returns null, gns is called, and the copy below runs only if gns returns.
        if (ptr == null)
        {
            gns();
        }
        if (0u < count)
        {
            // The distance between the two buffers is fixed, so writing at _Ptr + num lands at the
            // same index in the new block while only _Ptr advances.
            int num = (int)((nint)ptr - (nint)_Ptr);
            do
            {
                *(sbyte*)(num + (nint)_Ptr) = *_Ptr;
                count = count - 1u;
                _Ptr = (sbyte*)((nint)_Ptr + 1);
            }
            while (count > 0u);
        }
        // The caller receives the calloc block, terminator included.
        return ptr;
    }
    internal static unsafe std.kf* ekz(std.kf* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.kj* ela(std.kj* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Ignores its tag and allocator arguments and only zeroes the three header words.
    /// </summary>
    internal static unsafe std.me* elb(std.me* a, std._One_then_variadic_args_t __unnamed000, std.kj* _Val1)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    /// <summary>
    /// Number of 16-byte elements between the two iterators: the byte difference shifted right by
    /// 4.
    /// </summary>
    internal static unsafe int eld(picojson.value** _First, picojson.value** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 4;
    }
    /// <summary>
    /// Same 12-byte teardown as ejs; the trailing tag argument only selects this overload.
    /// </summary>
    internal static unsafe void ele(boost.fn* _First, boost.fn* _Last, std.jm* _Al, std.ef __unnamed003)
    {
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                gev(_First);
                _First = (boost.fn*)((nint)_First + 12);
            }
            while ((nint)_First != (nint)_Last);
        }
    }
    internal static unsafe void elf(std.kf* __unnamed000, std.kc** _Ptr)
    {
    }
    internal static unsafe std.kh* elg(std.kh* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Same 16-byte teardown as ejt; the tag argument is unused.
    /// </summary>
    internal static unsafe void elh(picojson.value* _First, picojson.value* _Last, std.kj* _Al, std.ef __unnamed003)
    {
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                erw(_First, 0u);
                _First = (picojson.value*)((nint)_First + 16);
            }
            while ((nint)_First != (nint)_Last);
        }
    }
    internal static unsafe std.mv* eli(std.mv* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.nx* elj(std.nx* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.ns* elk(std.ns* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.kc** ell(std.kc** _Arg)
    {
        return _Arg;
    }
    internal static unsafe boost.signals2.fc** elm(boost.signals2.fc** _Arg)
    {
        return _Arg;
    }
    internal static unsafe boost.mq* eln(boost.mq* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.jm* elo(std.jm* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Starts the header empty by zeroing its three words, and ignores the tag and allocator.
    /// </summary>
    internal static unsafe std.ln* elp(std.ln* a, std._One_then_variadic_args_t __unnamed000, std.jm* _Val1)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    /// <summary>
    /// Element count for 12-byte elements. Division is used because 12 is not a power of two, and a
    /// 36-byte gap gives 3.
    /// </summary>
    internal static unsafe int elr(boost.fn** _First, boost.fn** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / 12;
    }
    internal static unsafe std.ot* els(std.ot* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.ow* elt(std.ow* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Lets gnl fill a from the iterator, then returns a.
    /// </summary>
    internal static unsafe std.oe* elu(std.oe* a, std.ny* _It)
    {
        gnl(_It, a);
        return a;
    }
    internal static unsafe std.oj** elv(std.oj** _Val)
    {
        return _Val;
    }
    internal static unsafe void elw(std.ow* __unnamed000, std.oj** _Ptr)
    {
    }
    internal static unsafe std.nt** elx(std.nt** _Val)
    {
        return _Val;
    }
    internal static unsafe void ely(std.ot* __unnamed000, std.nt** _Ptr)
    {
    }
    /// <summary>
    /// Swaps the two invocation-state pointer words.
    /// </summary>
    internal static unsafe void elz(boost.signals2.detail.jg.invocation_state** _Left, boost.signals2.detail.jg.invocation_state** _Right)
    {
        boost.signals2.detail.jg.invocation_state* state = (boost.signals2.detail.jg.invocation_state*)*(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = (int)state;
    }
    internal static unsafe std.ln* ema(std.ln* a, std._Zero_then_variadic_args_t A_0)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    internal static unsafe std.jl* emc(std.jl* a)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    internal static unsafe std.jm* emd(std.jm* a)
    {
        return a;
    }
    internal static unsafe boost.signals2.detail.of* gxv(std.ob* a)
    {
        return (boost.signals2.detail.of*)a;
    }
    /// <summary>
    /// Allocator for 16-byte elements, with the same thresholds and overflow clamp as ehn.
    /// </summary>
    internal static unsafe std.oj* eme(std.ow* a, uint _Count)
    {
        uint size = _Count * 16u;
        void* block;
        if (268435455u < _Count)
        {
            size = uint.MaxValue;
            block = dbj(size);
        }
        else if (size >= 4096u)
        {
            block = dbj(size);
        }
        else if (size != 0u)
        {
            block = @new(size);
        }
        else
        {
            block = null;
        }
        return (std.oj*)block;
    }
    /// <summary>
    /// Allocator for 32-byte elements. 134217727 * 32 = 4294967264 fits, and 128 elements (4096
    /// bytes) is the first count sent to dbj.
    /// </summary>
    internal static unsafe std.nt* emf(std.ot* a, uint _Count)
    {
        uint size = _Count * 32u;
        void* block;
        if (134217727u < _Count)
        {
            size = uint.MaxValue;
            block = dbj(size);
        }
        else if (size >= 4096u)
        {
            block = dbj(size);
        }
        else if (size != 0u)
        {
            block = @new(size);
        }
        else
        {
            block = null;
        }
        return (std.nt*)block;
    }
    /// <summary>
    /// Allocator for 8-byte elements, where the shift by 3 multiplies by 8. Counts above 536870911
    /// are clamped, and 512 elements reach dbj.
    /// </summary>
    internal static unsafe boost.et* emh(std.lk* a, uint _Count)
    {
        uint size = _Count << 3;
        void* block;
        if (536870911u < _Count)
        {
            size = uint.MaxValue;
            block = dbj(size);
        }
        else if (size >= 4096u)
        {
            block = dbj(size);
        }
        else if (size != 0u)
        {
            block = @new(size);
        }
        else
        {
            block = null;
        }
        return (boost.et*)block;
    }
    /// <summary>
    /// Every argument after a is ignored; only eyt runs on the object, seen as its kd part.
    /// </summary>
    internal static unsafe std.mc* emi(std.mc* a, std._One_then_variadic_args_t __unnamed000, std.kh* _Val1, std._One_then_variadic_args_t* b, std.kf* i)
    {
        eyt((std.kd*)a);
        return a;
    }
    internal static unsafe picojson.value* emj(picojson.value* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Same 16-byte count as eld; the iterator-category tag only picks this overload.
    /// </summary>
    internal static unsafe int emk(picojson.value** _First, picojson.value** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 4;
    }
    internal static unsafe picojson.value* eml(picojson.value* _Src, int __unnamed001)
    {
        return _Src;
    }
    internal static unsafe picojson.value* emn(picojson.value* _Ptr)
    {
        return _Ptr;
    }
    internal static unsafe std._Unused_parameter* emp(std._Unused_parameter* a, std.ee* A_0)
    {
        return a;
    }
    /// <summary>
    /// Stores the raw element pointer into the iterator word.
    /// </summary>
    internal static unsafe void emq(picojson.value** _It, picojson.value* _UIt)
    {
        *(int*)_It = (int)_UIt;
    }
    /// <summary>
    /// Tears down one 12-byte element through gev; the allocator is unused.
    /// </summary>
    internal static unsafe void emr(std.jm* __unnamed000, boost.fn* _Ptr)
    {
        gev(_Ptr);
    }
    /// <summary>
    /// Tears down one 16-byte element with erw and 0, the same call the range loops make.
    /// </summary>
    internal static unsafe void ems(std.kj* __unnamed000, picojson.value* _Ptr)
    {
        erw(_Ptr, 0u);
    }
    internal static unsafe std.ns* emt(std.ns* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Constructs at _Ptr from a through fal.
    /// </summary>
    internal static unsafe void emw(std.ow* __unnamed000, boost.mq* _Ptr, boost.mq* a)
    {
        fal(_Ptr, a);
    }
    internal static unsafe boost.fn* emx(boost.fn* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Same 12-byte count as elr, selected by the tag.
    /// </summary>
    internal static unsafe int emy(boost.fn** _First, boost.fn** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (*(int*)_Last - *(int*)_First) / 12;
    }
    internal static unsafe boost.fn* emz(boost.fn* _Src, int __unnamed001)
    {
        return _Src;
    }
    internal static unsafe void enc(boost.fn** _It, boost.fn* _UIt)
    {
        *(int*)_It = (int)_UIt;
    }
    /// <summary>
    /// Only gno runs, on a seen as its ok part; the tag and allocator are unused.
    /// </summary>
    internal static unsafe std.ou* ene(std.ou* a, std._One_then_variadic_args_t __unnamed000, std.ow* _Val1)
    {
        gno((std.ok*)a);
        return a;
    }
    internal static unsafe void enf(std.ny* _First, std.ny* _Last)
    {
    }
    internal static unsafe boost.signals2.detail.jg.invocation_state** eng(boost.signals2.detail.jg.invocation_state** _Arg)
    {
        return _Arg;
    }
    internal static unsafe void enh(std.ow* __unnamed000, std.oj** _Ptr, std.oj** a)
    {
        *(int*)_Ptr = *(int*)a;
    }
    internal static unsafe void eni(std.ot* __unnamed000, std.nt** _Ptr, std.nt** a)
    {
        *(int*)_Ptr = *(int*)a;
    }
    /// <summary>
    /// Byte size for 32-byte elements, matching emf: 4 gives 128.
    /// </summary>
    internal static uint enj(uint _Count)
    {
        uint value = _Count * 32u;
        uint num;
        if (134217727u >= _Count)
        {
            num = value;
        }
        else
        {
            num = uint.MaxValue;
        }
        value = num;
        return value;
    }
    /// <summary>
    /// Byte size for 8-byte elements, matching emh: 4 gives 32.
    /// </summary>
    internal static uint enk(uint _Count)
    {
        uint value = _Count << 3;
        uint num;
        if (536870911u >= _Count)
        {
            num = value;
        }
        else
        {
            num = uint.MaxValue;
        }
        value = num;
        return value;
    }
    /// <summary>
    /// Copies the current end in word 4 into word 0 and returns it. The range from word 0 to word 4
    /// is then empty, so a later enp destroys nothing and the built elements stay in place.
    /// </summary>
    internal static unsafe boost.fn* eno(std.qx* a)
    {
        int result = *(int*)((nint)a + 4);
        *(int*)a = result;
        return (boost.fn*)result;
    }
    /// <summary>
    /// Destroys each 12-byte element from word 0 up to word 4, meaning everything appended since
    /// enq unless eno ran first.
    /// </summary>
    internal static unsafe void enp(std.qx* a)
    {
        boost.fn* ptr2;
        boost.fn* ptr = (boost.fn*)*(int*)((nint)a + 4);
        ptr2 = (boost.fn*)*(int*)a;
        if ((nint)ptr2 != (nint)ptr)
        {
            do
            {
                gev(ptr2);
                ptr2 = (boost.fn*)((nint)ptr2 + 12);
            }
            while ((nint)ptr2 != (nint)ptr);
        }
    }
    /// <summary>
    /// Starts tracking at _Dest, with word 0 and word 4 both at _Dest so the range is empty. The
    /// allocator pointer is kept in word 8.
    /// </summary>
    internal static unsafe std.qx* enq(std.qx* a, boost.fn* _Dest, std.jm* _Al_)
    {
        *(int*)a = (int)_Dest;
        *(int*)((nint)a + 4) = (int)_Dest;
        *(int*)((nint)a + 8) = (int)_Al_;
        return a;
    }
    /// <summary>
    /// 16-byte version of eno: it moves the start up to the end and returns the new end.
    /// </summary>
    internal static unsafe picojson.value* enr(std.rb* a)
    {
        int result = *(int*)((nint)a + 4);
        *(int*)a = result;
        return (picojson.value*)result;
    }
    /// <summary>
    /// 16-byte version of enp: it tears down with erw each element still between word 0 and word 4.
    /// </summary>
    internal static unsafe void ens(std.rb* a)
    {
        picojson.value* value2;
        picojson.value* value = (picojson.value*)*(int*)((nint)a + 4);
        value2 = (picojson.value*)*(int*)a;
        if ((nint)value2 != (nint)value)
        {
            do
            {
                erw(value2, 0u);
                value2 = (picojson.value*)((nint)value2 + 16);
            }
            while ((nint)value2 != (nint)value);
        }
    }
    /// <summary>
    /// 16-byte version of enq: start and end at _Dest, allocator in word 8.
    /// </summary>
    internal static unsafe std.rb* ent(std.rb* a, picojson.value* _Dest, std.kj* _Al_)
    {
        *(int*)a = (int)_Dest;
        *(int*)((nint)a + 4) = (int)_Dest;
        *(int*)((nint)a + 8) = (int)_Al_;
        return a;
    }
    /// <summary>
    /// The 32-byte count limit, the same bound emf clamps at.
    /// </summary>
    internal static unsafe uint enu(std.ot* A_0)
    {
        return 134217727u;
    }
    internal static unsafe std._One_then_variadic_args_t* env(std._One_then_variadic_args_t* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// The tag and extra argument are ignored; only eyt runs, as in emi.
    /// </summary>
    internal static unsafe std.md* enw(std.md* a, std._One_then_variadic_args_t __unnamed000, std.kf* _Val1)
    {
        eyt((std.kd*)a);
        return a;
    }
    /// <summary>
    /// Constructs a copy of b at the current end with ern, then advances the end by 16. If ern does
    /// not return, the end is not advanced, so ens will not touch the unfinished slot.
    /// </summary>
    internal static unsafe void enx(std.rb* a, picojson.value* b)
    {
        ern((picojson.value*)*(int*)((nint)a + 4), b);
        *(int*)((nint)a + 4) = *(int*)((nint)a + 4) + 16;
    }
    internal static unsafe std.nn* eny(std.nn* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.nn* enz(std.nn* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Appends with gnr at the end word, then advances the end by 12. The order keeps the
    /// unfinished slot outside what enp destroys.
    /// </summary>
    internal static unsafe void eoa(std.qx* a, boost.fn* b)
    {
        gnr((boost.fn*)*(int*)((nint)a + 4), b);
        *(int*)((nint)a + 4) = *(int*)((nint)a + 4) + 12;
    }
    internal static unsafe std.qv* eob(std.qv* _Arg)
    {
        return _Arg;
    }
    internal static unsafe boost.signals2.detail.of* eoc(boost.signals2.detail.of* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Only fbf runs, on a seen as its nu part.
    /// </summary>
    internal static unsafe std.oc* eod(std.oc* a, std._One_then_variadic_args_t __unnamed000, std.ot* _Val1)
    {
        fbf((std.nu*)a);
        return a;
    }
    internal static unsafe void eoe(std.ny* A_0, std.ny* A_1, std.ef A_2)
    {
    }
    internal static unsafe std.oj** eof(std.oj** _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.nt** eog(std.nt** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Runs gnp on the whole object first, then epv on the clone_base part at offset 40.
    /// </summary>
    internal static unsafe void eoh(boost.exception_detail.ama* a)
    {
        gnp(a);
        epv((boost.exception_detail.clone_base*)((nint)a + 40));
    }
    internal static unsafe picojson.value* eom(picojson.value* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Constructs one 16-byte element at _Ptr from a, the same ern call enx makes.
    /// </summary>
    internal static unsafe void eon(std.kj* __unnamed000, picojson.value* _Ptr, picojson.value* a)
    {
        ern(_Ptr, a);
    }
    internal static unsafe boost.fn* eoo(boost.fn* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Constructs one 12-byte element at _Ptr from a, the same gnr call eoa makes.
    /// </summary>
    internal static unsafe void eop(std.jm* __unnamed000, boost.fn* _Ptr, boost.fn* a)
    {
        gnr(_Ptr, a);
    }
    internal static unsafe std.ns* eor(std.ns* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.fe* eos(std.fe* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Number of 8-byte elements between the iterators: the byte difference shifted right by 3.
    /// </summary>
    internal static unsafe int eox(boost.et** _First, boost.et** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 3;
    }
    internal static unsafe void eoy(boost.et** _First, boost.et** _Last)
    {
    }
    internal static unsafe boost.et* eoz(boost.et* _Ptr)
    {
        return _Ptr;
    }
    internal static unsafe int epa(boost.et** _First, boost.et** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 3;
    }
    internal static unsafe boost.et* epb(boost.et* _Src, int __unnamed001)
    {
        return _Src;
    }
    internal static unsafe void epe(boost.et** _It, boost.et* _UIt)
    {
        *(int*)_It = (int)_UIt;
    }
    /// <summary>
    /// 8-byte version of eno: it copies the end into the start and returns it.
    /// </summary>
    internal static unsafe boost.et* epf(std.rr* a)
    {
        int result = *(int*)((nint)a + 4);
        *(int*)a = result;
        return (boost.et*)result;
    }
    /// <summary>
    /// Calls geg on each 8-byte element from word 0 up to word 4.
    /// </summary>
    internal static unsafe void epg(std.rr* a)
    {
        boost.et* ptr2;
        boost.et* ptr = (boost.et*)*(int*)((nint)a + 4);
        ptr2 = (boost.et*)*(int*)a;
        if ((nint)ptr2 != (nint)ptr)
        {
            do
            {
                geg(ptr2);
                ptr2 = (boost.et*)((nint)ptr2 + 8);
            }
            while ((nint)ptr2 != (nint)ptr);
        }
    }
    /// <summary>
    /// Unlike enq and ent, this record has no allocator word; only the start and end are set, both
    /// to _Dest.
    /// </summary>
    internal static unsafe std.rr* eph(std.rr* a, boost.et* _Dest)
    {
        *(int*)a = (int)_Dest;
        *(int*)((nint)a + 4) = (int)_Dest;
        return a;
    }
    internal static unsafe std.qv* epi(std.qv* _Arg)
    {
        return _Arg;
    }
    internal static unsafe void epj(boost.et** A_0, boost.et** A_1, std.ef A_2)
    {
    }
    /// <summary>
    /// Constructs at the end with esg, then advances it by 8.
    /// </summary>
    internal static unsafe void epk(std.rr* a, boost.et* b)
    {
        esg((boost.et*)*(int*)((nint)a + 4), b);
        *(int*)((nint)a + 4) = *(int*)((nint)a + 4) + 8;
    }
    /// <summary>
    /// Calls geg on each 8-byte element of the range. The bounds must differ by a multiple of 8
    /// bytes.
    /// </summary>
    internal static unsafe void epl(boost.et* _First, boost.et* _Last)
    {
        boost.et* ptr = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                geg(ptr);
                ptr = (boost.et*)((nint)ptr + 8);
            }
            while ((nint)ptr != (nint)_Last);
        }
    }
    internal static unsafe boost.et* epm(boost.et* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Constructs one 8-byte element at _Obj from a.
    /// </summary>
    internal static unsafe void epn(boost.et* _Obj, boost.et* a)
    {
        esg(_Obj, a);
    }
    /// <summary>
    /// Same loop as epl, with the tag argument unused.
    /// </summary>
    internal static unsafe void epo(boost.et* _First, boost.et* _Last, std.ef __unnamed002)
    {
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                geg(_First);
                _First = (boost.et*)((nint)_First + 8);
            }
            while ((nint)_First != (nint)_Last);
        }
    }
    internal static unsafe boost.et* epp(boost.et* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Tears down one 8-byte element with geg.
    /// </summary>
    internal static unsafe void epq(boost.et* _Obj)
    {
        geg(_Obj);
    }
    /// <summary>
    /// An empty counter is a zero word, which eqk skips and eqo reports as empty.
    /// </summary>
    internal static unsafe boost.detail.shared_count* eqj(boost.detail.shared_count* a)
    {
        *(int*)a = 0;
        return a;
    }
    /// <summary>
    /// Only a non-zero counter word is passed to eqe, so releasing an empty counter does nothing.
    /// </summary>
    internal static unsafe void eqk(boost.detail.shared_count* a)
    {
        uint counter = (uint)(*(int*)a);
        if (counter != 0u)
        {
            eqe(counter);
        }
    }
    /// <summary>
    /// Swaps the counter words of a and r without calling anything on either counter.
    /// </summary>
    internal static unsafe void eql(boost.detail.shared_count* a, boost.detail.shared_count* r)
    {
        boost.detail.sp_counted_base* counter = (boost.detail.sp_counted_base*)*(int*)r;
        *(int*)r = *(int*)a;
        *(int*)a = (int)counter;
    }
    /// <summary>
    /// True exactly when the counter word is zero, the state eqj sets up.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eqo(boost.detail.shared_count* a)
    {
        return *(int*)a == 0;
    }
}
