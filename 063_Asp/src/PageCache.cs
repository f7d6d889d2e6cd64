/*
 * Keeps two capped, time-limited caches, one of page text and one of streams, whose size, lifetime
 * and timer interval are fixed by the first ConfigurePages or ConfigureStreams call. Each add puts
 * a CacheEntry at the front of a linked list, so the tail is oldest: a full cache drops the tail,
 * and a timer trims expired tail entries and then forces a garbage collection. CollectPageRange
 * uses pageKeys to split a run of page names into cached and missing ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using System.Windows.Forms;
internal class PageCache {

    private static ushort maxPages;

    private static int pageTimerInterval;

    private static ushort pageLifetime;

    private static ushort maxStreams;

    private static int streamTimerInterval;

    private static ushort streamLifetime;

    /// <summary>
    /// Names of cached pages in insertion order, searched by CollectPageRange; AddPage appends on
    /// every call, even when the key is already present.
    /// </summary>
    private static List<string> pageKeys;

    private static LinkedList<CacheEntry> pageEntries;

    private static LinkedList<CacheEntry> streamEntries;

    private static Dictionary<string, CachedPage> pages;

    private static Dictionary<string, Stream> streams;

    private static Dictionary<string, Rectangle[]> rectangles;

    private static System.Timers.Timer pageTimer;

    private static System.Timers.Timer streamTimer;

    private PageCache() {
    }

    /// <summary>
    /// A value is taken only while its field is still zero, so the first nonzero call fixes it and
    /// later calls change nothing; interval is in seconds, so 30 becomes 30000 ms.
    /// </summary>
    internal static void ConfigurePages(ushort maxCount, ushort lifetime, ushort interval) {
        if (PageCache.maxPages == 0) {
            PageCache.maxPages = maxCount;
        }
        if (PageCache.pageLifetime == 0) {
            PageCache.pageLifetime = lifetime;
        }
        if (PageCache.pageTimerInterval == 0) {
            PageCache.pageTimerInterval = (int)interval * 1000;
        }
        PageCache.StartPageTimer();
    }

    internal static void ConfigureStreams(ushort maxCount, ushort lifetime, ushort interval) {
        if (PageCache.maxStreams == 0) {
            PageCache.maxStreams = maxCount;
        }
        if (PageCache.streamLifetime == 0) {
            PageCache.streamLifetime = lifetime;
        }
        if (PageCache.streamTimerInterval == 0) {
            PageCache.streamTimerInterval = (int)interval * 1000;
        }
        PageCache.StartStreamTimer();
    }

    /// <summary>
    /// The timer is built only on the first call, so repeated configuration never attaches a second
    /// Elapsed handler.
    /// </summary>
    private static void StartPageTimer() {
        if (PageCache.pageTimer == null) {
            PageCache.pageTimer = new System.Timers.Timer((double)PageCache.pageTimerInterval);
            PageCache.pageTimer.Elapsed += new ElapsedEventHandler(PageCache.OnPageTimerElapsed);
            PageCache.pageTimer.Interval = (double)PageCache.pageTimerInterval;
            PageCache.pageTimer.Enabled = true;
        }
    }

    private static void StartStreamTimer() {
        if (PageCache.streamTimer == null) {
            PageCache.streamTimer = new System.Timers.Timer((double)PageCache.streamTimerInterval);
            PageCache.streamTimer.Elapsed += new ElapsedEventHandler(PageCache.OnStreamTimerElapsed);
            PageCache.streamTimer.Interval = (double)PageCache.streamTimerInterval;
            PageCache.streamTimer.Enabled = true;
        }
    }

    /// <summary>
    /// System.Timers.Timer raises this on a thread-pool thread; trimming runs before the forced
    /// collection so the pages just released can be reclaimed.
    /// </summary>
    private static void OnPageTimerElapsed(object sender, ElapsedEventArgs e) {
        PageCache.TrimPages();
        GC.Collect();
    }

    private static void OnStreamTimerElapsed(object sender, ElapsedEventArgs e) {
        PageCache.TrimStreams();
        GC.Collect();
    }

    /// <summary>
    /// PageCache itself never adds to or trims this map, so its entries stay until callers remove
    /// them.
    /// </summary>
    internal static Dictionary<string, Rectangle[]> Rectangles {
        get {
            return PageCache.rectangles;
        }
    }

    internal static Dictionary<string, Stream> Streams {
        get {
            return PageCache.streams;
        }
    }

    internal static List<string> PageKeys {
        get {
            return PageCache.pageKeys;
        }
    }

    /// <summary>
    /// Builds keys name+first through name+last inclusive; for example, name "p", first 2 and last
    /// 4 check p2, p3 and p4. Cached ones go into txtList with their text and the rest are
    /// returned. Dictionary.Add throws if txtList already holds a key, and first greater than last
    /// gives an empty list.
    /// </summary>
    internal static List<string> CollectPageRange(Dictionary<string, string> txtList, string name, int first, int last) {
        List<string> list = new List<string>();
        string text = string.Empty;
        int i = first;
        while (i <= last) {
            text = name + i;
            if (PageCache.pageKeys.Contains(text)) {
                txtList.Add(text, PageCache.pages[text].Data);
            } else {
                list.Add(text);
            }
            i++;
        }
        return list;
    }

    internal static void AddPage(CachedPage file) {
        // At the cap, the oldest tail entry is evicted from all three collections before the new
        // one is added.
        if (PageCache.pageEntries.Count == PageCache.maxPages) {
            string key = PageCache.pageEntries.Last.Value.Key;
            PageCache.pageEntries.RemoveLast();
            PageCache.pageKeys.Remove(key);
            PageCache.pages.Remove(key);
        }
        // Expiry is now plus pageLifetime seconds; if a page with this key is already stored, the
        // existing CachedPage is kept and only a new entry and key are recorded.
        PageCache.pageEntries.AddFirst(new CacheEntry(file.Key, DateTime.Now.AddSeconds((double)PageCache.pageLifetime)));
        if (!PageCache.pages.ContainsKey(file.Key)) {
            PageCache.pages.Add(file.Key, file);
        }
        PageCache.pageKeys.Add(file.Key);
    }

    internal static void AddStream(string name, Stream stream) {
        // An evicted stream is disposed before removal, so a stream handed to AddStream belongs to
        // the cache from then on.
        if (PageCache.streamEntries.Count == PageCache.maxStreams) {
            string key = PageCache.streamEntries.Last.Value.Key;
            PageCache.streamEntries.RemoveLast();
            PageCache.streams[key].Dispose();
            PageCache.streams.Remove(key);
        }
        PageCache.streamEntries.AddFirst(new CacheEntry(name, DateTime.Now.AddSeconds((double)PageCache.streamLifetime)));
        // When the name is already present, the passed stream is not stored and the earlier one
        // remains.
        if (!PageCache.streams.ContainsKey(name)) {
            PageCache.streams.Add(name, stream);
        }
    }

    /// <summary>
    /// Walks from the tail while the current time is past the entry's expiry and stops at the first
    /// unexpired one. Entries are added at the front with one fixed lifetime, so entries nearer the
    /// front expire later.
    /// </summary>
    internal static void TrimPages() {
        DateTime now = DateTime.Now;
        while (PageCache.pageEntries.Count > 0 && now.CompareTo(PageCache.pageEntries.Last.Value.Expiry) > 0) {
            string text = PageCache.pageEntries.Last.Value.Key;
            PageCache.pageEntries.RemoveLast();
            if (PageCache.pages.ContainsKey(text)) {
                PageCache.pages[text].Data = null;
                PageCache.pages.Remove(text);
                PageCache.pageKeys.Remove(text);
            }
        }
    }

    internal static void TrimStreams() {
        DateTime now = DateTime.Now;
        while (PageCache.streamEntries.Count > 0 && now.CompareTo(PageCache.streamEntries.Last.Value.Expiry) > 0) {
            string text = PageCache.streamEntries.Last.Value.Key;
            PageCache.streamEntries.RemoveLast();
            if (PageCache.streams.ContainsKey(text)) {
                PageCache.streams[text].Dispose();
                PageCache.streams.Remove(text);
            }
        }
    }

    /// <summary>
    /// Computes a RIPEMD-160 digest of the stream from its current position to the end. Each of the
    /// 20 bytes is written as a decimal number followed by the string returned by Unscramble, and
    /// trailing hyphens are trimmed from the result.
    /// </summary>
    internal static string HashToHex(Stream stream) {
        RIPEMD160 hasher = RIPEMD160.Create();
        byte[] hash = hasher.ComputeHash(stream);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < hash.Length; i++) {
            builder.Append(string.Concat(hash[i], Spire.PdfViewer.Forms.PdfPagePonit.Unscramble("", 12)));
        }
        return builder.ToString().TrimEnd(new char[] { '-' });
    }

    static PageCache() {
        PageCache.maxPages = 0;
        PageCache.pageTimerInterval = 0;
        PageCache.pageLifetime = 0;
        PageCache.maxStreams = 0;
        PageCache.streamTimerInterval = 0;
        PageCache.streamLifetime = 0;
        PageCache.pageKeys = new List<string>();
        PageCache.pageEntries = new LinkedList<CacheEntry>();
        PageCache.streamEntries = new LinkedList<CacheEntry>();
        PageCache.pages = new Dictionary<string, CachedPage>();
        PageCache.streams = new Dictionary<string, Stream>();
        PageCache.rectangles = new Dictionary<string, Rectangle[]>();
        PageCache.pageTimer = null;
        PageCache.streamTimer = null;
    }
}
