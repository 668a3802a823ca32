/*
 * Sends name-value messages to a local named-pipe server, each call opening its own connection
 * with a 100 ms connect timeout. Both methods format the message as the quoted name, a spaced
 * colon and the quoted value, so name theme and value dark are written as "theme" : "dark".
 */
using System;
using System.IO;
using System.IO.Pipes;

namespace CyneNo
{
    public class SettingsManagerClient{

        public SettingsManagerClient(String pipeName){
            this.pipeName = pipeName;
        }

        public bool Send(String name, String value){
            bool success = false;
            try {
                using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                { 
                    pipeClient.Connect(100);
                    using (StreamWriter writer = new StreamWriter(pipeClient))
                    {

                        writer.Write('\"'+name+"\" : \""+value+"\"");
                        // Closing the writer flushes the text and closes the pipe; success is set
                        // only after that completes.
                        writer.Close();
                        success = true;
                    }
                }
            }
            catch (TimeoutException e) {
                // Timeout and I/O failures are logged and yield false; other exceptions propagate.
                Utils.Log("pipe: timeout exception " + e.ToString());
            }
            catch (System.IO.IOException e){
                Utils.Log("pipe: io exception " + e.ToString());
            }
            return success;
        }

        public String MakeRequest(String name, String value) {
            String ret = "N/A";
            try
            {
                using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    pipeClient.Connect(100);
                    StreamWriter writer = new StreamWriter(pipeClient);
                    StreamReader reader = new StreamReader(pipeClient);

                    writer.Write('\"' + name + "\" : \"" + value + "\"");
                    writer.Flush();
                    // Reads until the server ends the connection, then strips trailing NUL
                    // characters.
                    ret = reader.ReadToEnd().TrimEnd('\0');

                    reader.Close();
                }
            }
            catch (TimeoutException e)
            {
                // On failure the caller receives the initial N/A value.
                Utils.Log("pipe: timeout exception " + e.ToString());
            }
            catch (System.IO.IOException e)
            {
                Utils.Log("pipe: io exception " + e.ToString());
            }

            return ret;
        }

        private String pipeName;
        
    }
}
