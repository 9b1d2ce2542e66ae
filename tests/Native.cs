using System;

namespace Tests
{
    /// <summary>Text in and out of the native calls' char buffers.</summary>
    static class Native
    {
        /// <summary>s ending with '\0', in a buffer of at least size characters.</summary>
        public static char[] Text(string s, int size = 0)
        {
            char[] buffer = new char[Math.Max(s.Length + 1, size)];
            s.CopyTo(0, buffer, 0, s.Length);
            return buffer;
        }

        /// <summary>The text in a buffer, up to its first '\0'.</summary>
        public static string Str(char[] buffer)
        {
            int end = Array.IndexOf(buffer, '\0');
            return new string(buffer, 0, end < 0 ? buffer.Length : end);
        }
    }
}
