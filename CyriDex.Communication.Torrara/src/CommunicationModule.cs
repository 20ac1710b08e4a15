/*
 * Connects, on a background task, to a local message endpoint on port 3123 and sends an app
 * handshake followed by an insert-video message. RunClient initializes one ActionMessageClient and
 * hands it to InitializeClient up to five times, stopping at the first success. Failures are
 * logged rather than thrown.
 */
using CyriDex.Foundation;
using CyriDex.Pipe;
using CyriDex.Pipe.Messages;
using Sytazo.IO.Log;
using Sytazo.Pipe.Protocol;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace CyriDex.Communication.Torrara
{
    [ModuleExport(typeof(CommunicationModule))]
    public class CommunicationModule : ModuleBase
    {
        #region Fields (1)
		const string AppName = "CyriDex";
        #endregion Fields

        #region Methods (3)

        // Public Methods (1) 

        public override void Initialize()
        {
            // Initialize returns at once while the connection work runs on this task; only
            // FileNotFoundException is logged at this level.
            Task task = new Task(() =>
            {
                try
                {
                   RunClient();
                }
                catch (FileNotFoundException ex)
                {
                    LogService.WriteError(ex);
                }
            });
            task.Start();
        }

        // Private Methods (2) 

        private static void RunClient()
        {
            var actionMessageClient = new ActionMessageClient();
            // Init runs once, outside the retry loop, so every attempt reuses the same client.
            actionMessageClient.Init();

            // Attempts follow one another with no delay; after five failures the method returns
            // with nothing beyond the logged errors.
            for (int i = 0; i < 5; i++)
            {
                if (InitializeClient(actionMessageClient))
                {
                    return;
                }
            }
        }

        private static bool InitializeClient(ActionMessageClient actionMessageClient)
        {
            bool isSuccess = false;
            try
            {
                if (actionMessageClient.Connect("127.0.0.1", 3123))
                {
                    actionMessageClient.SendMessage(
                        new AppHandshakeMessage()
                        {
                            AppName = AppName
                        });
                    actionMessageClient.SendMessage(
                        new InsertVideoMessage()
                        {
                            FilePath=@""
                        }
                        );
                    // Reached only if both sends return without throwing; an exception from either
                    // is logged below and yields false, so the loop tries again.
                    isSuccess = true;
                }
                else
                {
                    LogService.WriteError("client connect failed");
                }
            }
            catch (Exception ex)
            {
                LogService.WriteError("client initialization failed,the exception is:", ex);
            }

            return isSuccess;
        }

        #endregion Methods
    }
}
