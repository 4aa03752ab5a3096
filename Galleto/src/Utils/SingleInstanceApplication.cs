using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;

namespace Galleto.Utils
{
    /// <summary>
    /// Keeps one running instance per user session. A second start hands its message to the first
    /// one through a named pipe and exits.
    /// </summary>
    public class SingleInstanceApplication
    {
        private const string DuplicateMessage = "applicationDuplicate";
        private const int ConnectTimeout = 3000;

        private static SingleInstanceApplication _instance;

        private readonly string _mutexName;
        private readonly string _pipeName;

        // Held for the whole life of the process: the first instance owns it.
        private Mutex _mutex;

        private SingleInstanceApplication()
        {
            var sessionId = Process.GetCurrentProcess().SessionId;
            _mutexName = "Galleto.SingleInstance." + sessionId;
            _pipeName = "Galleto.SingleInstance.Pipe." + sessionId;
        }

        public static SingleInstanceApplication Instance =>
            _instance ??= new SingleInstanceApplication();

        /// <summary>
        /// Returns when this is the first instance. Otherwise sends "applicationDuplicate", or the
        /// command-line arguments joined by ';', to the first instance and ends the process.
        /// </summary>
        public void StartMutex()
        {
            _mutex = new Mutex(true, _mutexName, out var createdNew);

            if (createdNew) return;

            var args = Environment.GetCommandLineArgs().Skip(1).ToArray();
            var message = args.Length > 0 ? string.Join(";", args) : DuplicateMessage;

            try
            {
                using (var client = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out))
                {
                    client.Connect(ConnectTimeout);

                    using (var writer = new StreamWriter(client))
                    {
                        writer.WriteLine(message);
                        writer.Flush();
                    }
                }
            }
            catch (Exception e)
            {
                // The first instance is not listening (still starting or hung): the message is lost.
                Console.WriteLine(e);
            }

            Environment.Exit(0);
        }

        /// <summary>
        /// Creates the pipe that later starts write to and runs the handler with it on a background
        /// thread.
        /// </summary>
        public void StartServer(Action<NamedPipeServerStream> handler)
        {
            var pipe = new NamedPipeServerStream(_pipeName, PipeDirection.In, 1);

            var thread = new Thread(() => handler(pipe))
            {
                IsBackground = true
            };

            thread.Start();
        }
    }
}
