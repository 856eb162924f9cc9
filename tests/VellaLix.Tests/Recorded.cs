using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CloudStandIn;
using Moq;
using VellaLix.Service.Types;
using Xunit;

namespace VellaLix.Tests
{
    /// <summary>
    /// The calls a Moq mock has recorded, read by member name, and bounded waits for them: the code under test
    /// answers on its own threads.
    /// </summary>
    internal static class Recorded
    {
        /// <summary>The arguments of each call of the mock's member so far, in order.</summary>
        public static object[][] Calls(this Mock mock, string member)
        {
            return mock.Invocations.ToArray().Where(i => i.Method.Name == member).Select(i => i.Arguments.ToArray()).ToArray();
        }

        /// <summary>
        /// Waits until the mock's member has had nth calls whose arguments match (all calls when no match is
        /// given); returns the arguments of the nth. Fails with "no member" once the timeout has passed.
        /// </summary>
        public static object[] WaitFor(this Mock mock, string member, TimeSpan timeout, int nth = 1, Func<object[], bool> match = null)
        {
            object[] found = null;
            Eventually(() => (found = mock.Calls(member).Where(a => match == null || match(a)).Skip(nth - 1).FirstOrDefault()) != null,
                timeout, "no " + member);
            return found;
        }

        /// <summary>
        /// The arguments of the mock's next call of the member that was not taken yet (taken counts them by member),
        /// waited for with a bound.
        /// </summary>
        public static object[] Next(this Mock mock, IDictionary<string, int> taken, string member, TimeSpan timeout)
        {
            int count;
            taken.TryGetValue(member, out count);
            object[] args = mock.WaitFor(member, timeout, count + 1);
            taken[member] = count + 1;
            return args;
        }

        /// <summary>Waits until the condition holds; fails with the message once the timeout has passed.</summary>
        public static void Eventually(Func<bool> condition, TimeSpan timeout, string failure)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, failure);
                Thread.Sleep(10);
            }
        }
    }

    /// <summary>The cloud stand-in, started in-process on a free local port.</summary>
    internal static class LocalCloud
    {
        /// <summary>Starts a cloud stand-in holding the state (an empty one when none is given).</summary>
        public static CloudServer Start(CloudState state = null)
        {
            CloudServer cloud = new CloudServer(CloudServer.FreePort(), state);
            cloud.Start();
            return cloud;
        }

        /// <summary>The server address that points a client (RestAPI or the service) at the stand-in.</summary>
        public static DBAddressInfo Address(this CloudServer cloud)
        {
            return new DBAddressInfo { mServerAddress = "http://127.0.0.1", mHttpPort = cloud.Port, mDisplayAddress = "127.0.0.1" };
        }
    }
}
