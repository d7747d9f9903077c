/*
 * Scores how alike two strings are: Levenshtein_Distance counts the fewest single-character
 * insertions, deletions and substitutions using a dynamic-programming table, taking each cell's
 * cheapest step from LowerOfThree, and LevenshteinDistancePercent turns that count into a
 * similarity from 0 to 100.
 */
using System;

namespace EltaRa
{
    /// <summary>
    /// 萊文斯坦計算
    /// </summary>
    public class LevenshteinDistance
    {
        static LevenshteinDistance()
        {

        }
        public LevenshteinDistance()

        {

        }
        private static LevenshteinDistance _instance;
        public static LevenshteinDistance Instance
        {
            get
            {
                if (_instance == null)
                {
                    return new LevenshteinDistance();
                }
                return _instance;
            }
        }

        public int LowerOfThree(int first, int second, int third)

        {
            int min = first;
            if (second < min) min = second;
            if (third < min) min = third;
            return min;
        }

        /// <summary>
        /// Cell [i, j] holds the edit count between the first i characters of str1 and the first j
        /// characters of str2. Characters compare case-sensitively, and "kitten" vs "sitting" gives
        /// 3.
        /// </summary>
        public int Levenshtein_Distance(string str1, string str2)
        {
            int[,] Matrix;
            int n = str1.Length;
            int m = str2.Length;
            char temp_i, temp_j;
            int i, j;
            int temp = 0;
            if (n == 0) return m;
            if (m == 0) return n;

            Matrix = new int[n + 1, m + 1];
            for (i = 0; i <= n; i++) Matrix[i, 0] = i; // 第一行赋n到0的值
            for (j = 0; j <= m; j++) Matrix[0, j] = j; // 第一列赋m到0的值

            for (i = 1; i <= n; i++)
            {
                temp_i = str1[i - 1];
                for (j = 1; j <= m; j++)
                {
                    temp_j = str2[j - 1];
                    if (temp_i.Equals(temp_j))
                    {
                        temp = 0;
                    }
                    else
                    {
                        temp = 1;
                    }
                    // The three candidates are deleting from str1, inserting from str2, and
                    // substituting or keeping the character at cost temp.
                    Matrix[i, j] = LowerOfThree(Matrix[i - 1, j] + 1, Matrix[i, j - 1] + 1, Matrix[i - 1, j - 1] + temp);
                }
            }

            return Matrix[n, m];
        }

        public decimal LevenshteinDistancePercent(string str1, string str2)
        {
            int maxLen = str1.Length > str2.Length ? str1.Length : str2.Length;
            if (maxLen == 0) return 100;
            int df = Levenshtein_Distance(str1, str2);
            // Example: a distance of 3 over a longer length of 7 gives (1 - 3/7) * 100 ≈ 57.14.
            // Two empty strings score 100.
            return (1 - (decimal)df / maxLen) * 100;
        }
    }
}
