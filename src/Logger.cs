namespace Lanralin.Core {
    using System;

    /// <summary>
    /// writes the library's messages to standard error
    /// </summary>
    public static class Logger {
        /// <summary>
        /// write one formatted error line
        /// </summary>
        public static void WriteError(string format, params object[] args) {
            Console.Error.WriteLine("ERROR: " + string.Format(format, args));
        }
    }
}
