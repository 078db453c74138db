// Stand-in for the EasyAlphabetArabic plugin: a small Arabic reshaper (contextual presentation forms, lam-alef ligatures)
// that reverses the text for a left-to-right renderer, keeping runs of Latin letters and digits in their own order.
using System.Collections.Generic;
using System.Text;

namespace EasyAlphabetArabic
{
    public static class EasyArabicCore
    {
        // Number of presentation forms (U+FE80 onwards, in code order) of the letters U+0621..U+064A:
        // 1 = isolated only, 2 = isolated/final (does not join the next letter), 4 = isolated/final/initial/medial.
        const string FormCounts = "1222242424444422224444444400000" + "0444444422" + "4";
        const char Tatweel = '\u0640';
        const char Lam = '\u0644';

        static int Forms(char c)
        {
            return c >= '\u0621' && c <= '\u064A' ? FormCounts[c - 0x621] - '0' : 0;
        }

        // The first presentation form of a letter.
        static int FormBase(char c)
        {
            int code = 0xFE80;
            for (char k = '\u0621'; k < c; k++)
            {
                code += Forms(k);
            }
            return code;
        }

        static bool IsTransparent(char c)
        {
            return (c >= '\u064B' && c <= '\u065F') || c == '\u0670';
        }

        static bool JoinsNext(char c)
        {
            return Forms(c) == 4 || c == Tatweel;
        }

        static bool Joins(char c)
        {
            return Forms(c) >= 2 || c == Tatweel;
        }

        static bool IsArabic(char c)
        {
            return (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        static int LamAlef(char alef)
        {
            switch (alef)
            {
                case '\u0622': return 0xFEF5;
                case '\u0623': return 0xFEF7;
                case '\u0625': return 0xFEF9;
                case '\u0627': return 0xFEFB;
                default: return 0;
            }
        }

        // The letter before/after index i, skipping diacritics; '\0' when there is none.
        static char Neighbour(string s, int i, int step)
        {
            for (i += step; i >= 0 && i < s.Length; i += step)
            {
                if (!IsTransparent(s[i]))
                {
                    return s[i];
                }
            }
            return '\0';
        }

        // option selects the numeral style in the plugin; the game passes only 0 (Latin digits), which is all this does.
        public static string CorrectString(string text, int option = 0)
        {
            bool arabic = false;
            foreach (char c in text)
            {
                arabic |= IsArabic(c);
            }
            if (!arabic)
            {
                return text;
            }
            return Reverse(Shape(text));
        }

        static string Shape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (Forms(c) == 0 || IsTransparent(c))
                {
                    sb.Append(c);
                    continue;
                }
                char prev = Neighbour(s, i, -1);
                char next = Neighbour(s, i, 1);
                bool joinPrev = JoinsNext(prev);
                int ligature = c == Lam ? LamAlef(next) : 0;
                if (ligature != 0)
                {
                    sb.Append((char)(ligature + (joinPrev ? 1 : 0)));
                    i = s.IndexOf(next, i + 1);
                    continue;
                }
                bool joinNext = JoinsNext(c) && Joins(next);
                int form = Forms(c) == 1 ? 0 : joinPrev ? (joinNext ? 3 : 1) : (joinNext ? 2 : 0);
                sb.Append((char)(FormBase(c) + form));
            }
            return sb.ToString();
        }

        // Reverses the order of the text, but keeps each run of left-to-right characters (Latin letters, digits,
        // and the spaces or signs between them) in its order; brackets outside those runs are mirrored.
        static string Reverse(string s)
        {
            List<string> parts = new List<string>();
            for (int i = 0; i < s.Length; i++)
            {
                if (char.IsLetterOrDigit(s[i]) && !IsArabic(s[i]))
                {
                    int end = i;
                    for (int j = i; j < s.Length && !IsArabic(s[j]); j++)
                    {
                        if (char.IsLetterOrDigit(s[j]))
                        {
                            end = j;
                        }
                    }
                    parts.Add(s.Substring(i, end - i + 1));
                    i = end;
                    continue;
                }
                int mirror = "()[]{}<>".IndexOf(s[i]);
                parts.Add(mirror < 0 ? s[i].ToString() : ")(][}{><"[mirror].ToString());
            }
            parts.Reverse();
            return string.Concat(parts);
        }
    }
}
