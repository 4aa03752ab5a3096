/*
 * Accepts one control connection at a time on a background thread and runs a line-based FTP
 * session on it, answering each command with a fixed reply code. An upload needs PASV before STOR.
 * PASV opens a loopback data listener on a free port and announces that port in its 227 reply.
 * STOR then accepts one connection on that listener, reads until the client closes it, stores the
 * bytes under the given name and stops the listener. Files can be read from the test thread while
 * a session writes to it. Dispose stops the accept listener, which ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Galleto.Tests
{
    /// <summary>
    /// A stand-in for the upload host's FTP server on 127.0.0.1:21, the port the client uses: it
    /// serves the commands of a passive binary upload for one login and keeps each stored file by
    /// name.
    /// </summary>
    public sealed class FtpServer : IDisposable
    {
        /// <summary>
        /// Port 21 is fixed, so Start in the constructor throws if another process holds it.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 21);
        private readonly string _login;
        private readonly string _password;

        public FtpServer(string login, string password)
        {
            _login = login;
            _password = password;
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public ConcurrentDictionary<string, byte[]> Files { get; } = new ConcurrentDictionary<string, byte[]>();

        public void Dispose() => _listener.Stop();

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException or ObjectDisposedException or InvalidOperationException)
                {
                    return;
                }

                // Each session runs to its end before the next connection is accepted, and the
                // using closes the client afterwards.
                using (client)
                {
                    Session(client.GetStream());
                }
            }
        }

        private void Session(NetworkStream control)
        {
            var reader = new StreamReader(control, Encoding.ASCII);
            // AutoFlush sends each reply at once, and FTP replies end in CRLF.
            var writer = new StreamWriter(control, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
            TcpListener data = null;
            string user = null;

            writer.WriteLine("220 Ready");
            // The loop ends when the client closes the control connection and ReadLine returns
            // null.
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                // The line is split at its first space, so "STOR /shot.png" gives the command STOR
                // and the argument "/shot.png", and a bare "PWD" gives an empty argument.
                var space = line.IndexOf(' ');
                var command = space < 0 ? line : line.Substring(0, space);
                var argument = space < 0 ? "" : line.Substring(space + 1);

                switch (command.ToUpperInvariant())
                {
                    case "USER":
                        user = argument;
                        writer.WriteLine("331 Password required");
                        break;
                    case "PASS":
                        // The password is checked against the name from the most recent USER
                        // command.
                        writer.WriteLine(user == _login && argument == _password ? "230 Signed in" : "530 Login incorrect");
                        break;
                    case "PWD":
                        writer.WriteLine("257 \"/\"");
                        break;
                    case "TYPE":
                        writer.WriteLine(argument == "I" ? "200 Binary" : "504 Only binary");
                        break;
                    case "PASV":
                        data = new TcpListener(IPAddress.Loopback, 0);
                        data.Start();
                        var port = ((IPEndPoint)data.LocalEndpoint).Port;
                        // The port is sent as a high and a low byte; for example, port 50000 gives
                        // 195 and 80, because 195 × 256 + 80 = 50000.
                        writer.WriteLine($"227 Passive (127,0,0,1,{port / 256},{port % 256})");
                        break;
                    case "STOR":
                        writer.WriteLine("150 Send the file");
                        using (var connection = data.AcceptTcpClient())
                        using (var content = new MemoryStream())
                        {
                            connection.GetStream().CopyTo(content);
                            // The leading slash is trimmed, so "/a.png" and "a.png" use the same
                            // key, and a second upload with that name replaces the first.
                            Files[argument.TrimStart('/')] = content.ToArray();
                        }
                        // Each data listener serves one upload, so every STOR needs its own PASV
                        // first.
                        data.Stop();
                        writer.WriteLine("226 Stored");
                        break;
                    case "QUIT":
                        writer.WriteLine("221 Bye");
                        return;
                    default:
                        writer.WriteLine("502 Not served");
                        break;
                }
            }
        }
    }
}
