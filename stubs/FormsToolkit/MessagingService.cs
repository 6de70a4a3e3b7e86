// Stand-in for FormsToolkit (no registry here serves it): the messaging service, handing on to
// Xamarin.Forms' MessagingCenter with the service as the sender.
using System;
using Xamarin.Forms;

namespace FormsToolkit
{
    public interface IMessagingService
    {
        void Subscribe<TSender>(string message, Action<TSender> callback) where TSender : class;

        void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback);

        void SendMessage(string message);

        void SendMessage<TArgs>(string message, TArgs args);
    }

    public class MessagingService : IMessagingService
    {
        public static IMessagingService Current { get; } = new MessagingService();

        /// <summary>The callback's target subscribes, so the subscription lives as long as it does.</summary>
        public void Subscribe<TSender>(string message, Action<TSender> callback) where TSender : class
        {
            MessagingCenter.Subscribe(callback.Target ?? this, message, callback);
        }

        public void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback)
        {
            MessagingCenter.Subscribe(callback.Target ?? this, message, callback);
        }

        public void SendMessage(string message)
        {
            MessagingCenter.Send<IMessagingService>(this, message);
        }

        public void SendMessage<TArgs>(string message, TArgs args)
        {
            MessagingCenter.Send<IMessagingService, TArgs>(this, message, args);
        }
    }
}
