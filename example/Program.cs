using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using ASM970.Lib.RemoteTransObject;

/// <summary>
/// The host's part over a TCP channel on 127.0.0.1: serve PORT, listen PORT, send PORT FUNCTIONNO TEXT.
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2 || (args[0] == "send" && args.Length < 4))
        {
            Console.Error.WriteLine("usage: serve PORT | listen PORT | send PORT FUNCTIONNO TEXT");
            return 2;
        }
        string url = "tcp://127.0.0.1:" + args[1] + "/CommonRemote";
        // The server must accept the listener's delegate, and the listener needs a channel of its own for the callbacks.
        var props = new Hashtable { ["port"] = args[0] == "serve" ? int.Parse(args[1]) : 0, ["bindTo"] = "127.0.0.1", ["machineName"] = "127.0.0.1" };
        var server = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
        ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), server), false);

        switch (args[0])
        {
            case "serve":
                RemotingServices.Marshal(new CommonRemote(), "CommonRemote");
                Console.WriteLine("serving " + url);
                break;
            case "listen":
                var remote = (CommonRemote)Activator.GetObject(typeof(CommonRemote), url);
                remote.SendReceiveMessage += new Listener().Print;
                Console.WriteLine("listening to " + url);
                break;
            case "send":
                remote = (CommonRemote)Activator.GetObject(typeof(CommonRemote), url);
                remote.DataTrance(new EventObj { FunctionNo = int.Parse(args[2]), RegistryName = args[3] });
                return 0;
            default:
                Console.Error.WriteLine("unknown command " + args[0]);
                return 2;
        }
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}

class Listener : MarshalByRefObject
{
    public void Print(EventObj eventMsg)
    {
        Console.WriteLine("FunctionNo={0} RegistryName={1}", eventMsg.FunctionNo, eventMsg.RegistryName);
    }

    // No lease: the server keeps calling back for as long as this process listens.
    public override object InitializeLifetimeService()
    {
        return null;
    }
}
