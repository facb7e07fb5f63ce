// Stand-in for MvvmCross.Logging: every provider type writes to the console (standard error).
// A message is formatted only when arguments follow it, and a message that is not a valid
// format string (braces in server text or exception messages) is written as it is.
using System;

namespace MvvmCross.Logging
{
    public enum MvxLogProviderType
    {
        Console,
        NLog
    }

    public interface IMvxLog
    {
        void Error(string message, params object[] args);
        void Error(Exception exception, string message, params object[] args);
        void Warn(string message, params object[] args);
        void Fatal(string message, params object[] args);
    }

    public interface IMvxLogProvider
    {
        IMvxLog GetLogFor<T>();
        IMvxLog GetLogFor(string name);
    }

    public class MvxConsoleLogProvider : IMvxLogProvider
    {
        public IMvxLog GetLogFor<T>() => new MvxConsoleLog(typeof(T).Name);

        public IMvxLog GetLogFor(string name) => new MvxConsoleLog(name);
    }

    internal class MvxConsoleLog : IMvxLog
    {
        private readonly string _name;

        public MvxConsoleLog(string name)
        {
            _name = name;
        }

        public void Error(string message, params object[] args) => Write("ERROR", null, message, args);

        public void Error(Exception exception, string message, params object[] args) => Write("ERROR", exception, message, args);

        public void Warn(string message, params object[] args) => Write("WARN", null, message, args);

        public void Fatal(string message, params object[] args) => Write("FATAL", null, message, args);

        private void Write(string level, Exception exception, string message, object[] args)
        {
            var text = message ?? string.Empty;
            if (args != null && args.Length > 0)
            {
                try
                {
                    text = string.Format(text, args);
                }
                catch (FormatException)
                {
                    text = text + " " + string.Join(" ", args);
                }
            }
            Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss} [{level}] {_name}: {text}" + (exception != null ? Environment.NewLine + exception : string.Empty));
        }
    }
}
