// Stand-in for the Microsoft.Shell SingleInstance helper, which is outside code and can't be had here.
// Written from App's calls only: the first launch holds a named mutex and listens on a named pipe;
// a later launch hands its whole command line (program path first) to the first one and exits.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace Microsoft.Shell
{
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        private static Mutex mutex;
        private static NamedPipeServerStream server;

        /// <summary>
        /// True for the first instance, which then receives later launches' command lines on its
        /// UI thread; false for a later one, after its command line has been handed on.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            string name = uniqueName + "_" + Environment.UserName;
            bool first;
            mutex = new Mutex(true, name, out first);

            if (first)
            {
                Thread listener = new Thread(() => listen(name));
                listener.IsBackground = true;
                listener.Start();
            }
            else
            {
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", name, PipeDirection.Out))
                {
                    client.Connect(5000);
                    StreamWriter writer = new StreamWriter(client);
                    foreach (string arg in Environment.GetCommandLineArgs())
                        writer.WriteLine(arg);
                    writer.Flush();
                }
            }
            return first;
        }

        public static void Cleanup()
        {
            if (server != null)
                server.Dispose();
            mutex.ReleaseMutex();
            mutex.Dispose();
        }

        private static void listen(string pipeName)
        {
            try
            {
                while (true)
                {
                    using (server = new NamedPipeServerStream(pipeName, PipeDirection.In))
                    {
                        server.WaitForConnection();
                        List<string> args = new List<string>();
                        StreamReader reader = new StreamReader(server);
                        string line;
                        while ((line = reader.ReadLine()) != null)
                            args.Add(line);

                        Application app = Application.Current;
                        if (app != null)
                            app.Dispatcher.BeginInvoke(new Action(() => ((TApplication)app).SignalExternalCommandLineArgs(args)));
                    }
                }
            }
            catch (ObjectDisposedException) { }
            catch (IOException) { }
        }
    }
}
