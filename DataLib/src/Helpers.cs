/*
 * Builds a random string of len lowercase letters; Next's upper bound 'z' + 1 is exclusive, so 'z'
 * can appear.
 */
using System;
using System.Text;
namespace DataLib
{
    public static class Helpers
    {
        static Random random = new Random();
        public static string RandomString(int len)
        {
            StringBuilder builder = new StringBuilder(10);
            for (int i = 0; i < len; i++)
            {
                builder.Append((char)random.Next('a', 'z' + 1));
            }

            return builder.ToString();
        }
    }
}
