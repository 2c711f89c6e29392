/*
 * Publish/subscribe contract keyed by a message string and the sender type. Senders publish with
 * or without typed arguments, and subscribers register callbacks that may be limited to one
 * source. Unsubscribing uses the same subscriber, message and type parameters, with or without the
 * TArgs type.
 */
using System;

namespace Selnerex.Mobile.Core.Services
{
    public interface IMessengerService
    {
        void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class;

        void Send<TSender>(TSender sender, string message) where TSender : class;

        void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback,
            TSender source = null) where TSender : class;

        void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null)
            where TSender : class;

        void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class;

        void Unsubscribe<TSender>(object subscriber, string message) where TSender : class;
    }
}
