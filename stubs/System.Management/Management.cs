// Stand-in for Windows' WMI (System.Management), built only off Windows: the members that
// Communicator calls. This OS has no PnP registry, so a searcher finds no entry and a watcher
// raises no event.
using System.Collections;

namespace System.Management
{
    public class ManagementScope
    {
        public ManagementScope(string path) { }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString) { }
    }

    public class WqlEventQuery : ObjectQuery
    {
        public WqlEventQuery(string eventClassName, TimeSpan withinInterval, string condition)
            : base(condition) { }
    }

    public class ManagementObject : IDisposable
    {
        // No PnP entry exists here, so no property has a value.
        public object this[string propertyName] { get { return null; } }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        public IEnumerator GetEnumerator() { return new ManagementObject[0].GetEnumerator(); }

        public void Dispose() { }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) { }

        public void Dispose() { }

        // No PnP registry here: no entry matches any query.
        public ManagementObjectCollection Get() { return new ManagementObjectCollection(); }
    }

    public class EventArrivedEventArgs : EventArgs { }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher
    {
#pragma warning disable CS0067 // no device is ever removed from a PnP registry here
        public event EventArrivedEventHandler EventArrived;
#pragma warning restore CS0067

        public ManagementEventWatcher(ObjectQuery query) { }

        public void Start() { }
        public void Stop() { }
    }
}
