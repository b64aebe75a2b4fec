using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Timers;
using Bridaza.Transmit.Configuration;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.UI.WebService.EdiRecv;
using Bridaza.Transmit.UI.WebService.EdiSend;
using Bridaza.Transmit.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bridaza.Transmit.Tests
{
    /// <summary>
    /// The stand-ins' data folder (STUB_DATA, set by tests/run.sh) and its demo account.
    /// </summary>
    static class Stubs
    {
        public static readonly string Data = Environment.GetEnvironmentVariable("STUB_DATA");

        static Stubs()
        {
            // The web-service clients read their addresses before the first client is built (see
            // enteTransportRecvFilesService); here that is before any test builds one.
            RuntimeHelpers.RunClassConstructor(typeof(enteTransportRecvFilesService).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(enteTransportSendFilesService).TypeHandle);
        }

        public const string User = "demo";
        public const string Password = "demo1234";
        public const string PfxPassword = "pfx12345";

        public static string Pfx
        {
            get { return Path.Combine(Data, "keys", "demo.pfx"); }
        }

        /// <summary>
        /// The program's configuration, with the demo account added first where it is missing.
        /// </summary>
        public static Dictionary<ConfigNames, object> Config()
        {
            if (ConfigureHelper.loadSimpleAccount() == null)
            {
                Assert.True(ConfigureHelper.addAcount(User, Password, Pfx, PfxPassword).Success);
            }
            return ConfigHelper.getConfig();
        }

        public static void WaitFor(Func<bool> condition, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(200);
            }
        }

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Timer handlers read the event's time; its constructor isn't public.
        /// </summary>
        public static ElapsedEventArgs Tick()
        {
            return (ElapsedEventArgs)FormatterServices.GetUninitializedObject(typeof(ElapsedEventArgs));
        }
    }
}
