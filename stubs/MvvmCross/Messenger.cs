// Stand-in for the MvvmCross Messenger plugin: a message goes, synchronously on the publishing
// thread, to every live subscriber of its type. The hub holds subscriptions weakly; the token
// keeps its delivery action alive, and disposing it (once or more) unsubscribes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private Action _disposeMe;
        private readonly object _deliveryAction;

        internal MvxSubscriptionToken(Action disposeMe, object deliveryAction)
        {
            _disposeMe = disposeMe;
            _deliveryAction = deliveryAction;
        }

        public void Dispose() => Interlocked.Exchange(ref _disposeMe, null)?.Invoke();
    }

    public interface IMvxMessenger
    {
        /// <summary>
        /// Subscribe here takes only the delivery action and always holds it weakly, whereas the
        /// Messenger plugin's Subscribe also takes an optional reference kind, weak by default, and
        /// a tag.
        /// </summary>
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, List<WeakReference>> _subscriptions = new Dictionary<Type, List<WeakReference>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            var subscription = new WeakReference(deliveryAction);
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    _subscriptions[typeof(TMessage)] = list = new List<WeakReference>();
                list.Add(subscription);
            }
            return new MvxSubscriptionToken(() => Remove(typeof(TMessage), subscription), deliveryAction);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            List<WeakReference> subscriptions;
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    return;
                list.RemoveAll(s => !s.IsAlive);
                subscriptions = list.ToList();
            }
            foreach (var subscription in subscriptions)
            {
                // A subscription removed by an earlier handler in this round is skipped.
                if (subscription.Target is Action<TMessage> deliveryAction && IsSubscribed(typeof(TMessage), subscription))
                    deliveryAction(message);
            }
        }

        private bool IsSubscribed(Type messageType, WeakReference subscription)
        {
            lock (_lock)
            {
                return _subscriptions[messageType].Contains(subscription);
            }
        }

        private void Remove(Type messageType, WeakReference subscription)
        {
            lock (_lock)
            {
                _subscriptions[messageType].Remove(subscription);
            }
        }
    }
}
