/*
 * Message payload that carries only one commitment's id.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class CommitmentMessage
    {
        public Guid CommitmentId { get; set; }
    }
}
