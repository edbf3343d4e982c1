// Stand-in for the control system's S+ runtime (Crestron.SimplSharp), which no registry serves.
// Written from the calls that the two user modules make; it is not the runtime itself.
using System.Threading;

namespace Crestron.SimplSharp
{
    // The modules only create one; nothing locks it.
    public class CCriticalSection
    {
    }

    public class CEvent
    {
        private readonly EventWaitHandle handle = new EventWaitHandle( false, EventResetMode.AutoReset );

        public void Close() { handle.Close(); }
        public bool Reset() { return handle.Reset(); }
        public bool Set() { return handle.Set(); }
        public bool Wait( int timeOutInMs ) { return handle.WaitOne( timeOutInMs ); }
    }

    public class CMutex
    {
        private readonly Mutex mutex = new Mutex();

        public void Close() { mutex.Close(); }
        public void ReleaseMutex() { mutex.ReleaseMutex(); }
        public bool WaitForMutex() { return mutex.WaitOne(); }
    }

    public static class InitialParametersClass
    {
        public static bool ResolveHostName;
    }
}

// Named in the modules' using lines; nothing in them is used.
namespace Crestron.SimplSharp.CrestronIO { }
namespace Crestron.SimplSharp.CrestronSockets { }
namespace Crestron.SimplSharpPro { }
namespace Crestron.SimplSharpPro.Fusion { }
namespace Crestron.SimplSharpPro.UI { }
