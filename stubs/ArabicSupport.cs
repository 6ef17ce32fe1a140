// Stand-in for the ArabicSupport plug-in: gives each Arabic letter its contextual presentation form
// and lays each line out for an engine that draws left to right.
using System.Text;
using System.Text.RegularExpressions;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // How many forms each of U+0621..U+064A has, in the order of the forms from U+FE80:
        // 4 joins both sides, 2 only the letter before it, 1 none; 0 is not a letter.
        private const string _form_counts = "12222424244444222244444444" + "000000" + "4444444224";
        private const string _alefs_after_lam = "\u0622\u0623\u0625\u0627";

        private static int form_count(char c) => c >= '\u0621' && c <= '\u064A' ? _form_counts[c - '\u0621'] - '0' : 0;

        private static int first_form(char letter)
        {
            int form = 0xFE80;
            for (char c = '\u0621'; c < letter; c++) form += form_count(c);
            return form;
        }

        public static string Fix(string str) => string.Join(Environment.NewLine, str.Split(Environment.NewLine).Select(line =>
            string.Concat(Regex.Matches(shape(line), "[0-9A-Za-z]+|.").Select(m => m.Value).Reverse())));

        private static string shape(string line)
        {
            var shaped = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                int count = form_count(line[i]);
                bool joins_before = i > 0 && form_count(line[i - 1]) == 4;
                int alef = line[i] == '\u0644' && i + 1 < line.Length ? _alefs_after_lam.IndexOf(line[i + 1]) : -1;
                if (count == 0) shaped.Append(line[i]);
                else if (alef >= 0)
                {
                    shaped.Append((char)(0xFEF5 + 2 * alef + (joins_before ? 1 : 0)));
                    i++;
                }
                else
                {
                    bool joins_after = count == 4 && i + 1 < line.Length && form_count(line[i + 1]) > 1;
                    int form = count == 1 ? 0 : joins_before ? (joins_after ? 3 : 1) : (joins_after ? 2 : 0);
                    shaped.Append((char)(first_form(line[i]) + form));
                }
            }
            return shaped.ToString();
        }
    }
}
