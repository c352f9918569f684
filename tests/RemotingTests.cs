/*
 * Runs CommonRemote over a real loopback TCP remoting channel. The PublishedRemote fixture
 * registers a channel, publishes one instance under CommonRemote and builds a transparent proxy to
 * it; all tests of the class share these, and Dispose tears them down. Relay subscribes a
 * MarshalByRefObject Receiver through the proxy, relays an EventObj and waits for the callback, so
 * the message crosses the channel twice. The tests check that what arrives is a copy that keeps
 * its fields, and that a subscriber with no process behind it does not stop delivery to a live
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using ASM970.Lib.RemoteTransObject;
using Xunit;

/// <summary>Publishes one CommonRemote on a loopback TCP channel, as a host program does.</summary>
public class PublishedRemote : IDisposable
{
    public readonly CommonRemote Published = new CommonRemote();
    public readonly CommonRemote Proxy;
    private readonly TcpChannel channel;

    public PublishedRemote()
    {
        var props = new Hashtable { ["port"] = 0, ["bindTo"] = "127.0.0.1", ["machineName"] = "127.0.0.1" };
        // Full filtering lets the server deserialize the delegate and Receiver reference that a
        // subscription sends.
        var server = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
        channel = new TcpChannel(props, new BinaryClientFormatterSinkProvider(), server);
        ChannelServices.RegisterChannel(channel, false);
        RemotingServices.Marshal(Published, "CommonRemote");
        // The channel's first URI carries the port actually chosen, since the one asked for was 0.
        string url = ((ChannelDataStore)channel.ChannelData).ChannelUris[0] + "/CommonRemote";
        Proxy = (CommonRemote)Activator.GetObject(typeof(CommonRemote), url);
    }

    public void Dispose()
    {
        // Disconnecting stops remote calls reaching the published instance, and unregistering
        // frees the port.
        RemotingServices.Disconnect(Published);
        ChannelServices.UnregisterChannel(channel);
    }
}

public class Receiver : MarshalByRefObject
{
    public EventObj Received;
    public readonly ManualResetEventSlim Arrived = new ManualResetEventSlim();

    /// <summary>
    /// The callback runs on a remoting thread, so tests wait on Arrived before reading Received.
    /// </summary>
    public void Receive(EventObj eventMsg)
    {
        Received = eventMsg;
        Arrived.Set();
    }
}

public class RemotingTests : IClassFixture<PublishedRemote>
{
    private readonly PublishedRemote host;

    public RemotingTests(PublishedRemote host) { this.host = host; }

    private EventObj Relay(EventObj sent)
    {
        var receiver = new Receiver();
        // The same delegate instance is removed in finally, so even a failed wait leaves the
        // shared published instance without this subscriber.
        CallEventHandler handler = receiver.Receive;
        host.Proxy.SendReceiveMessage += handler;
        try
        {
            host.Proxy.DataTrance(sent);
            Assert.True(receiver.Arrived.Wait(5000));
        }
        finally { host.Proxy.SendReceiveMessage -= handler; }
        // The receiver gets a deserialized copy, not the object sent, which shows EventObj
        // travelled by value.
        Assert.NotSame(sent, receiver.Received);
        return receiver.Received;
    }

    [Fact]
    public void PublishedRemoteRelaysThroughItsProxyAndItsLeaseNeverExpires()
    {
        Assert.True(RemotingServices.IsTransparentProxy(host.Proxy));
        // A listener that subscribed and whose process has gone since: nothing answers on its port.
        var gone = new TcpListener(IPAddress.Loopback, 0);
        gone.Start();
        int port = ((IPEndPoint)gone.LocalEndpoint).Port;
        gone.Stop();
        // Getting a proxy opens no connection, so this succeeds; only calling Receive would reach
        // the closed port.
        CallEventHandler dead = ((Receiver)Activator.GetObject(typeof(Receiver), "tcp://127.0.0.1:" + port + "/Receiver")).Receive;
        host.Published.SendReceiveMessage += dead;

        // Relay must still reach the live receiver while the dead subscriber sits on the event.
        var got = Relay(new EventObj { FunctionNo = (int)FunctionNum.Registry, RegistryName = "camera" });
        host.Published.SendReceiveMessage -= dead;

        Assert.Equal((int)FunctionNum.Registry, got.FunctionNo);
        Assert.Equal("camera", got.RegistryName);
        // A lease whose initial time is zero is not tracked at all, so the published instance has none.
        Assert.Null(RemotingServices.GetLifetimeService(host.Published));
    }

    [Fact]
    public void EventObjAndItsPayloadsCrossTheBoundaryByValue()
    {
        var camIds = new DataTable("CameraID");
        camIds.Columns.Add("ID", typeof(int));
        camIds.Rows.Add(-1);
        var sent = new EventObj
        {
            FunctionNo = (int)FunctionNum.CameraControl,
            ErrorNotice = new clsErrorNotification { ErrorCode = 7, ErrorMes = "lost" },
            SyncPlayNoticeList = new List<clsSyncPlaySetNotification> { new clsSyncPlaySetNotification { ChNo = 3, UserName = "admin" } },
            MultiCastAutoStart = new clsMultiCastAutoStart(),
            AudioRecep = new Dictionary<string, string> { ["127.0.0.1 80"] = "id,pw" },
            PrivacyMask = new List<ClsPrivacyMask> { new ClsPrivacyMask { MaskingDataList = new List<MaskingData> { new MaskingData { Color = 1, MaskTop = new Position { PosX = 4, PosY = 5 } } } } },
            EndFromMonitor = EndReason.Exit,
            ASR500CamID = camIds,
            SelectedFace = new ClsSelectedFaceNotify { SelectedFaceImage = new byte[] { 1, 2, 255 }, OperateNo = 2 },
        };
        // The entry is set through the indexer, so the test relies on clsMultiCastAutoStart
        // creating that collection itself.
        sent.MultiCastAutoStart.IPROSUPPORT["model"] = 1;

        var got = Relay(sent);

        Assert.Equal(FunctionNum.CameraControl, (FunctionNum)got.FunctionNo);
        Assert.Equal("lost", got.ErrorNotice.ErrorMes);
        Assert.Equal("admin", got.SyncPlayNoticeList[0].UserName);
        Assert.Equal(1, got.MultiCastAutoStart.IPROSUPPORT["model"]);
        Assert.Equal("id,pw", got.AudioRecep["127.0.0.1 80"]);
        Assert.Equal(5, got.PrivacyMask[0].MaskingDataList[0].MaskTop.PosY);
        Assert.Equal(EndReason.Exit, got.EndFromMonitor);
        // A negative value in a DataTable column must come back unchanged.
        Assert.Equal(-1, got.ASR500CamID.Rows[0]["ID"]);
        Assert.Equal(new byte[] { 1, 2, 255 }, got.SelectedFace.SelectedFaceImage);
        // A payload never set must arrive as null rather than be filled in on the way.
        Assert.Null(got.StartNotice);
    }
}
