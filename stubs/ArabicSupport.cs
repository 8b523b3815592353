// Stand-in for the ArabicSupport Unity asset: Fix() shapes Arabic letters into presentation forms
// and reverses Arabic runs for a left-to-right renderer.
using System;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Number of presentation forms per letter U+0621..U+064A in Presentation Forms-B (from U+FE80):
        // 1 = hamza (no joining), 2 = joins right only (isolated, final), 4 = joins both ways
        // (isolated, final, initial, medial), 0 = no form (kept as is; U+0640 tatweel still joins).
        const string Counts = "122224242444442222444444440000004444444224";
        static readonly int[] Base = new int[Counts.Length];

        static ArabicFixer()
        {
            int b = 0xFE80;
            for (int i = 0; i < Counts.Length; i++)
            {
                Base[i] = b;
                b += Counts[i] - '0';
            }
        }

        static int Count(char c)
        {
            if (c == '\u0640') return 4;
            return c >= '\u0621' && c <= '\u064A' ? Counts[c - 0x621] - '0' : 0;
        }

        static bool IsMark(char c) { return (c >= '\u064B' && c <= '\u0652') || c == '\u0670'; }

        static bool IsArabic(char c)
        {
            if ((c >= '\u0660' && c <= '\u0669') || (c >= '\u06F0' && c <= '\u06F9')) return false;
            return (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        public static string Fix(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            bool any = false;
            foreach (char c in text)
                if (c != '\u0640' && Count(c) > 0) any = true;
            if (!any) return text;

            // Shape.
            var s = new StringBuilder(text.Length);
            char prev = ' ';
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                int n = Count(c);
                if (n == 0 || c == '\u0640')
                {
                    s.Append(c);
                    if (!IsMark(c)) prev = c;
                    continue;
                }
                int j = i + 1;
                while (j < text.Length && IsMark(text[j])) j++;
                char next = j < text.Length ? text[j] : ' ';
                bool joinPrev = n > 1 && Count(prev) == 4;
                int alef = c == '\u0644' ? "\u0622\u0623\u0625\u0627".IndexOf(next) : -1;
                if (alef >= 0)
                {
                    s.Append((char)(0xFEF5 + 2 * alef + (joinPrev ? 1 : 0)));
                    s.Append(text, i + 1, j - i - 1);
                    prev = next;
                    i = j;
                    continue;
                }
                bool joinNext = n == 4 && Count(next) > 1;
                int form = joinPrev ? (joinNext ? 3 : 1) : (joinNext ? 2 : 0);
                s.Append((char)(Base[c - 0x621] + form));
                prev = c;
            }

            // Reverse each Arabic run (letters with their marks, and the spaces between Arabic words).
            string r = s.ToString();
            var o = new StringBuilder(r.Length);
            for (int i = 0; i < r.Length; )
            {
                if (!IsArabic(r[i]))
                {
                    o.Append(r[i++]);
                    continue;
                }
                int end = i, k = i;
                while (k < r.Length && (IsArabic(r[k]) || r[k] == ' '))
                {
                    if (r[k] != ' ') end = k + 1;
                    k++;
                }
                for (int e = end; e > i; )
                {
                    int b = e - 1;
                    while (b > i && IsMark(r[b])) b--;
                    o.Append(r, b, e - b);
                    e = b;
                }
                i = end;
            }
            return o.ToString();
        }
    }
}
