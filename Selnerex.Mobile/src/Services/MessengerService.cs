/*
 * Forwards every call unchanged to MessagingCenter, so a message reaches only subscribers
 * registered with the same message string and the same TSender and TArgs type arguments. Send,
 * subscribe and unsubscribe must agree on all of these.
 */
using System;
using Selnerex.Mobile.Core.Services;
using Xamarin.Forms;

namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// The app's messages, over Xamarin.Forms' MessagingCenter.
    /// </summary>
    public class MessengerService : IMessengerService
    {
        public void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            MessagingCenter.Send(sender, message, args);
        }

        public void Send<TSender>(TSender sender, string message) where TSender : class
        {
            MessagingCenter.Send(sender, message);
        }

        /// <summary>
        /// A non-null source limits the callback to messages sent by that object; null accepts any
        /// sender of type TSender.
        /// </summary>
        public void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback,
            TSender source = null) where TSender : class
        {
            MessagingCenter.Subscribe(subscriber, message, callback, source);
        }

        public void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null)
            where TSender : class
        {
            MessagingCenter.Subscribe(subscriber, message, callback, source);
        }

        /// <summary>
        /// Removes the subscription only when the type arguments match those used in Subscribe; a
        /// mismatch leaves the callback registered.
        /// </summary>
        public void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
        {
            MessagingCenter.Unsubscribe<TSender, TArgs>(subscriber, message);
        }

        public void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            MessagingCenter.Unsubscribe<TSender>(subscriber, message);
        }
    }
}
