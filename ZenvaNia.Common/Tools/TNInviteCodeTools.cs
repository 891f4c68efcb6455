/*
 * Turns a numeric id into a short lowercase invite code and back. The id gets a check digit
 * appended (id*10 plus its own last digit) and is written in base 26 over WORDS, least significant
 * digit first. Decoding reverses the digits and drops the check digit. It returns 0 when a
 * character is not lowercase or the check digit does not match.
 */
using System;
using System.Text;

namespace ZenvaNia.Common.Tools
{
    public class TNInviteCodeTools
    {
        private const string WORDS = "jqschwartzfkungdvpilemybox";

        public static string ToInviteCode(long id)
        {
             StringBuilder pString = new StringBuilder();
             // For id 123 the loop starts at 1233 and emits the base-26 digits 11, 21 and 1,
             // giving "kmq". Id 0 gives an empty string.
             for (long i = id * 10 + id % 10; i > 0; i /= WORDS.Length)
             {
                 pString.Append(WORDS[(int)(i % WORDS.Length)]);
             }
             return pString.ToString();
        }
        public static long FromInviteCode(string code)
        {
            code = code.Trim().ToLower();
            long lCodeNumber = 0;
            int nNum;
            char pC;
            for (nNum = code.Length - 1; nNum >= 0; nNum--)
            {
                pC = code[nNum];
                if (!char.IsLower(pC))
                {
                    return 0;
                }
                // Walking from the last character rebuilds the number most significant digit
                // first, so "kmq" gives 1, then 47, then 1233.
                lCodeNumber = lCodeNumber * WORDS.Length + WORDS.IndexOf(pC);
            }
            long lResult = lCodeNumber / 10 ;
            if (lResult % 10 != lCodeNumber % 10)
            {
                return 0;
            }
            return lResult;
        }
    }
}
