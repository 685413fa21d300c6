// Part of the phone-platform stand-in (see Host.cs): the console, kept so that each command can
// hand back what it printed, and the count of HTTP requests under way.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace PhoneHost
{
    internal sealed class Transcript : TextWriter
    {
        private readonly TextWriter console;
        private readonly StringBuilder text = new StringBuilder();

        public Transcript(TextWriter console)
        {
            this.console = console;
        }

        public override Encoding Encoding => console.Encoding;

        public override void Write(char value)
        {
            lock (text)
            {
                text.Append(value);
                console.Write(value);
            }
        }

        public override void Write(string value)
        {
            lock (text)
            {
                text.Append(value);
                console.Write(value);
            }
        }

        public string Take()
        {
            lock (text)
            {
                var taken = text.ToString();
                text.Clear();
                return taken;
            }
        }
    }

    /// <summary>
    /// Counts the HTTP requests that wait for an answer, from the events of .NET's HTTP handler.
    /// </summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int inFlight;

        public static int InFlight => inFlight;

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.Request") Interlocked.Increment(ref inFlight);
            else Interlocked.Decrement(ref inFlight);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }
}
