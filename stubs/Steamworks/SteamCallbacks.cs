// Stand-in for Steamworks.NET (Steam client and workshop): SteamAPI.RunCallbacks, CallResult<T> and Callback<T>; queued results are delivered on RunCallbacks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>Delivers the results queued before this call; results queued while delivering wait for the next call.</summary>
        public static void RunCallbacks() { Dispatcher.Run(); }
    }

    internal interface IDelivery { void Deliver(object result); }

    /// <summary>Queue of answers from the stand-in's "servers": call results keyed by SteamAPICall_t, and broadcast callbacks keyed by type.</summary>
    internal static class Dispatcher
    {
        static readonly object gate = new object();
        static ulong nextCall = 1;
        static List<(ulong call, Type type, Func<object> produce)> queue = new List<(ulong, Type, Func<object>)>();
        static readonly Dictionary<ulong, IDelivery> awaiting = new Dictionary<ulong, IDelivery>();
        static readonly List<(Type type, IDelivery listener)> listeners = new List<(Type, IDelivery)>();

        /// <summary>Queues a call result; <paramref name="produce"/> runs when RunCallbacks delivers it.</summary>
        internal static SteamAPICall_t Queue<T>(Func<T> produce)
        {
            lock (gate)
            {
                ulong call = nextCall++;
                queue.Add((call, typeof(T), () => produce()));
                return new SteamAPICall_t(call);
            }
        }

        internal static SteamAPICall_t Queue<T>(T result) { return Queue(() => result); }

        /// <summary>Queues a callback for every registered Callback&lt;T&gt;.</summary>
        internal static void Post<T>(T value) { PostLater(() => value); }

        /// <summary>Queues a callback whose value <paramref name="produce"/> makes when RunCallbacks delivers it.</summary>
        internal static void PostLater<T>(Func<T> produce) { lock (gate) queue.Add((0, typeof(T), () => produce())); }

        /// <summary>Whether answers wait for the next RunCallbacks.</summary>
        internal static bool Pending { get { lock (gate) return queue.Count > 0; } }

        internal static void Await(ulong call, IDelivery target) { lock (gate) awaiting[call] = target; }
        internal static void Forget(ulong call, IDelivery target)
        {
            lock (gate) if (awaiting.TryGetValue(call, out IDelivery d) && d == target) awaiting.Remove(call);
        }
        internal static void Listen(Type type, IDelivery target) { lock (gate) listeners.Add((type, target)); }
        internal static void Unlisten(IDelivery target) { lock (gate) listeners.RemoveAll(l => l.listener == target); }

        internal static void Run()
        {
            List<(ulong call, Type type, Func<object> produce)> batch;
            lock (gate) { batch = queue; queue = new List<(ulong, Type, Func<object>)>(); }
            foreach (var item in batch)
            {
                object result = item.produce();
                if (item.call != 0)
                {
                    IDelivery target;
                    lock (gate) { if (awaiting.TryGetValue(item.call, out target)) awaiting.Remove(item.call); }
                    if (target != null) target.Deliver(result);
                }
                else
                {
                    IDelivery[] targets;
                    lock (gate) targets = listeners.Where(l => l.type == item.type).Select(l => l.listener).ToArray();
                    foreach (IDelivery target in targets) target.Deliver(result);
                }
            }
        }
    }

    public sealed class CallResult<T> : IDelivery
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate func;
        ulong call;

        CallResult(APIDispatchDelegate func) { this.func = func; }

        public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

        /// <summary>Waits for the result of <paramref name="hAPICall"/>, replacing any call this CallResult was waiting for.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) this.func = func;
            Cancel();
            call = hAPICall.m_SteamAPICall;
            if (call != 0) Dispatcher.Await(call, this);
        }

        public bool IsActive() { return call != 0; }

        public void Cancel()
        {
            if (call != 0) Dispatcher.Forget(call, this);
            call = 0;
        }

        void IDelivery.Deliver(object result)
        {
            call = 0;
            func?.Invoke((T)result, false);
        }
    }

    public sealed class Callback<T> : IDelivery
    {
        public delegate void DispatchDelegate(T param);

        DispatchDelegate func;
        bool registered;

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>();
            callback.Register(func);
            return callback;
        }

        /// <summary>Sets the handler; a Callback is registered once however often Register is called.</summary>
        public void Register(DispatchDelegate func)
        {
            if (func == null) throw new ArgumentNullException(nameof(func));
            this.func = func;
            if (!registered) { Dispatcher.Listen(typeof(T), this); registered = true; }
        }

        public void Unregister()
        {
            if (registered) Dispatcher.Unlisten(this);
            registered = false;
        }

        void IDelivery.Deliver(object result) { func?.Invoke((T)result); }
    }
}
