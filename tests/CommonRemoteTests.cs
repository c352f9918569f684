/*
 * Tests CommonRemote in process, with no channel involved. DataTrance passes an EventObj to the
 * handlers on SendReceiveMessage, and each handler signals a CountdownEvent so the test can wait
 * for calls that arrive on other threads; per-handler counters then catch missed or repeated
 * deliveries.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ASM970.Lib.RemoteTransObject;
using Xunit;

public class CommonRemoteTests
{
    [Fact]
    public void DataTranceReachesEachSubscriberOnceOnAPoolThread()
    {
        var remote = new CommonRemote();
        // Relaying with no subscriber comes first, so a failure on an empty handler list breaks
        // the test.
        remote.DataTrance(new EventObj());

        var sent = new EventObj { FunctionNo = (int)FunctionNum.Status };
        var calls = new int[3];
        var done = new CountdownEvent(3);
        for (int i = 0; i < 3; i++)
        {
            int n = i;
            remote.SendReceiveMessage += msg =>
            {
                // Only the very instance sent, seen on a pool thread, is counted, but every call
                // signals, so the wait ends either way.
                if (msg == sent && Thread.CurrentThread.IsThreadPoolThread) Interlocked.Increment(ref calls[n]);
                done.Signal();
            };
        }

        remote.DataTrance(sent);

        Assert.True(done.Wait(5000));
        // The pause lets any late duplicate call land before the counts are checked.
        Thread.Sleep(200);
        Assert.Equal(new[] { 1, 1, 1 }, calls);
    }

    [Fact]
    public void ConcurrentSubscriptionsAreKeptAndRemovalStopsOnlyThatHandler()
    {
        const int count = 64;
        var remote = new CommonRemote();
        var calls = new int[count];
        var handlers = new CallEventHandler[count];
        var done = new CountdownEvent(count);
        for (int i = 0; i < count; i++)
        {
            int n = i;
            handlers[n] = msg => { Interlocked.Increment(ref calls[n]); done.Signal(); };
        }
        Parallel.For(0, count, new ParallelOptions { MaxDegreeOfParallelism = 8 }, i => remote.SendReceiveMessage += handlers[i]);

        remote.DataTrance(new EventObj());
        Assert.True(done.Wait(5000));

        // Handler 0 is removed, so 63 signals are expected; removing a lambda that was never added
        // must change nothing.
        done.Reset(count - 1);
        remote.SendReceiveMessage -= handlers[0];
        remote.SendReceiveMessage -= msg => { };
        remote.DataTrance(new EventObj());
        Assert.True(done.Wait(5000));
        Thread.Sleep(200);

        Assert.Equal(1, calls[0]);
        Assert.All(calls.Skip(1), c => Assert.Equal(2, c));
    }
}
